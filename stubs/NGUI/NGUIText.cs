// Stand-in for NGUI (not rebuilt): NGUIText, the text helpers: reading NGUI's [markup] symbols out of a string.
// Symbols: [RRGGBB] and [RRGGBBAA] push a colour, [-] pops it, [AA] sets alpha, [b] [i] [u] [s] [sub] [sup]
// [c] [url=…] and their [/…] closings.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUIText
{
	/// <summary>
	/// Reads the symbol starting at text[index], if it is one: moves index past it, applies it to the colour
	/// stack and the style flags (sub: 1 subscript, 2 superscript), and returns true.
	/// </summary>
	public static bool ParseSymbol(string text, ref int index, List<Color> colors, bool premultiply,
		ref int sub, ref bool bold, ref bool italic, ref bool underline, ref bool strike)
	{
		if (text == null || index < 0 || index + 2 >= text.Length || text[index] != '[') return false;
		int close = text.IndexOf(']', index + 1);
		if (close < 0) return false;
		string tag = text.Substring(index + 1, close - index - 1);
		string lower = tag.ToLowerInvariant();

		switch (lower)
		{
			case "-":
				if (colors != null && colors.Count > 1) colors.RemoveAt(colors.Count - 1);
				break;
			case "b": bold = true; break;
			case "/b": bold = false; break;
			case "i": italic = true; break;
			case "/i": italic = false; break;
			case "u": underline = true; break;
			case "/u": underline = false; break;
			case "s": strike = true; break;
			case "/s": strike = false; break;
			case "sub": sub = 1; break;
			case "sup": sub = 2; break;
			case "/sub":
			case "/sup": sub = 0; break;
			case "c":
			case "/c":
			case "/url":
				break;
			default:
				if (lower.StartsWith("url=") && tag.Length > 4) break;
				if (tag.Length == 2 && IsHex(tag))
				{
					if (colors != null && colors.Count > 0)
					{
						Color c = colors[colors.Count - 1];
						c.a = Hex(tag, 0) / 255f;
						colors[colors.Count - 1] = c;
					}
					break;
				}
				if ((tag.Length == 6 || tag.Length == 8) && IsHex(tag))
				{
					if (colors != null)
					{
						Color c = new Color(Hex(tag, 0) / 255f, Hex(tag, 2) / 255f, Hex(tag, 4) / 255f,
							tag.Length == 8 ? Hex(tag, 6) / 255f : (colors.Count > 0 ? colors[colors.Count - 1].a : 1f));
						if (premultiply) { c.r *= c.a; c.g *= c.a; c.b *= c.a; }
						colors.Add(c);
					}
					break;
				}
				return false;
		}
		index = close + 1;
		return true;
	}

	/// <summary>The text without its markup symbols.</summary>
	public static string StripSymbols(string text)
	{
		if (text == null) return null;
		StringBuilder sb = new StringBuilder(text.Length);
		int sub = 0;
		bool bold = false, italic = false, underline = false, strike = false;
		for (int i = 0; i < text.Length; )
		{
			if (text[i] == '[' && ParseSymbol(text, ref i, null, false, ref sub, ref bold, ref italic, ref underline, ref strike))
				continue;
			sb.Append(text[i]);
			++i;
		}
		return sb.ToString();
	}

	static bool IsHex(string s)
	{
		foreach (char ch in s)
			if (!((ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F'))) return false;
		return true;
	}

	static int Hex(string s, int at) { return System.Convert.ToInt32(s.Substring(at, 2), 16); }
}
