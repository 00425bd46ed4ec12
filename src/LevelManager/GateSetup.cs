/*
 * Reads gate data from a JSON node when constructed. When run, it creates the gate with the action
 * manager's game object as the parent argument, hands it to the manager and advances immediately.
 */
using Objects;
using UnityEngine;

namespace LevelManager
{
	public class GateSetup : BaseAction
	{
		private string m_Title;
		
		private string m_Description;
		
		private string m_InstanceName;
		
		private Vector3 m_Position;
		
		private Vector3 m_Destination;
		
		private GateRequiredItem[] m_RequiredItems;
		
		public GateSetup(SimpleJSON.JSONNode node)
		{
			this.m_Title = node["title"].Value;
			this.m_Description = node["description"].Value;
			this.m_InstanceName = node["instanceName"].Value;
			// Position and destination are each built from the x, y and z fields of their
			// sub-objects.
			this.m_Position = new Vector3(node["position"]["x"].AsFloat, node["position"]["y"].AsFloat, node["position"]["z"].AsFloat);
			this.m_Destination = new Vector3(node["destination"]["x"].AsFloat, node["destination"]["y"].AsFloat, node["destination"]["z"].AsFloat);
			// The array length is the count of entries under "required". Each entry supplies
			// itemId, amount and remove, so two entries yield two GateRequiredItem objects in the
			// same order.
			this.m_RequiredItems = new GateRequiredItem[node["required"].Count];
			for (int i = 0; i < this.m_RequiredItems.Length; i++)
			{
				this.m_RequiredItems[i] = new GateRequiredItem(node["required"][i]["itemId"].Value, node["required"][i]["amount"].AsInt, node["required"][i]["remove"].AsBool);
			}
		}
		
		public override void Run()
		{
			base.Run();
			this.m_ActionManager.AddObject(Gate.Setup(this.m_Title, this.m_Description, this.m_ActionManager.gameObject, this.m_InstanceName, this.m_Position, this.m_Destination, this.m_RequiredItems));
			this.Next();
		}
	}
}
