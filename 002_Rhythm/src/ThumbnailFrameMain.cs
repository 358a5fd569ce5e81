/*
 * Fills one row of three album thumbnail slots from a shared list, starting texture loads for open
 * entries and hiding their backs. An isLoadTex flag lets LoadTex run only once, and HideTex also
 * sets it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThumbnailFrameMain : MonoBehaviour {

	//テクスチャ読み込み
	private bool isLoadTex = false;
	public bool LoadTex(List<ThumbnailBaseMain.AlbumThumbnailData> list_, int idxTop_)
	{
		if (isLoadTex){	return false;	}
		for(int i=0; i<3; i++)
		{
			// idxTop_ is a row index: with idxTop_ 2 the slots read items 6, 7 and 8, and if the
			// list holds 7 items, slots 1 and 2 only have their backs hidden.
			int value_ = (idxTop_ * 3) + i;
			
			if(list_.Count <= value_)
			{
				Transform trans_ = transform.SafeFind ("ThumbnailBack_" + i);
				trans_.gameObject.SetActive(false);
				continue;
			}
			
			ThumbnailBaseMain.AlbumThumbnailData data_ = list_[value_];
			
			if(!data_.isOpen){	continue;	}
			
			Transform trans1_ = transform.SafeFind ("Thumbnail_" + i);
			UITexture tex = trans1_.GetSafeComponent<UITexture>();

			new TextureAssetCallBack(ref tex, data_.assetName, OnFinishedLoadTex);

			trans1_.gameObject.SetActive(true);
			
			Transform trans2_ = transform.SafeFind ("ThumbnailBack_" + i);
			trans2_.gameObject.SetActive(false);
		}
		
		isLoadTex = true;
		
		return true;
	}
	
	public void OnFinishedLoadTex(UITexture tex_)
	{
		tex_.transform.SafeFind ("Loading").gameObject.SetActive(false);
	}
	
	public void HideTex()
	{
        for (int i = 0; i < 3; i++)
        {
            Transform trans2_ = transform.SafeFind("ThumbnailBack_" + i);
            UITexture tex = trans2_.GetSafeComponent<UITexture>();
            tex.mainTexture = Resources.Load<Texture>("ARPG/Menu/card_blank_transparency");
        }
		isLoadTex = true;
	}
}
