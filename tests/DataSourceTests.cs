/*
 * Exercises DataSource on a fresh save: the throttled commit to Database, timed slot expiry with
 * its OnSlotFree event, the summed properties of equipped items, and the merge of bundled level
 * data into an older progress save.
 */
using System.Collections.Generic;
using Helpers;
using Interfaces;
using SimpleJSON;
using Xunit;

public class DataSourceTests
{
	[Fact]
	public void Commit_WritesEverySixthCallUnlessForced()
	{
		Play.Start();
		// The forced commit syncs the store first, so the stored level stays 1 through five
		// unforced calls and becomes 7 only on the sixth.
		DataSource.Commit(true);
		DataSource.dbUser["level"].AsInt = 7;
		for (int i = 0; i < 5; i++) DataSource.Commit();
		Assert.Equal(1, Database.GetNode("user")["level"].AsInt);
		DataSource.Commit();
		Assert.Equal(7, Database.GetNode("user")["level"].AsInt);
		DataSource.dbUser["level"].AsInt = 8;
		DataSource.Commit(true);
		Assert.Equal(8, Database.GetNode("user")["level"].AsInt);
	}

	[Fact]
	public void ExpireSlots_FreesASlotOnlyWhenNoOtherItemHoldsTime()
	{
		Play.Start();
		// The added item shares the pocket-medicine slot with medicine but lasts 9.5. Under pt-BR,
		// whose decimal mark is a comma, the expiry at 10 shows that this value is read
		// independently of culture.
		DataSource.ITEMS["data"]["tonic"] = JSON.Parse("{\"slot\":\"pocket-medicine\",\"timeEffect\":9.5}");
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("pt-BR");
		List<string> freed = new List<string>();
		DataSource.OnSlotFree += freed.Add;
		DataSource.IncItems("tonic", 1);
		foreach (string id in new[] { "medicine", "tonic", "protein" }) DataSource.EquipItem(id);

		Assert.Equal(2, DataSource.ExpireSlots(10));
		Assert.False(DataSource.IsEquipped("tonic"));
		// Tonic expires at 10, but medicine still holds pocket-medicine, so no slot is announced
		// until medicine also expires at 20.
		Assert.Empty(freed);
		Assert.Equal(2, DataSource.ExpireSlots(20));
		Assert.False(DataSource.IsEquipped("medicine"));
		Assert.Equal(new[] { "pocket-medicine" }, freed);
		Assert.Equal(3, DataSource.ExpireSlots(90));
		Assert.Equal(new[] { "pocket-medicine", "consumable-food" }, freed);
		Assert.True(DataSource.dbUser["inventory"]["protein"] == null);
		// Protein's entry leaves the inventory on expiry, while medicine still counts 5 after
		// EquipItem and expiry.
		Assert.Equal(5, DataSource.ItemCount("medicine"));
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
	}

	[Fact]
	public void FreeSlotAndEquippedPropsSum()
	{
		Play.Start();
		foreach (string id in new[] { "black-glove", "headguard", "energetic", "protein" }) DataSource.EquipItem(id);
		Dictionary<string, float> props = DataSource.EquippedProps();
		Assert.Equal(45f, props["pAtk"]);
		Assert.Equal(25f, props["pDef"]);
		Assert.Equal(20f, props["mBal"]);
		DataSource.FreeSlot("hands");
		Assert.False(DataSource.IsEquipped("black-glove"));
		Assert.True(DataSource.IsEquipped("headguard"));
		// Freeing the hands slot removes black-glove's 10 pAtk, taking the sum from 45 to 35, and
		// leaves headguard equipped.
		Assert.Equal(35f, DataSource.EquippedProps()["pAtk"]);
	}

	[Fact]
	public void Setup_MergesNewLevelsIntoAnOldSave()
	{
		Play.Start();
		JSONNode levels = DataSource.dbProgress["levels"];
		levels[11]["playCount"].AsInt = 2;
		levels[12]["isDeleted"].AsBool = true;
		levels.Remove(13);
		DataSource.Commit(true);
		// Restarting without clear keeps the save. The merge re-adds level 13 with its id and
		// disabled, keeps playCount 2 on level 11 and resets isDeleted on level 12.
		Play.Start(false);
		levels = DataSource.dbProgress["levels"];
		Assert.Equal(14, levels.Count);
		Assert.Equal(13, levels[13]["id"].AsInt);
		Assert.False(levels[13]["enabled"].AsBool);
		Assert.True(levels[11]["enabled"].AsBool);
		Assert.Equal(2, levels[11]["playCount"].AsInt);
		Assert.False(levels[12]["isDeleted"].AsBool);
	}
}
