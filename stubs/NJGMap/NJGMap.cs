// Plain stand-in for the NJG MiniMap plug-in: the map's settings, texture, bounds and mini map view, holding their values.
using UnityEngine;

public class NJGMap : MonoBehaviour
{
	public class MiniMap
	{
		public float zoom = 1f;
		public Transform target;
		public Vector2 panning;

		public void ResetPanning() { panning = Vector2.zero; }
	}

	public bool showBounds = true;
	public bool setBoundsManually;
	public Vector3 customBounds;
	public Vector3 customBoundsCenter;
	public string worldName = "";
	public Texture2D mapTexture;
	public Vector3 boundsSize;
	public Vector3 boundsCenter;

	[System.NonSerialized] MiniMap m_MiniMap;
	public MiniMap miniMap => m_MiniMap ?? (m_MiniMap = new MiniMap());

	public void SetTexture(Texture2D texture) { mapTexture = texture; }

	// Only manual bounds are modelled: the map covers the custom bounds.
	public void UpdateBounds()
	{
		if (!setBoundsManually) return;
		boundsSize = customBounds;
		boundsCenter = customBoundsCenter;
	}
}

public class NJGMapItem : Behaviour { }
