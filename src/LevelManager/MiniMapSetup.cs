/*
 * Reads the minimap's name, zoom, bounds and center from a JSON node at construction. When run, it
 * shows the minimap panel with them and advances immediately.
 */
using Gui;
using UnityEngine;

namespace LevelManager
{
	public class MiniMapSetup : BaseAction
	{
		private string m_Name;
		
		private float m_Zoom;
		
		private Vector3 m_Bounds;
		
		private Vector3 m_Center;
		
		public MiniMapSetup(SimpleJSON.JSONNode node)
		{
			this.m_Name = node["name"].Value;
			this.m_Zoom = node["zoom"].AsFloat;
			// Bounds and center are each built from the x, y and z fields of their sub-objects.
			this.m_Bounds = new Vector3(node["bounds"]["x"].AsFloat, node["bounds"]["y"].AsFloat, node["bounds"]["z"].AsFloat);
			this.m_Center = new Vector3(node["center"]["x"].AsFloat, node["center"]["y"].AsFloat, node["center"]["z"].AsFloat);
		}
		
		public override void Run()
		{
			base.Run();
			MiniMapPanel.Show(this.m_Name, this.m_Zoom, this.m_Bounds, this.m_Center);
			this.Next();
		}
	}
}
