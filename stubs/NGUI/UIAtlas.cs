// Stand-in for NGUI (not rebuilt): UIAtlas, a texture holding many sprites, each described by a UISpriteData.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
	// Missing art: an atlas that holds no sprites (a blank placeholder) has every sprite asked of it, blank (0 x 0),
	// one per name, so that its callers share and resize it as they do a real atlas's sprite data.
	[System.NonSerialized] Dictionary<string, UISpriteData> mBlankSprites = new Dictionary<string, UISpriteData>();

	public List<UISpriteData> spriteList { get { return mSprites; } }

	/// <summary>The sprite of that name, or null (a blank atlas: blank sprite data of that name).</summary>
	public UISpriteData GetSprite(string name)
	{
		if (mSprites.Count == 0)
		{
			UISpriteData blank;
			if (!mBlankSprites.TryGetValue(name ?? "", out blank)) mBlankSprites[name ?? ""] = blank = new UISpriteData { name = name ?? "" };
			return blank;
		}
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sp in mSprites)
			if (sp != null && sp.name == name) return sp;
		return null;
	}
}

/// <summary>One sprite of an atlas: its name and its size in pixels.</summary>
[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int width = 0;
	public int height = 0;
}
