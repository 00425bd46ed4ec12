/*
 * Store cell for one item. Setup reads the item's slot to decide whether the item is unique or
 * consumable, fills in sprites, price and a coloured list of stat bonuses, and subscribes to
 * slot-free events that refresh the store's equips. Update shows a countdown while the slot is
 * timed and the normal button label otherwise. OnBuyClick uses, toggles or buys the item depending
 * on those flags.
 */
namespace Gui.Store {
    using System.Collections.Generic;
    using Helpers;
    using UnityEngine;

    public class ItemCell : BaseWindow {
        /// <summary>
        /// Shared by every cell, so one purchase throttles all cells for Config.MIN_SHOP_INTERVAL
        /// seconds.
        /// </summary>
        public static float LastBuy = 0;

        public UISprite m_ItemSprite;
        public UILabel m_ItemNameLabel;
        public UISprite m_PriceSprite;
        public UILabel m_PriceLabel;
        public UILabel m_ButtonLabel;
        public UILabel m_Props;

        private string m_Coin;
        private int m_Cost;
        private string m_Item;
        private int m_Amount;
        private string m_Slot;
        private bool m_Unique;
        private bool m_Consumable;
        private StorePanel m_StorePanel;

        public void Setup(StorePanel storePanel, string title, string coin, int cost, string itemId, int amount) {
            m_StorePanel = storePanel;
            m_Coin = coin;
            m_Cost = cost;
            m_Item = itemId;
            m_Amount = amount;

            m_Slot = DataSource.ItemSlot(m_Item);

            // Slots without "pocket" hold a single owned item that can be equipped; slots starting
            // with "consumable" are equipped as soon as they are paid for.
            m_Unique = !m_Slot.Contains("pocket");
            m_Consumable = m_Slot.StartsWith("consumable");

            m_ItemSprite.spriteName = "item-" + itemId;
            m_PriceSprite.spriteName = "item-" + coin;

            m_ItemNameLabel.text = title;
            m_PriceLabel.text = m_Cost.ToString();

            Dictionary<string, float> props = DataSource.ItemProps(m_Item);
            m_Props.text = string.Empty;

            foreach (KeyValuePair<string, float> prop in props)
            {
                // Entries are separated by newlines; a value of 10 gives a green "+10%" and -5 a
                // red "-5%", each followed by the localized name in upper case.
                m_Props.text += ( (m_Props.text!=string.Empty ? "\n" : string.Empty) + ( prop.Value>0 ? "[00BB00]+" : "[BB0000]")+prop.Value.ToString()+"% [FFFFFF]"+Localization.Get(prop.Key)).ToUpper();
            }

            props = null;

            SetButtonLabel();

            // Removed again in OnDestroy, so a destroyed cell stops receiving the event.
            DataSource.OnSlotFree += OnSlotFree;
        }

        private void OnDestroy() {
            DataSource.OnSlotFree -= OnSlotFree;
        }

        private void OnSlotFree(string slot) {
            m_StorePanel.UpdateEquips();
        }

        protected override void Update() {
            base.Update();

            if (m_Item==null) {
                return;
            }

            // While the slot has seconds left, the button shows them as mm:ss, so 125 seconds
            // gives 02:05.
            if (DataSource.SlotFreeAt(m_Slot) > 0) {
                m_ButtonLabel.text = System.TimeSpan.FromSeconds(DataSource.SlotFreeAt(m_Slot)).ToString().Substring(3, 5);
            } else {
                SetButtonLabel();
            }
        }

        public void OnWearClick() {
            m_StorePanel.Wear(m_Item);
        }

        public void OnBuyClick() {
            if (Time.time - LastBuy < Config.MIN_SHOP_INTERVAL) {
                return;
            }

            bool save = false;

            // A consumable is refused while its slot is occupied; otherwise payment equips it at
            // once.
            if (m_Consumable) {
                if (DataSource.SlotInUse(m_Slot)) {
                    Debug.Log("OUTRO ITEM EM USO");
                    return;
                }
                if (DataSource.DecItems(m_Coin, m_Cost)) {
                    DataSource.EquipItem(m_Item, true);
                } else {
                    Debug.Log("VC NAO TEM DINHEIRO");
                }
            } else if (m_Unique && DataSource.ItemCount(m_Item) > 0) {        
                bool equip = !DataSource.IsEquipped(m_Item);
                if (equip) {
                   DataSource.FreeSlot(m_Slot); 
                }
				DataSource.EquipItem(m_Item, equip);
                save = true;
            } else {
                if (DataSource.DecItems(m_Coin, m_Cost)) {
                    DataSource.IncItems(m_Item, m_Amount);
                    if (m_Unique) {
                        DataSource.FreeSlot(m_Slot);
                        DataSource.EquipItem(m_Item, true);
                    }
                    save = true;
               }
            }
            // Only successful toggles and purchases save and restart the shared throttle.
            if (save) {
                DataSource.Commit(true);
                LastBuy = Time.time;
            }
        }

        private void SetButtonLabel() {
            if (DataSource.ItemSlot(m_Item).StartsWith("consumable")) {
                m_ButtonLabel.text = "Usar";
            } else if (m_Unique && DataSource.ItemCount(m_Item) > 0) {
                if (DataSource.IsEquipped(m_Item)) {
                    m_ButtonLabel.text = "Desequipar";
                } else {
                    m_ButtonLabel.text = "Equipar";
                }
                m_PriceSprite.gameObject.SetActive(false);
            } else {
                m_PriceSprite.gameObject.SetActive(true);
            }
        }
    }
}
