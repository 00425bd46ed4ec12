/*
 * Keeps game state in static SimpleJSON trees: read-only config (pc and npc stats, levels, items)
 * loaded from data files, plus progress, user and arena trees that Setup loads from the database,
 * creates or migrates. The other members read these trees, so Setup runs first. Commit writes all
 * three stored trees back and batches calls that are not forced. Equipping a timed item starts a
 * countdown on a HostBehaviour that calls ExpireSlots every second; ExpireSlots unequips or
 * removes expired items, raises OnSlotFree and OnEquipChange, and switches the host off when no
 * timer is left. DSLevel records level stats, goal stars and arena scores, and DSFacebook stores
 * the linked account.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

namespace Helpers
{
	#region DataSource
	public static class DataSource {
		/// <summary>
		/// EquipItem sets this flag, and ExpireSlots consumes it to report result 2 once.
		/// </summary>
		static bool m_ItemsChange = false;
		/// <summary>
		/// Setup creates this host once. It stays active only while an equipped timed item is
		/// counting down.
		/// </summary>
		static HostBehaviour m_DataSourceBehaviour = null;

		/// <summary>
		/// Receives the slot name once no equipped item in that slot has time left.
		/// </summary>
		public static System.Action<string> OnSlotFree = null;
		public static System.Action OnEquipChange = null;

		public static JSONNode dbProgress;
		public static JSONNode dbUser;
		public static JSONNode dbArena;

		//Config Data:
		public static JSONNode NPC_STATS;
		public static JSONNode PC_STATS;
		public static JSONNode LEVELS;
		public static JSONNode ITEMS;

		public static void Setup(){

			PC_STATS = JSON.Parse(ResourceManager.LoadDataFile("pc_stats"));
			NPC_STATS = JSON.Parse(ResourceManager.LoadDataFile("npc_stats"));
			LEVELS = JSON.Parse(ResourceManager.LoadDataFile("levels"));
			ITEMS = JSON.Parse(ResourceManager.LoadDataFile("items"));
			
			//Load progress
			dbProgress = Interfaces.Database.GetNode("progress");
			bool firstTime = false;
			if (dbProgress == null) {
				// A store with no saved progress starts as an empty object at version 1.
				dbProgress = JSON.Parse("{}");
				dbProgress ["version"].AsInt = 1;
				firstTime = true;
			}
			//Added/Modified levels:
			for(int i=0; i<LEVELS["data"].Count; i++) {
				// An entry without "stars" is new, for example a level added to the config later,
				// so it gets a locked default entry. Entries that exist keep their progress, but
				// "isDeleted" is copied from the config on every start.
				if (dbProgress["levels"][i]["stars"] == null) {
					dbProgress["levels"][i]["id"].AsInt = LEVELS["data"][i]["id"].AsInt;
					dbProgress["levels"][i]["stars"].AsInt = 0;
					dbProgress["levels"][i]["enabled"].AsBool = false;
					dbProgress["levels"][i]["playCount"].AsInt = 0;
				}
				dbProgress["levels"][i]["isDeleted"].AsBool = LEVELS["data"][i]["isDeleted"].AsBool;
			}
			if (firstTime) {
				// A fresh install unlocks only the Config.FIRST_LEVEL entry.
				dbProgress["levels"][Config.FIRST_LEVEL]["id"].AsInt = 0;
				dbProgress["levels"][Config.FIRST_LEVEL]["stars"].AsInt = 0;
				dbProgress["levels"][Config.FIRST_LEVEL]["enabled"].AsBool = true;
				dbProgress["levels"][Config.FIRST_LEVEL]["playCount"].AsInt = 0;
			}

			//Load Arena:
			dbArena = Interfaces.Database.GetNode("arena");
			if (dbArena == null) {
				dbArena = JSONNode.Parse("{}");
				dbArena ["version"].AsInt = 1;
			}

			//Load User data
			dbUser = Interfaces.Database.GetNode("user");
			if (dbUser == null) {
				dbUser = JSONNode.Parse("{}");
				// A new user starts with 1000 coins, 5 energetic and 5 medicine, with music and fx
				// on. Each SetConfigActive forces a Commit, which works here because the progress
				// and arena trees are already set.
				dbUser ["version"].AsInt = 1;

				dbUser["level"].AsInt = 1;
				dbUser["inventory"]["xp"]["count"].AsInt = 0;
				dbUser["inventory"]["coin"]["count"].AsInt = 1000;
				dbUser["inventory"]["red-coin"]["count"].AsInt = 0;
				
				dbUser["inventory"]["energetic"]["count"].AsInt = 5;
				dbUser["inventory"]["medicine"]["count"].AsInt = 5;
				
				DataSource.SetConfigActive("music",true);
				DataSource.SetConfigActive("fx",true);

			}
			// Migration step: stores at version 1 or lower, new users included, get the default
			// account id "0" and the name "Me", then move to version 2.
			if (dbUser["version"].AsInt <= 1) {
				dbUser ["facebookId"].Value = "0";
				dbUser ["facebookName"].Value = "Me";
				dbUser ["version"].AsInt = 2;
			}
			//End User

			//Commit setter
			Commit(true);

			//DataSource Behaviour
			if (m_DataSourceBehaviour == null) {
				// SetAction leaves the host inactive with a one-second interval, and EquipItem
				// switches it on.
				m_DataSourceBehaviour = new GameObject("DataSourceBehaviour").AddComponent<HostBehaviour>();
				m_DataSourceBehaviour.SetAction(StaticAction, 1.0f);
			}

			//Update data
			ExpireSlots (int.MaxValue);
			// The ExpireSlots call above passes int.MaxValue as elapsed time, so every timed item
			// still equipped from the last session expires at once. The flag and counter are then
			// reset.
			m_ItemsChange = false;
			m_CommitTrys = 0;
		}

		/// <summary>
		/// Counts Commit calls since the last write.
		/// </summary>
		static int m_CommitTrys = 0;
		/// <summary>
		/// Writes to the database only when forced or on the sixth call that is not forced. For
		/// example, five DecItems calls raise the counter to 5 without a write, the sixth reaches 6
		/// and writes, and the counter returns to 0.
		/// </summary>
		public static void Commit(bool force = false) {
			m_CommitTrys ++;

			if(m_CommitTrys > 5 || force) {
				Interfaces.Database.SetNode ("progress", dbProgress.SaveToBase64());
				Interfaces.Database.SetNode ("user", dbUser.SaveToBase64());
				Interfaces.Database.SetNode ("arena", dbArena.SaveToBase64());
				Interfaces.Database.Commit();
				m_CommitTrys = 0;
			}
		}

		/// <summary>
		/// Each tick takes one second off the timers, to match the one-second interval Setup gives
		/// the host.
		/// </summary>
		static void StaticAction(){
			ExpireSlots (1.0f);
		}

		/// <summary>
		/// Unequips every inventory item whose config slot matches. It raises no event and does not
		/// commit.
		/// </summary>
		public static void FreeSlot(string slot){
			string itemID = string.Empty;
			for(int i=0; i<dbUser["inventory"].Count; i++){
				itemID = dbUser["inventory"][i]["id"].Value;
				if (ITEMS ["data"] [itemID] ["slot"].Value == slot) {
					dbUser["inventory"][itemID]["equipped"].AsBool = false;
				}
			}
		}

		/// <summary>
		/// True once any equipped inventory item sits in that config slot.
		/// </summary>
		public static bool SlotInUse(string slot){
			string itemID = string.Empty;
			for(int i=0; i<dbUser["inventory"].Count; i++){
				itemID = dbUser["inventory"][i]["id"].Value;
				if (ITEMS ["data"] [itemID] ["slot"].Value == slot && dbUser["inventory"][itemID]["equipped"].AsBool) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the largest time left among equipped items in the slot, or 0 when none has time
		/// left. For example, equipped items with 12.5 and 3 left give 12.5.
		/// </summary>
		public static float SlotFreeAt(string slot){
			string itemID = string.Empty;
			float freeAt = 0f;
			for(int i=0; i<dbUser["inventory"].Count; i++){
				itemID = dbUser["inventory"][i]["id"].Value;
				if (itemID == string.Empty)
					continue;
				if (ITEMS ["data"] [itemID] ["slot"].Value == slot && dbUser["inventory"][itemID]["equipped"].AsBool
				    && dbUser["inventory"][itemID]["timeEffect"].AsFloat > freeAt) {
					freeAt = dbUser["inventory"][itemID]["timeEffect"].AsFloat;
				}
			}
			return freeAt;
		}

		/// <summary>
		/// Expires the slots.
		/// </summary>
		/// <returns>1 = minor FX; 2 = major FX; 3 = all done</returns>
		public static int ExpireSlots(float delta){
			// usedItems counts the equipped timed items ticked in this call, and changedItems
			// counts those among them that expired.
			int changedItems = 0;
			int usedItems = 0;

			JSONNode myItem;

			// Walks backward because Remove(i) shifts the entries after i.
			for(int i=(dbUser["inventory"].Count -1); i>=0; i--){
				myItem = dbUser["inventory"][i];
				if (ItemTimeEffect(myItem["id"].Value) > 0.0f && myItem["equipped"].AsBool) { //Expire use itens
						// For example, 1.0 left minus a delta of 1.0 reaches 0 and the item
						// expires.
						myItem["timeEffect"].AsFloat -= delta;
						usedItems++;
						if (myItem["timeEffect"].AsFloat <= 0.0f){
							// When none of the item is left, its whole entry is removed. Otherwise
							// it is only unequipped, which keeps its count and also raises
							// OnEquipChange.
							if (ItemCount(myItem["id"].Value) <= 0) { //Is equipped, but no more exist
								dbUser["inventory"].Remove(i);
							} else {
								EquipItem(myItem["id"].Value, false);
							}
							changedItems++;
							// The slot counts as free only if no other equipped item in it still
							// has time left.
							if (OnSlotFree != null && SlotFreeAt(ItemSlot(myItem["id"].Value)) == 0.0f) {
								OnSlotFree(ItemSlot(myItem["id"].Value));
							}
						}
				} //end timeEffect
			}

			if (changedItems > 0 && OnEquipChange != null) {
				OnEquipChange();
			}
			
			// For example, with two timed items running and one expiring, the result is 2. When
			// both expire it is 3, and when neither expires it is 1, unless an equip since the
			// last call makes it 2. With no timed items running the result is 0.
			if (usedItems > 0) {
				if (usedItems == changedItems){
					if (m_DataSourceBehaviour != null) {
						// Switching the host off stops the ticks until EquipItem starts another
						// timed item.
						m_DataSourceBehaviour.gameObject.SetActive(false);
					}
					return 3; //All done!
				}
				if (changedItems > 0 || m_ItemsChange) {
					m_ItemsChange = false;
					return 2;
				}
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Leaves the count unchanged and returns false when too few are held. For example, holding
		/// 3 coins and removing 5 fails.
		/// </summary>
		public static bool DecItems(string itemId, int count){
			if (dbUser["inventory"][itemId]["count"].AsInt < count) {
				return false;
			}
			dbUser["inventory"][itemId]["count"].AsInt = dbUser["inventory"][itemId]["count"].AsInt - count;

			Commit(false);
			
			return true;
		}

		public static bool IncItems(string itemId, int count){
			// Writing the id lets the loops that read "id" by index find this entry.
			dbUser["inventory"][itemId]["id"] = itemId;
			dbUser["inventory"][itemId]["count"].AsInt = dbUser["inventory"][itemId]["count"].AsInt  + count;
			
			if (itemId == "coin") {
				// Coins also count toward the current level's coin statistic.
				DSLevel.CoinsCollected += count;
			}
			
			Commit(false);
			
			return true;
		}

		public static int ItemCount(string itemId){
			// An id that is not in the inventory reads as 0.
			return dbUser["inventory"][itemId]["count"].AsInt;
		}

		/// <summary>
		/// Returns the item's config duration, or 0 when it has none, which marks the item as
		/// untimed.
		/// </summary>
		public static float ItemTimeEffect(string itemId){
			string str = ITEMS["data"][itemId]["timeEffect"].Value;
			if (str == string.Empty) {
				return 0.0f;
			}
			// Config numbers use a decimal point, whatever the device's culture.
			return float.Parse (str, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static string ItemSlot(string itemId){
			return ITEMS["data"][itemId]["slot"].Value;
		}

		/// <summary>
		/// Maps each prop name to its value for one item. A name listed twice for the same item
		/// makes Add throw.
		/// </summary>
		public static Dictionary<string,float> ItemProps(string itemId){
			Dictionary<string,float> props = new Dictionary<string, float>();

			for(int i=0; i<ITEMS["data"][itemId]["props"].Count; i++){
				props.Add (ITEMS["data"][itemId]["props"][i]["name"].Value, ITEMS["data"][itemId]["props"][i]["value"].AsFloat);
			}

			return props;
		}

		/// <summary>
		/// Adds up props with the same name across all equipped items. For example, two items with
		/// speed 5 give speed 10.
		/// </summary>
		public static Dictionary<string,float> EquippedProps(){
			Dictionary<string,float> props = new Dictionary<string, float>();
			List<string> items = GetEquippedItems();

			for(int i=0; i <items.Count; i++){
				foreach(KeyValuePair<string,float> itemProp in ItemProps(items[i])){
					if (props.ContainsKey(itemProp.Key)) {
						props[itemProp.Key] = props[itemProp.Key] + itemProp.Value;
					} else {
						props.Add (itemProp.Key, itemProp.Value);
					}
				}
			}

			return props;
		}

		//========================================

		public static void EquipItem(string itemId, bool equip = true){
			// The id is written so the index loops that read "id" see this entry.
			dbUser["inventory"][itemId]["id"] = itemId;
			dbUser["inventory"][itemId]["equipped"].AsBool = equip;
			if (equip) {
				m_ItemsChange = true;

				// Equipping a timed item resets its timer to the full config duration and switches
				// the host on, which needs Setup to have created it.
				if (ItemTimeEffect (itemId) > 0.0f) {
					dbUser ["inventory"] [itemId] ["timeEffect"].AsFloat = ItemTimeEffect (itemId);
					m_DataSourceBehaviour.gameObject.SetActive (true);
				}
			}
			// Raised on both equip and unequip.
			if (OnEquipChange != null) {
				OnEquipChange();
			}
		}

		public static bool IsEquipped(string itemId){

			if (itemId == string.Empty)
				return false;

			return dbUser["inventory"][itemId]["equipped"].AsBool;
		}

		/// <summary>
		/// Skips entries with no "id", such as the default inventory entries Setup creates with
		/// only a count.
		/// </summary>
		public static List<string> GetEquippedItems(){
			List<string> items = new List<string>();

			string item;
			for(int i=0; i <dbUser["inventory"].Count; i++){
				item = dbUser["inventory"][i]["id"].Value;
				if (item == string.Empty)
					continue;

				if (dbUser["inventory"][i]["equipped"].AsBool) {
					items.Add (item);
				}
			}
			return items;
		}

		public static int UserLevel(){
			return dbUser["level"].AsInt;
		}

		/// <summary>
		/// The stored value only rises. For example, with 7 stored, setting 5 leaves 7.
		/// </summary>
		public static int SequenceId{
			get { 
				return dbUser["sequenceID"].AsInt;
			}
			set {
				if (value > dbUser["sequenceID"].AsInt)
					dbUser["sequenceID"].AsInt = value;
			}
		}

		public static bool IsConfigActive(string configName){
			// A setting that was never written reads as false.
			return dbUser["config"][configName].AsBool;
		}

		public static void SetConfigActive(string configName, bool active){
			// Each change forces an immediate database write.
			dbUser["config"][configName].AsBool = active;
			Commit(true);
		}

		public static bool ToggleConfig(string configName){
			bool changeTo = !IsConfigActive(configName);
			SetConfigActive(configName, changeTo);
			return changeTo;
		}
		
	}
	#endregion

	/// <summary>
	/// One arena leaderboard row. Time holds the whole seconds stored by SaveTimeArena, and Me
	/// marks the current account's row.
	/// </summary>
	public struct TimeArenaRecord{
		public int Ranking;
		public string FacebookId;
		public string Name;
		public int Time;
		public bool Me;

		public TimeArenaRecord(int r, string f,string n, int t, bool m){
			Ranking = r;
			FacebookId = f;
			Name = n;
			Time = t;
			Me = m;
		}
	}

	/// <summary>
	/// Counters for the level being played. ResetStats clears them, gameplay and IncItems("coin")
	/// fill them, and CommitStatistics stores them.
	/// </summary>
	public static class DSLevel{
		public static float LevelTime;
		public static int DefeatedMastiffs;
		public static int DefeatedHoundwars;
		public static int CoinsCollected;
		public static int CompleteCombos;
		
		//==========================================
		public static void ResetStats(){
			LevelTime = 0.0f;
			DefeatedMastiffs = 0;
			DefeatedHoundwars = 0;
			CoinsCollected = 0;
			CompleteCombos = 0;
		}

		/// <summary>
		/// Floors the level time to whole seconds, stores each statistic through Goal, counts
		/// defeats of both kinds together for maxDefeateds, adds one play, and forces a commit.
		/// </summary>
		public static void CommitStatistics(int levelIdx){
			int seconds = Mathf.FloorToInt(LevelTime);
			Goal (levelIdx, StatisticItems.minTime, seconds);
			Goal (levelIdx, StatisticItems.maxDefeatedMastiffs, DefeatedMastiffs);
			Goal (levelIdx, StatisticItems.maxDefeatedHoundwars, DefeatedHoundwars);
			Goal (levelIdx, StatisticItems.maxDefeateds, DefeatedMastiffs + DefeatedHoundwars);
			Goal (levelIdx, StatisticItems.maxCoinsCollected, CoinsCollected);
			Goal (levelIdx, StatisticItems.maxCompleteCombos, CompleteCombos);
			DataSource.dbProgress ["levels"] [levelIdx] ["playCount"].AsInt = DataSource.dbProgress ["levels"] [levelIdx] ["playCount"].AsInt + 1;
			DataSource.Commit (true);
		}

		//==========================================
		public static int Id(int levelIdx){
			return DataSource.LEVELS ["data"] [levelIdx]["id"].AsInt;
		}
		public static string Title(int levelIdx){
			return DataSource.LEVELS ["data"] [levelIdx]["title"].Value.ToUpper();
		}
		public static string Description(int levelIdx){
			return DataSource.LEVELS ["data"] [levelIdx]["description"].Value.ToUpper();
		}
		public static void Unlock(int levelIdx){
			DataSource.dbProgress ["levels"] [levelIdx] ["enabled"].AsBool = true;
		}

		/// <summary>
		/// Returns -1 when the level sets no goal for this statistic, otherwise the best value
		/// stored.
		/// </summary>
		public static int Score(int levelIdx, StatisticItems item) {
			if (DataSource.LEVELS["data"][levelIdx]["goals"][item.ToString()] == null ) {
				return -1;
			}
			return  DataSource.dbProgress["levels"][levelIdx][item.ToString()].AsInt;
		}
		public static int ScoreGoal(int levelIdx, StatisticItems item){
			if (DataSource.LEVELS["data"][levelIdx]["goals"][item.ToString()] == null ) {
				return -1;
			}
			return  DataSource.LEVELS["data"][levelIdx]["goals"][item.ToString()].AsInt;
		}

		/// <summary>
		/// For "min" statistics it keeps the smallest value recorded, with -1 meaning none yet, and
		/// for "max" statistics the largest. It sets the star flag when the level has a goal and
		/// returns it. For example, with minTime 90 stored, a goal of 80 and a new value of 75, the
		/// best becomes 75, the star is earned, Total rises by 75 and Last becomes 75. With the
		/// default value of -1 it only re-checks the star.
		/// </summary>
		public static bool Goal(int levelIdx, StatisticItems item, int value = -1)
		{
			string itemStr = item.ToString();
			// A statistic that was never stored reads as -1, so a first "max" value of 0 still
			// replaces it.
			int itemValue = DataSource.dbProgress["levels"][levelIdx][itemStr] == null? -1 : DataSource.dbProgress["levels"][levelIdx][itemStr].AsInt;
			bool achou = false;

			if (value >= 0) {
					if ((itemStr.StartsWith ("min") && (itemValue == -1 || value < itemValue)) ||
						 (itemStr.StartsWith ("max") && (value > itemValue))) {
						itemValue = value;
					}
			}

			//After set itemValue it can returne star value ;)
			if (DataSource.LEVELS["data"][levelIdx]["goals"][itemStr] != null) {
				int lvlGoalValue = DataSource.LEVELS["data"][levelIdx]["goals"][itemStr].AsInt;
				achou = ((itemStr.StartsWith ("min") && itemValue <= lvlGoalValue && itemValue >= 0) ||
					     (itemStr.StartsWith ("max") && (itemValue >= lvlGoalValue)));
				DataSource.dbProgress["levels"][levelIdx][itemStr + "Star"].AsBool = achou;
			}

			if (value >= 0) {
					DataSource.dbProgress ["levels"] [levelIdx] [itemStr].AsInt = itemValue;
					DataSource.dbProgress ["levels"] [levelIdx] [itemStr + "Total"].AsInt = //Total
						DataSource.dbProgress ["levels"] [levelIdx] [itemStr + "Total"].AsInt + value;
					DataSource.dbProgress ["levels"] [levelIdx] [itemStr + "Last"].AsInt = value; //Last time
			}
			return achou;
		}

		/// <summary>
		/// Lists only the statistics whose goal for the level is greater than 0.
		/// </summary>
		public static List<StatisticItems> Goals(int levelIdx)
		{
			List<StatisticItems> goals = new List<StatisticItems>();

			foreach(StatisticItems si in System.Enum.GetValues(typeof(StatisticItems))){
				if(DataSource.LEVELS["data"][levelIdx]["goals"][si.ToString()] != null && DataSource.LEVELS["data"][levelIdx]["goals"][si.ToString()].AsInt > 0) {
					goals.Add(si);
				}
			}
			return goals;
		}

		public static int PlayCount(int levelIdx)
		{
			return DataSource.dbProgress["levels"][levelIdx]["playCount"].AsInt;
		}

		/// <summary>
		/// Includes coin and xp only when their amount is positive, and returns an empty map when
		/// the level has no "rewards".
		/// </summary>
		public static Dictionary<string, int> Rewards(int levelIdx){
			Dictionary<string, int> rewards = new Dictionary<string, int>();
			if (DataSource.LEVELS["data"][levelIdx]["rewards"] == null) {
				return rewards;
			}
			
			if (DataSource.LEVELS["data"][levelIdx]["rewards"]["coin"].AsInt > 0){
				rewards.Add("coin", DataSource.LEVELS["data"][levelIdx]["rewards"]["coin"].AsInt);
			}
			if (DataSource.LEVELS["data"][levelIdx]["rewards"]["xp"].AsInt > 0){
				rewards.Add("xp", DataSource.LEVELS["data"][levelIdx]["rewards"]["xp"].AsInt);
			}

			return rewards;
		}

		public static bool IsArena(int levelIdx){
			// A level counts as an arena when its gameMode starts with "arena".
			return DataSource.LEVELS["data"][levelIdx]["gameMode"].Value.StartsWith("arena");
		}

		public static void ClearTimeArena(int levelIdx){
			// Replaces the level's "ARENA"+index score table with an empty object.
			string levelArena = "ARENA" + levelIdx.ToString();
			DataSource.dbArena["scores"][levelArena] = new JSONClass ();
		}

		/// <summary>
		/// Scores are stored per "fb"+id. A new time replaces the stored one when none is stored
		/// (0), or when it is lower with lessTime set, or higher without it. For example, with 42
		/// stored and lessTime set, 40.7 replaces it, 40 is stored and previewsTime keeps 42.
		/// </summary>
		public static void SaveTimeArena(int levelIdx, int ranking, string facebookId, string facebookName, float time, bool lessTime){
			string levelArena = "ARENA" + levelIdx.ToString ();
			string playerArena = "fb" + facebookId;
			int existTime = DataSource.dbArena ["scores"] [levelArena] [playerArena] ["time"].AsInt;
			if (existTime == 0 || 
				(lessTime && existTime > time) ||
			    (!lessTime && existTime < time)){
				if(existTime == 0)
					DataSource.dbArena ["scores"] [levelArena] [playerArena] ["previewsTime"].AsInt = -1;
				else
					DataSource.dbArena ["scores"] [levelArena] [playerArena] ["previewsTime"].AsInt = existTime;

				DataSource.dbArena ["scores"] [levelArena] [playerArena] ["time"].AsInt = Mathf.FloorToInt(time);
				DataSource.dbArena ["scores"] [levelArena] [playerArena] ["ranking"].AsInt = ranking;
				DataSource.dbArena ["scores"] [levelArena] [playerArena] ["facebookId"] = facebookId;
				DataSource.dbArena ["scores"] [levelArena] [playerArena] ["facebookName"] = facebookName;
				DataSource.dbArena ["scores"] [levelArena] [playerArena] ["me"].AsBool = facebookId == DSFacebook.FacebookId;
				DataSource.dbArena ["scores"] [levelArena] [playerArena] ["dateTime"] = System.DateTime.UtcNow.Ticks.ToString ();
			}

			// The current account's score is also saved under id "0". That second call has id "0",
			// so it does not repeat.
			if (facebookId == DSFacebook.FacebookId && facebookId != "0") {
				SaveTimeArena (levelIdx, ranking, "0", facebookName, time, lessTime);
			}
		}

		/// <summary>
		/// A player with no score gives zeros and empty strings.
		/// </summary>
		public static TimeArenaRecord UserScore(int levelIdx, string facebookId = "0"){
			string levelArena = "ARENA" + levelIdx.ToString ();
			string playerArena = "fb" + facebookId;

			return new TimeArenaRecord (DataSource.dbArena ["scores"] [levelArena] [playerArena] ["ranking"].AsInt,
			                            DataSource.dbArena ["scores"] [levelArena] [playerArena] ["facebookId"].Value, 
			                            DataSource.dbArena ["scores"] [levelArena] [playerArena] ["facebookName"].Value, 
			                            DataSource.dbArena ["scores"] [levelArena] [playerArena] ["time"].AsInt,
			                            DataSource.dbArena ["scores"] [levelArena] [playerArena] ["me"].AsBool);
		}

		public static List<TimeArenaRecord> TimeArenaRecords (int levelIdx){
			string levelArena = "ARENA" + levelIdx.ToString ();
			List<TimeArenaRecord> records = new List<TimeArenaRecord>();

			for(int i=0; i<DataSource.dbArena["scores"][levelArena].Count; i++){

				// When logged in, entries under id "0" are skipped because SaveTimeArena copies
				// the user's own score there, so the user would appear twice.
				if(FBManager.IsLoggedIn && DataSource.dbArena ["scores"] [levelArena] [i] ["facebookId"].Value == "0")
					continue;

				records.Add (new TimeArenaRecord(DataSource.dbArena ["scores"] [levelArena] [i] ["ranking"].AsInt,
				                            DataSource.dbArena ["scores"] [levelArena] [i] ["facebookId"].Value, 
				                            DataSource.dbArena ["scores"] [levelArena] [i] ["facebookName"].Value, 
				                            DataSource.dbArena ["scores"] [levelArena] [i] ["time"].AsInt,
				                            DataSource.dbArena ["scores"] [levelArena] [i] ["me"].AsBool));

			}
			return records;
		}
	}

	/// <summary>
	/// Stores the linked account's id, name and friend list in the user tree.
	/// </summary>
	public static class DSFacebook {

		/// <summary>
		/// Setting up an account clears any friend list saved before.
		/// </summary>
		public static void Setup(string id, string name){
			DataSource.dbUser ["facebookId"] = id;
			DataSource.dbUser ["facebookName"] = name;
			DataSource.dbUser ["facebookFriends"] = string.Empty;
		}

		public static string FacebookId {
			get {
				return DataSource.dbUser ["facebookId"].Value;
			}
		}
		public static string FacebookName {
			get {
				return DataSource.dbUser ["facebookName"].Value;
			}
		}
		public static void AddFriends (JSONNode node)
		{
			DataSource.dbUser ["facebookFriends"] = node;
		}
		public static string[] FriendIds(){
			// Takes the "id" of each friend node in order, and an empty list gives an empty array.
			string[] ids = new string[DataSource.dbUser["facebookFriends"].Count];
			for(int i=0; i<DataSource.dbUser["facebookFriends"].Count; i++){
				ids[i] = DataSource.dbUser["facebookFriends"][i]["id"].Value;
			}
			return ids;
		}

		public static void UpdateRanking(int levelId, System.Action<bool> result){
			if (FBManager.IsLoggedIn) {
				TimeArenaRecord userScore = DSLevel.UserScore (levelId, FacebookId);
				// The ranking is refreshed only after the score send completes; the result
				// callback gets whether the send succeeded.
				FBManager.SendTimeScore (levelId, userScore.Time, (bool sendResult) => {
					FBManager.GetTimeRanking(levelId);
					result (sendResult);
				});
			} else {
				// With no login, the callback gets false at once and nothing is sent.
				result (false);
			}
		}
	}
}
