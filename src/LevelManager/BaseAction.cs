/*
 * Base step of an ActionManager sequence: Run resets a completion flag, and Next sets it and
 * advances the manager once, ignoring repeat calls until the next Run. By default Skip just runs
 * the step.
 */
namespace LevelManager
{
	public class BaseAction
	{
		protected ActionManager m_ActionManager;
		
		private bool m_Complete;
		
		public BaseAction()
		{
		}
		
		public void SetActionManager(ActionManager actionManager)
		{
			this.m_ActionManager = actionManager;
		}
		
		public virtual void Run()
		{
			this.m_Complete = false;
		}
		
		public virtual void Clear()
		{
		}
		
		protected void Next()
		{
			if (this.m_Complete)
			{
				return;
			}
			this.m_Complete = true;
			this.m_ActionManager.Next();
		}
		
		public virtual void Invoke()
		{
		}
		
		public virtual void Skip()
		{
			this.Run();
		}
	}
}
