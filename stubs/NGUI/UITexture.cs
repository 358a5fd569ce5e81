// Stand-in for NGUI (not rebuilt): UITexture, a widget showing a whole texture, with its own shader and the
// part of the texture shown (uvRect). The values are kept; nothing is drawn.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Shader mShader;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	public Shader shader
	{
		get { return mShader; }
		set { mShader = value; }
	}

	public Rect uvRect
	{
		get { return mRect; }
		set { mRect = value; }
	}

	/// <summary>Asks for the texture's draw call to be rebuilt; nothing is drawn.</summary>
	public void SetDirty() { }

	/// <summary>Gives the widget the size of the part of the texture it shows.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex != null && mType == Type.Simple)
		{
			mWidth = Mathf.RoundToInt(tex.width * mRect.width);
			mHeight = Mathf.RoundToInt(tex.height * mRect.height);
		}
	}
}
