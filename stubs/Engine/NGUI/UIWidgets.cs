// Small working replacement of the NGUI widget library: widgets (UIWidget, UILabel, UISprite, UITexture), panels, roots, layout (UIGrid, UITable), text lists, follow targets, NGUIText and NGUITools.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100, height = 100;
	public float alpha { get => color.a; set => color.a = value; }
	public void SetDirty() { }
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	string mText = "";
	public string text { get => mText; set => mText = value ?? ""; }
	public int fontSize = 16;
	public Font trueTypeFont;
	public Effect effectStyle;
}

public class UIAtlas : MonoBehaviour { }

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();
	public int manualHeight = 720;
	public int activeHeight => manualHeight;
	public float pixelSizeAdjustment => Screen.height > 0 ? (float)activeHeight / Screen.height : 1f;
	protected void OnEnable() { list.Add(this); }
	protected void OnDisable() { list.Remove(this); }

	/// <summary>The message to every active object (the widgets all live under roots).</summary>
	public static void Broadcast(string funcName) { EngineHost.SendToAll(funcName); }
}

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject, selectedObject;
}

public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public bool disableIfInvisible = true;
}

public class EnvelopContent : MonoBehaviour
{
	public void Execute() { }
}

public class UIScrollView : MonoBehaviour
{
	public void Scroll(float delta) { }
	public void ResetPosition() { }
	public void Press(bool pressed) { }
}

public class UITextList : MonoBehaviour
{
	public readonly List<string> lines = new List<string>();
	public float scrollValue;
	/// <summary>The label that shows the lines, one a line.</summary>
	public UILabel textLabel;
	public void Add(string text) { lines.Add(text); if (textLabel != null) textLabel.text = string.Join("\n", lines); }
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public Arrangement arrangement;
	public int maxPerLine;
	public float cellWidth = 200f, cellHeight = 200f;
	public bool repositionNow;

	protected void Start() { Reposition(); }
	protected void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	/// <summary>Places the active children in cells, row after row (or column after column).</summary>
	public void Reposition()
	{
		int x = 0, y = 0;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding;
	public bool repositionNow;

	protected void Start() { Reposition(); }
	protected void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	/// <summary>Places the active children in rows of `columns` (0: one row), each cell as large as the child's widget.</summary>
	public void Reposition()
	{
		float x = 0, y = 0, rowHeight = 0;
		int col = 0;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeSelf) continue;
			var w = t.GetComponent<UIWidget>();
			float cw = w != null ? w.width : 0, ch = w != null ? w.height : 0;
			t.localPosition = new Vector3(x + padding.x, y - padding.y, t.localPosition.z);
			x += cw + padding.x * 2;
			rowHeight = Mathf.Max(rowHeight, ch + padding.y * 2);
			if (++col >= columns && columns > 0) { col = 0; x = 0; y -= rowHeight; rowHeight = 0; }
		}
	}
}

public static class NGUIText
{
	static readonly Regex symbols = new Regex(@"\[(?:-|/?[bisuc]|/?su[bp]|url=[^\]]*|/url|[0-9A-Fa-f]{6}|[0-9A-Fa-f]{8})\]");

	public static string EncodeColor(Color c)
	{
		int r = Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255), g = Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255), b = Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255);
		return ((r << 16) | (g << 8) | b).ToString("X6");
	}

	/// <summary>The text without its colour and style tags ([rrggbb], [-], [b] ...).</summary>
	public static string StripSymbols(string text) => text == null ? null : symbols.Replace(text, "");
}

public static class NGUITools
{
	/// <summary>A copy of the prefab under the parent, at its origin, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			var t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetChildLayer(Transform t, int layer)
	{
		foreach (Transform child in t) { child.gameObject.layer = layer; SetChildLayer(child, layer); }
	}
}
