/*
 * An on-screen IMGUI test harness that downloads an asset bundle from a typed or pasted URL and
 * shows its main asset, either as a texture on a UITexture or, through the UIAtlas on a
 * GameObject, as sprites on a UISprite. OnGUI draws the controls on every pass and starts the
 * loadAssetbundle coroutine. The loading flag hides both load buttons until that coroutine ends,
 * so only one download runs at a time. The coroutine writes loadAtlas, sprite_count, err_msg and
 * the display widgets, and OnGUI then reads them for the shader, sprite-cycling and size labels.
 * Paste reads the clipboard through a cached reflection lookup of a non-public static GUIUtility
 * property.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class AssetbundleTest : MonoBehaviour 
{
	public UITexture dispTexture = null;
	public UISprite dispSprite = null;

	/// <summary>
	/// Index into shaders, advanced by "Shader Change" with a modulo so it wraps: with three
	/// entries, 2 + 1 = 3 % 3 = 0.
	/// </summary>
	int shader_type = 0;
	string[] shaders = new string[]{ "Unlit/Transparent Colored", "Unlit/ChromaPack Opaque", "Unlit/ChromaPack Transparent 18bpp" };

	string loadurl = string.Empty;
	bool loading = false;
	bool sprite_mode = false;
	UIAtlas loadAtlas = null;
	int sprite_count = 0;

	/// <summary>
	/// Last download or processing error shown in red; null means nothing is shown, and it is reset
	/// to null only after a successful load.
	/// </summary>
	string err_msg = null;

	/// <summary>
	/// Uniform scale set by the slider (range 0 to 5) and applied to both widgets on every OnGUI
	/// pass.
	/// </summary>
	float tex_scale = 1.0f;


	static PropertyInfo m_systemCopyBufferProperty = null;
	/// <summary>
	/// Static property, so the reflected getter and setter are called with a null target; both
	/// throw from GetSystemCopyBufferProperty if the property cannot be found.
	/// </summary>
	public static string clipBoard
	{
		get
		{
			PropertyInfo p = GetSystemCopyBufferProperty();
			return (string)p.GetValue(null, null);
		}
		set
		{
			PropertyInfo p = GetSystemCopyBufferProperty();
			p.SetValue(null, value, null);
		}
	}

	void OnEnable()
	{
	}


	// Use this for initialization
	void Start () 
	{}

	void OnGUI()
	{
		// Styles are rebuilt on every OnGUI call, and all Rects below are laid out in the space
		// set by this matrix.
		GUI.matrix = DevGUI.GetScreenFitGUIMatrix();
		GUIStyle buttonStyle = new GUIStyle( GUI.skin.button );
		buttonStyle.fontSize = 20;
		GUIStyle textFieldStyle = new GUIStyle( GUI.skin.textField );
		textFieldStyle.fontSize = 20;
		GUIStyle textAreaStyle = new GUIStyle( GUI.skin.textArea );
		textAreaStyle.fontSize = 20;
		GUIStyle labelStyle = new GUIStyle( GUI.skin.label );
		labelStyle.fontSize = 20;

		GUIStyle redFontStyle = new GUIStyle( GUI.skin.label );
		GUIStyleState errorState = new GUIStyleState();
		errorState.textColor = Color.red;
		redFontStyle.fontSize = 30;
		redFontStyle.alignment = TextAnchor.MiddleCenter;
		redFontStyle.normal = errorState;


		if( GUI.Button( new Rect(10, 70, 180, 50), "Paste", buttonStyle ) ) {
			loadurl = clipBoard;
		}

		GUI.Label( new Rect(10, 20, 50, 30), "url:", labelStyle );
		loadurl = GUI.TextField( new Rect(50, 20, 1050, 30), loadurl, textFieldStyle );

		if( !this.loading && GUI.Button( new Rect(10, 150, 180, 60), "LOAD TEXTURE", buttonStyle ) )
		{
			// The flag is set before the coroutine starts, so the next OnGUI pass no longer draws
			// either load button.
			this.loading = true;
			sprite_mode = false;
			dispTexture.gameObject.SetActive( true );
			dispSprite.gameObject.SetActive( false );
			StartCoroutine( loadAssetbundle( loadurl, false ) );
		}

		if( !this.loading && GUI.Button( new Rect(940, 150, 180, 60), "LOAD SPRITE", buttonStyle ) )
		{
			this.loading = true;
			sprite_mode = true;
			dispTexture.gameObject.SetActive( false );
			dispSprite.gameObject.SetActive( true );
			StartCoroutine( loadAssetbundle( loadurl, true ) );
		}

		// References to the texture and atlas are dropped first, because UnloadUnusedAssets only
		// frees assets nothing still points to; CleanCache then empties the downloaded bundle
		// cache.
		if ( GUI.Button( new Rect(940, 70, 180, 50), "Clean Cache", buttonStyle ) )
		{
			dispTexture.mainTexture = Resources.Load( "DORVELIO/Common/Effect/dot_black" ) as Texture;
			dispTexture.width = 100;
			dispTexture.height = 100;
			dispTexture.gameObject.transform.localPosition = Vector3.zero;
			dispSprite.atlas = null;
			dispSprite.spriteName = string.Empty;
			loadAtlas = null;
			tex_scale = 1.0f;
			Resources.UnloadUnusedAssets ();
			Caching.CleanCache (); 
		}

		if( !sprite_mode )
		{
			if( GUI.Button( new Rect(10, 540, 180, 60), "Shader Change", buttonStyle ) )
			{
				shader_type = ( shader_type + 1 ) % shaders.Length;
				dispTexture.shader = Shader.Find( shaders[shader_type] );
				if( dispTexture.mainTexture != null )
				{
					// Same width rule as in loadAssetbundle: a mipMapBias above 1 is used as the
					// width, otherwise the texture's own width is used; height is left unchanged
					// here.
					if( dispTexture.mainTexture.mipMapBias > 1.0f )
					{
						dispTexture.width = (int)dispTexture.mainTexture.mipMapBias;
					}
					else
					{
						dispTexture.width = dispTexture.mainTexture.width;
					}
				}
			}
			GUI.Label( new Rect(10, 600, 500, 40), "shader:" + shaders[shader_type], labelStyle );
			if( dispTexture.mainTexture != null )
			{
				GUI.Label( new Rect(980, 600, 150, 40), "h:" + dispTexture.height + "  w:" + dispTexture.width, labelStyle );
			}
		}
		else
		{
			if( dispSprite.atlas != null )
			{
				if( GUI.Button( new Rect(10, 540, 180, 60), "Next Sprite", buttonStyle ) )
				{
					// Wraps to the first sprite: with 4 sprites, index 3 becomes 0; the label
					// shows the index plus one.
					sprite_count = ( sprite_count + 1 ) % dispSprite.atlas.spriteList.Count;
					dispSprite.spriteName = dispSprite.atlas.spriteList[sprite_count].name;
					dispSprite.MakePixelPerfect();
				}
				GUI.Label( new Rect(10, 600, 500, 40), "sprite[" + (sprite_count+1) + "/" + dispSprite.atlas.spriteList.Count + "]:" + dispSprite.spriteName, labelStyle );
				GUI.Label( new Rect(980, 600, 150, 40), "h:" + dispSprite.height + "  w:" + dispSprite.width, labelStyle );
			}
		}

		tex_scale = GUI.VerticalSlider(new Rect( 20, 250, 50, 250 ), tex_scale, 5.0f, 0.0f);
		GUI.Label( new Rect(10, 350, 250, 40), "scale:" + tex_scale, labelStyle );
		dispTexture.gameObject.transform.localScale = new Vector3( tex_scale, tex_scale, 1.0f );
		dispSprite.gameObject.transform.localScale = new Vector3( tex_scale, tex_scale, 1.0f );

		if( err_msg != null )
		{
			GUI.Label(new Rect(0,300,1136,40), "err:" + err_msg, redFontStyle);
		}
	}

	// assetbundle用ダウンロードコルーチン
	IEnumerator loadAssetbundle(string url, bool _sprite = false)
	{
		LogDebug(string.Format("AssetBundle Load Start. [{0}]", url));
		LogDebug (url);
		int cnt = 0;
		bool loaded = false;

		// Pre-increment runs trials 1 through 5 and stops early on success.
		while (++cnt <= 5) {
		
			LogDebug (string.Format ("Trial {0}", cnt));

			// Version 1 is passed for every URL, so a bundle already cached for that URL and
			// version is reused instead of downloaded.
			using (WWW w = WWW.LoadFromCacheOrDownload(url, 1)) {
				yield return w;
				if (w.error != null) {
					LogError (string.Format("{0} [{1}]", w.error, url));
					err_msg = w.error;
					// A download error is recorded and the next trial starts.
					continue;
				}
				else {
					try {
						// A null main asset still counts as a successful load and leaves the
						// display unchanged.
						if (w.assetBundle.mainAsset != null) {
							if (_sprite) {
								// A main asset of the wrong type makes this cast throw; the catch
								// records the message and the loop retries.
								GameObject _obj = (GameObject)w.assetBundle.mainAsset;
								loadAtlas = _obj.GetComponent<UIAtlas>();
								dispSprite.atlas = loadAtlas;
								sprite_count = 0;
								if( loadAtlas != null )
								{
									dispSprite.spriteName = dispSprite.atlas.spriteList[sprite_count].name;
									dispSprite.MakePixelPerfect();
								}
							}
							else {
								Texture _tex = (Texture)w.assetBundle.mainAsset;
								dispTexture.mainTexture = _tex;
								if( _tex != null )
								{
									if( _tex.mipMapBias > 1.0f )
									{
										dispTexture.width = (int)_tex.mipMapBias;
									}
									else
									{
										dispTexture.width = _tex.width;
									}
									dispTexture.height = _tex.height;
								}
							}
						}
						// Unload(false) releases the bundle but keeps the assets already assigned
						// to the widgets.
						w.assetBundle.Unload (false);
						w.Dispose ();
						// ロードした AssetBundle を破棄（キャッシュはクリアされない）
						loaded = true;
					} catch (Exception e) {
						LogError(string.Format("{0} [{1}]", e.Message, url));
						if (w.assetBundle != null) {
							w.assetBundle.Unload (false);
						}
						w.Dispose ();
						err_msg = e.Message;
					}
					if (loaded) {
						LogDebug (string.Format ("AssetBundle Load Success. [{0}]", url));
						break;
					}
				}
			}
		}

		// The loading flag is cleared on both paths so the load buttons reappear; err_msg keeps
		// the last error when every trial failed.
		if (!loaded) {
			LogDebug(string.Format("AssetBundle Load Error. [{0}]", url));
			this.loading = false;
		}
		else {
			err_msg = null;
			this.loading = false;
		}
	}


	private void LogDebug(string str)
	{
        Dorbetor.Log.d(str);
    }

	private void LogError(string str)
	{
        Dorbetor.Log.e(str);
    }

	/// <summary>
	/// Lazily resolves and caches the property; while it cannot be found, each call throws.
	/// </summary>
	static PropertyInfo GetSystemCopyBufferProperty()
	{
		if (m_systemCopyBufferProperty == null)
		{
			System.Type T = typeof(GUIUtility);
			m_systemCopyBufferProperty = T.GetProperty( "systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic );

			if (m_systemCopyBufferProperty == null)
			{
				throw new System.Exception( "Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed" );
			}
		}

		return m_systemCopyBufferProperty;
	}
}
