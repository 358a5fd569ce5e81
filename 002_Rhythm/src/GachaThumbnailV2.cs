/*
 * Shows one gacha banner with its step-up and box extras and forwards button presses to a
 * GachaThumbnailInterfaceV2, along with the index given by Setting. Init loads the banner image
 * and fills the box remaining counts and the reset button from GachaData. The press handlers do
 * nothing until Setting has supplied an interface.
 */
using UnityEngine;

public class GachaThumbnailV2 : MonoBehaviour
{
	public UITexture TexThumbnail;
	public GameObject detailButtonRoot;
	public GameObject stepupInfoRoot;
	public GameObject boxInfoRoot;

	public GameObject boxRemainRootUR;
	public GameObject boxRemainRootSR;
	public UILabel boxRemainUR;
    public UILabel boxRemainSR;
	public UILabel boxRemainAll;
	public UIButtonCustom boxResetButton;
	public UISprite bgResetButton;

    GachaData gachaData;
    
	GachaThumbnailInterfaceV2 mInterface;
	/// <summary>
	/// Slot index reported back on presses; it stays 0 until Setting runs.
	/// </summary>
	int kIndex = 0;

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
    }
	//=========================================================================
	// 初期化
	//=========================================================================
	public void Init(GachaData _gachaData)
	{
        gachaData = _gachaData;

		bool bStepUp = false;
		bool bBox = false;
		
		// With null data nothing is loaded, and both the step-up and box info are hidden.
		if( _gachaData != null ) 
		{
			string nextUrl = gachaData.bannerImage;
			if( nextUrl != null )
			{
                // The banner loads asynchronously, and OnFinishedLoadTex adjusts its width when it
                // arrives.
                new TextureAssetCallBack( ref TexThumbnail, nextUrl, OnFinishedLoadTex );
			}
			
			bStepUp = (_gachaData.GachaKind == GachaData.Kind.StepUp );
			bBox = (_gachaData.GachaKind == GachaData.Kind.Box );

            //残り数の表記有無、ボックスガチャのみ.
			string urRemain = _gachaData.GetRemainText( CardData.RARITY.UR );
			string srRemain = _gachaData.GetRemainText( CardData.RARITY.SR );

			// When both texts are empty no row is shown. When only one exists, the SR row alone
			// shows it and the UR label is cleared. Otherwise both rows are shown. Example: UR
			// text present and SR text empty puts the UR text in the SR row.
			if( string.IsNullOrEmpty( urRemain ) && string.IsNullOrEmpty( srRemain ) )
			{
				this.boxRemainRootUR.SetActive( false );
				this.boxRemainRootSR.SetActive( false );
			}
			else if( string.IsNullOrEmpty( urRemain ) || string.IsNullOrEmpty( srRemain ) ) 
			{
				this.boxRemainRootUR.SetActive( false );
				this.boxRemainRootSR.SetActive( true );
				
				this.boxRemainUR.text = string.Empty;
				if( string.IsNullOrEmpty( srRemain ) ) 
				{
					boxRemainSR.text = urRemain;
				}
				else
				{
					boxRemainSR.text = srRemain;
				}
			}
			else
			{
				this.boxRemainRootUR.SetActive( true );
				this.boxRemainRootSR.SetActive( true );
				
				boxRemainUR.text = urRemain;
				boxRemainSR.text = srRemain;
			}
			
			//残り数.
			boxRemainAll.text = _gachaData.GetRemainText( CardData.RARITY.NO );

            // ボックスリセットのボタン制御.
			var resetOK = _gachaData.IsBoxResetOK();
			// The reset button's background is tinted white when a reset is allowed and gray when
			// not, matching isEnabled.
			this.boxResetButton.isEnabled = resetOK;
			if( resetOK ) 
			{
				this.bgResetButton.color = Color.white;
			}
			else
			{
				this.bgResetButton.color = Color.gray;
			}
		}
		
		DispStepupInfo(bStepUp);
		DispBoxInfo( bBox );
	}
	
	public void Setting( GachaThumbnailInterfaceV2 _interface, int _index ) 
	{
		mInterface = _interface;
		kIndex = _index;
	}
	
	//------------------------------------------------------------------
	// ステータス反映
	//------------------------------------------------------------------
	
	//ガチャ詳細ボタン.
	public void DispDetailButton(bool _active)
	{
		if(detailButtonRoot != null) 
		{
			detailButtonRoot.SetActive(_active);
		}	
	}
	//ステップアップ情報ボタン.
	public void DispStepupInfo( bool _active )
	{
		if(stepupInfoRoot != null) 
		{
			stepupInfoRoot.SetActive( _active );				
		}
	}

	//ガチャボックス情報ボタン.
	public void DispBoxInfo( bool _active )
	{
		if(boxInfoRoot != null) 
		{
			boxInfoRoot.SetActive( _active );				
		}
	}
	
	//------------------------------------------------------------------
	// ボタン押下
	//------------------------------------------------------------------
	
	//バナー押したら
	public void PressLinenap()
	{
		if( mInterface != null ) 
		{
			mInterface.OnPressGachaThumbnailLinenap( kIndex );
		}
	}
	
	//詳細ボタン
	public void PressDetail() 
	{
		if( mInterface != null ) 
		{
			mInterface.OnPressGachaThumbnailDetail( kIndex );
		}	
	}
	
	//ステップアップ情報WEBview.
	public void PressStepupInfoWeb()
	{
		if( mInterface != null )
		{
			// Passes the gacha's description rather than the index, taken from whatever data the
			// last Init stored.
			mInterface.OnPressGachaThumbnailStepupInfoWeb( gachaData.description );
		}
	}

	//ボックス情報
	public void PressBoxCheck() 
	{
		if( mInterface != null ) 
		{
			mInterface.OnPressGachaThumbnailBoxCheck( kIndex );
		}	
	}

	//ボックスリセットWindow.
	public void PressBoxReset() 
	{
		if( mInterface != null ) 
		{
			mInterface.OnPressGachaThumbnailBoxReset( kIndex );
		}	
	}
	
	public void OnFinishedLoadTex( UITexture tex )
	{
		if (tex != null)
		{
			// Only the width is set to 520; the height is left as loaded.
			tex.width = 520;
		}
	}
}
