// Stand-in for NGUI (not rebuilt): UILabel, a widget showing text in a font, with NGUI's [markup]. The text
// and its style are kept; nothing is drawn. Fonts are not read: where the code asks for the printed size,
// the text is measured plainly, each character fontSize high and fontSize wide (half that for Latin-1),
// laid out left-aligned from the widget's top-left corner.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }

	[SerializeField] UIFont mFont;
	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] Vector2 mEffectDistance = Vector2.one;
	[SerializeField] Color mGradientTop = Color.white;
	[SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public UIFont bitmapFont
	{
		get { return mFont; }
		set { mFont = value; }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = value; }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { mEffectStyle = value; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}

	public Vector2 effectDistance
	{
		get { return mEffectDistance; }
		set { mEffectDistance = value; }
	}

	public Color gradientTop
	{
		get { return mGradientTop; }
		set { mGradientTop = value; }
	}

	public Color gradientBottom
	{
		get { return mGradientBottom; }
		set { mGradientBottom = value; }
	}

	/// <summary>The height of one printed line.</summary>
	public int lineHeight { get { return mFontSize; } }

	/// <summary>Gives the widget the size of its printed text.</summary>
	public void AssumeNaturalSize()
	{
		List<string> lines = PrintedLines(null);
		float w = 0f;
		foreach (string line in lines) w = Mathf.Max(w, LineWidth(line));
		mWidth = Mathf.Max(2, Mathf.CeilToInt(w));
		mHeight = Mathf.Max(2, lines.Count * mFontSize);
	}

	/// <summary>The [url=…] link under a world position, or null.</summary>
	public string GetUrlAtPosition(Vector3 worldPos)
	{
		List<KeyValuePair<int, string>> urls = new List<KeyValuePair<int, string>>();
		List<string> lines = PrintedLines(urls);
		Vector3 local = cachedTransform.InverseTransformPoint(worldPos);
		Vector2 po = pivotOffset;
		float fromLeft = local.x + po.x * mWidth;
		float fromTop = (1f - po.y) * mHeight - local.y;
		if (fromLeft < 0f || fromTop < 0f) return null;
		int row = Mathf.FloorToInt(fromTop / mFontSize);
		if (row >= lines.Count) return null;

		int index = 0;
		for (int i = 0; i < row; ++i) index += lines[i].Length + 1;
		string line = lines[row];
		float x = 0f;
		int col = 0;
		for (; col < line.Length; ++col)
		{
			x += CharWidth(line[col]);
			if (x > fromLeft) break;
		}
		if (col == line.Length) return null;
		index += col;

		// urls holds, in order, each link's start in the printed text (with its url) and its end (with null).
		string url = null;
		foreach (KeyValuePair<int, string> u in urls)
		{
			if (u.Key > index) break;
			url = u.Value;
		}
		return url;
	}

	// The text as printed, without its markup, split into lines; collects where links start and end.
	List<string> PrintedLines(List<KeyValuePair<int, string>> urls)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		string s = mText;
		for (int i = 0; i < s.Length; )
		{
			if (s[i] == '[')
			{
				int end = i;
				int sub = 0;
				bool bold = false, italic = false, underline = false, strike = false;
				if (NGUIText.ParseSymbol(s, ref end, null, false, ref sub, ref bold, ref italic, ref underline, ref strike))
				{
					if (urls != null && s.Length > i + 5 && string.CompareOrdinal(s, i, "[url=", 0, 5) == 0)
						urls.Add(new KeyValuePair<int, string>(sb.Length, s.Substring(i + 5, end - i - 6)));
					else if (urls != null && string.CompareOrdinal(s, i, "[/url]", 0, 6) == 0)
						urls.Add(new KeyValuePair<int, string>(sb.Length, null));
					i = end;
					continue;
				}
			}
			sb.Append(s[i]);
			++i;
		}
		return new List<string>(sb.ToString().Split('\n'));
	}

	float CharWidth(char c) { return c < 0x100 ? mFontSize * 0.5f : mFontSize; }

	float LineWidth(string line)
	{
		float w = 0f;
		foreach (char c in line) w += CharWidth(c);
		return w;
	}
}
