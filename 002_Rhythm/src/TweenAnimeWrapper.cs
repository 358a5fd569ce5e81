/*
 * Wraps a tween prefab as a child effect. Awake instantiates it under this object, gives it and
 * all its descendants this layer, collects its UITweeners and hides it. Play shows the instance,
 * rewinds and enables every tweener, and can play a common SE. Update hides the instance again
 * once isPlaying turns false.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// プレハブにアニメを登録し、描画順序を変更するためのラッパーコンポーネント
/// </summary>
public class TweenAnimeWrapper : EffectWrapper {

	// 描画タイミング登録用
	public enum RenderType {
		FRONT,	/// ノーツ前描画
		BACK,	/// ノーツ後描画
	}
	
	[SerializeField]
	GameObject prefabTweenAnime;	// tweenアニメのプレハブ

	[SerializeField]
	string m_onSoundCueName = string.Empty;
	
	GameObject instanceTweenAnime;	// tweenアニメのインスタンス
	List<UITweener> m_tweenList;
	
	public bool m_PlayOnEnable = false;
	
	void Awake()
	{
		instanceTweenAnime = (GameObject)Object.Instantiate(prefabTweenAnime);
		instanceTweenAnime.transform.parent = this.transform;
		instanceTweenAnime.transform.localScale = Vector3.one;
		instanceTweenAnime.transform.localPosition = Vector3.zero;
		// 初期化時にTweenコンポーネントを全て持ってくる
		m_tweenList = new List<UITweener>(instanceTweenAnime.GetComponentsInChildren<UITweener>());
		// Tweenコンポーネントが一つもなかった時
		if(m_tweenList.Count == 0){
			// With no tweeners, the list stays null, so Play, Update and isPlaying do nothing.
			m_tweenList = null;
		}
		/// 子GameObjectのLayerも親に設定してやらないとダメっぽい

		SetLayerByRecursive(instanceTweenAnime, this.gameObject.layer);
		instanceTweenAnime.SetActive(false);
	}

	static void SetLayerByRecursive(GameObject go, int layer)
	{
		go.layer = layer;
		for(int i = 0; i < go.transform.childCount; i++){
			SetLayerByRecursive(go.transform.GetChild(i).gameObject, layer);
		}
	}
	

	void Update(){
		
		if(m_tweenList == null)
		{
			return;
		}
		if(instanceTweenAnime.activeSelf && !isPlaying)
		{
			instanceTweenAnime.SetActive(false);
		}
	}

	void OnEnable()
	{
		if(m_PlayOnEnable)
		{
			Play(false);
		}
	}

	/// tweenアニメを最初から再生
	public override void Play(bool isRefresh = false)
	{
		if(m_tweenList == null){
			return;
		}
		instanceTweenAnime.SetActive(true);
		for(int i = 0; i < m_tweenList.Count;i++ )
		{
			m_tweenList[i].ResetToBeginning();
			m_tweenList[i].enabled = true;
		}
		// An empty cue name plays the animation without sound.
		if(m_onSoundCueName == string.Empty)
		{
			return;
		}
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, m_onSoundCueName);
	}
	
	public override bool isPlaying{
		get{
			if(m_tweenList == null){
				return false;
			}
			// True while any tweener is enabled and active in the hierarchy; Find returns null
			// when none is.
			return m_tweenList.Find(item=>item.enabled && item.gameObject.activeInHierarchy) != null;
		}
	}

}
