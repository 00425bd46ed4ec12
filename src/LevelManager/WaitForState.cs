/*
 * Checks Game.State every half second through the action manager's invoke and moves on once it
 * matches; a match at Run moves on at once.
 */
namespace LevelManager
{
	public class WaitForState : BaseAction
	{
		private States m_State;

		public WaitForState (States state)
		{
			m_State = state;
		}

		public override void Run ()
		{
			base.Run ();
			if (Game.State == m_State) {
				Next ();
				return;
			}
			m_ActionManager.InvokeAction (0.5f);
		}

		public override void Invoke ()
		{
			base.Invoke ();
			Run ();
		}
	}
}
