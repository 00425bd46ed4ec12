/*
 * Character dialog box. Show sets the avatar, message, continue button and callback; Continue
 * returns the window to the pool and then calls the stored callback.
 */
using System;
using UnityEngine;

namespace Gui
{
	public class DialogWindow : BaseWindow
	{
		public UITexture m_Avatar;
		public UILabel m_Message;
		public GameObject m_ContinueButton;
		public Texture[] m_Characters; // ordered by DialogWindowCharacters enum

        private Action m_OnContinueClick;

		public void Show(DialogWindowCharacters character, string message, bool showContinueButton, Action onContinueClick)
		{
			m_Avatar.mainTexture = m_Characters[(int)character];
			m_Message.text = message;
			m_ContinueButton.SetActive(showContinueButton);
			// Each Show replaces the previous callback.
			m_OnContinueClick = onContinueClick;
		}

		public void OnContinueClick()
		{
			Interfaces.Pool.DropObject(gameObject);
			
			m_OnContinueClick();
		}
	}
}
