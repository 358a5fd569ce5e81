/*
 * Plays the gacha result sequence as one coroutine. It runs a sheet-peeling stage through
 * GachaGrindAnimeController, then a character entrance, then either per-card reveals or a single
 * all-cards result screen, and finally calls the finish callback. PlayGacha drives every step and
 * swaps in one effect prefab at a time through MakeAnimePrefab, which destroys the instance held
 * in the shared _obj reference before creating the next. RequestSkip sets m_skipFlag, and
 * PlayGacha clears it before each wait loop, so one press only cuts short the stage playing at
 * that moment.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GachaAnimeController : MonoBehaviour {

	public delegate void CallbackFinish();

	/// <summary>
	/// Runs the peeling stage and is deactivated once the character entrance animation is running.
	/// </summary>
	public GachaGrindAnimeController m_gachaAnimeCtrl;

	/// <summary>
	/// Indexed by MakeAnimePrefab: 0 is the entrance and card-open effect, 1 the single-card
	/// reveal, 2 the all-cards result screen.
	/// </summary>
	public GameObject[] m_animePrefab;

	public GameObject m_skipButton;

	//テクスチャロード用
	private TextureLoderWrapper m_textureLoderWrapper;

	/// <summary>
	/// Set from outside by RequestSkip and polled by every wait loop in PlayGacha.
	/// </summary>
	private bool m_skipFlag = false;
	private bool m_sheetListEffectSkipFlag = false;

	/// <summary>
	/// Set by OnFinishGacha, which PlayGacha hands to the peeling controller; the coroutine polls
	/// it every frame until the peeling stage reports it is done.
	/// </summary>
	private bool m_finishEffect = false;

	private void Start () {
	}

	public void RequestSkip() {
		m_skipFlag = true;
	}

	/// <summary>
	/// Uses the preloaded texture when the optional wrapper exists and holds one for this name;
	/// otherwise it falls back to a TextureAssetCallBack built from the same texture reference and
	/// name.
	/// </summary>
	private void SetupTexture(ref UITexture texture,string name){
		if (null != m_textureLoderWrapper && null != m_textureLoderWrapper.GetTexture(name)) {
			texture.mainTexture = m_textureLoderWrapper.GetTexture(name);
		} else {
			new TextureAssetCallBack(ref texture, name,null);
		}
	}

	/// <summary>
	/// The wrapper is stored in a field so that SetupTexture can see it for the rest of the
	/// sequence; passing null makes every texture go through TextureAssetCallBack.
	/// </summary>
	public IEnumerator PlayGacha(GachaEffectData gachaEffectdata,CallbackFinish callbackFinish,TextureLoderWrapper textureLoderWrapper = null) {
		m_textureLoderWrapper = textureLoderWrapper;
		m_gachaAnimeCtrl.SwichUnderPaper(gachaEffectdata.mekuriEffectType);
		m_gachaAnimeCtrl.SetBoardColor(gachaEffectdata.GetBoradColor());
		m_gachaAnimeCtrl.SetGachaGrade(gachaEffectdata.GetGachaGrade());

		// Cleared here so that a skip pressed during an earlier run does not cut the first stage
		// short.
		m_skipFlag = false;
		m_sheetListEffectSkipFlag = false;

		// Sorts by descending index, so indices 0,1,2 become 2,1,0 and element 0 is the card with
		// the highest index.
		gachaEffectdata.cardEffectData.Sort((GachaCardEffectData a,GachaCardEffectData b)=>{
			return b.index - a.index;
		});

		UnityEngine.GameObject _obj = null;
		// The mask camera is pushed to depth -5 for the sequence, and its old depth is restored at
		// the end; oldDepth stays -1 when no such child exists.
		UnityEngine.Transform _tr = AdxSoundManager.GetInstance().transform.FindChild("MaskCamera");
		float oldDepth = -1f;
		if (null != _tr) {
			_tr.gameObject.GetSafeComponent<LetterBoxMask>().SetClearFlagColor();
			oldDepth = _tr.gameObject.camera.depth;
			_tr.gameObject.camera.depth = -5f;
		}
		yield return null;

		Animation _animObs = null;

		List<GachaCardEffectData> cardEffectdata = gachaEffectdata.cardEffectData;

		// The white-out tween starts hidden and is handed to the peeling controller, which drives
		// it from there.
		TweenAlpha ta = m_gachaAnimeCtrl.transform.FindChild("WhiteOut").transform.GetComponent<TweenAlpha>();
		ta.gameObject.SetActive(false);


		// ↓↓↓ ここから演出開始 ↓↓↓
		// めくり演出
		int textureIndex = 0;
		{
			m_finishEffect = false;
			m_gachaAnimeCtrl.Setting(OnFinishGacha,ta);
			while(!m_finishEffect){
				yield return null;
			}
		}

		//=====================================================
		// キャラクター出現演出
		MakeAnimePrefab(0,ref _obj);
		// isRoot true keeps the rotation tweens intact for the entrance; the first card after
		// sorting is the one whose open textures are filled in.
		SetProfileTexture(cardEffectdata,_obj,true,cardEffectdata[textureIndex]);
		{
			_animObs = _obj.GetComponent<Animation>();
			string _texturePath = GetBackGroundTexturePath(gachaEffectdata);
			{
				UITexture _texture = _animObs.transform.FindChild("Bg").GetComponent<UITexture>();
				SetupTexture(ref _texture,_texturePath);
			}
		}
		// The clip is picked by card count, for example three cards play "GachaAnimeInCard3".
		_animObs.Play("GachaAnimeInCard"+cardEffectdata.Count);
		while(_animObs.isPlaying)
		{
			yield return null;
			// Checked after each frame yield, so the peeling controller disappears only once the
			// entrance has started drawing.
			if(m_gachaAnimeCtrl.gameObject.activeSelf)
				m_gachaAnimeCtrl.gameObject.SetActive(false);
		}
		//=====================================================

		m_skipButton.SetActive(true);

		// EffectType.None reveals nothing; Solo, or any single-card draw, reveals cards one by
		// one; all other cases show one combined result screen.
		if (gachaEffectdata.effectType == GachaEffectData.EffectType.None) {
		} else if (gachaEffectdata.effectType == GachaEffectData.EffectType.Solo || cardEffectdata.Count ==1) {
			for(int i= 0;i < cardEffectdata.Count;++i){
				GachaCardEffectData ced = cardEffectdata[i];
				
				if(!m_sheetListEffectSkipFlag){
					// カード情報再セット
					if(i != 0){
						// Card 0 reuses the entrance instance, while each later card rebuilds
						// prefab 0 with its rotation tweens zeroed.
						MakeAnimePrefab(0,ref _obj);
						SetProfileTexture(cardEffectdata,_obj,false,cardEffectdata[i]);
					}
					
					m_skipFlag = false;
					
					_animObs = _obj.GetComponent<Animation>();						
					
					string _texturePath = GetBackGroundTexturePath(gachaEffectdata);
					
					UITexture _texture = _animObs.transform.FindChild("Bg").GetComponent<UITexture>();
					SetupTexture(ref _texture,_texturePath);
					
					// For example, card index 2 with isSpot true plays "GachaCardOpen2s", and
					// without spot it plays "GachaCardOpen2".
					_animObs.Play("GachaCardOpen" + ced.index + (ced.isSpot ? "s" : string.Empty));
					
					while (_animObs.isPlaying && !m_skipFlag)
					{
						yield return null;
					}
					if(m_skipFlag)
						AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE,"yt_03",false);
					
				}
				
				{
					// Any spotlight sound still playing is stopped before its prefab is destroyed
					// by the next MakeAnimePrefab call.
					System.Nullable<CriAtomExPlayback> cep = _animObs.transform.FindChild("SE_Spotlight").GetComponent<AdxSoundPlay>().m_CriAtomExPlayback;
					if(cep.HasValue){
						cep.Value.Stop();
					}
				}
				
				MakeAnimePrefab(1,ref _obj);
				_animObs = _obj.GetComponent<Animation>();
				SetCardShowStatus(_animObs, ced.card,ced.isNew);
				// The 0.4 second lead-in runs before m_skipFlag is cleared, so a skip pressed
				// during it is discarded and the reveal always shows briefly.
				yield return new WaitForSeconds(0.4f);
				
				m_skipFlag = false;
				while (_animObs.isPlaying && !m_skipFlag)
				{
					yield return null;
				}
				if(m_skipFlag)
					AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE,"yt_03",false);
			}
		}else{
			// Prefab 2 receives the whole sorted list and plays its default clip.
			MakeAnimePrefab(2,ref _obj);

			GachaShowResultAll _component = _obj.GetComponent<GachaShowResultAll>();
			_component.Init(cardEffectdata);

			m_skipFlag = false;
			_animObs = _obj.GetComponent<Animation>();
			_animObs.Play();
			while (_animObs.isPlaying && !m_skipFlag)
			{
				yield return null;
			}
			// After a skip, this branch still waits one second before the sound and cleanup.
			if(m_skipFlag)
				yield return new WaitForSeconds(1f);
			if(m_skipFlag)
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE,"yt_03",false);
		}

		m_skipButton.SetActive(false);

		// The callback runs while the last effect object still exists; that object is destroyed
		// one frame later.
		callbackFinish();
		yield return null;

		{
			Destroy(_obj);
		}

		
		AssetbundleLoader.UnloadUnusedAssets();

		// Restores the mask camera only when it was found and changed at the start.
		if (null != _tr) {
			_tr.gameObject.GetSafeComponent<LetterBoxMask>().SetClearFlagDepth();
			_tr.gameObject.camera.depth = oldDepth;
		}
	}

	/// <summary>
	/// Maps the grade to a background texture name, with blue as the fallback for any other value.
	/// </summary>
	private string GetBackGroundTexturePath(GachaEffectData _gachaEffectdata){

		string _texturePath = "gacha_bg_blue";
		switch(_gachaEffectdata.GetGachaGrade()){
			case GachaEffectData.GachaGrade.GG_BLUE:
				_texturePath = "gacha_bg_blue";
				break;
			case GachaEffectData.GachaGrade.GG_RED:
				_texturePath = "gacha_bg_red";
				break;
			case GachaEffectData.GachaGrade.GG_YELLOW:
				_texturePath = "gacha_bg_yellow";
				break;
		}

		return _texturePath;
	}

	/// <summary>
	/// Only one effect instance is alive at a time: the object passed by ref is destroyed and
	/// replaced with a fresh copy of m_animePrefab[_type], parented here at local origin and unit
	/// scale.
	/// </summary>
	private void MakeAnimePrefab(int _type , ref GameObject _obj) {
		if (null != _obj) {
			GameObject.Destroy(_obj);
		}
		GameObject _targetPrefab = m_animePrefab[_type];
		_obj = GameObject.Instantiate(_targetPrefab) as GameObject;
		Transform _tr = _obj.transform;
		_tr.parent = transform;
		_tr.localPosition = new Vector3(0,0,0);
		_tr.localScale = new Vector3(1,1,1);
		_obj.SetActive(true);

		// The true argument includes tweeners on inactive children.
		foreach(UITweener ut in _obj.GetComponentsInChildren<UITweener>(true))
		{
			ut.isNoControllStartTween = true;
		}
	}

	public void OnFinishGacha()
	{
		m_finishEffect = true;
	}
	
	/// <summary>
	/// Each card's slot "ProfileAnime"+index gets its sheet color and image "_1"; for openData, the
	/// six "ProfileAnimeA0".."A5" children get images "_1" to "_6", for example
	/// "gacha_mekuri2_silver_3" on A2.
	/// </summary>
	private void SetProfileTexture(List<GachaCardEffectData> cardEffectList,GameObject _objAnim,bool isRoot,GachaCardEffectData openData)
	{
		for (int i = 0; i < cardEffectList.Count; ++i)
		{
			GachaCardEffectData _ced = cardEffectList[i];
			int _rareNum = (int)_ced.card.rarity;

			Transform _tr = _objAnim.transform.SafeFind("ProfileAnime" + _ced.index);
			if (!isRoot) {
				// アニメーションをつかっているとセットアップに時間がかかる
				TweenRotation _tween = _tr.GetSafeComponent<TweenRotation>();
				_tween.duration = 0;
			}

			GachaCardEffectData.ProfileOpt _opt = _ced.GetProfileOpt();

			UITexture _base = _tr.GetSafeComponent<UITexture>();
			_base.color = new Color(_opt.r,_opt.g,_opt.b);

			string _file = _opt.img + "_" + 1;
			SetupTexture(ref _base,_file);

			// Matches by index, so the open textures go to the card that openData refers to.
			if (openData.index == _ced.index) {
				_tr = _objAnim.transform.SafeFind("ProfileAnimeOpen");
				for (int j=0; j < 6; ++j) {
					int _setTextureId = j + 1;
					Transform _trChild = _tr.SafeFind("ProfileAnimeA" + j);
					UITexture _uiTexture = _trChild.GetSafeComponent<UITexture>();

					_uiTexture.color = new Color(_opt.r,_opt.g,_opt.b,1f);

					string _openFile = _opt.img + "_" + _setTextureId;
					SetupTexture(ref _uiTexture,_openFile);
				}
			}
		}
	}
	
	/// <summary>
	/// Hides every rarity badge, shows NEW from the flag, then enables one badge by rarity; N shows
	/// no badge.
	/// </summary>
	private void SetCardShowStatus(Animation _obj , CardData _cardData,bool _isNew)
	{
		GameObject rare = _obj.transform.SafeFind ("Rare").gameObject;
		GameObject sr = _obj.transform.SafeFind ("SR").gameObject;
		GameObject ur = _obj.transform.SafeFind ("UR").gameObject;
		GameObject newCard = _obj.transform.SafeFind ("NewCard").gameObject;
		
		rare.SetActive (false);
		sr.SetActive (false);
		ur.SetActive (false);
		newCard.SetActive (_isNew);
		
		switch (_cardData.rarity)
		{
		case CardData.RARITY.N:
			break;
		case CardData.RARITY.R:
			rare.SetActive (true);
			break;
		case CardData.RARITY.SR:
			sr.SetActive (true);
			break;
		case CardData.RARITY.UR:
			ur.SetActive (true);
			break;
		}
		
		
		GameObject cardNormal = _obj.transform.SafeFind ("CardNormal").gameObject;
		UITexture _targetTexture = cardNormal.GetSafeComponent<UITexture>();
		// The card's large icon is loaded straight through TextureAssetCallBack, without the
		// preloaded wrapper.
		new TextureAssetCallBack(ref _targetTexture,_cardData.fileIconL,null);
		
		string textAnimeKay = string.Empty;
		switch (_cardData.rarity) {
		case CardData.RARITY.N:
			textAnimeKay = "Normal";
			break;
		case CardData.RARITY.R:
			textAnimeKay = "Rare";
			break;
		case CardData.RARITY.SR:
			textAnimeKay = "SRare";
			break;
		case CardData.RARITY.UR:
			textAnimeKay = "URare";
			break;
		}
		
		// For example, SR plays "GachaAnimeSRare"; a rarity outside these four leaves the key
		// empty and plays "GachaAnime".
		_obj.Play ("GachaAnime"+textAnimeKay);
	}
	
}
