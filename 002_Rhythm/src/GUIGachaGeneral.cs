/*
 * Shows gacha drop rates per rarity and lets the user page through the steps of a step gacha.
 * GachaRarityRate fills one label and one arrow sprite per rarity from the rate list of a chosen
 * step, and hides rarities that have no rate. It then shifts the table left by the number of
 * visible rows and asks the UITable to reposition, once at once and again on the next Update. The
 * Select, StepBonus and Stepup subclasses hide InitParam with `new`, so their version runs only
 * when called through a reference typed as the subclass; they add step labels, and the bonus
 * variant also fills a second table that its UpdateFirstLoadComplete override repositions.
 * GachaStepSelector owns a fixed set of GachaStepSelectButton instances and maps them to step
 * numbers page by page. It also relays a button press, which arrives by SendMessage, to its parent
 * as OnChangeStep before rebuilding the buttons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ガチャの排出率
/// </summary>
public class GachaRarityRate : MonoBehaviour 
{
	//-----------------------------------------------------------------------------------
	// 変数
	//-----------------------------------------------------------------------------------

	public UILabel labelNowRateUR;					// 排出率UPのレア度ラベル URレア
	/// <summary>
	/// These labels receive NGUI color-tagged text from GetRateText; a null label keeps its rarity
	/// row hidden even when a rate exists.
	/// </summary>
	public UILabel labelNowRateSR;					// 排出数UPのレア度ラベル SRレア
	public UILabel labelNowRateR;					// 排出数UPのレア度ラベル Rレア
	public UILabel labelNowRateN;					// 排出数UPのレア度ラベル Nレア
	/// <summary>
	/// Arrow sprites are optional: InitParam and SetUpDownSpriteName skip any that are null.
	/// </summary>
	public UISprite sprNowRateUR;					// スプライトアニメーション URレア
	public UISprite sprNowRateSR;					// スプライトアニメーション SRレア
	public UISprite sprNowRateR;					// スプライトアニメーション Rレア
	public UISprite sprNowRateN;					// スプライトアニメーション Nレア
	public Vector3 prefabSize = new Vector3();		// prefabの大きさ

	/// <summary>
	/// InitParam toggles these row roots without null checks, so all four must be assigned in the
	/// scene.
	/// </summary>
	public GameObject rareUR = null;				// レア度URの親オブジェクト
	public GameObject rareSR = null;				// レア度SRの親オブジェクト
	public GameObject rareR = null;					// レア度Rの親オブジェクト
	public GameObject rareN = null;					// レア度Nの親オブジェクト

	/// <summary>
	/// On every InitParam that reaches the end of a valid step, this object's local x is rewritten
	/// to center the visible rows.
	/// </summary>
	public Transform posRareTable = null;			// テーブルの親オブジェクト
	public UITable listRareTable = null;			// テーブルのコンポーネント

	/// <summary>
	/// Set only after a step was filled, so that Update repositions the table once on the next
	/// frame and then clears the flag.
	/// </summary>
	private bool bFirstLoadComplete = false;		// 初期化完了フラグ

	//-----------------------------------------------------------------------------------
	// メソッド
	//-----------------------------------------------------------------------------------

	static readonly string[] upDownSpriteName = { "gacha_lineup_arrow_up", "gacha_lineup_arrow_up", "gacha_lineup_arrow_down" };

	/// <summary>
	/// 初期化
	/// </summary>
	public void InitParam(
		GachaRateData.TabInfoData _tabInfoData,		// データ
		int _rateDataIndex							// ステップ番号
		)
	{
		// Cleared first so that an earlier pending reposition is dropped if the new data is
		// invalid. On null data the rows keep their previous state; on an out-of-range index they
		// are hidden first and nothing is repositioned.
		bFirstLoadComplete = false;

		if (_tabInfoData == null || _tabInfoData.rateDataAllList == null)
		{
			return;
		}

		// Counts only the rows that actually received text; the horizontal offset below is
		// computed from it.
		int rateCount = 0;

		// アクティブの状態を切り替える
		rareUR.SetActive(false);
		// Every row and arrow starts hidden, so a rarity missing from this step does not keep
		// values from a previous call.
		rareSR.SetActive(false);
		rareR.SetActive(false);
		rareN.SetActive(false);
		if (sprNowRateUR != null)
		{
			sprNowRateUR.enabled = false;
		}
		if (sprNowRateSR != null)
		{
			sprNowRateSR.enabled = false;
		}
		if (sprNowRateR != null)
		{
			sprNowRateR.enabled = false;
		}
		if (sprNowRateN != null)
		{
			sprNowRateN.enabled = false;
		}

		// An index at or past the end of the list leaves every row hidden and returns without
		// repositioning.
		if (_rateDataIndex >= _tabInfoData.rateDataAllList.Count)
		{
			return;
		}

		{
			// Only the current-rate list, rateDataNowList, is read here; GachaStepBonusRarityRate
			// shows rateDataBonusList in its own table.
			foreach (GachaRateData.RateData rateData in _tabInfoData.rateDataAllList[_rateDataIndex].rateDataNowList)
			{
				// Entries without a rate are skipped, so their rarity row stays hidden.
				if (!rateData.IsRateExist)
				{
					continue;
				}

				string rateText = GetRateText( rateData );
				// Rarities other than the four handled here fall through the switch and are
				// neither shown nor counted.
				switch (rateData.rarity)
				{
				// SSRは無い
				case CardData.RARITY.UR:
				{
					// The arrow is set even when the label is missing, but in that case the row
					// stays inactive.
					SetUpDownSpriteName( sprNowRateUR, rateData.GetUpDown );

					if (labelNowRateUR != null)
					{
						labelNowRateUR.text = rateText;
						rareUR.SetActive(true);
						rateCount++;
					}
				}
				break;

				case CardData.RARITY.SR:
				{
					SetUpDownSpriteName( sprNowRateSR, rateData.GetUpDown );

					if (labelNowRateSR != null)
					{
						labelNowRateSR.text = rateText;
						rareSR.SetActive(true);
						rateCount++;
					}
				}
				break;

				case CardData.RARITY.R:
				{
					SetUpDownSpriteName( sprNowRateR, rateData.GetUpDown );

					if (labelNowRateR != null)
					{
						labelNowRateR.text = rateText;
						rareR.SetActive(true);
						rateCount++;
					}
				}
				break;

				case CardData.RARITY.N:
				{
					SetUpDownSpriteName( sprNowRateN, rateData.GetUpDown );

					if (labelNowRateN != null)
					{
						labelNowRateN.text = rateText;
						rareN.SetActive(true);
						rateCount++;
					}
				}
				break;
				}
			}
	
			// 真ん中にくるように座標調整
			Vector3 pos = posRareTable.localPosition;
			// This uses integer arithmetic. With 3 rows, 3 * 230 = 690 and 690 / 2 = 345, so x =
			// -345 - 39 = -384. With 1 row, 230 / 2 = 115 gives -154; with no rows, x is -39.
			pos.x = -((rateCount * 230) / 2) - 39;
			posRareTable.localPosition = pos;
			// This request runs before the new labels are laid out; the flag set below triggers a
			// second one from Update.
			listRareTable.repositionNow = true;
	
			bFirstLoadComplete = true;
		}
	}

	/// <summary>
	/// Runs the deferred reposition once for each InitParam that reached the end.
	/// </summary>
	void Update()
	{
		// InitParam()の直後に呼ぶと更新していないリストが整列されるため
		// Updateの先頭で更新する
		if (bFirstLoadComplete)
		{
			UpdateFirstLoadComplete();
			bFirstLoadComplete = false;
		}
	}

	/// <summary>
	/// テーブルの再配置
	/// </summary>
	protected virtual void UpdateFirstLoadComplete()
	{
		// Virtual so that a subclass with an extra table can reposition it in the same frame.
		listRareTable.repositionNow = true;
	}

	/// <summary>
	/// レート表示名取得
	/// </summary>
	protected string GetRateText(GachaRateData.RateData _rateData)
	{
		// Builds a color tag followed by RateString and "%". upDown 1 and 2 each get their own
		// tag, while 0 and any other value use the first tag. A null entry yields "---" instead of
		// a rate.
		string rateText = string.Empty;
		if (_rateData != null)
		{
			switch (_rateData.upDown)
			{
			case 0:
			default:
				rateText = "[000000]" + _rateData.RateString + "%";
				break;
			case 1:
				rateText = "[F08C00]" + _rateData.RateString + "%";
				break;
			case 2:
				rateText = "[009CFF]" + _rateData.RateString + "%";
				break;
			}
		}
		else
		{
			rateText = "[000000]---";
		}
		return rateText;
	}

	/// <summary>
	/// Picks the arrow sprite by using the enum's integer value as an index into upDownSpriteName,
	/// and hides the sprite for UpDownType.None.
	/// </summary>
	protected void SetUpDownSpriteName(UISprite _spr, GachaRateData.UpDownType _upDown)
	{
		if (_spr != null )
		{
			// A value beyond the table keeps the old sprite name but still follows the enabled
			// rule below.
			if ((int)_upDown < upDownSpriteName.Length)
			{
				_spr.spriteName = upDownSpriteName[(int)_upDown];
			}
			_spr.enabled = (_upDown == GachaRateData.UpDownType.None) ? false :  true;
		}
	}
}

/// <summary>
/// セレクトガチャの排出率
/// </summary>
public class GachaSelectRarityRate : GachaRarityRate 
{
	//-----------------------------------------------------------------------------------
	// 変数
	//-----------------------------------------------------------------------------------

	public UILabel labelStep = null;				// ステップラベル

	/// <summary>
	/// InitParam writes both this label and labelStep without null checks, so both must be
	/// assigned.
	/// </summary>
	public UILabel labelSelect;						// 必中ラベル

	//-----------------------------------------------------------------------------------
	// メソッド
	//-----------------------------------------------------------------------------------

	/// <summary>
	/// 初期化
	/// </summary>
	public new void InitParam(
		GachaRateData.TabInfoData _tabInfoData,		// データ
		int _rateDataIndex							// ステップ番号
		)
	{
		// The labels below are written even when the base call returned early on null data or a
		// bad index; the step label shows the index plus one, so index 0 reads Step1.
		base.InitParam( _tabInfoData, _rateDataIndex );

		labelStep.text = string.Format( "[000000]Step{0}", _rateDataIndex + 1 );
		labelSelect.text = "[000000]選擇的演員必中";
	}
}

/// <summary>
/// ステップボーナスガチャの排出率
/// </summary>
public class GachaStepBonusRarityRate : GachaRarityRate 
{
	//-----------------------------------------------------------------------------------
	// 変数
	//-----------------------------------------------------------------------------------

	public UILabel labelStep = null;				// ステップラベル
	/// <summary>
	/// Bonus counterparts of the base labels and sprites; they are filled from rateDataBonusList,
	/// and only for UR and SR.
	/// </summary>
	public UILabel labelBonusRateUR;					// 排出率UPのレア度ラベル URレア
	public UILabel labelBonusRateSR;					// 排出率UPのレア度ラベル SRレア
	public UISprite sprBonusRateUR;					// スプライトアニメーション URレア
	public UISprite sprBonusRateSR;					// スプライトアニメーション SRレア
	public GameObject rareBonusUR = null;			// レア度URの親オブジェクト
	public GameObject rareBonusSR = null;			// レア度SRの親オブジェクト
	public Transform posBonusRareTable = null;		// テーブルの親オブジェクト
	public UITable listBonusRareTable = null;		// テーブルのコンポーネント

	//-----------------------------------------------------------------------------------
	// メソッド
	//-----------------------------------------------------------------------------------

	/// <summary>
	/// 初期化
	/// </summary>
	public new void InitParam(
		GachaRateData.TabInfoData _tabInfoData,		// データ
		int _rateDataIndex							// ステップ番号
		)
	{
		// On null data the bonus table is left untouched and only the base call at the end runs.
		if (_tabInfoData != null && _tabInfoData.rateDataAllList != null)
		{
			int rateCount = 0;

			// アクティブの状態を切り替える
			rareBonusUR.SetActive(false);
			rareBonusSR.SetActive(false);

			// An out-of-range index leaves both bonus rows hidden, but the centering below still
			// runs with a count of 0, giving x = -39.
			if (_rateDataIndex < _tabInfoData.rateDataAllList.Count)
			{
				// ステップは画面上では+1して表示
				labelStep.text = string.Format("[000000]Step{0}", _rateDataIndex + 1);

				// Only UR and SR entries are displayed; entries of other rarities are ignored.
				foreach (GachaRateData.RateData rateData in _tabInfoData.rateDataAllList[_rateDataIndex].rateDataBonusList)
				{
					if (!rateData.IsRateExist)
					{
						continue;
					}

					string rateText = GetRateText( rateData );
					switch (rateData.rarity)
					{
					// SSRは無い
					case CardData.RARITY.UR:
					{
						SetUpDownSpriteName( sprBonusRateUR, rateData.GetUpDown );

						if (labelBonusRateUR != null)
						{
							labelBonusRateUR.text = rateText;
							rareBonusUR.SetActive(true);
							rateCount++;
						}
					}
					break;

					case CardData.RARITY.SR:
					{
						SetUpDownSpriteName( sprBonusRateSR, rateData.GetUpDown );

						if (labelBonusRateSR != null)
						{
							labelBonusRateSR.text = rateText;
							rareBonusSR.SetActive(true);
							rateCount++;
						}
					}
					break;
					}
				}
			}
			// 真ん中にくるように座標調整
			Vector3 pos = posBonusRareTable.localPosition;
			// Same centering as the base class: two rows give -(460 / 2) - 39 = -269.
			pos.x = -((rateCount * 230) / 2) - 39;
			posBonusRareTable.localPosition = pos;
			listBonusRareTable.repositionNow = true;
		}

		// Runs last, so the deferred pass the base schedules later repositions both tables through
		// the override.
		base.InitParam(_tabInfoData,_rateDataIndex);

	}

	/// <summary>
	/// テーブルの再配置
	/// </summary>
	override protected void UpdateFirstLoadComplete()
	{
		// Both tables are repositioned in the same frame, one Update after InitParam.
		base.UpdateFirstLoadComplete();
		listBonusRareTable.repositionNow = true;
	}
}

/// <summary>
/// ステップ選択ボタン
/// </summary>
public class GachaStepSelectButton : MonoBehaviour 
{
	//-----------------------------------------------------------------------------------
	// 変数
	//-----------------------------------------------------------------------------------

	public int gachaStep;					// ガチャのステップ
	/// <summary>
	/// Holds the display flag passed to Init; the same flag decides whether childObject is active.
	/// </summary>
	public bool enableButton;				// 無効なボタンかどうか
	public UILabel labelStep;				// ボタンのステップ数
	public UISprite spriteButton;			// ボタンの表示
	public UISprite spriteSelected;			// ボタンの選択中表示
	public UIButtonCustom buttonCustom;		// ボタン

	/// <summary>
	/// Receives OnSelectButton(gachaStep) through SendMessage; with no parent assigned, a press
	/// does nothing.
	/// </summary>
	public GameObject parentObject;			// 通知メッセージを送る親
	public GameObject childObject;			// 子のボタン

	//-----------------------------------------------------------------------------------
	// メソッド
	//-----------------------------------------------------------------------------------

	public void Init( 
		int _step,							// ガチャのステップ
		bool _disp,							// 表示するかどうか
		bool _bDefault,						// デフォルトか
		bool _bSelected						// 選択中か
		)
	{
		// Init stores the step, forces the label color to black while keeping its alpha, and shows
		// or hides the child button.
		gachaStep = _step;
		labelStep.text = _step.ToString();
		Color labelColor = labelStep.color;
		labelColor.r = 0.0f;
		labelColor.g = 0.0f;
		labelColor.b = 0.0f;
		labelStep.color = labelColor;
		enableButton = _disp;
		ChangeButtonSelected(_bSelected);

		childObject.SetActive(_disp);
	}

	/// <summary>
	/// A selected button gets isEnabled false and shows the selection sprite; an unselected button
	/// gets the reverse.
	/// </summary>
	public void ChangeButtonSelected( 
		bool _bSelected						// 選択中
		)
	{
		buttonCustom.isEnabled = !_bSelected;
		if (_bSelected)
		{
			spriteSelected.enabled = true;
		}
		else
		{
			spriteSelected.enabled = false;
		}
	}

	/// <summary>
	/// SendMessage also reaches a private receiver, such as GachaStepSelector.OnSelectButton.
	/// </summary>
	public void OnSelectButton()
	{
		if (parentObject != null )
		{
			parentObject.SendMessage("OnSelectButton", gachaStep);
		}
	}
}

/// <summary>
/// ステップボタン管理クラス
/// </summary>
public class GachaStepSelector : MonoBehaviour 
{
	//-----------------------------------------------------------------------------------
	// 変数
	//-----------------------------------------------------------------------------------

	// 親
	public GameObject parentObject;

	/// <summary>
	/// Repositioned once in Init; ResetSelector does not move it again.
	/// </summary>
	public UITable				tabTable;				//<! タブボタンのテーブルコンポーネント

	/// <summary>
	/// The number of buttons is the page size, and each page maps the buttons in order to
	/// consecutive steps.
	/// </summary>
	public List<GachaStepSelectButton> buttonList;		// 所有しているタブボタンのリスト

	public GameObject arrowLeft;
	public GameObject arrowRight;

	public UILabel nowStepText;
	public UILabel arrowLeftText;
	public UILabel arrowRightText;

	// ガチャ情報
	private GachaRateData.TabInfoData tabInfoData = null;

	/// <summary>
	/// stepMax and currentStep come from Init, while selectStep and selectPage change as the user
	/// picks steps or pages; pages are numbered from 1.
	/// </summary>
	private int stepMax = 1;
	private int currentStep = -1;
	private int selectStep = -1;

	private int selectPage = -1;
	private int pageMax = 1;

	//-----------------------------------------------------------------------------------
	// メソッド
	//-----------------------------------------------------------------------------------

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( 
		GachaRateData.TabInfoData _tabInfoData,		// データ
		int _stepMax,								// ガチャのステップ最大値
		int _currentStep = 1						// 現在のステップ数
		)
	{
		// The current step and the selected step both start at _currentStep, and the page is
		// derived from it.
		tabInfoData = _tabInfoData;

		ResetSelector( _stepMax, _currentStep, _currentStep );

		// 位置調整
		tabTable.Reposition();
	}

	/// <summary>
	/// リセットする
	/// </summary>
	private void ResetSelector( 
		int _stepMax,									// ガチャのステップ最大値
		int _currentStep,								// 現在のステップ数
		int _selectStep,								// 選択しているステップ数
		int _selectPage = -1							// 選択しているページ数
		)
	{
		stepMax = _stepMax;
		currentStep = _currentStep;
		selectStep = _selectStep;
		nowStepText.text = string.Format("現在的Step:{0}", _currentStep);
		
		int buttonCount = buttonList.Count;
		// pageMax is the ceiling of stepMax divided by the page size: 7 steps with 5 buttons gives
		// (7 + 4) / 5 = 2.
		pageMax = (_stepMax + buttonCount - 1) / buttonCount;

		// 初期選択のページ番号
		int newPageID = 1;
		// A negative page means "find the page that holds the current step". With 5 buttons and
		// step 7, page 1 (up to step 5) fails and page 2 (up to step 10) matches.
		if ( _selectPage < 0 )
		{
			bool bFind = false;
			do 
			{
				if (_currentStep <= (newPageID * buttonCount))
				{
					bFind = true;
				}
				else
				{
					newPageID++;
				}

			} while(!bFind);
		}
		else
		{
			// Explicit pages come from the arrows or from a button press and are not clamped here;
			// the callers keep them within 1 to pageMax.
			newPageID = _selectPage;
		}
		selectPage = newPageID;

		// 表示の調整
		int displaySetCount = 1;
		// Counts the steps left on this page. With 7 steps, page 2 and 5 buttons, 7 - 5 = 2, so
		// only the first two buttons show; earlier pages are capped at the button count.
		displaySetCount = _stepMax - ( newPageID - 1 ) * buttonCount;
		if ( displaySetCount > buttonCount )
		{
			displaySetCount = buttonCount;
		}
		for (int i = 0; i < buttonCount; ++i)
		{
			GachaStepSelectButton button = buttonList[i];
			if ( button != null )
			{
				// Button i on page p shows step i + 1 + (p - 1) * count, so index 2 on page 2
				// shows step 8; a button is hidden when i reaches displaySetCount.
				int step = ( i + 1 ) + ( newPageID - 1 ) * buttonCount;
				button.Init(step, i < displaySetCount, step == _currentStep, step == _selectStep);
			}
		}

		// The arrows depend on the selectPage and pageMax values just set.
		ResetArrow();

	}

	private void ResetArrow()
	{
		// With a single page, both arrows are hidden.
		if (pageMax <= 1)
		{
			arrowLeft.SetActive(false);
			arrowRight.SetActive(false);
		}
		else
		{
			// 右矢印ボタンの表示/非表示
			if (selectPage < pageMax)
			{
				arrowRight.SetActive(true);
				// The arrow text names the page it leads to: on page 2 of 4 the right arrow reads
				// "3/4".
				arrowRightText.text = string.Format("{0}/{1}", selectPage + 1, pageMax);
			}
			else
			{
				arrowRight.SetActive(false);
			}

			// 左矢印ボタンの表示/非表示
			if (selectPage > 1)
			{
				arrowLeft.SetActive(true);
				arrowLeftText.text = string.Format("{0}/{1}", selectPage - 1, pageMax);
			}
			else
			{
				arrowLeft.SetActive(false);
			}
		}
	}

	/// <summary>
	/// ステップ選択
	/// </summary>
	private void OnSelectButton(int _step)
	{
		// Reached by SendMessage from a button. The parent receives OnChangeStep with the step
		// before the buttons are rebuilt.
		Debug.Log("OnSelectButton step = " + _step);

		// メッセージ送信
		if (parentObject != null)
		{
			parentObject.SendMessage("OnChangeStep", _step);
		}

		// Keeps the current page and the current step, so only the highlighted button changes.
		ResetSelector(stepMax, currentStep, _step, selectPage);
	}

	/// <summary>
	/// Rightボタンを押す
	/// </summary>
	public void PressArrowRight()
	{
		Debug.Log("PressArrowRight");
		if (selectPage < pageMax)
		{
			// Moves one page forward; the selected step stays the same even when it is not on the
			// new page.
			ResetSelector(stepMax, currentStep, selectStep, selectPage + 1 );
		}
	}

	/// <summary>
	/// Leftボタンを押す
	/// </summary>
	public void PressArrowLeft()
	{
		Debug.Log("PressArrowLeft");
		// The left arrow does nothing while on page 1.
		if (selectPage > 1)
		{
			ResetSelector(stepMax, currentStep, selectStep, selectPage - 1 );
		}
	}
}


/// <summary>
/// ステップアップガチャの排出率
/// </summary>
public class GachaStepupRarityRate : GachaRarityRate 
{
	//-----------------------------------------------------------------------------------
	// 変数
	//-----------------------------------------------------------------------------------

	public UILabel labelStep = null;				// ステップラベル
	public UILabel labelTimes = null;				// ステップ抽選回数ラベル

	//-----------------------------------------------------------------------------------
	// メソッド
	//-----------------------------------------------------------------------------------

	/// <summary>
	/// 初期化
	/// </summary>
	public new void InitParam(
		GachaRateData.TabInfoData _tabInfoData,		// データ
		int _rateDataIndex							// ステップ番号
		)
	{
		// Both labels are written after the base call, even if it returned early; labelTimes reads
		// _tabInfoData directly, using the draw-count text for this step.
		base.InitParam( _tabInfoData, _rateDataIndex );

		labelStep.text = string.Format( "[000000]Step{0}", _rateDataIndex + 1 );
		labelTimes.text = string.Format("[EB549B]{0}", _tabInfoData.GetDrawCountsText(_rateDataIndex));
	}
}
