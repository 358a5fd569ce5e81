/*
 * Shows the judgement feedback for each tap in a rhythm game: a result text sprite, optional
 * love-level digits, skill badges, particles, and the tap and break sounds. Ten effect slots,
 * taken from child objects named "tap0" to "tap9", are reused round-robin through m_useCount.
 * m_panelAssignEffect maps a panel index to the slot last shown on it, so a new tap on the same
 * panel hides the old effect at once. Update hides a slot once its text animation stops and clears
 * that slot's panel mapping. Awake must find the reference data and the sound controller before
 * ResuestEffect runs, and Start builds the slots.
 */
using System.Collections.Generic;
using UnityEngine;
using Rhythm;

namespace Rhythm
{
	/// <summary>
	/// リズムゲームのヒット結果コントローラー
	/// </summary>
	public class RhythmHitResultContoller : MonoBehaviour
	{
		/// <summary>
		/// Found by object name in Awake; ResuestEffect reads sounds from the first and sprites
		/// from the second.
		/// </summary>
		private RhythmSoundController m_soundCtrl = null;
		private RhythmReferenceData m_reference = null;
		
		/// <summary>
		/// While true, Update never hides finished effects, so they stay visible until they are
		/// reused or replaced on the same panel.
		/// </summary>
		public bool m_tutorialFlag = false;
		public bool m_calibrationFlag = false;						///< チュートリアルのキャリブレーション中か
		
		/// <summary>
		/// Index of the next slot ResuestEffect takes; it wraps to 0 after the last slot.
		/// </summary>
		private int m_useCount = 0;									///< エフェクトのリストを先頭から順に使用する
		private TapEffect[] m_tapEffect = new TapEffect[10];		///< タップエフェクトの表示物群
		/// <summary>
		/// Indexed by panelIndex, so callers must pass panel numbers from 0 to 9; ResuestEffect
		/// sets entries and Update clears them.
		/// </summary>
		private TapEffect[] m_panelAssignEffect = new TapEffect[10];///< パネルに割り当てたエフェクト群
		
		private float m_hideTime = 0.5f;

		/// <summary>
		/// タップエフェクトの表示物まとめクラス
		/// </summary>
		private class TapEffect
		{
			public int m_effectIndex;				///< エフェクトの番号
			public int m_panelIndex;				///< エフェクトが再生されているパネルの番号
			public GameObject m_gameObject;			///< エフェクトの親オブジェクト
			public EffectWrapper m_currentParticle;		///< 現在表示しているパーティクル
			/// <summary>
			/// Slot order used by ResuestEffect: 0 is a normal hit, 1 is MC mode, 2 is a present,
			/// and 3 is a break success.
			/// </summary>
			public EffectWrapper[] m_particleSystem = new EffectWrapper[4];		///< 各結果に対応したパーティクル群
			public SpriteRenderer m_text;		///< 結果結果判定のテキスト
			public Animation m_textAnime;		///< 結果結果判定の表示用アニメーション
			public float activeTime;			///< エフェクトの作成時間
			public TweenPosition[] m_skillSprite = new TweenPosition[5];					///< スキルによる結果テキストの差し替え群
			public UIGrid m_grid = null;						///< スキル差し替え画像の表示管理
			public GameObject m_loveLvBase;												///< LoveLv
			/// <summary>
			/// Digits run left to right, so with three digits element 0 holds the hundreds.
			/// </summary>
			public SpriteRenderer[] m_loveLvNum = new SpriteRenderer[3];				///< LoveLvの数字
			/// <summary>
			/// Element 0 is used for combo presents and element 1 for the MC present, as chosen in
			/// SetupPresentMove.
			/// </summary>
			public ParticleWrapper[] m_presentParticle = new ParticleWrapper[2];		///< Comboプレゼント獲得時のパーティクル
			public TweenPosition[] m_presentTween = new TweenPosition[2];				///< Comboプレゼント獲得時のパーティクルの移動

			/// <summary>
			/// エフェクトのオブジェクトを取得してメンバに記録
			/// </summary>
			/// <param name="idx">オブジェクト番号</param>
			/// <param name="tr">オブジェクトのTransform</param>
			public TapEffect(int idx, Transform tr, OptionMenuData.RhythmQuality quality)
			{
				m_effectIndex = idx;
				m_gameObject = tr.gameObject;
				// HIGH quality uses four separate particle children; any other quality points all
				// four slots at the one "TapLow" component, so every result plays the same
				// animation.
				if (quality == OptionMenuData.RhythmQuality.HIGH)
				{
					m_particleSystem[0] = tr.FindChild("Particle System").gameObject.GetComponent<ParticleWrapper>();
					m_particleSystem[1] = tr.FindChild("Particle System MC").gameObject.GetComponent<ParticleWrapper>();
					m_particleSystem[2] = tr.FindChild("Particle System Present").gameObject.GetComponent<ParticleWrapper>();
					m_particleSystem[3] = tr.FindChild("Particle System Break").gameObject.GetComponent<ParticleWrapper>();
				}
				else
				{
					m_particleSystem[0] = tr.FindChild("TapLow").gameObject.GetComponent<TweenAnimeWrapper>();
					m_particleSystem[1] = tr.FindChild("TapLow").gameObject.GetComponent<TweenAnimeWrapper>();
					m_particleSystem[2] = tr.FindChild("TapLow").gameObject.GetComponent<TweenAnimeWrapper>();
					m_particleSystem[3] = tr.FindChild("TapLow").gameObject.GetComponent<TweenAnimeWrapper>();
				}
				// Looked up under slot 2, so at low quality the "TapLow" object must also have
				// "Present" and "Present2" children.
				m_presentParticle[0] = m_particleSystem[2].transform.FindChild("Present").GetComponent<ParticleWrapper>();
				m_presentParticle[1] = m_particleSystem[2].transform.FindChild("Present2").GetComponent<ParticleWrapper>();
				m_presentTween[0] = m_presentParticle[0].GetComponent<TweenPosition>();
				m_presentTween[1] = m_presentParticle[1].GetComponent<TweenPosition>();
				m_text = tr.FindChild("text/TextSprite/ResultText").GetComponent<SpriteRenderer>();
				m_textAnime = tr.FindChild("text").GetComponent<Animation>();
				m_grid = tr.FindChild("text/TextSprite/SkillSprites").GetComponent<UIGrid>();
				m_loveLvBase = tr.FindChild("text/TextSprite/LoveLv").gameObject;
				for (int i = 0;i < m_skillSprite.Length; ++i)
				{
					// Children are named Sprite0 to Sprite4, matching the five badge slots.
					m_skillSprite[i] = tr.FindChild("text/TextSprite/SkillSprites/Sprite"+i).GetComponent<TweenPosition>();
				}
				for (int i = 0; i < m_loveLvNum.Length; ++i)
				{
					m_loveLvNum[i] = m_loveLvBase.transform.FindChild("Base/Option/Num"+i).GetComponent<SpriteRenderer>();
				}
			}

			/// <summary>
			/// Turns the particle objects on or off; hiding also turns off both present objects,
			/// which ResuestEffect relies on before it enables only the ones it needs.
			/// </summary>
			public void SetVisibleEffect(bool v)
			{
				foreach (var part  in m_particleSystem)
				{
					part.gameObject.SetActive(v);
				}
				if (v == false)
				{
					m_presentTween[0].gameObject.SetActive(false);
					m_presentTween[1].gameObject.SetActive(false);
				}
			}
		}
		
		public float hideTime { set { m_hideTime = value; } }

		void Awake()
		{
			// Both objects must exist in the scene by these names, or the lookups fail before any
			// effect can be requested.
			m_reference = GameObject.Find("RhythmController").transform.GetComponent<RhythmReferenceData>();
			
			m_soundCtrl = GameObject.Find("SoundCtrl").GetComponent<RhythmSoundController>();
		}

		void Start()
		{
			for (int i=0;i < m_tapEffect.Length;++i)
			{
				// The quality is read once here, so a later change to the option does not rebuild
				// the slots.
				m_tapEffect[i] = new TapEffect(i, transform.FindChild("tap"+i), Singleton<OptionMenuData>.GetInstance().typeRhythmQuality);
				
				// 非表示にしておく
				m_tapEffect[i].m_gameObject.SetActive(false);
			}
		}

		void Update()
		{
			for (int i=0;i < m_tapEffect.Length;++i)
			{
				TapEffect effect = m_tapEffect[i];
				
				// アクティブならテキストのアニメーションをチェック
				if (effect.m_gameObject.activeSelf && effect.m_textAnime.isPlaying == false)
				{
					// アニメーションが終わっていたら、非表示に
					if (m_tutorialFlag == false)
					{
						effect.m_gameObject.SetActive(false);
						// Frees the panel this slot was last shown on, so the next tap there has
						// nothing to hide.
						m_panelAssignEffect[effect.m_panelIndex] = null;
					}
				}
			}
		}

		/// <summary>
		/// タップ時に判定結果のエフェクトを出す
		/// </summary>
		/// <param name="panelIndex">  	Panel index.</param>
		/// <param name="pos">			座標.</param>
		/// <param name="hitResult">	判定タイプ.</param>
		public EffectWrapper ResuestEffect(int panelIndex, Vector3 pos, MusicalData.NoteResult noteResult, List<RhythmSkillController.SkillData> hasSkill, bool isMcMode, bool isBreakSuccess, ref RhythmGameData.PutHitTriggerResult putHitTriggerResult )
		{
			// During calibration no slot is used and m_useCount does not advance; any non-BOO
			// result plays the BRAVO tap sound, whatever the actual result was, and null is
			// returned.
			if (m_calibrationFlag == true)
			{
				// キャリブレーション判定中にBOO以外ならタップ音だけ出す
				if (noteResult != MusicalData.NoteResult.BOO)
				{
					m_soundCtrl.RequestTapSE( RhythmPanelController.ResultState2SeName( MusicalData.NoteResult.BRAVO , false) );
				}
				return null;
			}
			
			// 先頭から使い回す
			TapEffect effect = m_tapEffect[m_useCount];
					
			// 前に同じパネルのエフェクトが割り当たっていたら、すぐに非表示に
			if (m_panelAssignEffect[panelIndex] != null && m_panelAssignEffect[panelIndex].m_gameObject.activeSelf == true)
			{
				// Hides the earlier effect on this panel so two results never overlap on one
				// panel.
				m_panelAssignEffect[panelIndex].m_gameObject.SetActive(false);
			}
			
			effect.m_gameObject.SetActive(true);
			
			effect.m_text.sprite = m_reference.GetTapResultEffect(noteResult, isBreakSuccess);
			
			// Clears badges left over from this slot's previous use before the active skills are
			// applied.
			foreach (var item in effect.m_skillSprite)
			{
				item.gameObject.SetActive(false);
			}

			int ratioPoint = putHitTriggerResult.panelRatioPoint;
			
			// Love表示設定
			if (Singleton<OptionMenuData>.GetInstance().swRhythmEffect[2] == false)
			{
				// Effect option 2 turns the love display off, and the caller learns this through
				// the ref result.
				effect.m_loveLvBase.SetActive(false);
				putHitTriggerResult.isLoveEffect = false;
			}
			else if(noteResult == MusicalData.NoteResult.BOO)
			{
				// BOOの時は非表示
				effect.m_loveLvBase.SetActive(false);
				putHitTriggerResult.isLoveEffect = false;
			}
			else
			{
				// LoveLvの数字をロード
				if(ratioPoint >= 100)
				{
					// Shows the last three digits, hundreds first; for example, 257 gives 2, 5, 7,
					// and 1234 gives 2, 3, 4.
					effect.m_loveLvNum[0].sprite = m_reference.m_spriteLoveNum[((ratioPoint / 100) % 10)];
					effect.m_loveLvNum[1].sprite = m_reference.m_spriteLoveNum[((ratioPoint / 10) % 10)];
					effect.m_loveLvNum[2].sprite = m_reference.m_spriteLoveNum[(ratioPoint % 10)];
					effect.m_loveLvBase.SetActive(true);
					effect.m_loveLvNum[0].gameObject.SetActive(true);
					effect.m_loveLvNum[1].gameObject.SetActive(true);
					effect.m_loveLvNum[2].gameObject.SetActive(true);
					putHitTriggerResult.isLoveEffect = true;
				}
				else if(ratioPoint >= 10)
				{
					// Two digits, for example 42 gives 4 and 2, with the third digit hidden.
					effect.m_loveLvNum[0].sprite = m_reference.m_spriteLoveNum[((ratioPoint / 10) % 10)];
					effect.m_loveLvNum[1].sprite = m_reference.m_spriteLoveNum[(ratioPoint % 10)];
					effect.m_loveLvBase.SetActive(true);
					effect.m_loveLvNum[0].gameObject.SetActive(true);
					effect.m_loveLvNum[1].gameObject.SetActive(true);
					effect.m_loveLvNum[2].gameObject.SetActive(false);
					putHitTriggerResult.isLoveEffect = true;
				}
				else if(ratioPoint >= 1)
				{
					// One digit, for example 7; the other two are hidden.
					effect.m_loveLvNum[0].sprite = m_reference.m_spriteLoveNum[(ratioPoint % 10)];
					effect.m_loveLvBase.SetActive(true);
					effect.m_loveLvNum[0].gameObject.SetActive(true);
					effect.m_loveLvNum[1].gameObject.SetActive(false);
					effect.m_loveLvNum[2].gameObject.SetActive(false);
					putHitTriggerResult.isLoveEffect = true;
				}
				else
				{
					// A zero or negative ratio hides the love display.
					effect.m_loveLvBase.SetActive(false);
					putHitTriggerResult.isLoveEffect = false;
				}
			}
			
			bool skillFlag = false;
			// The position is set before the grid repositions the badges below.
			effect.m_gameObject.transform.position = pos;
			foreach (RhythmSkillController.SkillData data in hasSkill)
			{
				// Only skills that are active and not reserved to switch off add badges; several
				// skills can light several badges.
				if (data.isActive == true && data.m_reserveOffFlag == false)
				{
					skillFlag = true;
					switch (data.m_effectType)
					{
						// This skill type shows no badge but still sets skillFlag.
						case SkillEffectType.SET_09:	// RUN Charge
							break;
						case SkillEffectType.SET_02:	// Charge up
						case SkillEffectType.SET_10:	// Charge up
							{
								effect.m_skillSprite[1].gameObject.SetActive(true);
							}
							break;
						case SkillEffectType.SET_01:	// Critical
						case SkillEffectType.SET_11:	// Critical
							{
								effect.m_skillSprite[0].gameObject.SetActive(true);
							}
							break;
						case SkillEffectType.SET_06:	// Induce
							{
								effect.m_skillSprite[2].gameObject.SetActive(true);
							}
							break;
						case SkillEffectType.SET_03:	// Slow(Stop)
						case SkillEffectType.SET_07:	// Bigger(Smaller)
							{
								effect.m_skillSprite[3].gameObject.SetActive(true);
							}
							break;
						case SkillEffectType.SET_08:	// COMBO LvUp
							// The COMBO badge appears only when the caller reports a combo effect
							// for this hit.
							if (putHitTriggerResult.isComboEffect == true)
							{
								effect.m_skillSprite[4].gameObject.SetActive(true);
							}
							break;
					}
				}
			}
			// Hides every particle of this slot, so only the one chosen below is turned back on.
			effect.SetVisibleEffect(false);
			// スキルを持っている時はGrid揃え
			if (skillFlag == true)
			{
				// Makes the grid lay out whichever badges were turned on.
				effect.m_grid.repositionNow = true;
			}
			
			bool presentFlag = false;
			// 当たりによってパーティクルの選択
			if (putHitTriggerResult.getComboPresentIndex >= 0 || putHitTriggerResult.getMcPresent == true)
			{
				// A present takes priority over MC mode. Combo present indices 0 to 3 drive the
				// first present particle, and the MC present uses index 4 and the second.
				effect.m_currentParticle = effect.m_particleSystem[2];
				SetupPresentMove((putHitTriggerResult.getComboPresentIndex >= 0), effect, putHitTriggerResult.getComboPresentIndex);
				SetupPresentMove(putHitTriggerResult.getMcPresent, effect, 4);
				presentFlag = true;
			}
			else if(isMcMode == true)
			{
				effect.m_currentParticle = effect.m_particleSystem[1];
			}
			else
			{
				effect.m_currentParticle = effect.m_particleSystem[0];
			}
			
			effect.m_currentParticle.gameObject.SetActive(true);
			effect.m_currentParticle.Play();
			if (isBreakSuccess == true)
			{
				// The break particle plays in addition to the chosen particle.
				effect.m_particleSystem[3].gameObject.SetActive(true);
				effect.m_particleSystem[3].Play();
			}
			effect.m_textAnime.Play();
			effect.activeTime = Time.time;
			// Records this slot for the panel, so a later tap there can hide it and Update can
			// clear the entry.
			m_panelAssignEffect[panelIndex] = effect;
			
			// どのパネルのエフェクトか
			m_panelAssignEffect[panelIndex].m_panelIndex = panelIndex;
			
			// 先頭から使い回す
			++m_useCount;
			// With ten slots, the eleventh request reuses slot 0 even if it is still showing on
			// another panel.
			if (m_useCount >= m_tapEffect.Length)
			{
				m_useCount = 0;
			}

			// presentFlag selects the present variant of the tap sound.
			m_soundCtrl.RequestTapSE( RhythmPanelController.ResultState2SeName(noteResult, presentFlag) );

			if (isBreakSuccess == true)
			{
				m_soundCtrl.RequestBreakSE();
			}

			// Returns the normal, MC or present particle that was played, never the break
			// particle.
			return effect.m_currentParticle;
		}
		/// <summary>
		/// World-space targets for present indices 0 to 4; an index outside this range would fail
		/// the lookup.
		/// </summary>
		static readonly Vector3[] PresentPos =
		{
			new Vector3(-5.5f, 5.3f, 0f),
			new Vector3(-4.5f, 5.3f, 0f),
			new Vector3(-3.5f, 5.3f, 0f),
			new Vector3(-2.5f, 5.3f, 0f),
			new Vector3(-1.5f, 5.3f, 0f),
		};
		/// <summary>
		/// Does nothing when enable is false, leaving the particle hidden as SetVisibleEffect left
		/// it. Otherwise it moves the tween to the world target, takes that as a local position,
		/// returns the tween to its local origin and tweens from there to the target with z set to
		/// -5.
		/// </summary>
		static void SetupPresentMove(bool enable, TapEffect target, int index)
		{
			// Indices below 4 select the combo present pair and index 4 selects the MC pair.
			var tween = target.m_presentTween[index < 4 ? 0 : 1];
			var particle = target.m_presentParticle[index < 4 ? 0 : 1];
			if (enable)
			{
				particle.gameObject.SetActive(true);
				particle.Play();
				tween.ResetToBeginning();
				tween.enabled = true;
				tween.transform.position = PresentPos[index];

				var temp = tween.transform.localPosition;
				tween.transform.localPosition = new Vector3(0f, 0f, 0f);
				tween.to = temp;
				tween.to.z = -5f;
			}
		}

		static readonly Vector3 ScorePos = new Vector3(-8.1f, 5.8f, 0f);
		static readonly Vector3 ComboPos = new Vector3(-7f, 5.5f, 0f);
		static readonly Vector3 LifePos = new Vector3(-11.7f, 5f, 0f);
		enum PositionType
		{
			LIFE, SCORE, COMBO
		}
		static void SetupTweenMove(ref TweenPosition tp, PositionType type)
		{
			tp.gameObject.SetActive(true);
			tp.ResetToBeginning();
			tp.enabled = true;
			switch(type)
			{
				case PositionType.LIFE:
					tp.transform.position = LifePos;
					break;
				case PositionType.SCORE:
					tp.transform.position = ScorePos;
					break;
				case PositionType.COMBO:
					tp.transform.position = ComboPos;
					break;
			}

			var temp = tp.transform.localPosition;
			tp.transform.localPosition = new Vector3(0f, 0f, 0f);
			tp.to = temp;
			tp.to.z = -5f;
		}
	}
}
