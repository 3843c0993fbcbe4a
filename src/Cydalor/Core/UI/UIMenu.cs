/*
 * Base for menus that animate through the UITransition components beneath them. Show, Hide and the
 * state methods each start an AnimateMenu coroutine. It broadcasts a message down the hierarchy,
 * plays the named transition on every child UITransition and waits for all of them, then runs the
 * callback and a post message. Show and Hide flip isVisible and stop running animations first, so
 * a new show or hide cuts off the previous one; state changes stop nothing. Child tk2dUIItem input
 * is switched off on hide and restored on show.
 */
using System;
using Cydalor.Core;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Cydalor.Core.UI
{
	public abstract class UIMenu : CoreBehaviour
	{
		private enum AnimateDirection
		{
			Showing,
			Hiding,
			None
		}

		private const string kShowMenuTweenEventName			= "MenuShow";
		private const string kHideMenuTweenEventName			= "MenuHide";
		private const string kShowMessageName 					= "OnMenuShow";
		private const string kHideMessageName 					= "OnMenuHide";
		private const string kEnterStateMessageName				= "OnEnterState";
		private const string kExitStateMessageName				= "OnExitState";
		private const string kPostShowMessageName				= "PostMenuShow";
		private const string kPostHideMessageName				= "PostMenuHide";
		private const string kPostEnterStateMessageName			= "PostEnterState";
		private const string kPostExitStateMessageName			= "PostExitState";

		public bool startsVisible 			= false;
		public bool disableOnHide			= true;

		public Action OnOpened				= () => { };
		public Action OnClosed				= () => { };

		public string CurrentState;
		
		[HideInInspector]
		public bool isVisible				= true;

		/// <summary>
		/// Cached on first use, so UITransitions added later are not animated; StopAnimateMenu
		/// looks them up fresh instead.
		/// </summary>
		UITransition[]							transitions;

		/// <summary>
		/// Only items this menu switched off, so EnableInput never enables items that something
		/// else disabled.
		/// </summary>
		List<tk2dUIItem>						disabledInputItems		= new List<tk2dUIItem>();

		/// <summary>
		/// Animation coroutines that StopAnimateMenu halts; finished ones stay until the next stop
		/// clears the list.
		/// </summary>
		List<Coroutine>							animCoroutines			= new List<Coroutine>();
	
		protected override void Awake()
		{
			base.Awake();

			isVisible = startsVisible;
		}

		protected override void Start()
		{
			// A menu that starts visible plays no show animation, but OnMenuShow receivers still
			// get the message once.
			if(startsVisible)
				gameObject.BroadcastMessage(kShowMessageName, null, SendMessageOptions.DontRequireReceiver);
		}
		
		public virtual void EnterState(string stateName, bool instant = false)
		{
			EnterState(stateName, null, instant);
		}
		
		public virtual void EnterState(string stateName, Action completeCallback, bool instant = false)
		{
			CurrentState = stateName;

			string animationName = "EnterState" + stateName;
			// The transition name is the state name with a prefix, so state "Open" plays
			// "EnterStateOpen". With instant true, no messages are sent and completeCallback is
			// never called.
			animCoroutines.Add(StartCoroutine(AnimateMenu(AnimateDirection.None, animationName, kEnterStateMessageName, kPostEnterStateMessageName, stateName, instant, completeCallback)));
		}
		
		public virtual void ExitState(string stateName, bool instant = false)
		{
			ExitState(stateName, null, instant);
		}
		
		public virtual void ExitState(string stateName, Action completeCallback, bool instant = false)
		{
			string animationName = "ExitState" + stateName;
			animCoroutines.Add(StartCoroutine(AnimateMenu(AnimateDirection.None, animationName, kExitStateMessageName, kPostExitStateMessageName, stateName, instant, completeCallback)));
		}
		
		public virtual void DisableInput()
		{
			var items = GetComponentsInChildren<tk2dUIItem>();
			foreach(tk2dUIItem item in items)
			{
				// Records only items that were enabled, so a second call before EnableInput adds
				// nothing and the first list is kept.
				if(item.enabled)
				{
					item.enabled = false;
					disabledInputItems.Add(item);
				}
			}
		}
		
		public virtual void EnableInput()
		{
			foreach(var item in disabledInputItems)
			{
				// Skips items destroyed since they were disabled, which compare false.
				if(item)
					item.enabled = true;
			}
			
			disabledInputItems.Clear();
		}
		
		public virtual bool IsVisible()
		{
			return isVisible;
		}
		
		public virtual void Show()
		{
			_Show(false, null, null);
		}
		
		public virtual void Hide()
		{
			_Hide(false, null, null);
		}
		
		public virtual void Show(Action completeCallback)
		{
			_Show(false, completeCallback, null);
		}
		
		public virtual void Hide(Action completeCallback)
		{
			_Hide(false, completeCallback, null);
		}

		public virtual void Show(Action completeCallback, object arguments)
		{
			_Show(false, completeCallback, arguments);
		}
		
		public virtual void Hide(Action completeCallback, object arguments)
		{
			_Hide(false, completeCallback, arguments);
		}

		public virtual void ShowInstant()
		{
			_Show(true, null, null);
		}
		
		public virtual void HideInstant()
		{
			_Hide(true, null, null);
		}
		
		private void _Show(bool instant, Action completeCallback, object arguments)
		{
			// If the menu is already visible, the callback runs at once and no animation restarts.
			if(isVisible)
			{
				if(completeCallback != null)
					completeCallback();
				
				return;
			}
			
			isVisible = true;
			
			EnableInput();
			
			StopAnimateMenu(AnimateDirection.Showing);
			animCoroutines.Add(StartCoroutine(AnimateMenu(AnimateDirection.Showing, kShowMenuTweenEventName, kShowMessageName, kPostShowMessageName, arguments, instant, completeCallback)));
		}
		
		private void _Hide(bool instant, Action completeCallback, object arguments)
		{
			if(!isVisible)
			{
				if(completeCallback != null)
					completeCallback();
				
				return;
			}
			
			isVisible = false;
			
			DisableInput();
			
			StopAnimateMenu(AnimateDirection.Hiding);
			
			// An earlier hide with disableOnHide may have deactivated the object, and
			// StartCoroutine needs it active.
			if(!gameObject.activeSelf)
				gameObject.SetActive(true);
			
			animCoroutines.Add(StartCoroutine(AnimateMenu(AnimateDirection.Hiding, kHideMenuTweenEventName, kHideMessageName, kPostHideMessageName, arguments, instant, completeCallback)));
		}
		
		private void StopAnimateMenu(AnimateDirection animateDir)
		{
			foreach(var animCoroutine in animCoroutines)
			{
				if(animCoroutine == null)
					continue;
				
				StopCoroutine(animCoroutine);
			}
			animCoroutines.Clear();
			
			var uiTransitions = GetComponentsInChildren<UITransition>();
			foreach(var uiTransition in uiTransitions)
			{
				uiTransition.StopAll();
			}
		}
		
		private IEnumerator AnimateMenu(AnimateDirection animateDir, string animationName, string messageName, string postMessageName, object messageParam, bool instant, Action completeCallback)
		{
			// Instant plays skip every broadcast and the callback and only set the final look.
			if(messageName != null && !instant)
				gameObject.BroadcastMessage(messageName, messageParam, SendMessageOptions.DontRequireReceiver);

			var uiTransitions = GetUITransitionsInChildren();
			List<Coroutine> coroutines = new List<Coroutine>();
			foreach(var uiTransition in uiTransitions)
			{
				if(instant)
					uiTransition.PlayInstant(animationName);
				else
					coroutines.Add(StartCoroutine(uiTransition.PlayCoroutine(animationName)));
			}

			// Every transition is already running, so waiting on each in turn lasts about as long
			// as the slowest. With 0.3 s and 0.8 s transitions, this finishes after about 0.8 s.
			foreach(var coroutine in coroutines)
				yield return coroutine;
			
			if(completeCallback != null && !instant)
				completeCallback();

			if(postMessageName != null && !instant)
				gameObject.BroadcastMessage(postMessageName, messageParam, SendMessageOptions.DontRequireReceiver);
		}

		UITransition[] GetUITransitionsInChildren()
		{
			if(transitions == null)
			{
				transitions = GetComponentsInChildren<UITransition>();
			}

			return transitions;
		}
	}
}
