using UnityEngine;
using System.Collections.Generic;

//============================================
//応援スタンプ生成メイン
//============================================
/// <summary>
/// Shows the cheer stamps that friends left on this player's theatre, at the spots where they put
/// them. Each stamp plays its animation and then hides.
/// </summary>
public class StampGeneratorMain : MonoBehaviour
{
	private HashGeneric m_stampHash;
	private List<GameObject> m_stampList = new List<GameObject>();
	private bool m_isGenerate = false;

	//============================================
	//スタンプがあるか確認して出す
	//============================================
	public void Check()
	{
		List<CheerStampData> list = Singleton<UserStatus>.GetInstance().cheerStampList;
		List<CheerStampAssetData> assetList = Singleton<UserStatus>.GetInstance().cheerStampAssetList;
		if( list == null || assetList == null )
		{
			return;
		}

		// The stamps are made once; later checks play the stamps already made again.
		if( m_isGenerate )
		{
			foreach( GameObject stamp in m_stampList )
			{
				stamp.SetActive(true);
			}
			return;
		}
		m_isGenerate = true;
		m_stampHash = TheatreStampParam.CreateHash( assetList );
		foreach( CheerStampData data in list )
		{
			CreateStamp( data.Clone() );
		}
	}

	private void CreateStamp( CheerStampData data_ )
	{
		TheatreStampParam param = m_stampHash.Get<TheatreStampParam>( data_.stamp_mst_id );
		// A stamp whose master row is missing is not shown.
		if( param == null )
		{
			return;
		}
		new AssetBundleLoadCallback(
			param.PrefabName,
			( obj_ ) => { OnFinishedAssetBundleLoad( obj_, data_ ); } );
	}

	private void OnFinishedAssetBundleLoad( UnityEngine.Object obj_, CheerStampData data_ )
	{
		// The positions are in the same UI units the stamp select panel recorded them in.
		GameObject stamp = GameObject.Instantiate( obj_ ) as GameObject;
		stamp.transform.parent = this.transform;
		stamp.transform.localPosition = new Vector3( data_.stamp_pos_x, data_.stamp_pos_y, 0.0f );
		stamp.transform.localScale = Vector3.one;
		AnimationFinishCtrl finishCtrl = stamp.AddComponent<AnimationFinishCtrl>();
		finishCtrl.SetCallback( new AnimationFinishCtrl.Callback( this.OnFinishedStampAnimation ) );
		stamp.SetActive(true);
		m_stampList.Add( stamp );
	}

	private void OnFinishedStampAnimation( GameObject tgt_ )
	{
		tgt_.SetActive(false);
	}
}
