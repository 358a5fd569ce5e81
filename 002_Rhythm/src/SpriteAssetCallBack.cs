/*
 * Loads a texture through AssetbundleLoader and wraps it as a full-size Sprite with a centered
 * pivot. BaseCallBack stores the sprite, sets m_isReady and calls the optional callback. If the
 * load returns null, it logs, sets m_isReady and leaves m_sprite unchanged.
 */
using System;
using UnityEngine;
using System.IO;


public class SpriteAssetCallBack : AssetCallBackBase
{
	public delegate void CallBack( Sprite _sprite );
	
	Sprite m_sprite = null;
	private CallBack m_extCallBack = null;


	public SpriteAssetCallBack( ref Sprite _sprite ,string _name, CallBack _extCb = null )
		: base()
	{
	    // Only the current value is copied; the caller's variable never receives the loaded
	    // sprite.
	    m_sprite = _sprite;
	    m_assetName = _name;
	    m_extCallBack = _extCb;
		AssetbundleLoader.getInstance().Load( _name, BaseCallBack );
	}
	
	public Sprite GetSprite()
	{
		return m_sprite;
	}

	public Texture GetTexture()
	{
		return m_sprite.texture;
	}

	public void BaseCallBack( UnityEngine.Object _obj )
	{
		if( _obj == null )
		{
			Dorbetor.Log.e( "Sprite call back : null." );
			m_isReady = true;
			return;
		}
		Texture2D tex = ( Texture2D )_obj;
		Sprite sp = Sprite.Create( tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f) );
		m_sprite = sp;
		m_isReady = true;
		if( m_extCallBack != null )
		{
			m_extCallBack( m_sprite );
		}
	}
}
