/*
 * Runs the shop screen from the "shop" data file. Open hides the main menu, adds one zone tab for
 * each run of entries that share a "panel" value, and shows the first entry's zone. OnZoneClick
 * fades the item list out, rebuilds the item cells for that zone, and then UpdatePositions lays
 * them out and fades the list back in. InTransition ignores further zone clicks from the start of
 * the fade-out until the fade-in ends. Coin labels refresh every frame, and the stat summary
 * follows DataSource.OnEquipChange from Open until Close.
 */
using UnityEngine;
using System.Collections.Generic;

using DG.Tweening;

using SimpleJSON;

using Helpers;

namespace Gui.Store
{
	public class StorePanel : BaseWindow
	{
		public GameObject m_MainMenu;
		public UITable m_ZonesTable;
		public StoreZoneCell m_ZoneCell;
		public UIScrollView m_ItemsScrollView;
		public UIGrid m_ItemsGrid;
		public ItemCell m_ItemCell;

		public UILabel m_UserCoins;
		public UILabel m_UserRedCoins;
		public Actors.Player m_RedGui;

		public UILabel m_UserProps;

		JSONNode m_Data = null;

		public bool InTransition = false;

		public override void Setup ()
		{
			base.Setup();

			// Update overwrites this label with the inventory coin count on every frame.
			m_UserCoins.text = DataSource.dbProgress["levels"]["coins"].Value;
			InTransition = false;
		}

		protected override void Update()
		{
			base.Update();
			m_UserCoins.text = DataSource.ItemCount("coin").ToString();
			m_UserRedCoins.text = DataSource.ItemCount("red-coin").ToString();
		}

		public void Open()
		{
			m_MainMenu.SetActive(false);
			// Cleared here so the OnZoneClick call below is not blocked by a fade the last session
			// left unfinished.
			InTransition = false;

			//Cleaning prev cells
			for(int i=(m_ZonesTable.transform.childCount - 1); i>=0; i--)	{
				// Only instantiated copies carry "(Clone)" in their name, so the template cell
				// under the table survives the sweep.
				if(m_ZonesTable.transform.GetChild(i).gameObject.name.Contains("(Clone)")){
					Object.Destroy(m_ZonesTable.transform.GetChild(i).gameObject);
				}
			}

			// The template is active while it is cloned so the copies start active, and it is
			// hidden again once the tabs exist.
			m_ZoneCell.gameObject.SetActive (true);
			m_Data = JSON.Parse(ResourceManager.LoadDataFile("shop"));

			string previewsZone = string.Empty;

			for(int i=0; i<m_Data["data"].Count; i++){
				// An entry is compared only with the one before it, so the order A, A, B, A gives
				// three tabs: A, B, A.
				if (previewsZone != m_Data["data"][i]["panel"].Value) {
						StoreZoneCell zoneStore = NGUITools.AddChild(m_ZonesTable.gameObject, m_ZoneCell.gameObject).GetComponent<StoreZoneCell> ();
						zoneStore.Setup (m_Data ["data"] [i] ["panel"].Value);
						previewsZone = m_Data["data"][i]["panel"].Value;
				}
			}
			m_ZoneCell.gameObject.SetActive (false);

			OnZoneClick (m_Data["data"][0]["panel"].Value);

			gameObject.SetActive(true);

			// Paired with the unsubscribe in Close, so stat changes stop updating the label once
			// the panel is closed.
			DataSource.OnEquipChange += UpdateUserStats;
			UpdateUserStats ();
		}

		public void Close()
		{
			DataSource.OnEquipChange -= UpdateUserStats;

			//Cleaning prev cells
			for(int i=(m_ItemsGrid.transform.childCount - 1); i>=0; i--)	{
				if(m_ItemsGrid.transform.GetChild(i).gameObject.name.Contains("(Clone)")){
					Object.Destroy(m_ItemsGrid.transform.GetChild(i).gameObject);
				}
			}

			gameObject.SetActive(false);
			m_MainMenu.SetActive(true);
		}

		public void OnZoneClick(string zoneName)
		{
			if (InTransition)
				return;

			InTransition = true;
			// Fades the list to transparent over 0.1 s, then rebuilds it while it is invisible.
			DOTween.To (() => m_ItemsScrollView.panel.alpha, x => m_ItemsScrollView.panel.alpha = x, 0f, 0.1f).OnComplete (() => {

				//Cleaning previews cells
				for(int i=(m_ItemsGrid.transform.childCount - 1); i>=0; i--){
					if(m_ItemsGrid.transform.GetChild(i).gameObject.name.Contains("(Clone)")){
						Object.Destroy(m_ItemsGrid.transform.GetChild(i).gameObject);
					}
				}

				m_ItemCell.gameObject.SetActive(true);

				for(int i=0; i<m_Data["data"].Count; i++){
					// The zone name matches without regard to case.
					if(m_Data["data"][i]["panel"].Value.ToUpper() == zoneName.ToUpper()){
						ItemCell item = NGUITools.AddChild(m_ItemsGrid.gameObject, m_ItemCell.gameObject).GetComponent<ItemCell>();
						// Only the first "required" entry and the first "reward" entry of each
						// shop item reach the cell.
						item.Setup(this,m_Data["data"][i]["title"].Value.ToUpper(),
						           m_Data["data"][i]["required"][0]["id"].Value, m_Data["data"][i]["required"][0]["amount"].AsInt,
						           m_Data["data"][i]["reward"][0]["id"].Value, m_Data["data"][i]["reward"][0]["amount"].AsInt);
					}
				}
	            m_ItemCell.gameObject.SetActive(false);

				// Unity destroys objects only at the end of the frame, so the delay lets the old
				// cells go before the grid lays out the new ones.
				Invoke("UpdatePositions",0.1f);
			});
		}

		void UpdateUserStats(){
			m_UserProps.text = string.Empty;
			foreach(KeyValuePair<string,float> prop in DataSource.EquippedProps()){
				// Each prop gets one line, green with a "+" when positive, otherwise red with the
				// number's own sign. For example, a value of 5 gives "[00BB00]+5% [FFFFFF]"
				// followed by the localized name, and a value of 0 shows in red.
				m_UserProps.text = m_UserProps.text + (m_UserProps.text != string.Empty? "\n":string.Empty) + 
					(prop.Value > 0? "[00BB00]+" : "[BB0000]") + prop.Value.ToString() + "% [FFFFFF]" + Localization.Get(prop.Key);
			}
		}

		public void Wear(string itemId){
			m_RedGui.Wear(itemId);
		}

		public void UpdateEquips(){
			// Asks every item cell under the grid to refresh its button label, and children
			// without SetButtonLabel are skipped.
			m_ItemsGrid.BroadcastMessage("SetButtonLabel",SendMessageOptions.DontRequireReceiver);
		}

		void UpdatePositions(){
			m_ZonesTable.Reposition();
			m_ItemsGrid.Reposition();
			m_ItemsScrollView.ResetPosition();
			DOTween.To (() => m_ItemsScrollView.panel.alpha, x => m_ItemsScrollView.panel.alpha = x, 1f, 0.1f).OnComplete (() => {
				// The fade-in has finished, so zone clicks are accepted again.
				InTransition = false;
			});
		}

		public void ClearPlayerPrefs(){
			Application.OpenURL("http://www.studio.example");
		}
	}
}
