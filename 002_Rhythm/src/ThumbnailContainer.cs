/*
 * Init creates two CardThumbnail instances from a prefab under this object. Each time the object
 * is enabled, every thumbnail's TweenJoin progress is set to match mSampleTween, so they animate
 * in step with it.
 */
using UnityEngine;

public class ThumbnailContainer : MonoBehaviour {
	/// <summary>
	/// CardThumbnail のサンプル用TweenJoin
	/// </summary>
	public TweenAlpha mSampleTween;

	public CardThumbnail[] mCardThumbnail = new CardThumbnail[2];

	public void Init( GameObject _CardThumbnailPrefab )
	{
		// 1
		GameObject ThumbnailM = (GameObject)GameObject.Instantiate( _CardThumbnailPrefab );
		ThumbnailM.transform.parent = this.transform;
		ThumbnailM.name = "0CardThumbnailM";
		// The two thumbnails are stacked vertically at y = 66 and y = −166.
		ThumbnailM.transform.localPosition = new Vector3 (            0f , 66f ,0f );
		ThumbnailM.transform.localScale = Vector3.one;
		mCardThumbnail[0] = ThumbnailM.transform.GetComponent<CardThumbnail>();

		// 2
		GameObject ThumbnailS = (GameObject)GameObject.Instantiate( _CardThumbnailPrefab );
		ThumbnailS.transform.parent = this.transform;
		ThumbnailS.name = "1CardThumbnailM";
		ThumbnailS.transform.localPosition = new Vector3 (          0f , -166f ,0f );
		ThumbnailS.transform.localScale = Vector3.one;
		mCardThumbnail[1] = ThumbnailS.transform.GetComponent<CardThumbnail>();
	}

	void OnEnable(){
		// Syncing is skipped when the array or mSampleTween is unset, and empty slots are passed
		// over.
		for(int cardTNNo = 0; mCardThumbnail != null && mSampleTween != null && cardTNNo < mCardThumbnail.Length; cardTNNo++){
			if( mCardThumbnail[cardTNNo] != null){
				mCardThumbnail[cardTNNo].TweenJoin.tweenFactor = mSampleTween.tweenFactor;
			}
		}
	}
}
