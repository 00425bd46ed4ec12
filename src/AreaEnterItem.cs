/*
 * Fills one required-item row with its icon and cost, showing the cost in red when the player has
 * too few.
 */
using UnityEngine;

public class AreaEnterItem : MonoBehaviour
{
    public UISprite m_Icon;
    public UILabel m_Cost;

    public void Setup(string itemId, int cost, bool hasItem)
    {
		m_Icon.spriteName = "ico-" + itemId;
        m_Cost.text = cost.ToString();
		m_Cost.color = hasItem ? Color.white : Color.red;
    }
}
