/*
 * Shows one gacha tab button in one of three looks (not selected, selected, disabled) and plays
 * its slide tween when the selection changes. GachaTabRoot calls Initialize once per tab and
 * ChangeButtonSelected on each tab switch. isSelected remembers the last state applied, so a tween
 * plays only on a real change. A press is forwarded to the parent object as an OnPressTabButton
 * message carrying tabType, unless a tab tween is running; then the press only ends the tween.
 */
using UnityEngine;

public class GachaTabButton : MonoBehaviour
{
    private enum ButtonState
    {
        // 未選択
        NotSelect,
        // 選択中
        Selected,
        // 選択不可
        Disable,
        Max
    }

    // 各ボタン状態のスプライト名
    private static readonly string[] bgSpriteName = new string[]
    {
        "cmn_tab_off",
        "cmn_tab_on",
        "cmn_tab_disenable"
    };

    // 持たせるガチャタイプ
    public GachaData.TabType tabType;
    // タブボタン
    public UIButtonCustom buttonCustom;
    // タブの切替を見せるもの（今はタブと繋がって見せている）
    public UISprite tabTag;
    // タブの名前
    public UILabel gachaName;

    private GameObject parentObject;
    private bool isSelected;
    private bool isTweenAnime;          // タブを押すと変更されるのですが、その変更アニメーションがチラッとでも動いているかどうか
    private bool isTweenAnimeEnd;       // アニメ演出が終了したかどうか（終了する前にもっかい押された場合はすぐ終了）

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_tabType">タブの種類</param>
    /// <param name="_parent">親オブジェクト</param>
    /// <param name="_isSelected">選択中かどうか</param>
    public void Initialize(GachaData.TabType _tabType, GameObject _parent, bool _isSelected = false)
    {
        tabType = _tabType;
        parentObject = _parent;

        gachaName.text = GachaData.GetGachaName(_tabType);

        // 現在のボタンの状態を設定する
        this.ChangeButtonSelected(_isSelected, false, true);
    }

    /// <summary>
    /// ボタン表示の設定変更
    /// </summary>
    /// <param name="_isSelected">選択中かどうか</param>
    /// <param name="_isDisable">選択不可かどうか</param>
    /// <param name="_init">初期化時の呼び出しかどうか</param>
    public void ChangeButtonSelected(bool _isSelected, bool _isDisable, bool _init = false)
    {
        // 選択中かどうか＆選択できない状態かどうか
        buttonCustom.isEnabled = !_isSelected && !_isDisable;

        // A disabled tab gets the grey label and sprite and skips the tween logic entirely, though
        // isSelected is still updated at the end.
        if (_isDisable)
        {
            // 選択不可状態の場合
            // ガチャ名の色変更
            gachaName.color = new Color(210.0f / 255.0f, 210.0f / 255.0f, 210.0f / 255.0f, 1.0f);
            // タブ背景の画像変更
            tabTag.spriteName = bgSpriteName[(int)ButtonState.Disable];
        }
        else
        {
            // 未選択 or 選択中の場合
            if (_isSelected)
            {
                // ガチャ名の色変更
                gachaName.color = new Color(245.0f / 255.0f, 174.0f / 255.0f, 53.0f / 255.0f, 1.0f);
                // タブ背景の画像変更
                tabTag.spriteName = bgSpriteName[(int)ButtonState.Selected];
            }
            else
            {
                // ガチャ名の色変更
                gachaName.color = new Color(255.0f / 255.0f, 167.0f / 255.0f, 208.0f / 255.0f, 1.0f);
                // タブ背景の画像変更
                tabTag.spriteName = bgSpriteName[(int)ButtonState.NotSelect];
            }

            // The stored isSelected, not the visible state, decides whether a tween plays; because
            // Initialize stores false, the first later call with _isSelected true always counts as
            // a change.
            if (isSelected != _isSelected)
            {
                // A newly selected tab plays ChangeSelected only outside Initialize and only while
                // isTweenAnimeEnd is false. The first press sets that flag and nothing in this
                // class clears it, so later selections skip the animation.
                if (_isSelected)
                {
                    //! 引数の選択中と現在の状態が違ったらアニメーションを再生する
                    if (_init == false)
                    {
						//! ボタンが押された後はアニメーションさせない
						if(!isTweenAnimeEnd) ChangeSelected();
					}
                }
                else
                {
                    this.ChangeNotSelect();
                }
            }
        }

        // 初期化の時だけ
        if (_init)
        {
            // isSelectedの初期化はこっちのみで後はisSelectedの更新だけ
            isSelected = false;
        }
        else
        {
            // isSelectedは選択中かどうかの更新のみ
            isSelected = _isSelected;
        }
    }


    /// <summary>
    /// タブボタン押下
    /// </summary>
    public void OnPressButton()
    {
        //! ボタンを押した
        isTweenAnimeEnd = true;

        //! タブを押して変更する際の演出処理実行中のとき
        if (isTweenAnime)
        {
            isTweenAnime = false;

            //! 演出を終了させる
            TweenPosition tweenPos = buttonCustom.gameObject.GetComponent<TweenPosition>();

            if (tweenPos != null)
			{
				// The TweenPosition is destroyed only when tabTag's local y is at or below zero;
				// in both cases the press is used up and the parent is not notified.
				if(tabTag.transform.localPosition.y <= 0)
				{
					Destroy(tweenPos);
				}
            }

            return;
        }


        if (parentObject != null)
        {
            // SendMessage also reaches private handlers, such as GachaTabRoot.OnPressTabButton
            // when GachaTabRoot supplied the parent.
            parentObject.SendMessage("OnPressTabButton", tabType);
        }
    }


    /// <summary>
    /// ボタン選択されたときの見た目変更
    /// </summary>
    public void ChangeSelected()
    {
        if( buttonCustom != null )
        {
            // Only a press or OnNotSelectTweenFinished sets this flag back to false.
            isTweenAnime = true;
            // タブを押したときに演出実行
            buttonCustom.InitAnimation();
            Debug.Log("ChangeSelectet = " + tabType);
        }
    }

    /// <summary>
    /// ボタン選択解除されたときの見た目変更
    /// </summary>
    private void ChangeNotSelect()
    {
        if (buttonCustom != null)
        {
            TweenPosition tweenPos = buttonCustom.gameObject.GetComponent<TweenPosition>();
            if (tweenPos != null)
            {
                isTweenAnime = true;
                // The finish handler is added as one-shot, so repeated deselections do not stack
                // several handlers on the tween.
                EventDelegate.Add(tweenPos.onFinished, OnNotSelectTweenFinished, true);
                tweenPos.ResetToBeginning();
                tweenPos.PlayReverse();
                Debug.Log("ChangeNotSelect = " + tabType);
            }
        }
    }

    /// <summary>
    /// 選択解除アニメーション終了時
    /// </summary>
    private void OnNotSelectTweenFinished()
    {
        isTweenAnime = false;
    }

}
