/*
 * Registry and entry point for menus. Awake publishes this as Main and gathers every UIMenu,
 * inactive ones included. Start registers each menu by concrete type and hides those not marked to
 * start visible. Afterwards callers show or hide menus by type. ShowMenu and HideMenu activate the
 * menu's GameObject before animating, since coroutines need an active object. HideMenu deactivates
 * it again after the animation when disableOnHide is set.
 */
using System;
using System.Collections.Generic;
using Cydalor.Core.Event;
using UnityEngine;

namespace Cydalor.Core.UI
{
	public class UIManager : MonoBehaviour
	{
		static public UIManager Main = null;

		public EventDispatcher Dispatcher;

		private UIMenu[]						uiMenus;
		/// <summary>
		/// One menu per concrete type: registering a second menu of the same type replaces the
		/// first.
		/// </summary>
		private Dictionary<Type, UIMenu> 		uiMenuMap				= new Dictionary<Type, UIMenu>();

		private void Awake()
		{
			Main = this;
			
			uiMenus	= Resources.FindObjectsOfTypeAll<UIMenu>();
		}

		private void Start()
		{
			foreach(var menu in uiMenus)
			{
				RegisterUIMenu(menu);

				if(!menu.gameObject.activeSelf)
					menu.gameObject.SetActive(true);

				if(!menu.startsVisible)
				{
					menu.HideInstant();

					if(menu.disableOnHide)
						menu.gameObject.SetActive(false);
				}
			}
		}

		private void OnDestroy()
		{
			foreach(var menu in uiMenus)
				UnregisterUIMenu(menu);
		}

		public void RegisterUIMenu(UIMenu menu)
		{
			var type = menu.GetType();
			
			uiMenuMap[type] = menu;
		}

		public void UnregisterUIMenu(UIMenu menu)
		{
			var type = menu.GetType();

			uiMenuMap.Remove(type);
		}

		public void ShowMenu<T>(object tag = null) where T : UIMenu
		{
			ShowMenu<T>(null, tag);
		}

		public void ShowMenu<T>(Action completeCallback) where T : UIMenu
		{
			ShowMenu<T>(completeCallback, null);
		}

		public void ShowMenu<T>(Action completeCallback, object arguments) where T : UIMenu
		{
			var menu = GetMenuOfType(typeof(T));
			if(menu == null)
			{
				Logger.Err("Could not find registered menu of type: " + typeof(T));
				return;
			}

			if(!menu.gameObject.activeSelf)
				menu.gameObject.SetActive(true);

			// The caller's callback runs before the menu's own OnOpened; if the menu is already
			// visible, Show invokes the callback immediately.
			menu.Show(() => 
			{
				if(completeCallback != null) completeCallback();
				menu.OnOpened();
			}, arguments);
		}

		public void HideMenu<T>() where T : UIMenu
		{
			HideMenu<T>(null);
		}

		public void HideMenu<T>(Action completeCallback) where T : UIMenu
		{
			HideMenu<T>(completeCallback, null);
		}		

		public void HideMenu<T>(Action completeCallback, object arguments) where T : UIMenu
		{
			var menu = GetMenuOfType(typeof(T));
			if(menu == null)
			{
				// Unlike ShowMenu, a missing menu still invokes the callback, so code chained on
				// completion continues.
				Logger.Err("Could not find registered menu of type: " + typeof(T));

				if(completeCallback != null) completeCallback();
				return;
			}

			if(!menu.gameObject.activeSelf)
				menu.gameObject.SetActive(true);

			menu.Hide(() =>
			{
				if(menu.disableOnHide)
				   menu.gameObject.SetActive(false);

				if(completeCallback != null) completeCallback();
				menu.OnClosed();
			}, arguments);
		}

		public bool IsMenuOpen<T>() where T : UIMenu
		{
			var menu = GetMenuOfType(typeof(T));
			if(menu == null)
				return false;

			// Reports the GameObject's active flag, not menu visibility, so a hidden menu with
			// disableOnHide off counts as open.
			return menu.gameObject.activeSelf;

		}

		public T GetMenu<T>() where T : UIMenu
		{
			// Indexes the map directly, so an unregistered type throws KeyNotFoundException,
			// whereas GetMenuOfType returns null.
			return uiMenuMap[typeof(T)] as T;
		}

		public UIMenu GetMenuOfType(Type type)
		{
			UIMenu menu;
			if(type == null || !uiMenuMap.TryGetValue(type, out menu))
				return null;

			return menu;
		}
	}
}
