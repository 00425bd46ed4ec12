/*
 * Drives the player-controlled fighter on top of Fighter. While picked from the pool it registers
 * itself as Game.player and starts at level 1. Attacks, incoming hits and the end of a block all
 * restart a three-second aggression timer that LateUpdate counts down. Equipment mirrors
 * Helpers.DataSource: OnEnable subscribes to OnEquipChange, and each change hides all gear and
 * re-applies the equipped items' materials. GiveItem turns XP gifts into level-ups, and each
 * playing frame pushes level, XP, life, balance and powerup state to the stats GUI.
 */
using UnityEngine;
using System.Collections.Generic;
using Gui;

namespace Actors
{
    public class Player : Fighter
    {
        [Header("Player Settings")]
		public SkinnedMeshRenderer m_HeadGuard;
		public SkinnedMeshRenderer m_LeftGlove;
		public SkinnedMeshRenderer m_RightGlove;
		public SkinnedMeshRenderer m_TShirt;
		public SkinnedMeshRenderer m_Pants;

		[Space(20)]
		
		public Transform m_SlotLeftHand;
		public Transform m_SlotRightHand;
		public Transform m_SlotLeftLeg;
		public Transform m_SlotRightLeg;
		/// <summary>
		/// Seconds left before IsAgressive is cleared; 0 or less means the timer is idle. Attacks,
		/// hits received and EndBlock set it to 3.
		/// </summary>
		float m_AgressiveTime = 0;

		/// <summary>
		/// Fighter this player last hit or was hit by. TurnNearestEnemy prefers it over a fresh
		/// search while it stays close and unfrozen.
		/// </summary>
		Fighter m_LastEnemy;
		
		static Dictionary<string, int> eq;
		
		
		
		// Event Handlers
		void OnEnable()
		{
			// Applies the current equipment right away as well as on every later OnEquipChange.
			Helpers.DataSource.OnEquipChange += UpdateEquips;
			UpdateEquips();
		}
		
		void OnDisable()
		{
			// Mirrors the subscription in OnEnable, so a disabled player stops reacting to equip
			// changes and shows no gear.
			Helpers.DataSource.OnEquipChange -= UpdateEquips;
			UnequipAll();
		}
		
		
		
		
		public override void PoolAdded()
		{
			base.PoolAdded();
			m_AgressiveTime=0;
		}
		
		public override void PoolPicked()
		{
			base.PoolPicked();
			
			
			Game.player = this;
			// Paired with the removal in PoolDrop; the handler itself is empty.
			Game.OnChangeState += OnChangeState;
			
			// Starts from level 1 of the player stats table and targets the enemy layer mask.
			Setup(Helpers.DataSource.PC_STATS, 1, Config.ENEMY_LAYER);
		}
		
		public override void PoolDrop()
		{
			base.PoolDrop();
			
			Game.player = null;
			Game.OnChangeState -= OnChangeState;
		}
		
		public override void Reset()
		{
			base.Reset();
			// Toggles navigation off and on and clears the path, so a reused player starts without
			// a leftover route.
			SetNavMeshEnable(false);
			SetNavMeshEnable(true);
			ResetPath();
			
			IsAgressive= false;
		}
		void OnChangeState(States state)
		{
			
		}
		
        void LateUpdate()
        {
			// The timer and GUI only advance in the playing state, so pauses and cutscenes freeze
			// the aggression countdown.
			if (Game.State != States.playng)
            {
                return;
            }

			if (m_AgressiveTime>0)
			{
				m_AgressiveTime -= Time.deltaTime;
				// Example: at 60 fps, about 180 frames pass after a reset to 3 before this is
				// reached.
				if (m_AgressiveTime<=0)
				{
					IsAgressive = false;
				}
			}
			
			UpdateGui();
        }
        
        /// <summary>
        /// Faces the attack target. This is the last enemy if it is unfrozen and within
        /// MIN_DISTANCE_TO_HIT (2 units); otherwise it is the nearest unfrozen collider on the
        /// enemy layer within MIN_DISTANCE_TO_TURN (7 units). The player does not turn when no
        /// candidate is found.
        /// </summary>
        void TurnNearestEnemy()
        {
	        // Vector3.zero doubles as the "no target" marker; LookAt runs only when some other
	        // position was found.
	        Vector3 lastPos = Vector3.zero;
	        
	        if (m_LastEnemy!=null && !m_LastEnemy.IsFrozen && Vector3.Distance(transform.position, m_LastEnemy.transform.position)<=Config.MIN_DISTANCE_TO_HIT)
	        {
		        lastPos = m_LastEnemy.transform.position;
	        }
	        else
	        {
		        Collider[] cols = Physics.OverlapSphere(transform.position, Config.MIN_DISTANCE_TO_TURN, Config.ENEMY_LAYER);
				if (cols.Length == 0)
				{
					return;
				}
				// Starts well above the 7-unit search radius, so the first eligible collider
				// always wins the comparison.
				float nearest = 5000;
				for (int c=0; c<cols.Length; c++)
				{
					float dist = Vector3.Distance(cols[c].transform.position, transform.position);
					if (dist<nearest)
					{
						// Colliders without a Fighter component are still accepted as targets;
						// only frozen fighters are skipped.
						Fighter enemy = cols[c].GetComponent<Fighter>();
						if (enemy!=null && enemy.IsFrozen)
						{
							continue;
						}
						
						nearest = dist;
						lastPos = cols[c].transform.position;
					}
				}
	        }
	        

			if (lastPos != Vector3.zero)
			{
				transform.LookAt(lastPos);
			}
        }
		
		public void StartBlock()
		{
			IsBlocking = true;
		}
		
		/// <summary>
		/// Ending a block restarts the 3-second timer but leaves IsAgressive as it was.
		/// </summary>
		public void EndBlock()
		{
			m_AgressiveTime = 3;
			IsBlocking = false;
		}

		
		
		
		/// <summary>
		/// Before the base sequence runs, a super hit spawns a pooled "SuperHit" object on the limb
		/// slot that sequence uses. The player then turns toward a target and is marked aggressive
		/// for 3 seconds.
		/// </summary>
		public override void PlaySequence(Sequences sequence, bool superHit)
		{
		    if (superHit)
		    {
			    switch (sequence)
			    {
			        // Sequences 1 and 3 use the right hand, 2 and 4 the left hand, and 5 the right
			        // leg; any other sequence spawns no effect.
			        case Sequences.sequence_01: Interfaces.Pool.PickObject("SuperHit", m_SlotRightHand.gameObject).SetActive(true); break;
			        case Sequences.sequence_02: Interfaces.Pool.PickObject("SuperHit", m_SlotLeftHand.gameObject).SetActive(true); break;
			        case Sequences.sequence_03: Interfaces.Pool.PickObject("SuperHit", m_SlotRightHand.gameObject).SetActive(true); break;
			        case Sequences.sequence_04: Interfaces.Pool.PickObject("SuperHit", m_SlotLeftHand.gameObject).SetActive(true); break;
			        case Sequences.sequence_05: Interfaces.Pool.PickObject("SuperHit", m_SlotRightLeg.gameObject).SetActive(true); break;
			    }  
		    }
		    
		    TurnNearestEnemy();
		    m_AgressiveTime=3;
		    IsAgressive = true;
			base.PlaySequence(sequence, superHit);
		}
		
        override public Fighter Hit(int hitHeight)
        {
            // Stores whatever fighter the base hit returns as the preferred target for
            // TurnNearestEnemy.
            m_LastEnemy = base.Hit(hitHeight);
            return m_LastEnemy;
        }
		
		public override void OnReceiveHit(Fighter source, int hitHeight)
		{
			// Set before the base handling, so the attacker becomes the preferred turn target.
			this.m_LastEnemy = source;
			base.OnReceiveHit(source, hitHeight);
			m_AgressiveTime=3;
		    IsAgressive = true;
			
			// Checked after the base handling. A knocked-down player gets up on its own 2.5
			// seconds later through GiveUp, and each such hit schedules another call.
			if (IsKnockedDown)
			{
				Invoke("GiveUp", 2.5f);
			}
		}
		
		protected override void OnAnimationPlay(int hitHeight)
		{
			base.OnAnimationPlay(hitHeight);
			
			// A hit of height 3 counts as a finished combo in the level statistics.
			if (hitHeight == 3)
				Helpers.DSLevel.CompleteCombos++;
		}
		
		void GiveUp()
		{
			IsKnockedDown = false;
		}

        /// <summary>
        /// Gives an item to the player.
        /// </summary>
        /// <param name="itemId">Item identifier.</param>
        /// <param name="count">Count.</param>
		public void GiveItem(string itemId, int count)
		{
			Helpers.DataSource.IncItems(itemId, count);

			// XP is added first, then spent in chunks of the current level's xpToUpgrade for as
			// long as DecItems reports success, so one large gift can cross several levels.
			if (itemId == "xp")
			{
				bool levelUpTextToShow = false;
				// Example: with a threshold of 100 and 250 XP held, the first pass removes 100 and
				// levels up. The next pass reads the threshold for whatever level m_Level now
				// holds.
				while (Helpers.DataSource.DecItems("xp", Helpers.DataSource.PC_STATS["data"][m_Level-1]["xpToUpgrade"].AsInt))
				{
					// At PLAYER_MAX_LEVEL (30) the XP is still consumed and the level-up effect
					// still shows, but no level is gained.
					if (m_Level<Config.PLAYER_MAX_LEVEL)
					{
						LevelUp();
					}
					levelUpTextToShow = true;
				}
				if (levelUpTextToShow)
				{
					// Spawned once per gift, however many levels were gained.
					Interfaces.Pool.PickObject("LevelUp", gameObject).SetActive(true);
				}
			}
		}
		
		void LevelUp()
		{
			// Raises the stored user level, rebuilds stats from that level's row of PC_STATS, then
			// saves the user data.
			Helpers.DataSource.dbUser["level"].AsInt++;
			
			Setup(Helpers.DataSource.PC_STATS, Helpers.DataSource.dbUser["level"].AsInt, Config.ENEMY_LAYER);
			
			Helpers.DataSource.Commit(false);
		}
		
		
		override public void Die(bool removeBody)
        {
			// removeBody is ignored and the body always stays. The game then switches to the dead
			// state and opens the GameOver window.
			base.Die(false);
			Game.State = States.dead;
            Game.gui.ShowWindow("GameOver");
        }
        
		void UpdateGui()
		{
			if (Game.State != States.playng)
            {
                return;
            }
			GuiManager.playerStats.SetLevel(m_Level);
			// m_Level-1 indexes the PC_STATS data rows, so level 1 reads row 0.
			GuiManager.playerStats.SetXp(Helpers.DataSource.ItemCount("xp"), Helpers.DataSource.PC_STATS["data"][m_Level-1]["xpToUpgrade"].AsInt);
		    GuiManager.playerStats.SetLife(GetLifePercent());
		    GuiManager.playerStats.SetBalance(GetBalancePercent(), IsKnockedDown);
		    // The powerup icons show whether medicine and energetic are currently equipped.
		    GuiManager.playerStats.SetPowerups(Helpers.DataSource.IsEquipped(Helpers.GameItems.medicine.ToString()), 
		                                       Helpers.DataSource.IsEquipped(Helpers.GameItems.energetic.ToString()));
		}
		
		/// <summary>
		/// Consumes one unit and equips the item only if it is not already equipped and one unit
		/// could be removed. Medicine also restores 25 life on use.
		/// </summary>
		public void UseItem(Helpers.GameItems itemId)
		{
			if (!Helpers.DataSource.IsEquipped(itemId.ToString()) && 
			    Helpers.DataSource.DecItems(itemId.ToString(), 1))
			{
				Helpers.DataSource.EquipItem(itemId.ToString(), true);
				if (itemId == Helpers.GameItems.medicine)
					AddLife(25);
			}
            
		}

        /// <summary>
        /// Set meshes for equipament.
        /// </summary>
        /// <param name="itemId">Item identifier to be equipped.</param>
        public void Wear(string itemId)
        {
            string itemSlot = Helpers.DataSource.ItemSlot(itemId);

            switch (itemSlot)
            {
                case "head":
                    // Copies the pooled material's properties into the shared material, so every
                    // renderer sharing that material changes too. Slots other than head and hands
                    // are ignored.
                    m_HeadGuard.sharedMaterial.CopyPropertiesFromMaterial((Material)Interfaces.Pool.GetSimpleObject(itemId));
					m_HeadGuard.gameObject.SetActive(true);
                    break;
                case "hands":
                    // Both gloves receive the same item's material.
                    m_LeftGlove.sharedMaterial.CopyPropertiesFromMaterial(Interfaces.Pool.GetSimpleObject(itemId) as Material);
					m_LeftGlove.gameObject.SetActive(true);
                    m_RightGlove.sharedMaterial.CopyPropertiesFromMaterial(Interfaces.Pool.GetSimpleObject(itemId) as Material);
					m_RightGlove.gameObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Hide all equipaments.
        /// </summary>
        void UnequipAll()
        {
            m_HeadGuard.gameObject.SetActive(false);
            m_LeftGlove.gameObject.SetActive(false);
            m_RightGlove.gameObject.SetActive(false);
        }
        
        void UpdateEquips()
        {
            // Hides all gear first so items no longer equipped disappear, then wears each equipped
            // item and recalculates the bonus stats.
            UnequipAll();

            List<string> theList = Helpers.DataSource.GetEquippedItems();

            for (int i=0; i<theList.Count; i++)
            {
                Wear(theList[i]);    
            }

			ExtraStats();
        }
        
		
    }
}
