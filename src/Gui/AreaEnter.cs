/*
 * Confirmation window for entering an area that costs items. AskToEnter opens it, fills one row
 * per required item and puts the game into the cutscene state. If anything is short, Setup
 * alternates the description with a warning every two seconds. Yes pays every cost only when all
 * are still covered, then closes the window, reports true and resumes play; No closes it, reports
 * false and resumes play.
 */
using System;
using UnityEngine;
using Gui;

namespace Gui
{
    public class AreaEnter : BaseWindow
    {
        public UILabel m_Title;
        public UILabel m_Description;
        public UITable m_RequiredItemsTable;
        public AreaEnterItem m_ItemCell;

        /// <summary>
        /// Kept from Setup so OnYesClick can recheck and deduct the same requirements.
        /// </summary>
        private Objects.GateRequiredItem[] m_RequiredItems;
        private Action<bool> m_Callback;

        /// <summary>
        /// Holds the original description while the warning is shown; empty means the original text
        /// is on screen.
        /// </summary>
        private string m_SwitchDescription;

        public void Setup(string title, string description, Objects.GateRequiredItem[] requiredItems, Action<bool> callback)
        {
			m_Title.text = title;
			m_Description.text = description;

			m_RequiredItems = requiredItems;
            m_Callback = callback;

			m_SwitchDescription = string.Empty;

			// Clean area gates cache
			for (int i = m_RequiredItemsTable.transform.childCount - 1; i >= 0; i--)
			{
				// Rows added by NGUITools.AddChild carry Unity's "(Clone)" suffix and the template
				// cell does not, so only earlier rows are removed.
				if (m_RequiredItemsTable.transform.GetChild(i).gameObject.name.Contains("(Clone)"))
				{
					Destroy(m_RequiredItemsTable.transform.GetChild(i).gameObject);
				}
			}

			// The template is active while it is copied so the clones start active, then it is
			// hidden again once the rows are built.
			m_ItemCell.gameObject.SetActive(true);

			bool completeInventory = true;

            // Requests cache
            for (int i = 0; i < m_RequiredItems.Length; i++)
            {
                AreaEnterItem thisReward = NGUITools.AddChild(m_RequiredItemsTable.gameObject, m_ItemCell.gameObject).GetComponent<AreaEnterItem>();
				thisReward.Setup(m_RequiredItems[i].ItemId, m_RequiredItems[i].Amount, Helpers.DataSource.ItemCount(m_RequiredItems[i].ItemId) >= m_RequiredItems[i].Amount);
				if (Helpers.DataSource.ItemCount(m_RequiredItems[i].ItemId) < m_RequiredItems[i].Amount)
				{
					completeInventory = false;
				}
            }

			m_ItemCell.gameObject.SetActive(false);
			
			m_RequiredItemsTable.Reposition();
			
			if (!completeInventory)
			{
				// First runs after 2 seconds and repeats every 2; only PoolDrop stops it.
				InvokeRepeating("DescriptionChange", 2, 2);
			}
        }

		void DescriptionChange()
		{
			if (m_SwitchDescription == string.Empty)
			{
				m_SwitchDescription = m_Description.text;
				m_Description.text = "VOCÊ NÃO TEM TODOS OS ITENS NECESSÁRIOS";
			}
			else
			{
				m_Description.text = m_SwitchDescription;
				m_SwitchDescription = string.Empty;
			}
		}

        public override void PoolDrop()
        {
			base.PoolDrop();
			CancelInvoke("DescriptionChange");
        }

        public void OnYesClick()
		{
			bool completeInventory = true;
			// validate inventary for request
			for (int i = 0; i < m_RequiredItems.Length; i++)
			{
				// Rechecked because counts may have changed since Setup; no item is taken unless
				// every requirement is covered.
				if (Helpers.DataSource.ItemCount(m_RequiredItems[i].ItemId) < m_RequiredItems[i].Amount)
				{
					completeInventory = false;
				}
			}

			// Exit from Shop when Inventory is not complete
			if (completeInventory)
			{
				for (int i = 0; i < m_RequiredItems.Length; i++)
				{
					Helpers.DataSource.DecItems(m_RequiredItems[i].ItemId, m_RequiredItems[i].Amount);
				}
			}
			else
			{
				return;
			}

            m_ItemCell.gameObject.SetActive(false);
            m_RequiredItemsTable.Reposition();

            Interfaces.Pool.DropObject(gameObject);
            m_Callback(true);
            Game.State = States.playng;
		}
		
		public void OnNoClick()
		{
			Interfaces.Pool.DropObject(gameObject);
			m_Callback(false);
			Game.State = States.playng;
		}

		public static void AskToEnter(string title, string description, Objects.GateRequiredItem[] requiredItems, Action<bool> callback)
		{
			AreaEnter componentDialog = Game.gui.ShowWindow("AreaEnter").GetComponent<AreaEnter>();
			componentDialog.Setup(title, description, requiredItems, callback);
			// The state changes after the window is filled; both buttons set it back to playing.
			Game.State = States.cutscene;
		}
	}
}
