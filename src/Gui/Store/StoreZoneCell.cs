/*
 * A store zone tab: Setup keeps the zone name and shows sprite "area-"+name, and clicking the tab
 * passes the name to StorePanel.OnZoneClick.
 */
using UnityEngine;

namespace Gui.Store
{
	public class StoreZoneCell : BaseWindow
	{
		string m_ZoneName = null;
		public UISprite m_ZoneSprite;
		public StorePanel m_StorePanel;

		public void Setup(string zoneTitle)
		{
			m_ZoneName = zoneTitle;
			m_ZoneSprite.spriteName = "area-" + m_ZoneName;
		}

		public void OnZoneClick(){
			m_StorePanel.OnZoneClick(m_ZoneName);
		}
	}
}
