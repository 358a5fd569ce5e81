/*
 * Drives one theater visitor, and Setting must run first because it stores the VisitorData, picks
 * the look and speech sprite, and caches the components and tweens that later calls use.
 * CheckBearFruit, when polled, makes the visitor bear a fruit once enough time has passed since
 * m_baseTime. BearFruit then prepares the fruit and sound, plus a borrowed aura and star effect
 * for rare drops. A tap goes to CallHit, which hands control to VisitorAction and shows the earned
 * amount, and OnTweenListActionFinish then resets the timer and collider so the cycle repeats.
 * Tapping the name opens a dialog chain for friend requests, profiles and visits.
 */
using System;
using UnityEngine;

public class VisitorMain : MonoBehaviour
{
	/// <summary>
	/// Visual variant used in animation names, separate from the data's visitor type; random for
	/// NONE data and A for every other type.
	/// </summary>
	private VisitorMain.VISITOR_TYPE visitorType;

	/// <summary>
	/// Must be set before Setting runs, which uses it for the local position; every animation name
	/// except spin includes it.
	/// </summary>
	public VisitorMain.VISITOR_DIRE visitorDire;

	private VisitorData m_data;

	private FruitMain.FRUIT_TYPE m_fruitType;

	/// <summary>
	/// Reference value CheckBearFruit measures elapsed time from; reset by FruitSetting and
	/// OnTweenListActionFinish.
	/// </summary>
	private int m_baseTime;

	private FruitMain m_fruit;

	private VisitorAction m_visitorAction;

	/// <summary>
	/// Borrowed from the theater controller only for rare and high-rare fruit, held under this
	/// visitor while shown and moved away again by DetachAula.
	/// </summary>
	private Transform m_effectAula;

	/// <summary>
	/// True from a rare or high-rare BearFruit until OnTweenListActionFinish; selects the rare
	/// action, the star effect and the aura cleanup.
	/// </summary>
	private bool m_isRare;

	private UISprite m_spr;

	private EffectFruitStarCtrl m_effectFruitStarCtrl;

	/// <summary>
	/// Parsed from the second underscore-separated part of this object's name, e.g. "v_3" gives 3.
	/// </summary>
	private int m_no;

	private UILabel m_name;

	/// <summary>
	/// Stays null for visitors that never get SetFriendData, which makes OnClickName return early.
	/// </summary>
	private VisitorMain.FriendMsgData m_friendData;

	private bool m_isFriend;

	private NGUISpriteAnimation m_animCtrl;

	/// <summary>
	/// This and the next two tweens are found in Setting by tweenGroup 1, 2 and 3.
	/// </summary>
	private TweenScale m_hitExecTween;

	private TweenScale m_hitIdleTween;

	private TweenScale m_popFruitTween;

	private Transform m_popEffectFruit;

	private BoxCollider2D m_collider;

	private TweenRotation m_tweenTouchAction;

	/// <summary>
	/// Handle of the sound started in CallHit, kept so ExecVisitorAction can stop it.
	/// </summary>
	private CriAtomExPlayback? m_playSeCtrl;

	/// <summary>
	/// IDOL_ACTION_MAX and SPIN share value 4, the index of "spin" in visitorAnimName; MAX, 5,
	/// equals that array's length.
	/// </summary>
	public enum VISITOR_ANIM
	{
		IDLE,
		TURN,
		SMILE,
		GET,
		IDOL_ACTION_MAX,
		SPIN = 4,
		MAX = 5
	}

	public enum VISITOR_DIRE
	{
		ANGLE,
		BACK,
		MAX
	}

	public enum VISITOR_TYPE
	{
		A,
		B,
		C,
		MAX
	}

	/// <summary>
	/// These arrays are indexed by enum values, e.g. type B, BACK and SMILE build "b_back_smile".
	/// </summary>
	internal static string[] visitorTypeName = new string[]
	{
		"a",
		"b",
		"c"
	};

	internal static string[] visitorDireName = new string[]
	{
		"angle",
		"back"
	};

	private static string[] visitorAnimName = new string[]
	{
		"idle",
		"turn",
		"smile",
		"get",
		"spin"
	};

	public class FriendMsgData
	{
		public string name;

		public string msg;

		public FriendMsgData(string name_, string msg_)
		{
			this.name = name_;
			this.msg = msg_;
		}
	}

	/// <summary>
	/// Value 4 drops the direction part, so SPIN on type A plays "a_spin"; MAX would index past
	/// visitorAnimName.
	/// </summary>
	public void PlayAnimation(VisitorMain.VISITOR_ANIM anim_, EventDelegate.Callback callback_ = null)
	{
		string anim;
		if (anim_ != VisitorMain.VISITOR_ANIM.IDOL_ACTION_MAX)
		{
			anim = VisitorMain.visitorTypeName[(int)this.visitorType] + "_" + VisitorMain.visitorDireName[(int)this.visitorDire] + "_" + VisitorMain.visitorAnimName[(int)anim_];
		}
		else
		{
			anim = VisitorMain.visitorTypeName[(int)this.visitorType] + "_" + VisitorMain.visitorAnimName[(int)anim_];
		}
		this.m_animCtrl.PlayAnimation(anim, callback_, false);
	}

	/// <summary>
	/// Builds the same name as PlayAnimation but plays it through the controller's
	/// PlayAnimationStrong.
	/// </summary>
	public void PlayAnimationStrong(VisitorMain.VISITOR_ANIM anim_, EventDelegate.Callback callback_ = null)
	{
		string anim;
		if (anim_ != VisitorMain.VISITOR_ANIM.IDOL_ACTION_MAX)
		{
			anim = VisitorMain.visitorTypeName[(int)this.visitorType] + "_" + VisitorMain.visitorDireName[(int)this.visitorDire] + "_" + VisitorMain.visitorAnimName[(int)anim_];
		}
		else
		{
			anim = VisitorMain.visitorTypeName[(int)this.visitorType] + "_" + VisitorMain.visitorAnimName[(int)anim_];
		}
		this.m_animCtrl.PlayAnimationStrong(anim, callback_);
	}

	private void SpriteChange(VisitorMain.VISITOR_ANIM anim_)
	{
		this.PlayAnimation(anim_, null);
	}

	public void Setting(VisitorData data_)
	{
		this.SetVisitorData(data_);
		// Without either theater controller, the visitor at data index 1 becomes a FRIEND showing
		// the player's own name and comment. This writes into the VisitorData object passed in,
		// which m_data refers to.
		if (Singleton<TheaterComponent>.GetInstance().theatreCtrl == null && Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl == null && this.m_data.index == 1)
		{
			this.m_data.visitorType = VisitorData.VISITOR_TYPE.FRIEND;
			this.m_data.friendData.name = Singleton<UserStatus>.GetInstance().playerBasic.name;
			this.m_data.friendData.comment = Singleton<UserStatus>.GetInstance().playerBasic.comment;
		}
		if (this.visitorDire == VisitorMain.VISITOR_DIRE.ANGLE)
		{
			base.transform.localPosition = new Vector3(20f, 33f, 0f);
		}
		else if (this.visitorDire == VisitorMain.VISITOR_DIRE.BACK)
		{
			base.transform.localPosition = new Vector3(0f, 30f, 0f);
		}
		// Fetched before SpriteChange, since PlayAnimation plays through m_animCtrl.
		this.m_spr = base.transform.GetSafeComponent<UISprite>();
		this.m_animCtrl = base.transform.GetSafeComponent<NGUISpriteAnimation>();
		if (this.m_data.visitorType == VisitorData.VISITOR_TYPE.NONE)
		{
			// Integer Random.Range excludes its maximum, so this picks A, B or C.
			this.visitorType = (VisitorMain.VISITOR_TYPE)UnityEngine.Random.Range(0, 3);
		}
		else
		{
			this.visitorType = VisitorMain.VISITOR_TYPE.A;
			// Only an empty name is replaced, with "UID:" and the user id; a null name stays as it
			// is.
			if (this.m_data.name == string.Empty)
			{
				this.m_data.name = "UID:" + data_.userId.ToString();
			}
		}
		this.SpriteChange(VisitorMain.VISITOR_ANIM.IDLE);
		this.FruitSetting();
		this.m_popEffectFruit = base.transform.SafeFind("PopEffect");
		TweenScale[] components = base.transform.GetComponents<TweenScale>();
		// If two tweens share a group, the later one in component order wins.
		foreach (TweenScale tweenScale in components)
		{
			if (tweenScale.tweenGroup == 1)
			{
				this.m_hitExecTween = tweenScale;
			}
			else if (tweenScale.tweenGroup == 2)
			{
				this.m_hitIdleTween = tweenScale;
			}
			else if (tweenScale.tweenGroup == 3)
			{
				this.m_popFruitTween = tweenScale;
			}
		}
		this.m_isRare = false;
		this.m_effectFruitStarCtrl = Singleton<TheaterComponent>.GetInstance().effectFruitStarCtrl;
		string[] array2 = base.transform.gameObject.name.Split(new char[]
		{
			"_"[0]
		});
		// int.Parse throws if the name has no second part or that part is not a number.
		this.m_no = int.Parse(array2[1]);
		this.m_collider = base.transform.GetComponent<BoxCollider2D>();
		this.m_tweenTouchAction = base.transform.GetSafeComponent<TweenRotation>();
		// FRIEND and OTHER visitors show name and message in different colors; other types get no
		// name label.
		VisitorData.VISITOR_TYPE visitorType = this.m_data.visitorType;
		if (visitorType != VisitorData.VISITOR_TYPE.FRIEND)
		{
			if (visitorType == VisitorData.VISITOR_TYPE.OTHER)
			{
				this.SetFriendData(Singleton<YmCmnLib>.GetInstance().Color(97, 255, 92, 255), false);
			}
		}
		else
		{
			this.SetFriendData(Singleton<YmCmnLib>.GetInstance().Color(0, 255, 234, 255), true);
		}
		// Type C picks one of two speech sprites, all other types one of three, each with equal
		// chance.
		if (this.visitorType == VisitorMain.VISITOR_TYPE.C)
		{
			UISprite safeComponent = base.transform.SafeFind("Speech/GrphLabel").GetSafeComponent<UISprite>();
			int num = UnityEngine.Random.Range(0, 2);
			if (num != 0)
			{
				if (num == 1)
				{
					Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(safeComponent, "theatre_cmnmes_m2");
				}
			}
			else
			{
				Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(safeComponent, "theatre_cmnmes_m");
			}
		}
		else
		{
			UISprite safeComponent2 = base.transform.SafeFind("Speech/GrphLabel").GetSafeComponent<UISprite>();
			int num2 = UnityEngine.Random.Range(0, 3);
			switch (num2)
			{
			case 0:
				Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(safeComponent2, "theatre_cmnmes");
				break;
			case 1:
				Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(safeComponent2, "theatre_cmnmes2");
				break;
			case 2:
				Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(safeComponent2, "theatre_cmnmes3");
				break;
			}
		}
	}

	/// <summary>
	/// The first call keeps the given object. Later calls adopt the new object but copy the earlier
	/// friendData into it, so friend details survive a refresh and the passed object is changed.
	/// </summary>
	public void SetVisitorData(VisitorData data_)
	{
		if (this.m_data == null)
		{
			this.m_data = data_;
		}
		else
		{
			PlayerData.Friend friendData = this.m_data.friendData;
			this.m_data = data_;
			this.m_data.friendData = friendData;
		}
	}

	public VisitorData GetVisitorData()
	{
		return this.m_data;
	}

	/// <summary>
	/// Copies the friend's name and comment into a new FriendMsgData, sizes the speech bubble to
	/// its atlas sprite's own width and height, and shows the comment in it.
	/// </summary>
	public void SetFriendData(Color nameColor_, bool isFriend_)
	{
		this.m_friendData = new VisitorMain.FriendMsgData(this.m_data.friendData.name, this.m_data.friendData.comment);
		this.m_isFriend = isFriend_;
		this.NameSetting(this.m_friendData.name, nameColor_);
		UISprite safeComponent = base.transform.SafeFind("Speech").GetSafeComponent<UISprite>();
		safeComponent.spriteName = "theatre_fukidasi";
		UISpriteData atlasSprite = safeComponent.GetAtlasSprite();
		safeComponent.width = atlasSprite.width;
		safeComponent.height = atlasSprite.height;
		UILabel safeComponent2 = safeComponent.transform.SafeFind("Label").GetSafeComponent<UILabel>();
		safeComponent2.text = this.m_friendData.msg;
		safeComponent2.gameObject.SetActive(true);
	}

	public VisitorMain.FriendMsgData GetFriendData()
	{
		return this.m_friendData;
	}

	private void NameSetting(string name_, Color color_)
	{
		if (this.m_name == null)
		{
			this.m_name = base.transform.SafeFind("Name").GetSafeComponent<UILabel>();
		}
		this.m_name.text = name_;
		this.m_name.color = color_;
		this.m_name.gameObject.SetActive(true);
	}

	public void SetNameDisp(bool flag_)
	{
		// Does nothing until NameSetting has found the label.
		if (this.m_name != null)
		{
			this.m_name.gameObject.SetActive(flag_);
		}
	}

	/// <summary>
	/// Returns the fruit type to common and restarts the timer; the lookups are cached, so repeated
	/// calls only reset these two.
	/// </summary>
	public void FruitSetting()
	{
		this.m_fruitType = FruitMain.FRUIT_TYPE.TYPE_CMN;
		this.m_baseTime = Utility.GetElapSec(Singleton<UserStatus>.GetInstance().playerState.SpTime);
		if (this.m_fruit == null)
		{
			this.m_fruit = base.transform.SafeFind("Fruit").GetSafeComponent<FruitMain>();
		}
		if (this.m_visitorAction == null)
		{
			this.m_visitorAction = base.transform.GetSafeComponent<VisitorAction>();
		}
	}

	public VisitorAction GetComponentVisitorAction()
	{
		return this.m_visitorAction;
	}

	public FruitMain GetFruitMain()
	{
		return this.m_fruit;
	}

	/// <summary>
	/// Parents the borrowed aura under this visitor and gives both aura children this visitor's
	/// type and direction, drawn one depth above its sprite.
	/// </summary>
	private void AttachAula()
	{
		this.m_effectAula.parent = base.transform;
		this.m_effectAula.localPosition = new Vector3(0f, 1f, 0f);
		this.m_effectAula.localScale = Vector3.one;
		Transform tgt_ = this.m_effectAula.SafeFind("Aula00");
		tgt_.GetSafeComponent<AulaCtrl>().SetTexture(this.visitorType, this.visitorDire, this.m_spr.depth + 1);
		Transform tgt_2 = this.m_effectAula.SafeFind("Aula01");
		tgt_2.GetSafeComponent<AulaCtrl>().SetTexture(this.visitorType, this.visitorDire, this.m_spr.depth + 1);
		this.m_effectAula.gameObject.SetActive(true);
	}

	private void DetachAula()
	{
		// Hands the aura to this visitor's great-grandparent and hides it; the transform needs
		// three ancestors.
		this.m_effectAula.parent = base.transform.parent.parent.parent;
		this.m_effectAula.gameObject.SetActive(false);
	}

	public void CheckBearFruit(int time_)
	{
		// No new fruit while one is out or the visitor action is running.
		if (this.m_fruit.gameObject.activeSelf)
		{
			return;
		}
		if (this.m_visitorAction.enabled)
		{
			return;
		}
		int elapSec = Utility.GetElapSec(this.m_baseTime);
		int num = 0;
		switch (this.m_fruitType)
		{
		case FruitMain.FRUIT_TYPE.TYPE_CMN:
			// Every fruit type uses the same threshold. With elapSec 3 the result is 0 and nothing
			// happens; with 4 it is 1 and the fruit appears.
			num = elapSec - 3;
			break;
		case FruitMain.FRUIT_TYPE.TYPE_RARE:
			num = elapSec - 3;
			break;
		case FruitMain.FRUIT_TYPE.TYPE_HIGH_RARE:
			num = elapSec - 3;
			break;
		case FruitMain.FRUIT_TYPE.TYPE_AP:
			num = elapSec - 3;
			break;
		case FruitMain.FRUIT_TYPE.TYPE_EVENT:
			num = elapSec - 3;
			break;
		default:
			return;
		}
		if (num <= 0)
		{
			return;
		}
		this.BearFruit();
	}

	public void BearFruit()
	{
		// No fruit is borne in a friend's theater; without a theater controller the check passes.
		if (Singleton<TheaterComponent>.GetInstance().theatreCtrl != null && Singleton<TheaterComponent>.GetInstance().theatreCtrl.TheaterMode == TheatreController.THEATER_MODE.FRIEND_TEATER)
		{
			return;
		}
		// The visitor can't be tapped while its fruit is out; OnTweenListActionFinish turns this
		// collider back on.
		this.m_collider.enabled = false;
		switch (this.m_data.rarity)
		{
		case VisitorData.DROP_RARITY.NORMAL:
			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.BEAR_FRUIT, true, false);
			this.m_fruitType = FruitMain.FRUIT_TYPE.TYPE_CMN;
			break;
		case VisitorData.DROP_RARITY.RARE:
			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.BEAR_FRUIT_RARE, true, false);
			this.m_effectAula = Singleton<TheaterComponent>.GetInstance().theaterTheatreCtrl.GetAulaObject();
			this.m_isRare = true;
			this.m_fruitType = FruitMain.FRUIT_TYPE.TYPE_RARE;
			this.AttachAula();
			break;
		case VisitorData.DROP_RARITY.HIGH_RARE:
			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.BEAR_FRUIT_RARE, true, false);
			this.m_effectAula = Singleton<TheaterComponent>.GetInstance().theaterTheatreCtrl.GetAulaObject();
			this.m_isRare = true;
			this.m_fruitType = FruitMain.FRUIT_TYPE.TYPE_HIGH_RARE;
			this.AttachAula();
			break;
		case VisitorData.DROP_RARITY.AP:
			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.BEAR_FRUIT, true, false);
			this.m_fruitType = FruitMain.FRUIT_TYPE.TYPE_AP;
			break;
		case VisitorData.DROP_RARITY.EVENT:
			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.BEAR_FRUIT, true, false);
			this.m_fruitType = FruitMain.FRUIT_TYPE.TYPE_EVENT;
			break;
		// An unknown rarity is logged and treated as common.
		default:
			Debug.Log("VisitorMain BearFruit: unknown fruit rarity. " + this.m_data.rarity);
			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.BEAR_FRUIT, true, false);
			this.m_fruitType = FruitMain.FRUIT_TYPE.TYPE_CMN;
			break;
		}
		this.m_fruit.GetComponent<FruitMain>().Setting(this.m_fruitType);
		this.m_fruit.GetComponent<BoxCollider2D>().enabled = true;
		this.m_fruit.gameObject.SetActive(true);
		if (this.m_isRare)
		{
			// Stars are parented to the fruit so they follow it; only rare and high-rare fruit get
			// them.
			this.m_effectFruitStarCtrl.Create(this.m_fruit.transform, this.m_no, Vector3.zero, false);
		}
		// The pop effect and pop tween restart from their beginning, so each bear replays them in
		// full.
		this.m_popEffectFruit.gameObject.SetActive(true);
		TweenScale safeComponent = this.m_popEffectFruit.GetSafeComponent<TweenScale>();
		safeComponent.ResetToBeginning();
		safeComponent.PlayForward();
		TweenAlpha safeComponent2 = this.m_popEffectFruit.GetSafeComponent<TweenAlpha>();
		safeComponent2.ResetToBeginning();
		safeComponent2.PlayForward();
		this.m_popFruitTween.ResetToBeginning();
		this.m_popFruitTween.PlayForward();
	}

	public bool IsFruit()
	{
		return this.m_fruit.gameObject.activeSelf;
	}

	public bool IsRare()
	{
		return this.m_isRare;
	}

	public void CallHit(Vector2 tap_)
	{
		// The hit effect sits 160 above the sum of the parent's and grandparent's local positions,
		// one depth below the sprite.
		Singleton<TheaterComponent>.GetInstance().effectFruitHitCtrl.Disp(base.transform.parent.localPosition + base.transform.parent.parent.localPosition + new Vector3(0f, 160f, 0f), 1f, 0.5f, this.m_spr.depth - 1, false);
		this.m_playSeCtrl = MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.GET_FRUIT, 5, true);
		this.m_hitExecTween.ResetToBeginning();
		this.m_hitExecTween.PlayForward();
		VisitorAction safeComponent = base.transform.GetSafeComponent<VisitorAction>();
		// Enabling VisitorAction also blocks CheckBearFruit until OnTweenListActionFinish disables
		// it.
		safeComponent.enabled = true;
		safeComponent.SetVisitorMain(this);
		if (this.m_isRare)
		{
			this.m_effectFruitStarCtrl.Delete(this.m_no);
			this.DetachAula();
		}
		this.m_fruit.CallHit(tap_);
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("DORVELIO/Theater/GetEpDisp")) as GameObject;
		gameObject.transform.parent = base.transform.parent;
		// A parent mirrored at x -1 is cancelled by the child's -1, giving a net x scale of 1. Any
		// parent x scale other than exactly 1 also gets -1.
		if (base.transform.parent.localScale.x == 1f)
		{
			gameObject.transform.localScale = Vector3.one;
		}
		else
		{
			gameObject.transform.localScale = new Vector3(-1f, 1f, 1f);
		}
		gameObject.transform.localPosition = base.transform.localPosition + new Vector3(0f, 200f, 0f);
		GetEpDispCtrl safeComponent2 = gameObject.GetSafeComponent<GetEpDispCtrl>();
		switch (this.m_data.rarity)
		{
		case VisitorData.DROP_RARITY.NORMAL:
			// Amounts are clamped to 1..999, e.g. 0 shows as 1 and 1500 as 999.
			safeComponent2.Setting(Mathf.Clamp(Singleton<UserStatus>.GetInstance().playerState.harvestEPNormal, 1, 999), Color.white);
			break;
		case VisitorData.DROP_RARITY.RARE:
		case VisitorData.DROP_RARITY.HIGH_RARE:
			safeComponent2.Setting(Mathf.Clamp(Singleton<UserStatus>.GetInstance().playerState.harvestEPRare, 1, 999), Color.white);
			break;
		case VisitorData.DROP_RARITY.AP:
			// AP drops show assetNum in orange; event and unknown rarities show assetNum in white.
			safeComponent2.Setting(Mathf.Clamp(this.m_data.assetNum, 1, 999), Singleton<YmCmnLib>.GetInstance().Color(240, 140, 0, 255));
			break;
		default:
			safeComponent2.Setting(Mathf.Clamp(this.m_data.assetNum, 1, 999), Color.white);
			break;
		}
	}

	/// <summary>
	/// Ends the hit phase. Stops the held sound and both hit tweens, restores the scale they may
	/// have left changed, then runs the normal or rare action.
	/// </summary>
	public void ExecVisitorAction()
	{
		if (this.m_playSeCtrl != null)
		{
			this.m_playSeCtrl.Value.Stop();
		}
		this.m_hitExecTween.enabled = false;
		this.m_hitIdleTween.enabled = false;
		base.transform.localScale = Vector3.one;
		VisitorAction safeComponent = base.transform.GetSafeComponent<VisitorAction>();
		if (!this.m_isRare)
		{
			safeComponent.ExecAction("normal");
		}
		else
		{
			safeComponent.ExecAction("rare");
		}
	}

	public void OnPopSprite()
	{
		// The pop runs if speech order display is on, the visitor has friend data, or its fruit
		// was rare.
		if (!Singleton<TheaterComponent>.GetInstance().theaterTheatreCtrl.DispSpeechOrder() && this.m_friendData == null && !this.m_isRare)
		{
			return;
		}
		PopSpriteAction safeComponent = base.transform.GetSafeComponent<PopSpriteAction>();
		safeComponent.Exec();
		safeComponent.enabled = true;
	}

	public void OnFinishedSpeechDisp()
	{
		Singleton<TheaterComponent>.GetInstance().theaterTheatreCtrl.FinishSpeechDisp();
	}

	public void OnDispleyOut()
	{
		// UnityEngine.Object's bool conversion also treats a destroyed fruit as absent.
		if (this.m_fruit)
		{
			this.m_fruit.gameObject.SetActive(false);
		}
		base.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Closes the harvest cycle by restarting the timer, turning the action off, clearing the rare
	/// flag and enabling the collider for the next fruit.
	/// </summary>
	public void OnTweenListActionFinish()
	{
		this.m_baseTime = Utility.GetElapSec(Singleton<UserStatus>.GetInstance().playerState.SpTime);
		this.m_visitorAction.enabled = false;
		this.m_isRare = false;
		this.m_collider.enabled = true;
	}

	public void OnFinishedAnimation()
	{
	}

	public void OnFinishedHitExecTween()
	{
		this.m_hitIdleTween.PlayForward();
	}

	/// <summary>
	/// Opens the user dialog only in main mode outside order mode, with friend data present and no
	/// dialog already open.
	/// </summary>
	public void OnClickName()
	{
		if (Singleton<TheaterComponent>.GetInstance().theatreCtrl == null)
		{
			return;
		}
		TheatreController theatreCtrl = Singleton<TheaterComponent>.GetInstance().theatreCtrl;
		DialogCtrl dialogCtrl = Singleton<TheaterComponent>.GetInstance().theatreCtrl.GetDialogCtrl();
		if (this.m_friendData == null)
		{
			return;
		}
		if (dialogCtrl.gameObject.activeSelf)
		{
			return;
		}
		if (theatreCtrl.TheaterMode != TheatreController.THEATER_MODE.MAIN || theatreCtrl.IsOrderTheaterMode())
		{
			return;
		}
		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_TAP, false, false);
		// The mode stays CHECK_USER until OnCloseDlg resets it.
		theatreCtrl.TheaterMode = TheatreController.THEATER_MODE.CHECK_USER;
		// Non-friends get friend-request and visit buttons, friends only visit; both also get
		// close and profile callbacks.
		if (!this.m_isFriend)
		{
			dialogCtrl.OpenFriendOrder("『" + this.m_name.text + "』", string.Empty);
			dialogCtrl.SetFriendOrderCallback(new EventDelegate.Callback(this.OnClickFriendOrder));
			dialogCtrl.SetGoOutCallback(new EventDelegate.Callback(this.OnClickGoOut));
		}
		else
		{
			dialogCtrl.OpenGoOut("『" + this.m_name.text + "』", string.Empty);
			dialogCtrl.SetGoOutCallback(new EventDelegate.Callback(this.OnClickGoOut));
		}
		dialogCtrl.SetCloseCallback(new EventDelegate.Callback(this.OnCloseDlg));
		dialogCtrl.SetProfileCallback(new EventDelegate.Callback(this.OnClickProfile));
	}

	public void OnCloseDlg()
	{
		TheatreController theatreCtrl = Singleton<TheaterComponent>.GetInstance().theatreCtrl;
		DialogCtrl dialogCtrl = Singleton<TheaterComponent>.GetInstance().theatreCtrl.GetDialogCtrl();
		DialogCtrl.BTN_TYPE pushBtnType = dialogCtrl.GetPushBtnType();
		// Pressing the friend-request button leaves the mode unchanged. OnClickFriendOrder opens a
		// confirmation whose negative and close buttons route back here.
		if (pushBtnType == DialogCtrl.BTN_TYPE.FRIEND_ORDER)
		{
			return;
		}
		theatreCtrl.TheaterMode = TheatreController.THEATER_MODE.MAIN;
	}

	public void OnClickProfile()
	{
		Singleton<TheaterComponent>.GetInstance().menuCommonDisp.OpenProfileFriend(this.m_data.friendData);
	}

	public void OnClickFriendOrder()
	{
		TheatreController theatreCtrl = Singleton<TheaterComponent>.GetInstance().theatreCtrl;
		DialogCtrl dialogCtrl = Singleton<TheaterComponent>.GetInstance().theatreCtrl.GetDialogCtrl();
		// Asks, in a titled two-button dialog, whether to send a friend request to this name.
		dialogCtrl.OpenMessage2Button("好友申請", "要向" + this.m_name.text + "\n發送好友申請嗎？");
		dialogCtrl.SetPositiveCallback(new EventDelegate.Callback(this.OnClickFriendOrderDecide));
		dialogCtrl.SetNegativeCallback(new EventDelegate.Callback(this.OnCloseDlg));
		dialogCtrl.SetCloseCallback(new EventDelegate.Callback(this.OnCloseDlg));
	}

	public void OnClickFriendOrderDecide()
	{
		TheatreController theatreCtrl = Singleton<TheaterComponent>.GetInstance().theatreCtrl;
		// Passes MAIN as the mode argument along with the friend's id and name.
		theatreCtrl.FriendOrder(this.m_data.friendData.id, this.m_data.friendData.name, TheatreController.THEATER_MODE.MAIN, null);
	}

	public void OnClickGoOut()
	{
		TheatreController theatreCtrl = Singleton<TheaterComponent>.GetInstance().theatreCtrl;
		TheatreController.FriendTheaterData arg = new TheatreController.FriendTheaterData();
		PlayerData.Friend friend = this.m_data.friendData;
		arg.friendData = friend;
		theatreCtrl.OnClickVisit(arg);
	}

	public void TouchActionBegin()
	{
		// While the rotation tween runs, further taps are ignored, so it isn't restarted midway.
		if (this.m_tweenTouchAction.enabled)
		{
			return;
		}
		if (this.visitorType != VisitorMain.VISITOR_TYPE.A)
		{
			if (this.visitorType != VisitorMain.VISITOR_TYPE.B)
			{
				if (this.visitorType == VisitorMain.VISITOR_TYPE.C)
				{
					MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.TAP_VISITOR_BOY_00, false, false);
				}
			}
			else
			{
				MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.TAP_VISITOR_GIRL_01, false, false);
			}
		}
		else
		{
			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.TAP_VISITOR_GIRL_00, false, false);
		}
		this.m_tweenTouchAction.ResetToBeginning();
		this.m_tweenTouchAction.PlayForward();
	}

	public void OnFinishedTouchAction()
	{
		// Resets world rotation to zero after the touch rotation tween.
		base.transform.eulerAngles = new Vector3(0f, 0f, 0f);
	}
}
