/*
 * Opens the store from the main menu and clicks item cells by clone index to check prices, equip
 * toggles, one glove per slot and timed consumables. Shop must run first, since it starts the game
 * and waits for the panel; Cells reads only active objects, so the zone on show decides which
 * cells come back.
 */
using System.Linq;
using Gui.Store;
using Helpers;
using Xunit;

public class ShopTests
{
	static StorePanel Shop()
	{
		Play.Start();
		Play.Do("click MainMenu OnShopClick", "wait 1");
		return Play.Find<StorePanel>();
	}

	static T[] Cells<T>() where T : UnityEngine.Component
	{
		return Play.Active().Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();
	}

	static void Buy(int k)
	{
		// The #k suffix picks the k-th ItemCell clone counted from 1, so Buy(1) matches
		// Cells<ItemCell>()[0]; the wait lets the purchase settle before asserting.
		Play.Do("click ItemCell(Clone)#" + k + " OnBuyClick", "wait 0.5");
	}

	[Fact]
	public void J4_ShopZonesBuyEquipAndTimedConsumable()
	{
		StorePanel store = Shop();
		Assert.Equal(new[] { "area-luvas", "area-protecao", "area-itens" }, Cells<StoreZoneCell>().Select(z => z.m_ZoneSprite.spriteName));
		Assert.Equal(new[] { "LUVA PRETA", "LUVA XTREME FIGHT" }, Cells<ItemCell>().Select(c => c.m_ItemNameLabel.text));
		Buy(1);
		Assert.Equal("700", store.m_UserCoins.text);
		Assert.Equal("Desequipar", Cells<ItemCell>()[0].m_ButtonLabel.text);
		Assert.Equal("[00BB00]+10% [FFFFFF]Ataque", store.m_UserProps.text);

		Play.Do("click ZoneCell(Clone)#3 OnZoneClick", "wait 1", "click ItemCell(Clone)#3 OnBuyClick", "wait 1.5");
		Assert.Equal("500", store.m_UserCoins.text);
		// Protein costs 200 (700 to 500) and runs about two minutes: 1.5 s in the label reads
		// 01:59, and waiting 120 s lets it expire.
		Assert.Equal("01:59", Cells<ItemCell>()[2].m_ButtonLabel.text);
		Assert.Equal("[00BB00]+25% [FFFFFF]Ataque\n[00BB00]+15% [FFFFFF]Defesa", store.m_UserProps.text);
		Play.Do("wait 120");
		Assert.False(DataSource.IsEquipped("protein"));
		Assert.Equal("Usar", Cells<ItemCell>()[2].m_ButtonLabel.text);
		Assert.Equal("[00BB00]+10% [FFFFFF]Ataque", store.m_UserProps.text);
	}

	[Fact]
	public void ItemCell_NoCoinsUniqueToggleOnePerSlotBusyConsumable()
	{
		Shop();
		Buy(2);
		// The Xtreme glove costs more than 1000, so the attempt leaves both the item and the coins
		// unchanged.
		Assert.Equal(0, DataSource.ItemCount("glove-xtreme-fight"));
		Assert.Equal(1000, DataSource.ItemCount("coin"));
		Buy(1);
		Buy(1);
		Assert.False(DataSource.IsEquipped("black-glove"));
		Assert.Equal(700, DataSource.ItemCount("coin"));
		DataSource.IncItems("coin", 2000);
		Buy(1);
		Buy(2);
		Assert.True(DataSource.IsEquipped("glove-xtreme-fight"));
		Assert.False(DataSource.IsEquipped("black-glove"));
		Buy(1);
		Assert.True(DataSource.IsEquipped("black-glove"));
		Assert.False(DataSource.IsEquipped("glove-xtreme-fight"));
		// 2700 after the top-up minus 1500 for the Xtreme glove; re-equipping an already owned
		// glove costs nothing.
		Assert.Equal(1200, DataSource.ItemCount("coin"));

		Play.Do("click ZoneCell(Clone)#3 OnZoneClick", "wait 1");
		Buy(3);
		// Using it again while it is still running is ignored, so only 200 is taken.
		Buy(3);
		Assert.Equal(1000, DataSource.ItemCount("coin"));
	}
}
