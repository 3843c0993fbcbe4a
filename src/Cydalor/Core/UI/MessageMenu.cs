/*
 * A modal message box with a title, a message and one or two buttons, shown through UIManager.
 * ShowMessage fills the texts, shows or hides the second button, enters a one- or two-button state
 * and stores the click callbacks. Escape acts as the second button when it is visible, otherwise
 * as the first. Main points at the last instance to run Awake.
 */
using System;
using UnityEngine;

namespace Cydalor.Core.UI
{
	public class MessageMenu : UIMenu
	{
		public GameObject		button1;
		public GameObject		button2;
		public tk2dTextMesh		button1Text;
		public tk2dTextMesh		button2Text;
		public tk2dTextMesh		titleText;
		public tk2dTextMesh		messageText;
		
		public static MessageMenu Main = null;

		private Action			button1Action;
		private Action			button2Action;
		
		protected override void Awake()
		{
			base.Awake();

			Main = this;
		}

		private void Update()
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(button2.activeInHierarchy)
				{
					Button2Click();
				}
				else
				{
					Button1Click();
				}
			}
		}
		
		public void ShowMessage(string titleText, string messageText)
		{
			ShowMessage(titleText, messageText, null);
		}
		
		public void ShowMessage(string titleText, string messageText, string buttonText)
		{
			ShowMessage(titleText, messageText, buttonText, null, null, null);
		}
		
		public void ShowMessage(string titleTextStr, string messageTextStr, string button1TextStr, string button2TextStr, Action button1Callback, Action button2Callback)
		{
			UIManager.Main.ShowMenu<MessageMenu>();

			if(this.titleText != null)
			{
				this.titleText.text = titleTextStr == null ? string.Empty : titleTextStr;
			}

			if(this.messageText != null)
			{
				this.messageText.text = messageTextStr == null ? string.Empty : messageTextStr;
			}

			if(this.button1Text != null)
			{
				// A null label gives the first button the text "Ok", so the shorter overloads
				// still offer a way to close the box.
				this.button1Text.text = button1TextStr == null ? "Ok" : button1TextStr;
			}

			if(this.button2Text != null)
			{
				this.button2Text.text = button2TextStr == null ? string.Empty : button2TextStr;
			}

			// The second button's visibility and the state follow its label, not its callback. A
			// label with no callback gives a second button that just closes the box.
			if(button2TextStr == null)
			{
				if(button2 != null)
				{
					button2.gameObject.SetActive(false);
				}
				EnterState("SingleButtonState");
			}
			else
			{
				if(button2 != null)
				{
					button2.gameObject.SetActive(true);
				}
				EnterState("MultipleButtonState");
			}

			// These are set after the texts and the state, and they replace any callbacks left
			// from an earlier message.
			this.button1Action = button1Callback;
			this.button2Action = button2Callback;
		}
		
		public void HideMessage()
		{
			HideMessage(null);
		}
		
		public void HideMessage(Action hideCompleteCallback)
		{
			UIManager.Main.HideMenu<MessageMenu>(hideCompleteCallback);
		}
		
		public void Button1Click()
		{
			// When a callback is set, the click does not hide the menu. The callback must call
			// HideMessage itself if the box should close.
			if(this.button1Action != null)
			{
				this.button1Action();
			}
			else
			{
				HideMessage();
			}
		}
		
		public void Button2Click()
		{
			if(this.button2Action != null)
			{
				this.button2Action();
			}
			else
			{
				HideMessage();
			}
		}
	}
}
