// Plain stand-in for the NGUI plug-in's widgets, tables and helpers: they hold their values and lay children out.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100;
	public int height = 100;
	public Color color = Color.white;

	public void SetDimensions(int w, int h) { width = w; height = h; }
	// No anchors are modelled: the widget keeps its size and place.
	public void ResetAndUpdateAnchors() { }
}

public class UILabel : UIWidget { public string text = ""; }
public class UISprite : UIWidget { public string spriteName = ""; }
public class UITexture : UIWidget { public Texture mainTexture; }

public class UIPanel : MonoBehaviour { public float alpha = 1f; }

public class UIProgressBar : MonoBehaviour
{
	float m_Value = 1f;
	public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
}

public class UIScrollView : MonoBehaviour
{
	public UIPanel panel => GetComponentInParent<UIPanel>();
	// Scrolls back to the start: the content's origin.
	public void ResetPosition() { transform.localPosition = Vector3.zero; }
}

// Lays the active children out in order, left to right, by their widget size plus padding;
// columns > 0 starts a new row (downwards) after that many.
public class UITable : MonoBehaviour
{
	public int columns = 0;
	public Vector2 padding = Vector2.zero;

	public void Reposition()
	{
		float x = 0f, y = 0f, rowHeight = 0f;
		int n = 0;
		foreach (Transform child in NGUITools.ActiveChildren(transform)) {
			UIWidget w = child.GetComponent<UIWidget>();
			if (columns > 0 && n > 0 && n % columns == 0) { x = 0f; y -= rowHeight; rowHeight = 0f; }
			child.localPosition = new Vector3(x + padding.x, y - padding.y, 0f);
			x += (w != null ? w.width : 0) + 2f * padding.x;
			rowHeight = Mathf.Max(rowHeight, (w != null ? w.height : 0) + 2f * padding.y);
			n++;
		}
	}
}

// Lays the active children out in order on cells of a fixed size, maxPerLine to a row (0: one row).
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine = 0;

	public void Reposition()
	{
		int n = 0;
		foreach (Transform child in NGUITools.ActiveChildren(transform)) {
			int col = maxPerLine > 0 ? n % maxPerLine : n, row = maxPerLine > 0 ? n / maxPerLine : 0;
			child.localPosition = new Vector3(col * cellWidth, -row * cellHeight, 0f);
			n++;
		}
	}
}

public class UITweener : Behaviour { }
public class TweenScale : UITweener { }
public class TweenAlpha : UITweener { public float value = 1f; }

public static class NGUITools
{
	// A copy of the prefab under the parent, at its origin, on the parent's layer, active.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		go.SetActive(true);
		return go;
	}

	internal static List<Transform> ActiveChildren(Transform t)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) list.Add(t.GetChild(i));
		return list;
	}
}

// Texts from the "Localization" text asset: a header line, then "key,value" lines (value optionally in double quotes).
public static class Localization
{
	static Dictionary<string, string> s_Texts;

	public static string Get(string key)
	{
		if (s_Texts == null) {
			TextAsset asset = Resources.Load("Localization") as TextAsset;
			if (asset == null) return key;
			s_Texts = new Dictionary<string, string>();
			string[] lines = asset.text.Split('\n');
			for (int i = 1; i < lines.Length; i++) {
				string line = lines[i].TrimEnd('\r');
				int comma = line.IndexOf(',');
				if (comma <= 0) continue;
				string value = line.Substring(comma + 1);
				if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
					value = value.Substring(1, value.Length - 2).Replace("\"\"", "\"");
				s_Texts[line.Substring(0, comma)] = value;
			}
		}
		string text;
		return s_Texts.TryGetValue(key, out text) ? text : key;
	}
}
