/*
 * Opens the dialog window with an avatar, a message and an optional continue button, then holds
 * the sequence until OnContinueClick hides the window and advances. Skipping advances without
 * showing the window.
 */
using System;
using UnityEngine;

namespace LevelManager
{
	public class DialogWindowSetup : BaseAction
	{
		private Gui.DialogWindowCharacters m_Avatar;
		
		private string m_Message;
		
		private bool m_ShowContinueButton;
		
		public DialogWindowSetup(Gui.DialogWindowCharacters avatar, string message, bool showContinueButton = true)
		{
			this.m_Avatar = avatar;
			// The message is stored upper-cased, so "Hello" is shown as "HELLO".
			this.m_Message = message.ToUpper();
			this.m_ShowContinueButton = showContinueButton;
		}
		
		public override void Run()
		{
			base.Run();
			Game.gui.ShowWindow("DialogWindow").GetComponent<Gui.DialogWindow>().Show(this.m_Avatar, this.m_Message, this.m_ShowContinueButton, this.OnContinueClick);
		}
		
		public override void Skip()
		{
			this.Next();
		}
		
		public void OnContinueClick()
		{
			Game.gui.HideWindow("DialogWindow");
			this.Next();
		}
	}
}
