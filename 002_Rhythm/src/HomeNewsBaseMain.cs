/*
 * Shows a character's talk lines one at a time as a ticker. Each line is a label cloned from a
 * hidden template and slid in by its tween. It is held for one second, scrolled left off screen,
 * destroyed and replaced by the next line, wrapping back to the first. Awake picks the source: the
 * leader character's stored lines, or in tutorial mode one built-in line shown straight away. The
 * character's tint and sprite come from two tables indexed by character id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HomeNewsBaseMain : SystemCtrlBase
{
	/// <summary>
	/// Read only in Awake, so it must be set before that runs.
	/// </summary>
	public bool isTutorial;

	private HomeController m_controller;
	private int m_charaId;
	private List<CharacterData.TheatreTalkInfo> m_mesList;
	private int m_mesIdx;
	private GameObject m_newsObjBase;
	private UILabel m_currentNews;
	private float m_dispWait;

	/// <summary>
	/// Index 0 is an empty placeholder so that a character id indexes the table directly; ids 1 to
	/// 7 have entries.
	/// </summary>
	private Color[] ColorTable = new Color[]
	{
		new Color32(0, 0, 0, 0),
		new Color32(243, 77, 128, 255),
		new Color32(66, 168, 255, 255),
		new Color32(50, 204, 214, 255),
		new Color32(239, 200, 19, 255),
		new Color32(244, 161, 15, 255),
		new Color32(183, 86, 194, 255),
		new Color32(110, 196, 35, 255),
	};

	/// <summary>
	/// Same indexing as ColorTable, with an empty entry at index 0.
	/// </summary>
	private string[] SpriteNameTable = new string[]
	{
		string.Empty,
		// ピエコ, ロ・ロ・ロ, テラシーナ, 白雪メリー, ブラダマンテ, うちカマイタチ, 王者ルーチェ
		"common_info_chara_0", "common_info_chara_1", "common_info_chara_2",
		"common_info_chara_3", "common_info_chara_4", "common_info_chara_5", "common_info_chara_6",
	};

	//*---------------------------------------------------------------------------*/
	#region セットアップ
	// Awake
	private void Awake()
	{
		m_newsObjBase = transform.SafeFind("ClipPanel/NewsObj").gameObject;
		if(!isTutorial) StandardSetting();
		else TutorialSetting();
	}
	// 選んだリーダーのニュースを設定する
	private void StandardSetting()
	{
		m_controller = this.Controller<HomeController>();

		m_newsObjBase = transform.SafeFind("ClipPanel/NewsObj").gameObject;

		// データがなかったら止める
		m_charaId = (int)m_controller.LeaderCharaId;

		// データ取得
		if(Singleton<UserStatus>.GetInstance().characterList != null)
		{
			// Character ids are 1-based here: id 1 reads entry 0 of characterList.
			m_mesList = Singleton<UserStatus>.GetInstance().characterList[m_charaId - 1].theatreTalk;
			foreach(CharacterData.TheatreTalkInfo data in m_mesList)
			{
				// 改行文字の着色を消す
				string tex = data.talkText;
				bool isColor = false;
				string noColorTex = string.Empty;
				// Drops every bracket and whatever lies between brackets, e.g. "ab[ff0000]cd[-]e"
				// becomes "abcde". The cleaned text replaces the original in the shared character
				// data.
				for(int i=0; i<tex.Length; ++i)
				{
					if(tex[i] == '[') isColor = true;
					else if(tex[i] == ']') isColor = false;
					else if(isColor) continue;
					else noColorTex += tex[i];
				}
				data.talkText = noColorTex;
			}
		}
		else
		{
			// Without a character list the ticker is disabled, and no tint or sprite is set.
			enabled = false;
			return;
		}
		m_mesIdx = 0;

		// キャラの画像配置
		transform.SafeFind("CharaBaseSpr/CharaColorSpr").GetSafeComponent<UISprite>().color = ColorTable[(int)m_controller.LeaderCharaId];
		UISprite sprite = transform.SafeFind("CharaBaseSpr/CharaColorSpr/CharaSpr").GetSafeComponent<UISprite>();
		(Singleton<YmCmnLib>.GetInstance()).ChangeSpriteNGUINoFit(sprite, SpriteNameTable[(int)m_controller.LeaderCharaId]);
	}

	// チュートリアル用
	private void TutorialSetting()
	{
		m_newsObjBase = transform.SafeFind("ClipPanel/NewsObj").gameObject;
		
		m_charaId = 1;	// ピニオンしか最初持ってないから固定

		// データを作成
		m_mesList = new List<CharacterData.TheatreTalkInfo>();
		CharacterData.TheatreTalkInfo info = new CharacterData.TheatreTalkInfo();
		info.faceType = 1;
		info.talkText = "新手導覽結束就能獲得禮物夢石２０個！夠用來抽轉蛋呢！";
		info.voice = string.Empty;
		m_mesList.Add(info);
		m_mesIdx = 0;

		// キャラの画像配置
		DeckData.DeckDetail detail = Singleton<UserStatus>.GetInstance().playerDecks[0].cardList[0];
		CardData data = detail.cardData;
		// Unlike the standard path, the tint and sprite come from the first card of the first
		// deck, not from m_charaId.
		transform.SafeFind("CharaBaseSpr/CharaColorSpr").GetSafeComponent<UISprite>().color = ColorTable[data.characterId];
		UISprite sprite = transform.SafeFind("CharaBaseSpr/CharaColorSpr/CharaSpr").GetSafeComponent<UISprite>();
		(Singleton<YmCmnLib>.GetInstance()).ChangeSpriteNGUINoFit(sprite, SpriteNameTable[data.characterId]);
		// ニュースを作成
		CreateNews();
	}
	#endregion
	//*---------------------------------------------------------------------------*/
	#region ニュース管理
	// 新規ニュース作成
	public void CreateNews()
	{
		GameObject newsObj = (GameObject)Instantiate(m_newsObjBase);
		newsObj.transform.parent = m_newsObjBase.transform.parent;
		newsObj.transform.localPosition = m_newsObjBase.transform.localPosition;
		newsObj.transform.localScale = Vector3.one;
		newsObj.SetActive(true);

		m_currentNews = newsObj.transform.GetSafeComponent<UILabel>();
		// Both a literal backslash-n and a real newline are removed, so the ticker stays on one
		// line.
		m_currentNews.text = m_mesList[m_mesIdx].talkText.Replace(@"\n", string.Empty).Replace("\n", string.Empty);
		// Sizing the label to its text sets the width that UpdateNewsOut uses for the scroll
		// distance.
		m_currentNews.AssumeNaturalSize();

		newsObj.GetSafeComponent<TweenPosition>().PlayForward();
	}

	// ニュースが表示しきったとき
	public void OnFinishedNewsIn()
	{
		m_dispWait = 1.0f;	// 左端に見える時間
		// UpdateNewsOut counts this second down before starting the outward scroll.
		AddTask(UpdateNewsOut);
	}
	// スクロールしきるのを待つ処理
	private bool UpdateNewsOut(object value_)
	{
		m_dispWait -= Time.deltaTime;
		if(m_dispWait > 0.0f) return false;

		TweenPosition tween = m_currentNews.transform.GetSafeComponent<TweenPosition>();
		tween.from = m_currentNews.transform.localPosition;
		// Moves left by the label width plus 64 so the text fully clears; e.g. a width of 300
		// scrolls 364 units over 5 seconds at constant speed.
		tween.to = m_currentNews.transform.localPosition - new Vector3(m_currentNews.width + 64, 0.0f, 0.0f);
		tween.duration = 5.0f;
		// Set replaces the tween's finish handlers, so from here on the same tween ends in
		// OnFinishedNewsOut.
		EventDelegate.Set(tween.onFinished, OnFinishedNewsOut);
		tween.animationCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

		tween.ResetToBeginning();
		tween.PlayForward();

		return true;
	}

	// ニュースが消えたとき
	private void OnFinishedNewsOut()
	{
		// 表示中のニュースを消す
		Destroy(m_currentNews.gameObject);
		m_mesIdx++;
		// Wraps to the first line; with 3 lines the order is 0, 1, 2, 0.
		if(m_mesIdx >= m_mesList.Count) m_mesIdx = 0;

		CreateNews();
	}
	#endregion
	//*---------------------------------------------------------------------------*/
}
