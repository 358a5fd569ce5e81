using UnityEngine;
/// <summary>
/// ガチャ ラインナップ排出率タブ内部ボタン クラス
/// </summary>
public class GachaLineupRateTabButton : MonoBehaviour
{
	/// <summary>
	/// ボタンのステータス列挙型
	/// </summary>
	private enum ButtonState
	{
		/// <summary>
		/// Order must match bgSpriteName, which is indexed by these values.
		/// </summary>
		NotSelect,
		Selected,
		Disable,
		Max
	};

	/// <summary>
	/// ボタンのステータスのスプライト名
	/// </summary>
	private static readonly string[] bgSpriteName =
	{
		"cmn_tab_off",
		"cmn_tab_on",
		"cmn_tab_disenable",
	};

	/// <summary>
	/// タブのタイプ
	/// </summary>
	public GachaRateData.TabType tabType;

	/// <summary>
	/// 親オブジェクト
	/// </summary>
	private GameObject parentObject;
	/// <summary>
	/// カスタムボタン 
	/// </summary>
	public UIButtonCustom buttonCustom;
	/// <summary>
	/// 状態表示用のスプライト
	/// </summary>
	public UISprite tabTag;
	/// <summary>
	/// ガチャの名前
	/// </summary>
	public UILabel gachaName;

	/// <summary>
	/// 選択されているかどうか
	/// </summary>
	private bool isSelected;

	/// <summary>
	/// Tweenアニメーション中かどうか
	/// </summary>
	private bool isTweenAnime;

	/// <summary>
	/// Tweenアニメーションの終了を確認するためのフラグ
	/// </summary>
	private bool isTweenAnimeEnd;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_tabType">タブタイプ</param>
	/// <param name="_gachaRateData">ガチャレート情報クラス</param>
	/// <param name="_parent">親オブジェクト</param>
	/// <param name="_isSelected">選択されているかどうか</param>
	public void Initialize(GachaRateData.TabType _tabType, GachaRateData _gachaRateData, GameObject _parent, bool _isSelected = false)
	{
		//各パラメータの初期化
		this.tabType = _tabType;
		this.parentObject = _parent;

		//名前設定
		this.gachaName.text = _gachaRateData.GetTabName(_tabType);

		//アニメーション用の最初設定
		this.ChangeButtonSelected(_isSelected, false, true);
	}

	/// <summary>
	/// ボタンステータスを切り替え
	/// </summary>
	/// <param name="_isSelected">選択されているかどうか</param>
	/// <param name="_isDisable">非アクティブかどうか</param>
	/// <param name="_init">初期化かどうか</param>
	public void ChangeButtonSelected(bool _isSelected, bool _isDisable, bool _init = false)
	{
		//クリック出来るかどうか
		this.buttonCustom.isEnabled = !_isSelected && !_isDisable;

		//選択状態かどうかでテキスト色とマークのスプライトを変える
		if(_isDisable) {
			// A disabled tab is restyled but takes no part in the tween logic, and its isSelected
			// still updates below.
			this.gachaName.color = new Color(0.82352941f, 0.82352941f, 0.82352941f, 1f);
			this.tabTag.spriteName = bgSpriteName[(int)ButtonState.Disable];

		} else {
			if(_isSelected) {
				this.gachaName.color = new Color(0.96078431f, 0.68235294f, 0.20784314f, 1f);
				this.tabTag.spriteName = bgSpriteName[(int)ButtonState.Selected];

			} else {
				this.gachaName.color = new Color(1f, 0.654901961f, 0.815686275f, 1f);
				this.tabTag.spriteName = bgSpriteName[(int)ButtonState.NotSelect];
			}

			//Tween再生が必要かどうか
			if(this.isSelected != _isSelected) {
				if(_isSelected) {
					//初期化ではなく、タップ済みでもない
					if(!_init && !this.isTweenAnimeEnd) {
						this.ChangeSelected();
					}
				} else {
					this.ChangeNotSelect();
				}
			}
		}

		if(_init) {
			// On init isSelected stays false even when the tab starts selected, so the first real
			// selection still counts as a change.
			this.isSelected = false;
		} else {
			this.isSelected = _isSelected;
		}
	}

	/// <summary>
	/// ボタンがタップされた時の処理
	/// </summary>
	public void OnPressButton()
	{
		// Once set this is never cleared here, so later selections of this button skip the select
		// tween.
		this.isTweenAnimeEnd = true;

		//Tween中ならボタンの状態を終了
		if(this.isTweenAnime) {
			this.isTweenAnime = false;
			//少し上に上がっている状態でTweenを停止するとそのままになってしまうためデストロイ
			var tween = this.buttonCustom.gameObject.GetComponent<TweenPosition>();
			if(tween != null) {
				// The tween is removed only at or below the rest height; otherwise it stays on the
				// object.
				if(this.tabTag.transform.localPosition.y <= 0) {
					Destroy(tween);
				}
			}
			return;
		}

		//親オブジェクトが存在していなければ何もしない
		if(parentObject != null) {
			// SendMessage calls GachaLineupRateTabRoot.OnPressTabButton by name; renaming that
			// method breaks tab presses without a compile error.
			parentObject.SendMessage("OnPressTabButton", this.tabType);
		}
	}
	
	/// <summary>
	/// 選択時
	/// </summary>
	public void ChangeSelected()
	{
		//Tween再生
		if(this.buttonCustom != null) {
			this.isTweenAnime = true;
			this.buttonCustom.InitAnimation();
			Debug.Log("ChangeSelectet = " + this.tabType);
		}
	}

	/// <summary>
	/// 非選択時
	/// </summary>
	private void ChangeNotSelect()
	{
		//Tweenをリバース
		if(this.buttonCustom != null) {
			var tween = this.buttonCustom.gameObject.GetComponent<TweenPosition>();
			if(tween != null) {
				this.isTweenAnime = true;
				EventDelegate.Add(tween.onFinished, this.OnNotSelectTweenFinished, true);
				tween.ResetToBeginning();
				tween.PlayReverse();
				Debug.Log("ChangeNotSelect = " + this.tabType);
			}
		}
	}

	/// <summary>
	/// 非選択のTween終了時
	/// </summary>
	private void OnNotSelectTweenFinished()
	{
		this.isTweenAnime = false;
	}
}
