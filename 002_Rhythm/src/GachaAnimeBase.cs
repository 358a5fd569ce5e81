/*
 * Runs the gacha reveal animation for one draw result. Init collects every drawn card, starts
 * counted asset-bundle loads and queued texture loads, and finds the highest rarity. It then rolls
 * the board effect and a sheet grade for each top-rarity card, and queues the cards marked new.
 * Enabling the object starts a coroutine that waits, for a bounded time, for loading to finish,
 * hides the background and hands the effect data to GachaAnimeController. When the animation ends,
 * OnStorySceneFinish shows one CardNewbieScene per queued new card; after the last one, it
 * switches the controller to RESULT and runs the stored finish callback, so Init has to run before
 * the object is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// ガチャ演出ベースクラス
public class GachaAnimeBase : GachaBase
	, CardNewbieSceneInterface
{
	// 関連付け
	public GachaMainController controller;

	// アニメーションコントローラー
	public GachaAnimeController m_animeCtrl;

	/// <summary>
	/// Hidden once loading ends and shown again in OnFinishedAnimate.
	/// </summary>
	public TweenAlpha whiteFillter;

	public GameObject CardNewbieScenePrefab;
	
	public GameObject TweenWatchGuardMask;

	public TweenAlpha mFadeTweenAlpha;

	// ベースのバスド色表示
	public GameObject m_whiteOut;

	public GameObject m_snsButton;


	/// <summary>
	/// Set by Init only for one specific type_v2 value; it makes OnStorySceneFinish finish at once
	/// without any newbie scenes.
	/// </summary>
	private bool m_isFirstSet = false;

	/// <summary>
	/// Built by SetFinishedCallback and run when the animation finishes; while it is null, no
	/// notification is sent.
	/// </summary>
	private EventDelegate m_finishCallback;

	/// <summary>
	/// Looked up in Init and disabled in OnStorySceneFinish.
	/// </summary>
	private BoxCollider mMainCollider;

	/// <summary>
	/// The newbie scene currently shown; it is destroyed before the next one is created and when
	/// Init runs again.
	/// </summary>
	private CardNewbieScene m_CardNewbieScene;
		
	//新規カード
	private List<OrderData.GachaResultData.GetBox> mNewCardList;

	// 現在取得されているカードを保持するテーブル
	// int	   : key=カードのmstID
	// CardData: ゲットボックスのカードデータ
	// 新規取得カードを取得するときはCardData
	private Hashtable mNewCardTable;

	// ガチャ演出全体を制御するデータ
	private GachaEffectData m_gachaEffectData;

	// ローディングしかのアセットバンドル数をカウントします。
	private uint assetCount;

	// ローディングのテクスチャを管理します。
	private TextureLoderWrapper m_textureLoderWrapper = new TextureLoderWrapper();

	// 起動完了処理
	void Awake()
	{
	}

	// 初期化
	void Start()
	{
	}
	
	//--------------------------------------
	// 更新処理
	//--------------------------------------
	void Update()
	{
	}

	/// <summary>
	/// Makes a weighted pick. It rolls 1 to 100 (the int upper bound of Random.Range is exclusive)
	/// and returns the first index whose running total reaches the roll. With {55, 45, 0}, a roll
	/// of 40 gives 0 and a roll of 70 gives 1.
	/// </summary>
	private int GetRandIndex(int[] tbl)
	{
		int rand = Random.Range(1, 101);	// 100%確率
		int total = 0;

		for (int i = 0; i < tbl.Length; ++i)
		{
			total += tbl[i];
			if (rand <= total)
			{
				return i;
			}
		}

		// If the weights sum to less than the roll, index 0 is returned.
		return 0;
	}

	/// <summary>
	/// メクリの判定
	/// </summary>
	/// <param name="type">ガチャの種類</param>
	/// <param name="_maxRarity">引いた中の最高レアリティ</param>
	/// <param name="isMulti">複数枚引いたか</param>
	private int[] JudgeMekuriEffect(GachaData.V2Type type, CardData.RARITY _maxRarity, bool isMulti, ref GachaEffectData gachaEffectData)
	{
		// Returns four weights, one per sheet-grade index, which Init rolls against for the
		// top-rarity cards. Types not listed below keep {100, 0, 0, 0} and leave the effect fields
		// unchanged.
		int[] judgeTbl = new int[4] { 100, 0, 0, 0 };

		// Rolls 1 to 99 because the upper bound is exclusive, so "rand <= 60" covers 60 of the 99
		// values.
		int rand = Random.Range(1, 100);	// 100%確率
		if (type == GachaData.V2Type.Recommended || type == GachaData.V2Type.Selection || type == GachaData.V2Type.Ticket)
		{
			if (_maxRarity == CardData.RARITY.UR)
			{
				if (rand <= 60)
				{
					// ハイカラー
					gachaEffectData.isBoardHighColor = true;
					// The picked index sets both the effect type and the grade weights; index 0
					// sets effect 3 and forces the last grade.
					int judge = GetRandIndex(new int[] { 55, 45, 0 });
					switch (judge)
					{
						case 0:
							gachaEffectData.mekuriEffectType = 3;
							judgeTbl = new int[] { 0, 0, 0, 100 };
							break;

						case 1:
							gachaEffectData.mekuriEffectType = 2;
							judgeTbl = new int[] { 0, 0, 40, 60 };
							break;

						case 2:
							gachaEffectData.mekuriEffectType = 1;
							judgeTbl = new int[] { 0, 0, 20, 80 };
							break;
					}
				}
				else
				{
					// ノーマル
					gachaEffectData.isBoardHighColor = false;
					int judge = GetRandIndex(new int[] { 60, 30, 0, 10 });
					switch (judge)
					{
						case 0:
							gachaEffectData.mekuriEffectType = 3;
							judgeTbl = new int[] { 0, 0, 0, 100 };
							break;

						case 1:
							gachaEffectData.mekuriEffectType = 2;
							judgeTbl = new int[] { 0, 0, 50, 50 };
							break;

						case 2:
							gachaEffectData.mekuriEffectType = 1;
							judgeTbl = new int[] { 0, 0, 70, 30 };
							break;

						case 3:
							gachaEffectData.mekuriEffectType = 0;
							judgeTbl = new int[] { 0, 60, 30, 10 };
							break;
					}
				}
			}
			else if (_maxRarity == CardData.RARITY.SR)
			{
				if (rand <= 30)
				{
					// ハイカラー
					gachaEffectData.isBoardHighColor = true;
					// With weights {100, 0, 0} the pick is always 0, so this branch always sets
					// effect 2 and grade index 2.
					int judge = GetRandIndex(new int[] { 100, 0, 0 });
					switch (judge)
					{
						case 0:
							gachaEffectData.mekuriEffectType = 2;
							judgeTbl = new int[] { 0, 0, 100, 0 };
							break;

						case 1:
							gachaEffectData.mekuriEffectType = 1;
							judgeTbl = new int[] { 0, 0, 100, 0 };
							break;

						case 2:
							gachaEffectData.mekuriEffectType = 0;
							judgeTbl = new int[] { 0, 0, 100, 0 };
							break;
					}
				}
				else
				{
					// ノーマル
					gachaEffectData.isBoardHighColor = false;
					// Only draws of more than one card can land on effect 0, which splits the
					// grade 80/20 between index 1 and index 2; a single draw always gets effect 2.
					int judge = isMulti ? GetRandIndex(new int[] { 60, 0, 40 }) : GetRandIndex(new int[] { 100, 0, 0 });
					switch (judge)
					{
						case 0:
							gachaEffectData.mekuriEffectType = 2;
							judgeTbl = new int[] { 0, 0, 100, 0 };
							break;

						case 1:
							gachaEffectData.mekuriEffectType = 1;
							judgeTbl = new int[] { 0, 0, 100, 0 };
							break;

						case 2:
							gachaEffectData.mekuriEffectType = 0;
							judgeTbl = new int[] { 0, 80, 20, 0 };
							break;
					}
				}
			}
			else if (_maxRarity == CardData.RARITY.R)
			{
				// ノーマル
				gachaEffectData.isBoardHighColor = false;
				// R and N results get a fixed grade and no high-color board.
				gachaEffectData.mekuriEffectType = 0;
				judgeTbl = new int[] { 0, 100, 0, 0 };
			}
			else if (_maxRarity == CardData.RARITY.N)
			{
				// ノーマル
				gachaEffectData.isBoardHighColor = false;
				gachaEffectData.mekuriEffectType = 0;
				judgeTbl = new int[] { 100, 0, 0, 0 };
			}
		}
		else if (type == GachaData.V2Type.Friend)
		{
			// Friend draws never roll: the grade follows the rarity directly.
			if (_maxRarity != CardData.RARITY.N)
			{
				// ノーマル
				gachaEffectData.isBoardHighColor = false;
				gachaEffectData.mekuriEffectType = 0;
				switch (_maxRarity)
				{
					case CardData.RARITY.UR:
						judgeTbl = new int[] { 0, 0, 0, 100 };
						break;

					case CardData.RARITY.SR:
						judgeTbl = new int[] { 0, 0, 100, 0 };
						break;

					case CardData.RARITY.R:
						judgeTbl = new int[] { 0, 100, 0, 0 };
						break;
				}
			}
			else
			{				
				// ノーマル
				gachaEffectData.isBoardHighColor = false;
				gachaEffectData.mekuriEffectType = 0;
				judgeTbl = new int[] { 100, 0, 0, 0 };
			}
		}
		else if (type == GachaData.V2Type.Tutorial)
		{
			// ノーマル
			gachaEffectData.isBoardHighColor = false;
			// Tutorial draws always get grade index 1.
			gachaEffectData.mekuriEffectType = 0;
			judgeTbl = new int[] { 0, 100, 0, 0 };
		}

		return judgeTbl;
	}
	
	// アセットのロードを開始します。
	public void LoadAssetBundle(string _string)
	{
		// Each call raises the pending count and the callback lowers it; StartAnimation waits
		// while the count is non-zero.
		assetCount++;
		AssetbundleLoader.getInstance(false).Load(_string, FinishLoadAssetBundleCallBack);
	}


	// アセットのロードが一つ完了しました。
	public void FinishLoadAssetBundleCallBack(Object _object)
	{
		assetCount--;
	}

	// 初期化
	public void Init(OrderData.GachaResultData _resultData)
	{
		// Reset so that pending counts and texture requests from a previous result do not carry
		// over.
		assetCount = 0;
		m_textureLoderWrapper.Clear();

		// テクスチャのロード予定を入れます。
		m_textureLoderWrapper.RequestLoad("gacha_bg_blue");
		m_textureLoderWrapper.RequestLoad("gacha_bg_gray");
		m_textureLoderWrapper.RequestLoad("gacha_bg_red");
		m_textureLoderWrapper.RequestLoad("gacha_bg_yellow");
		
		
		// Requests six pages for every profile image, named as the image name plus "_1" through
		// "_6".
		foreach (GachaCardEffectData.ProfileOpt option in GachaCardEffectData.PROFILE_SETTING_LIST)
		{
			for (int pageId = 1; pageId <= 6;pageId++)
			{
				m_textureLoderWrapper.RequestLoad(option.img + "_" + pageId.ToString());
			}
		}

		m_gachaEffectData = new GachaEffectData();
		mNewCardList = new List<OrderData.GachaResultData.GetBox>();

		GachaEffectData.EffectType effType = GachaEffectData.EffectType.None;
		// Types not listed keep EffectType.None.
		switch ((GachaData.V2Type)_resultData.type_v2)
		{
			case GachaData.V2Type.Recommended:	/*単発ガチャ演出：おすすめ*/
			case GachaData.V2Type.Selection:		/*単発ガチャ演出：セレクション*/
			case GachaData.V2Type.Ticket:			/*単発ガチャ演出：チケット*/
				{
					// ソロ演出
					effType = GachaEffectData.EffectType.Solo;
				}
				break;

			case GachaData.V2Type.Friend:	/*友情ガチャ演出*/
				{
					// All演出
					effType = GachaEffectData.EffectType.All;
				}
				break;

			default:break;
		}

		// ガチャの効果タイプをセットする
		m_gachaEffectData.effectType = effType;

		// Starts at N and rises by enum order, so it ends at the highest rarity drawn.
		CardData.RARITY maxRarity = CardData.RARITY.N;
		foreach (OrderData.GachaResultData.GetBox _cardBox in _resultData.getBox)
		{
			CardData _cardData = _cardBox.card;

			// Three bundles are loaded per card, so a 10-card draw makes 30 pending loads.
			LoadAssetBundle(_cardData.fileIconM);
			LoadAssetBundle(_cardData.fileIconL);
			LoadAssetBundle(_cardData.fileCutin);

			// 被ることないはずだけど新規取得カードをテーブルに追加
			bool _isNew = (_cardBox.isNew && (mNewCardList.Find(item => item.card.mstId == _cardBox.card.mstId) == null));
			// A card counts as new only the first time its mstId appears, so duplicates within one
			// draw queue a single newbie scene.
			if (_isNew)
			{
				mNewCardList.Add(_cardBox);
			}

			// 引いた中で最高レアリティのカードを保持しておく
			if (_cardData.rarity > maxRarity)
			{
				maxRarity = _cardData.rarity;
			}
			
			// Each card starts at grade D with no spot; the loop below overwrites this for
			// top-rarity cards.
			GachaCardEffectData cardEffectData = new GachaCardEffectData(_cardBox.index, _cardData, GachaCardEffectData.SheetGrade.D, false, _isNew);
			m_gachaEffectData.cardEffectData.Add(cardEffectData);
		}

		Debug.Log("MaxRare:"+maxRarity.ToString());

		// スポット演出の抽選
		int[] judgePer = JudgeMekuriEffect((GachaData.V2Type)_resultData.type_v2, maxRarity, _resultData.getBox.Count > 1, ref m_gachaEffectData);
		
		//最高レアリティのカードに対してのみ、抽選を行う
		foreach (GachaCardEffectData cardEffectData in m_gachaEffectData.cardEffectData)
		{
			// 最高レアリティなら色々な抽選
			if (cardEffectData.card.rarity == maxRarity)
			{
				// Rolls 1 to 99, then walks the weights, subtracting each one. With {0, 60, 30,
				// 10}, a roll of 75 passes index 0, fails at 60 (leaving 15) and lands on index 2.
				// If no weight matches, the grade D set at construction stays.
				int rand2 = Random.Range(1, 100); // 100%確率
				for(int i = 0;i < judgePer.Length;i++)
				{
					if (rand2 <= judgePer[i])
					{
						cardEffectData.sheetGrade = (GachaCardEffectData.SheetGrade)i;
						// The spot effect is on when the rolled grade differs from the grade the
						// card's rarity maps to.
						cardEffectData.isSpot = GachaCardEffectData.Rare2Grade(cardEffectData.card.rarity) != cardEffectData.sheetGrade;
						break;
					}
					rand2 -= judgePer[i];
				}
			}
			else
			{	// 最高レアでないならスポット演出はOFF
				cardEffectData.isSpot = false;
				// Cards below the top rarity get the grade that matches their rarity.
				cardEffectData.sheetGrade = GachaCardEffectData.Rare2Grade(cardEffectData.card.rarity);
			}
		}
		

		// A newbie scene left over from an earlier run is destroyed.
		if (m_CardNewbieScene != null)
		{
			Destroy(m_CardNewbieScene.gameObject);
		}
		mMainCollider = this.gameObject.GetComponent<BoxCollider>();
		
		if (_resultData.type_v2 == 999999999)
		{
			m_isFirstSet = true;
		}
	}

	// 演出終了時通知セット
	public void SetFinishedCallback(EventDelegate.Callback cb_)
	{
		m_finishCallback = new EventDelegate();
		// Stores the target and the method name rather than the delegate itself; the target must
		// be a MonoBehaviour for the cast to keep it.
		m_finishCallback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
	}

	/// <summary>
	/// 準備完了になったら呼び出されます
	/// </summary>
	public void OnEnable()
	{
		// Starts on every enable, so each enabling replays the animation with the data from the
		// most recent Init.
		this.StartCoroutine(StartAnimation());
	}

	/// <summary>
	/// ガチャアニメーションを開始します。
	/// </summary>
	/// <returns>コルーチン</returns>
	private IEnumerator StartAnimation()
	{
		if (m_whiteOut)
		{
			m_whiteOut.SetActive(true);
		}

		// ロードをひたすら待ちます。
		int _timeoutCount = 100;
		// Waits one frame per iteration for at most 100 frames, then continues even if textures or
		// bundles are still loading.
		while ((m_textureLoderWrapper.IsLoading || assetCount != 0) && _timeoutCount > 0)
		{
			--_timeoutCount;
			yield return 0;
		}

		if (m_whiteOut)
		{
			m_whiteOut.SetActive(false);
		}

		// 始めの白抜け味消します。
		whiteFillter.gameObject.SetActive(false);

		// 背景色消す
		if (controller != null && controller.GetMenuCommonDisp() != null)
		{
			// The "Bg" child of the common menu is hidden during the animation and restored in
			// OnGachaAnimeFinish.
			controller.GetMenuCommonDisp().transform.FindChild("Bg").gameObject.SetActive(false);
		}

		// ガチャアニメーションを再生
		StartCoroutine(m_animeCtrl.PlayGacha(m_gachaEffectData, OnGachaAnimeFinish, m_textureLoderWrapper));
	}
	
	/// <summary>
	/// ガチャアニメーション終了
	/// </summary>
	public void OnGachaAnimeFinish()
	{
		// 背景色戻す
		if (controller != null && controller.GetMenuCommonDisp() != null)
		{
			controller.GetMenuCommonDisp().transform.FindChild("Bg").gameObject.SetActive(true);
		}
		
		// Takes the same path as a finished newbie scene, so the queue of new cards starts being
		// shown from here.
		OnStorySceneFinish();
	}

	// 新規取得表示開始し通知を受け取ったら呼ばれる
	public void OnStorySceneStart()
	{
		// The SNS button is hidden while a newbie scene plays and shown again between scenes.
		if (m_snsButton != null)
		{
			m_snsButton.SetActive(false);
		}
	}

	// 新規取得表示終了し通知を受け取ったら呼ばれる
	public void OnStorySceneFinish()
	{
		if (m_snsButton != null)
		{
			m_snsButton.SetActive(true);
		}

		// ガチャ演出を、押したら終了出来ないようにする
		mMainCollider.enabled = false;

		// Each call destroys the finished scene before deciding what comes next.
		if (m_CardNewbieScene != null)
		{
			Destroy( m_CardNewbieScene.gameObject );
		}

		// 初回は演出なし、終了通知する
		if (m_isFirstSet)
		{
			OnFinishedAnimate();
		}
		// 次にストーリー再生するカードがあったら表示
		else if (mNewCardList.Count > 0)
		{
			// Cards leave the queue in draw order, one per call, until the queue is empty.
			CardData _frontnewCard = mNewCardList[0].card;
			mNewCardList.RemoveAt(0);

			// 次に再生するカードの演出を表示する

			GameObject mCardNewbieScenePrefab = (GameObject)Instantiate(CardNewbieScenePrefab);

			mCardNewbieScenePrefab.transform.parent = this.transform;
			mCardNewbieScenePrefab.transform.localScale = new Vector3(1f, 1f, 1f);

			m_CardNewbieScene = mCardNewbieScenePrefab.GetComponent<CardNewbieScene>();
			m_CardNewbieScene.IsBadgeUpdate = false;
			// Passes this object as the scene's CardNewbieSceneInterface, the interface this class
			// implements for the start and finish notices.
			m_CardNewbieScene.SetCardNewbieSceneInterface(this);
			m_CardNewbieScene.Init(_frontnewCard);
			m_CardNewbieScene.CallStartScene();

			mCardNewbieScenePrefab.SetActive(true);
		}
		// 次のアニメが無いので終了
		else
		{
			// アニメーション終了通知
			OnFinishedAnimate();
		}
	}

	// ジャッジ終了時表示
	// アニメーション終了
	public void OnFinishedAnimate()
	{
		// ガチャ演出を終わらせたので、下の結果画面を表示
		whiteFillter.gameObject.SetActive(true);

		// 関連付け
		if (controller != null)
		{
			//メインステートの変更指示
			controller.Mode = GachaMainController.MODE.RESULT;
		}

		// 演出終了通知通知
		if (m_finishCallback != null)
		{
			// Runs after the controller has been switched to RESULT.
			m_finishCallback.Execute();
		}
	}

	// フェード終了時表示
	// アニメーション終了
	public void OnFinishedFadeToResult()
	{
		// 関連付け
		if (controller != null)
		{
			//メインステートの変更指示
			controller.Mode = GachaMainController.MODE.RESULT;
		}

		// 演出終了通知通知
		if (m_finishCallback != null)
		{
			// Same as OnFinishedAnimate, except that whiteFillter is left as it is.
			m_finishCallback.Execute();
		}
	}

	// Tweenでフェード開始
	public static void SetTweenAlphaFadeStart( TweenAlpha ta, float duration = 0.3f )
	{
		// Resets and activates the tween object, then plays alpha from 0 to 1 over the given
		// duration (0.3 seconds by default); a null tween is ignored.
		if (ta == null) return;
		
		ta.from = 0.0f;			// alphaを0
		ta.to = 1.0f;			// alphaを1
		ta.duration = duration;	// 再生時間
		
		ta.ResetToBeginning();
		ta.gameObject.SetActive( true );

		// 再生
		ta.PlayForward();
	}

	// Tweenでフェード終了
	public static void SetTweenAlphaFadeEnd( TweenAlpha ta, float duration = 0.3f)
	{
		// Mirror of the fade start that plays alpha from 1 to 0; the object is activated, not
		// deactivated, by this call.
		if (ta == null) return;
		
		ta.from = 1.0f;			// alphaを1
		ta.to = 0.0f;			// alphaを0
		ta.duration = duration;	// 再生時間
		
		ta.ResetToBeginning();
		ta.gameObject.SetActive( true );

		// 再生
		ta.PlayForward();
	}
}
