/*
 * Loads a visitor atlas asset bundle by name and, once it arrives, moves a set of NGUI sprites
 * onto that atlas. The targets come either as a UISprite array or as an ArrayList of UISprites,
 * and BaseCallBack handles only one of the two, checking the array first. Each sprite keeps the
 * last underscore-separated part of its old name, takes the loaded object's name as a prefix, and
 * is resized to the atlas sprite's size. After a non-null load the optional external callback
 * runs.
 */
using System;
using System.Collections;
using UnityEngine;

public class VisitorAtlasAssetCallback : AssetCallBackBase
{
    /// <summary>
    /// Exactly one of these two fields is non-null, depending on which constructor was used.
    /// </summary>
    private UISprite[] m_tgtList;
    private ArrayList m_tgtArray;

    private GameObject m_obj;

    // デリゲートの型定義
    public delegate void CallBack();

    private CallBack m_extCallBack = null;

    //処理系コールバック
    public VisitorAtlasAssetCallback(ref UISprite[] tgtList_, string name_, CallBack extCb_ = null)
    {
        m_tgtList = tgtList_;
        m_tgtArray = null;
        m_assetName = name_;
        
        m_extCallBack = extCb_;

        // The load is requested at once, so BaseCallBack may run at any later point with the
        // stored targets.
        AssetbundleLoader.getInstance().Load(name_, BaseCallBack);
    }

    //処理系コールバック
    public VisitorAtlasAssetCallback(ref ArrayList tgtArray_, string name_, CallBack extCb_ = null)
    {
        m_tgtList = null;
        m_tgtArray = tgtArray_;
        m_assetName = name_;

        m_extCallBack = extCb_;

        AssetbundleLoader.getInstance().Load(name_, BaseCallBack);
    }

    public void BaseCallBack(UnityEngine.Object obj_)
    {
        // A null asset is logged and nothing is rebound.
        if (obj_ == null)
        {
            Dorbetor.Log.e("PrefabAssetCallBack : null.");
            return;
        }
        m_obj = (GameObject)obj_;

        // The ready flag is set before the sprites are rebound; on a null load it is never set
        // here.
        m_isReady = true;

        UIAtlas atlas = m_obj.GetComponent<UIAtlas>();
        if(m_tgtList != null)
        {
            for (int i = 0; i < m_tgtList.Length; i++)
            {
                // Only the text after the last underscore survives from the old name.
                var spriteTemp = m_tgtList[i].spriteName.Split('_');

                m_tgtList[i].atlas = atlas;
                // Example: an old name "a_b_03" with a loaded object named "x" becomes "x_03".
                m_tgtList[i].spriteName = m_obj.name + "_" + spriteTemp[spriteTemp.Length - 1];

                UISpriteData atlasSprite = m_tgtList[i].GetAtlasSprite();
                // The size comes from the atlas sprite data, so each sprite takes the native size
                // of its new image.
                m_tgtList[i].width = atlasSprite.width;
                m_tgtList[i].height = atlasSprite.height;
            }
        }
        else if(m_tgtArray != null)
        {
            for( int i=0; i<m_tgtArray.Count; i++ )
            {
                UISprite sp = (UISprite)m_tgtArray[i];

                var spriteTemp = sp.spriteName.Split('_');

                sp.atlas = atlas;
                sp.spriteName = m_obj.name + "_" + spriteTemp[spriteTemp.Length - 1];

                Dorbetor.Log.d(sp.spriteName);

                UISpriteData atlasSprite = sp.GetAtlasSprite();
                sp.width = atlasSprite.width;
                sp.height = atlasSprite.height;
            }
        }

        // Runs only after a successful load and after every target has been rebound.
        if(m_extCallBack != null)
        {
            m_extCallBack();
        }
    }
}
