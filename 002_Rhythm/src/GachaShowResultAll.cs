/*
 * Drives the gacha result screen, which shows up to ten drawn cards, one per prefab slot. A caller
 * passes the draw results to Init, either as server result boxes or as ready GachaCardEffectData.
 * Init walks every slot and looks up its child objects by fixed names. For a slot with a drawn
 * card it sets the rarity badge, the NEW markers, the flash, the card image and the animation;
 * otherwise it switches the whole slot off. Which slots are in use is kept in mShowCoercionList,
 * and Update re-applies that flag to each slot's animation object every frame. While enabled, the
 * component forces the sound manager's concurrent-play limit on and restores the earlier value
 * when disabled.
 */
using UnityEngine;
using System.Collections.Generic;

//==============================================================================
// ガチャ結果
//==============================================================================
public class GachaShowResultAll : MonoBehaviour
{
    private bool oldLimitConcurrentEnable;

    /// <summary>
    /// animateFrame and animateMngr are indexed by slot 0..9, in step with CardFrame1..CardFrame10;
    /// Init and Update use every element, so all ten must be assigned.
    /// </summary>
    public GameObject[]			animateFrame = new GameObject[(int) ANIME.MAX];
    public AnimationCallback[]	animateMngr = new AnimationCallback[(int) ANIME.MAX];	// Animation Managerはプレハブの階層から持ってくる

    /// <summary>
    /// Indexed by rarity minus RARITY.R, so element 0 serves R, 1 serves SR and 2 serves UR.
    /// </summary>
    public Texture[] RareTexture = new Texture[3];  //! R,SR,UR

    //==============================================================================
    // カードを揃える
    //==============================================================================
    enum CARD_ASSEMBLE
    {
        CARD,			// カード:ウィンドウ下部で使っている枠に画像を貼る
        GET,			// GET！！:2つとも手動管理
        NEW_ICON,		// NEW:新カードのとき表示
        NEW_LIGHT,		// LIGHT:手動管理
        GLARE,			// GLARE:光が放射状に伸びていくアニメーション。NEW!!が表示されているとき用
        RARE,			// レア度表示。Nの場合は表示しない
            
        MAX
    }

    // オブジェクトアニメーションのフレーム
    enum ANIME {
        MAX = 10,
    }

    /// <summary>
    /// Per-slot flag telling Update whether that slot's animation object stays active; Init
    /// replaces the whole array on each call.
    /// </summary>
    private bool[] mShowCoercionList = new bool[(int)ANIME.MAX];

    // カードの状態表示PartList
    private Transform[,]   mCardResultList = new Transform[(int) ANIME.MAX,(int) CARD_ASSEMBLE.MAX];	


    //==============================================================================
    // @func  OnEnable
    //==============================================================================
	void OnEnable()
	{
        // The current limit is saved first so OnDisable can put it back after this screen forces
        // it on.
        oldLimitConcurrentEnable = AdxSoundManager.GetInstance().limitConcurrentEnable;
        AdxSoundManager.GetInstance().limitConcurrentEnable = true;
	}

    

    //==============================================================================
    // @func  OnDisable
    //==============================================================================
	void OnDisable()
	{
        // GetInstance(false) serves as an existence check, so the restore is skipped when no sound
        // manager instance is returned.
        if (AdxSoundManager.GetInstance(false) != null)
        {
            AdxSoundManager.GetInstance().limitConcurrentEnable = oldLimitConcurrentEnable;
        }
	}


    // Use this for initialization
    void Awake()
    {
        
    }

    // Use this for initialization
    void Start()
    {
   
    }

    // Update is called once per frame
    void Update()
    {
        // Because this runs every frame, any other code that re-activates an unused slot's
        // animation object is overridden on the next frame.
        for (int i = 0; i < mShowCoercionList.Length; ++i)
        {
            animateMngr[i].gameObject.SetActive(mShowCoercionList[i]);
        }
    }

    //==============================================================================
    // @func  Init
    // @desc  _cardDataList に応じて表示するオブジェクトを変更
    // @param _cardDataList たとえば星5が出たらＵＲとか
    //==============================================================================
    public void Init(List<OrderData.GachaResultData.GetBox> _cardDataList, List<OrderData.GachaResultData.GetBox> _newCardDataList)
    {
        List<GachaCardEffectData> GachaCardEffectList = new List<GachaCardEffectData>();
        for (int i = 0; i < _cardDataList.Count; ++i)
        {
            var GachaCardEffectData = new GachaCardEffectData();
            GachaCardEffectData.card = _cardDataList[i].card;
            // A card counts as new when some entry in _newCardDataList has the same index as this
            // result box; matching is by index, not by card. Example: result indices 0, 1, 2 with
            // a new list holding index 1 give isNew false, true, false.
            GachaCardEffectData.isNew = _newCardDataList.Find(delegate(OrderData.GachaResultData.GetBox item) { return item.index == _cardDataList[i].index; }) != null;
            GachaCardEffectList.Add(GachaCardEffectData);
        }
        Init(GachaCardEffectList);
    }

    //==============================================================================
    // @func  Init
    // @desc  たとえば星5が出たらＵＲとか、cardEffectDataに応じて表示するオブジェクトを変更
    // @param cardEffectData 出た結果
    //==============================================================================
    public void Init(List<GachaCardEffectData> cardEffectData)
    {
        // 表示しないCardのフレームを非表示に
        mShowCoercionList = new bool[(int)ANIME.MAX];

        // 全カードスロットを初期化
        for( int i = 0; i < (int) ANIME.MAX; ++i )
        {
        	int cnt = i + 1;
       		// Every frame is activated first and only switched off later for unused slots, so
       		// slots hidden by an earlier, larger draw become visible again.
       		animateFrame[i].SetActive( true );

        	// Child names are 1-based (slot i uses CardFrame{i+1} and Card{i+1}), and the prefab
        	// must contain these names and the sub-paths below for the lookups to return objects.
        	Transform f = transform.Find( "CardFrame" + cnt );

        	// 必要なgameObjectを取得
       		Transform a = f.Find( "Card" + cnt );

			mCardResultList [ i , ( int )CARD_ASSEMBLE.CARD		] = a.Find( "CardNormal" 		);
			mCardResultList [ i , ( int )CARD_ASSEMBLE.GET		] = a.Find( "Get" 				);
			mCardResultList [ i , ( int )CARD_ASSEMBLE.NEW_ICON	] = a.Find( "NewCard/New" 		);
			mCardResultList [ i , ( int )CARD_ASSEMBLE.NEW_LIGHT] = a.Find( "NewCard/NewLight" );
			mCardResultList [ i , ( int )CARD_ASSEMBLE.GLARE	] = a.Find( "NewCard/Glare" 	);
			mCardResultList [ i , ( int )CARD_ASSEMBLE.RARE		] = a.Find( "Rare/Rare" 	);

            // カードのレア度テクスチャの取得
            UITexture rareTexture = mCardResultList[i, (int)CARD_ASSEMBLE.RARE].GetComponent<UITexture>();
            UITexture rareLightTexture = mCardResultList[i, (int)CARD_ASSEMBLE.RARE].FindChild("RareLight").GetComponent<UITexture>();

			// GACHA_SE
			if ( i + 1 == cardEffectData.Count )
			{
				// Only the slot holding the last drawn card keeps its SE_CardOn object active,
				// with playOnEnable cleared before activation. For a draw of 10 that is slot 9;
				// with zero cards or more than ten, no slot matches and every card sound object is
				// off.
				GameObject SeObj = f.transform.Find("SE_CardOn" + ( i + 1 )).gameObject;
				SeObj.GetComponent< AdxSoundPlay >().playOnEnable = false;
				SeObj.SetActive( true );
			}
			else
			{
				f.transform.Find("SE_CardOn" + ( i + 1 )).gameObject.SetActive( false );
			}

            // ガチャ結果演出の名称
            string effectAnimeName = "GachaAnime";

            // Slots at or past the number of drawn cards are unused; with more than ten results
            // the extra cards are not shown.
            bool showCoercion = cardEffectData.Count > i;

            mShowCoercionList[i] = showCoercion;
			if(showCoercion)
			{
                var cardEffectData_ = cardEffectData[i];
                CardData card_ = cardEffectData_.card;
                // N plays GachaAnimeNormal and R, SR and UR play GachaAnimeRare; any other rarity
                // keeps the default "GachaAnime" name.
                switch (card_.rarity)
                {
                    case CardData.RARITY.N:
                      effectAnimeName = "GachaAnimeNormal";
                        break;
                    case CardData.RARITY.R:
                    case CardData.RARITY.SR:
                    case CardData.RARITY.UR:
                        effectAnimeName = "GachaAnimeRare";
                        break;
                }

                // 必要に応じてレア度エフェクトのオン、オフ
                switch (card_.rarity)
                {
                    case CardData.RARITY.N:
                        mCardResultList[i, (int)CARD_ASSEMBLE.RARE].gameObject.SetActive(false);
                        break;
                    case CardData.RARITY.R:
                    case CardData.RARITY.SR:
                    case CardData.RARITY.UR:
                        // Example: SR gives index 1 into RareTexture; the same texture goes to
                        // both the badge and its RareLight child.
                        Texture t_ = RareTexture[(int)card_.rarity - (int)CardData.RARITY.R];
                        rareTexture.mainTexture = rareLightTexture.mainTexture = t_;

                        // Only the badge is resized, from the texture's own pixel size. R keeps
                        // that size and SR and UR scale it by 1.8, so a 100x40 texture becomes
                        // 180x72 after the int cast.
                        float scale_ = (card_.rarity == CardData.RARITY.R) ? 1.0f : 1.8f;
                        rareTexture.width = (int)(t_.width * scale_);
                        rareTexture.height = (int)(t_.height * scale_);

                        mCardResultList[i, (int)CARD_ASSEMBLE.RARE].gameObject.SetActive(true);
                        break;
                }

                // NEWのオンオフ
                if (cardEffectData_.isNew) {
                    mCardResultList[i, (int)CARD_ASSEMBLE.NEW_ICON].gameObject.SetActive(true);
                    mCardResultList[i, (int)CARD_ASSEMBLE.NEW_LIGHT].gameObject.SetActive(true);
                } else {
                    mCardResultList[i, (int)CARD_ASSEMBLE.NEW_ICON].gameObject.SetActive(false);
                    mCardResultList[i, (int)CARD_ASSEMBLE.NEW_LIGHT].gameObject.SetActive(false);
                }

                // 出たカードがN以外の場合の演出追加
                if (card_.rarity == CardData.RARITY.N)
                {
                    // The Flash child under the slot's animation frame is shown only for cards
                    // above N.
                    animateFrame[i].transform.SafeFind("Flash").gameObject.SetActive(false);
                }
                else
                {
                    animateFrame[i].transform.SafeFind("Flash").gameObject.SetActive(true);
                }

                // SetCardShowStatus sets the Rare and NewCard parent objects again, so the
                // children toggled above are visible only while their parent is also on.
                SetCardShowStatus(a.gameObject, card_, cardEffectData_.isNew);

                animateMngr [i].PlayAnim(effectAnimeName, false);
                
            }
            else
            {
                // 用意したカードスロットに演出を割り当て切ったので未使用のカードに居る演出を非表示して初期化する
                animateFrame [i].SetActive(false);
                // Any animation left playing from an earlier Init is stopped before the slot's
                // objects are hidden.
                animateMngr [i].animation.Stop();
                animateMngr [i].gameObject.SetActive(false);
                mCardResultList [i, (int)CARD_ASSEMBLE.CARD].gameObject.SetActive(false);
                mCardResultList [i, (int)CARD_ASSEMBLE.GET].gameObject.SetActive(false);
                mCardResultList [i, (int)CARD_ASSEMBLE.NEW_ICON].gameObject.SetActive(false);
                mCardResultList [i, (int)CARD_ASSEMBLE.NEW_LIGHT].gameObject.SetActive(false);
                mCardResultList [i, (int)CARD_ASSEMBLE.GLARE].gameObject.SetActive(false);
                mCardResultList [i, (int)CARD_ASSEMBLE.RARE].gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// 星数や新カード有無に応じてガチャ演出に利用するカードの見た目設定
    /// </summary>
    /// <param name="_obj">設定対象</param>
    /// <param name="_cardData">上書きするためのカード情報</param>
    /// <param name="_isNew">新カードフラグ</param>
    private void SetCardShowStatus(GameObject _obj, CardData _cardData, bool _isNew)
    {
        GameObject rareObj = _obj.transform.SafeFind("Rare").gameObject;
        GameObject newObj = _obj.transform.SafeFind("NewCard").gameObject;

        //! 非表示の状態からスタート
        rareObj.SetActive(false);
        // The NewCard parent follows isNew directly, while Rare starts hidden and is turned on
        // only for R, SR and UR.
        newObj.SetActive(_isNew);

        switch (_cardData.rarity)
        {
            case CardData.RARITY.N:
                break;
            case CardData.RARITY.R:
            case CardData.RARITY.SR:
            case CardData.RARITY.UR:
                rareObj.SetActive(true);
                
                break;
            default:
                break;
        }

		// Card差し替え off Loadingすることで隠す
		GameObject tex = _obj.transform.SafeFind("CardNormal").gameObject;
		// The card image is requested through TextureAssetCallBack with the card's fileIconL, and
		// OnFinishedLoadTex runs when the texture arrives.
		UITexture cardTexture = Extensions.GetSafeComponent<UITexture>(tex);
				
		new TextureAssetCallBack (ref cardTexture, _cardData.fileIconL, OnFinishedLoadTex);
	}
	public void OnFinishedLoadTex( UITexture tex_ )
	{
		// Hides the LoadingIcon child once the image has loaded; a texture without that child is
		// left as it is.
		Transform imgLoading_ = tex_.transform.FindChild( "LoadingIcon" );
		if( null != imgLoading_ ) 
		{
			imgLoading_.gameObject.SetActive( false );
		}
	}
}
