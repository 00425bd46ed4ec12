using UnityEngine;
//this is an action class and handles the action in game logic required
//it should match an action in the action manager class
namespace LevelManager
{
	public class AIEnable : BaseAction 
	{
		private string[] m_Mobiles;
		private bool m_Enable;
		
		//constructor taking in the data declared in the action in xml file
		public AIEnable ( string mobiles,  bool enable)
		{
			// Names are not trimmed, so a space after a comma becomes part of the following name.
			m_Mobiles = mobiles.Split(',');
			m_Enable = enable;
		}
		
		//overloaded method contains action logic
		public override void Run()
		{
			base.Run();//call base to call source line in inherited classes
			GameObject go;
			Actors.AI.BaseAI ai;
			for(int i = 0; i < m_Mobiles.Length; i ++)
			{
				go = m_ActionManager.GetObject(m_Mobiles[i]);
				// Names with no object, or objects without a BaseAI, are skipped silently; Next
				// still runs.
				if(go != null)
				{
					ai = go.GetComponent<Actors.AI.BaseAI>();
					if(ai != null)
					{
						ai.AIEnable = m_Enable;
					}
				}
			}
			go = null;
			ai = null;
			Next();//if a next action exists in the chain run it.
		}
	}
}
