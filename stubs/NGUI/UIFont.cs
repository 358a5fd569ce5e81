// Stand-in for NGUI (not rebuilt): UIFont, a bitmap font, and its BMFont data: the glyphs it has, by character code.
using System.Collections.Generic;
using UnityEngine;

public class UIFont : MonoBehaviour
{
	[SerializeField] BMFont mFont = new BMFont();

	public BMFont bmFont { get { return mFont; } }
}

[System.Serializable]
public class BMFont
{
	[SerializeField] List<BMGlyph> mSaved = new List<BMGlyph>();

	/// <summary>The glyph for that character code, or null if the font has none. A font that holds no glyphs (a blank
	/// placeholder: missing art) has a blank glyph for every character asked of it.</summary>
	public BMGlyph GetGlyph(int index)
	{
		foreach (BMGlyph g in mSaved)
			if (g != null && g.index == index) return g;
		return mSaved.Count == 0 ? new BMGlyph { index = index } : null;
	}
}

[System.Serializable]
public class BMGlyph
{
	public int index;
}
