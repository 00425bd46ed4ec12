/*
 * Window shown when an arena is finished; OK returns it to the pool and advances the current level
 * to the next one.
 */
using Gui;
using UnityEngine;

namespace Gui
{
	public class ArenaComplete : BaseWindow
    {
        public override void PoolPicked()
        {
            base.PoolPicked();

            if (Helpers.DSLevel.PlayCount(Game.currentLevel.LevelIndex)==1)
            {
            }
		}

        public void OnOkClick()
        {
            Interfaces.Pool.DropObject(gameObject);

            Game.currentLevel.Next();
        }
	}
}
