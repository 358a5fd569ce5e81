/*
 * Drives the animated event-point result screen shown after a rhythm game. SetParameter takes the
 * finished game's data and the event accessors and derives several snapshots of each counter:
 * before play, after the base and regular bonuses, after a tension bonus, and after the special
 * bonuses. It also fills the bonus rows and the reward, vote and story panels; StartEffect then
 * switches the object on. Update runs a state machine keyed on m_step, and Wait coroutines and
 * count-up finish callbacks advance it by adding one, so many intermediate step numbers have no
 * case of their own. Any tap sets m_skipFlag, which speeds animations up or jumps labels to their
 * final values, and callers poll isPlayEffect until the state reaches 999.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rhythm
{
    public class RhythmGuiEventResultController : MonoBehaviour
    {
        /// <summary>
        /// Serialized font that case 4 or case 4001 puts on the event-point label once the special
        /// bonuses start, together with the sprite name "event_result_txt_pt2".
        /// </summary>
        public UIFont m_specialBonusFont;

        /// <summary>
        /// Widget caches built in Awake; SetParameter and Update both rely on them, so neither may
        /// run before Awake.
        /// </summary>
        private EventResultGui m_guiData;
        private RhythmRewardDialogController m_rewardDialog;
        private RhythmGuiGameResultController m_rggrc;
        /// <summary>
        /// Total event points in four snapshots: bef is the total before this play, base adds the
        /// base and regular bonuses, mid adds the tension bonus, and aft is the server's final
        /// total. With a final total of 1260, a final gain of 260 and a mid gain of 200, bef is
        /// 1000 and mid is 1200.
        /// </summary>
        private int m_befTotalEventPoint = 0;
        private int m_baseTotalEventPoint = 0;
        private int m_midTotalEventPoint = 0;
        private int m_aftTotalEventPoint = 0;
        /// <summary>
        /// Points still needed for the next point reward in the same four snapshots, clamped at 0
        /// from mid onward. m_lastNextRewardPoint is the distance to the reward that follows once
        /// this play is counted.
        /// </summary>
        private int m_befNextRewardPoint = 0;
        private int m_baseNextRewardPoint = 0;
        private int m_midNextRewardPoint = 0;
        private int m_aftNextRewardPoint = 0;
        private int m_lastNextRewardPoint = 0;
        /// <summary>
        /// Story counterpart of the reward distances. These values are only animated on DRAMA
        /// events, but they are always computed.
        /// </summary>
        private int m_befNextStoryPoint = 0;
        private int m_baseNextStoryPoint = 0;
        private int m_midNextStoryPoint = 0;
        private int m_aftNextStoryPoint = 0;
        private int m_lastNextStoryPoint = 0;
        /// <summary>
        /// Vote totals for the leader character, set only when the vote dictionary exists and the
        /// leader is a main character; otherwise they keep their earlier values.
        /// </summary>
        private int m_befTotalVotePoint = 0;
        private int m_baseTotalVotePoint = 0;
        private int m_midTotalVotePoint = 0;
        private int m_aftTotalVotePoint = 0;

        /// <summary>
        /// Points gained in this play. m_midEventPoint also serves as the running value while the
        /// special bonuses are added one by one in case 4001, and the same holds for every other
        /// mid field.
        /// </summary>
        private int m_midEventPoint = 0;
        private int m_baseEventPoint = 0;
        private int m_aftEventPoint = 0;
        /// <summary>
        /// Points of each active special bonus in display order (card, item, boost), filled from
        /// index 0 up to m_specialBonusCount.
        /// </summary>
        private int[] m_specialEventPoints;

        /// <summary>
        /// Ratio and point pairs read from the finish result. The ratios are only printed, while
        /// the points both select which bonus rows appear and feed the totals.
        /// </summary>
        private float m_orderBounusRatio = 0;
        private int m_orderBounusPoint = 0;
        private float m_musicalBounusRatio = 0;
        private int m_musicalBounusPoint = 0;
        private float m_rankBounusAddRatio = 0;
        private int m_rankBounusAddPoint = 0;
        private float m_rankBounusTotalRatio = 0;
        private int m_rankBounusTotalPoint = 0;
        private float m_itemBounusRatio = 0;
        private int m_itemBounusPoint = 0;
        private float m_boostBounusRatio = 0;
        private int m_boostBounusPoint = 0;

        private float m_cardBounusRatio = 0;
        private int m_cardBounusPoint = 0;

        /// <summary>
        /// Number of special bonuses with positive points (0 to 3). m_specialBonusShowIndex is the
        /// next one to animate in case 4001.
        /// </summary>
        private int m_specialBonusCount;
        private int m_specialBonusShowIndex;

        /// <summary>
        /// Point reward that was next before the play, taken from the pre-game snapshot. Cases 4011
        /// and 4012 advance it through each reward unlocked by this play.
        /// </summary>
        EventDataAccessor.PointReward m_befNextPointReward;
        EventDataAccessor.PointReward m_aftNextPointReward;

        /// <summary>
        /// Story counterpart of the reward pair; case 4022 walks m_befNextStoryContents forward the
        /// same way.
        /// </summary>
        EventDataAccessor.StoryContents m_befNextStoryContents;
        EventDataAccessor.StoryContents m_aftNextStoryContents;

        /// <summary>
        /// Cached bonus-row widgets. Its m_animation field is reassigned in case 4 to the
        /// special-bonus animation currently playing.
        /// </summary>
        EveptBonus m_eveptBonus;

        /// <summary>
        /// State code for Update. It is 0 before StartEffect, 1 to start, and 999 when finished;
        /// values without a case are waiting states that a coroutine or callback bumps by one.
        /// </summary>
        int m_step = 0;
        /// <summary>
        /// Set by any tap in Update and read by every count-up through isSkipAction. It is cleared
        /// only at the points where a stage must not carry the tap into the next one.
        /// </summary>
        bool m_skipFlag;

        RhythmGameData m_rhythmGameData;

        /// <summary>
        /// Game result controller whose OpenTesionReward coroutine is started in case 9, so it has
        /// to be assigned before a tension event bonus reaches that step.
        /// </summary>
        public RhythmGuiGameResultController rggrc
        {
            set { m_rggrc = value; }
        }

        /// <summary>
        /// True until the state machine reaches 999. This includes the idle state 0 before
        /// StartEffect is called.
        /// </summary>
        public bool isPlayEffect()
        {
            return m_step != 999;
        }
        /// <summary>
        /// Reports whether a tap has been seen since the flag was last cleared; case 500 clears it,
        /// so after the end it reflects taps made during the closing animation.
        /// </summary>
        public bool isNextSkip()
        {
            return m_skipFlag;
        }

        /// <summary>
        /// Holds the bonus rows under SpriteFrame00: four regular slots and four special slots,
        /// each with a title, a ratio label, a point label and, for special slots, an animation.
        /// </summary>
        private class EveptBonus
        {
            public GameObject m_root;
            public Animation m_animation;

            public GameObject m_ItemBonusObj;
            public Transform m_RegularBonusObj;
            public Transform m_SpecialBonusObj;
            public GameObject m_BoostBonusObj;

            /// <summary>
            /// Regular slot 0 always holds the clear-rank bonus; SetParameter fills slots 1 and 2
            /// only when their bonus is positive, so at most three of the four are used.
            /// </summary>
            public UILabel[] m_LabelRegularBonusTitle = new UILabel[4];
            public UILabel[] m_LabelRegularBonusNum = new UILabel[4];
            public UILabel[] m_LabelRegularBonusRatio = new UILabel[4];

            public UILabel[] m_LabelSpecialBonusTitle = new UILabel[4];
            public UILabel[] m_LabelSpecialBonusNum = new UILabel[4];
            public UILabel[] m_LabelSpecialBonusRatio = new UILabel[4];

            public Transform[] m_RegularBonusObjs = new Transform[4];
            public Transform[] m_SpecialBonusObjs = new Transform[4];
            /// <summary>
            /// Animation per special slot, played with clip "EveSpecialBonus2" both in the slow
            /// path and in the skip path of case 4.
            /// </summary>
            public Animation[] m_SpecialBonusAnimation = new Animation[4]; 

            /// <summary>
            /// Fades on the regular and special containers, played forward in case 401 when any
            /// special bonus exists.
            /// </summary>
            public TweenAlpha m_regularBonusTween;
            public TweenAlpha m_specialBonusTween;
            /// <summary>
            /// One-shot fade added at runtime in case 3. It stays null until then, which is how
            /// case 3 creates it only once while the state is polled every frame.
            /// </summary>
            public TweenAlpha m_regularBonusTweenOnce;
            public EventDelegate m_regularBonusTweenOnceEV;

            /// <summary>
            /// Resolves every widget by a fixed child path under the given transform; a renamed
            /// child makes FindChild return null and the following GetComponent call throws.
            /// </summary>
            public EveptBonus(Transform tr)
            {
                // The root is the parent of the bonus transform; case 3 activates it only when
                // special bonuses exist.
                m_root = tr.parent.gameObject;
                // Starts as the container's own animation, so the first pass of case 4 waits for
                // it to stop before showing special bonus 1.
                m_animation = tr.animation;

                m_RegularBonusObj = tr.FindChild("BonusRegular");
                m_SpecialBonusObj = tr.FindChild("BonusSpecial");

                m_RegularBonusObjs[0] = tr.FindChild("BonusRegular/EveRegularBonus1");
                m_RegularBonusObjs[1] = tr.FindChild("BonusRegular/EveRegularBonus2");
                m_RegularBonusObjs[2] = tr.FindChild("BonusRegular/EveRegularBonus3");
                m_RegularBonusObjs[3] = tr.FindChild("BonusRegular/EveRegularBonus4");

                m_LabelRegularBonusTitle[0] = m_RegularBonusObjs[0].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusTitle").GetComponent<UILabel>();
                m_LabelRegularBonusTitle[1] = m_RegularBonusObjs[1].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusTitle").GetComponent<UILabel>();
                m_LabelRegularBonusTitle[2] = m_RegularBonusObjs[2].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusTitle").GetComponent<UILabel>();
                m_LabelRegularBonusTitle[3] = m_RegularBonusObjs[3].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusTitle").GetComponent<UILabel>();

                m_LabelRegularBonusRatio[0] = m_RegularBonusObjs[0].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusRatio").GetComponent<UILabel>();
                m_LabelRegularBonusRatio[1] = m_RegularBonusObjs[1].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusRatio").GetComponent<UILabel>();
                m_LabelRegularBonusRatio[2] = m_RegularBonusObjs[2].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusRatio").GetComponent<UILabel>();
                m_LabelRegularBonusRatio[3] = m_RegularBonusObjs[3].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusRatio").GetComponent<UILabel>();

                m_LabelRegularBonusNum[0] = m_RegularBonusObjs[0].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusNum").GetComponent<UILabel>();
                m_LabelRegularBonusNum[1] = m_RegularBonusObjs[1].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusNum").GetComponent<UILabel>();
                m_LabelRegularBonusNum[2] = m_RegularBonusObjs[2].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusNum").GetComponent<UILabel>();
                m_LabelRegularBonusNum[3] = m_RegularBonusObjs[3].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusNum").GetComponent<UILabel>();

                m_SpecialBonusObjs[0] = tr.FindChild("BonusSpecial/EveSpecialBonus1");
                m_SpecialBonusObjs[1] = tr.FindChild("BonusSpecial/EveSpecialBonus2");
                m_SpecialBonusObjs[2] = tr.FindChild("BonusSpecial/EveSpecialBonus3");
                m_SpecialBonusObjs[3] = tr.FindChild("BonusSpecial/EveSpecialBonus4");

                m_LabelSpecialBonusTitle[0] = m_SpecialBonusObjs[0].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusTitle").GetComponent<UILabel>();
                m_LabelSpecialBonusTitle[1] = m_SpecialBonusObjs[1].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusTitle").GetComponent<UILabel>();
                m_LabelSpecialBonusTitle[2] = m_SpecialBonusObjs[2].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusTitle").GetComponent<UILabel>();
                m_LabelSpecialBonusTitle[3] = m_SpecialBonusObjs[3].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusTitle").GetComponent<UILabel>();

                m_LabelSpecialBonusRatio[0] = m_SpecialBonusObjs[0].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusRatio").GetComponent<UILabel>();
                m_LabelSpecialBonusRatio[1] = m_SpecialBonusObjs[1].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusRatio").GetComponent<UILabel>();
                m_LabelSpecialBonusRatio[2] = m_SpecialBonusObjs[2].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusRatio").GetComponent<UILabel>();
                m_LabelSpecialBonusRatio[3] = m_SpecialBonusObjs[3].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusRatio").GetComponent<UILabel>();

                m_LabelSpecialBonusNum[0] = m_SpecialBonusObjs[0].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusNum").GetComponent<UILabel>();
                m_LabelSpecialBonusNum[1] = m_SpecialBonusObjs[1].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusNum").GetComponent<UILabel>();
                m_LabelSpecialBonusNum[2] = m_SpecialBonusObjs[2].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusNum").GetComponent<UILabel>();
                m_LabelSpecialBonusNum[3] = m_SpecialBonusObjs[3].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusNum").GetComponent<UILabel>();

                m_SpecialBonusAnimation[0] = m_SpecialBonusObjs[0].FindChild("EveSpecialBonus").GetComponent<Animation>();
                m_SpecialBonusAnimation[1] = m_SpecialBonusObjs[1].FindChild("EveSpecialBonus").GetComponent<Animation>();
                m_SpecialBonusAnimation[2] = m_SpecialBonusObjs[2].FindChild("EveSpecialBonus").GetComponent<Animation>();
                m_SpecialBonusAnimation[3] = m_SpecialBonusObjs[3].FindChild("EveSpecialBonus").GetComponent<Animation>();

                // Fetches the TweenAlpha components that case 401 plays on the regular and special
                // containers.
                m_regularBonusTween = m_RegularBonusObj.GetSafeComponent<TweenAlpha>();
                m_specialBonusTween = m_SpecialBonusObj.GetSafeComponent<TweenAlpha>();
            }
        }

        /// <summary>
        /// Caches the labels, sprites and containers of the four result frames: event points, next
        /// reward, vote score and next story.
        /// </summary>
        class EventResultGui
        {
            //FrameEvent
            public UISprite[] m_SpriteFrame = new UISprite[4];

            //FrameTotal
            public UILabel m_LabelEventPoint;
            public UISprite m_SpriteEventPoint;
            public UILabel m_LabelTotalEventPoint;

            //FrameReward
            public UITexture m_TextureRewardIcon;
            public UILabel m_LabelNextRewardPoint;
            public UILabel m_LabelRewardName;
            public UILabel m_LabelRewardNum;

            //FrameScore
            public UILabel m_LabelTotalVotePoint;
            public UILabel m_LabelCharaName;

            //FrameStory
            public UILabel m_LabelNextStoryPoint;
            public UILabel m_LabelStoryName;

            //フレームアイコン類
            public UISprite m_SpriteCharaIcon;

            // FrameReward 表示オブジェクに
            public UIWidget m_ContainerCompleteReward;	// 達成の報酬未設定
            public UIWidget m_ContainerNextRewrd;	// 次の報酬の報酬設定

            public UIWidget m_ContainerCompleteStory;
            public UIWidget m_ContainerNextStory;


            /// <summary>
            /// Looks up fixed child paths under the result root. The path names, including
            /// "ContainerNestStory", must match the prefab exactly.
            /// </summary>
            public EventResultGui(Transform tr)
            {
                // Event
                m_SpriteFrame[0] = tr.FindChild("SpriteFrame00").GetComponent<UISprite>();
                m_SpriteFrame[1] = tr.FindChild("SpriteFrame10").GetComponent<UISprite>();
                m_SpriteFrame[2] = tr.FindChild("SpriteFrame11").GetComponent<UISprite>();
                m_SpriteFrame[3] = tr.FindChild("SpriteFrame12").GetComponent<UISprite>();

                m_LabelEventPoint = tr.FindChild("SpriteFrame00/LabelEventPoint").GetComponent<UILabel>();
                m_SpriteEventPoint = tr.FindChild("SpriteFrame00/LabelEventPoint/_SpritePt").GetComponent<UISprite>();
                m_LabelTotalEventPoint = tr.FindChild("SpriteFrame00/_Container/LabelTotalEventPoint").GetComponent<UILabel>();

                m_TextureRewardIcon = tr.FindChild("SpriteFrame10/TextureRewardIcon").GetComponent<UITexture>();
                m_LabelNextRewardPoint = tr.FindChild("SpriteFrame10/ContainerNextRewrd/LabelNextRewardPoint").GetComponent<UILabel>();
                m_LabelRewardName = tr.FindChild("SpriteFrame10/LabelRewardName").GetComponent<UILabel>();
                m_LabelRewardNum = tr.FindChild("SpriteFrame10/LabelRewardName/LabelRewardNum").GetComponent<UILabel>();

                m_LabelTotalVotePoint = tr.FindChild("SpriteFrame11/_Container/LabelTotalVotePoint").GetComponent<UILabel>();
                m_LabelCharaName = tr.FindChild("SpriteFrame11/LabelCharaName").GetComponent<UILabel>();
                m_SpriteCharaIcon = tr.FindChild("SpriteFrame11/SpriteCharaIcon").GetComponent<UISprite>();

                m_LabelNextStoryPoint = tr.FindChild("SpriteFrame12/ContainerNestStory/LabelNextStoryPoint").GetComponent<UILabel>();
                m_LabelStoryName = tr.FindChild("SpriteFrame12/LabelStoryName").GetComponent<UILabel>();

                // The complete and next containers are mutually exclusive; SetRewardParam and
                // SetStoryParam switch between them.
                m_ContainerCompleteReward = tr.FindChild("SpriteFrame10/ContainerComplete").GetComponent<UIWidget>();	// 達成の報酬未設定
                m_ContainerNextRewrd = tr.FindChild("SpriteFrame10/ContainerNextRewrd").GetComponent<UIWidget>();	// 次の報酬の報酬設定

                m_ContainerCompleteStory = tr.FindChild("SpriteFrame12/ContainerCompleteStory").GetComponent<UIWidget>();
                m_ContainerNextStory = tr.FindChild("SpriteFrame12/ContainerNestStory").GetComponent<UIWidget>();
            }
        }

        /// <summary>
        /// Builds the widget caches, finds the reward dialog under the scene object "Dialogs", and
        /// deactivates this object so Update does not run until StartEffect reactivates it.
        /// </summary>
        void Awake()
        {
            m_guiData = new EventResultGui(transform);
            m_eveptBonus = new EveptBonus(transform.FindChild("SpriteFrame00/ContainerBonus/EveptBonus"));

            // Fails with an exception if "Dialogs" or its "RewardDialog" child is missing, since
            // the results are dereferenced directly.
            m_rewardDialog = GameObject.Find("Dialogs").transform.FindChild("RewardDialog").GetComponent<RhythmRewardDialogController>();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Polls one step of the result sequence per frame. Taps are recorded before the switch, so
        /// a tap on the frame case 500 runs is also seen there.
        /// </summary>
        void Update()
        {
            // Any tap in any state counts as a skip request; the states decide whether it speeds
            // things up or is cleared.
            if (TapFallThrough.IsMouseButtonDown)
            {
                m_skipFlag = true;
            }

            switch (m_step)
            {
                #region [Init]

                // Plays the opening sound and animation, then moves to 100 by multiplying the
                // step.
                case 1:
                    AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08");
                    animation.Play("guiEventResultAnime0");
                    m_step *= 100;
                    break;

                // Once the opening animation ends, a 0.2 s Wait moves the state from 101 to 102; a
                // tap meanwhile makes the clip play at speed 100 so it ends almost at once.
                case 100:
                    if (animation.isPlaying == false)
                    {
                        StartCoroutine(Wait(0.2f));
                        m_step = 101;
                    }
                    else if (m_skipFlag)
                    {
                        animation["guiEventResultAnime0"].speed = 100.0f;
                    }
                    break;

                // Clears the tap that skipped the opening so it does not also skip the first
                // count-up, then starts the point stage.
                case 102:
                    m_skipFlag = false;
                    m_step = 2;
                    break;

                #endregion

                #region [Add Result]

                // First count-up: each label runs from its before value to the base snapshot. Only
                // the total-event counter has a finish callback, and NumEffectFinish turns 200
                // into 201.
                case 2:
                    // The step is set to 200 before the counters start, so the finish callback's
                    // increment always lands on 201.
                    m_step *= 100;
                    // The count step is one fiftieth of the gain, using integer division: a gain
                    // of 160 gives 3, while gains under 50 give 0, which is raised to 1 so the
                    // step is never zero.
                    int dispStep = m_baseEventPoint / 50;
                    dispStep = dispStep == 0 ? 1 : dispStep;
                    NumEffectCtr totaleventpointEffectCtr = new NumEffectCtr(m_guiData.m_LabelTotalEventPoint, m_baseTotalEventPoint, m_befTotalEventPoint, dispStep, NumEffectFinish);
                    totaleventpointEffectCtr.checkSkipFunc = isSkipAction;
                    StartCoroutine(totaleventpointEffectCtr.CoroutineAct());
                    NumEffectCtr eventpointEffectCtr = new NumEffectCtr(m_guiData.m_LabelEventPoint, m_baseEventPoint, 0, dispStep, null);
                    eventpointEffectCtr.checkSkipFunc = isSkipAction;
                    StartCoroutine(eventpointEffectCtr.CoroutineAct());
                    // The remaining-point labels get a negative step because their values fall as
                    // points are added, for example from 250 down to 90.
                    NumEffectCtr rewardEffectCtr = new NumEffectCtr(m_guiData.m_LabelNextRewardPoint, m_baseNextRewardPoint, m_befNextRewardPoint, -dispStep, null);
                    rewardEffectCtr.checkSkipFunc = isSkipAction;
                    StartCoroutine(rewardEffectCtr.CoroutineAct());

                    // The vote counter is animated only on SCORE events and the story counter only
                    // on DRAMA events; the other panel is hidden by SetParameter.
                    if (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE)
                    {
                        NumEffectCtr tvpEffectCtr = new NumEffectCtr(m_guiData.m_LabelTotalVotePoint, m_baseTotalVotePoint, m_befTotalVotePoint, dispStep, null);
                        tvpEffectCtr.checkSkipFunc = isSkipAction;
                        StartCoroutine(tvpEffectCtr.CoroutineAct());
                    }
                    else if (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA)
                    {
                        NumEffectCtr nsEffectCtr = new NumEffectCtr(m_guiData.m_LabelNextStoryPoint, m_baseNextStoryPoint, m_befNextStoryPoint, -dispStep, null);
                        nsEffectCtr.checkSkipFunc = isSkipAction;
                        StartCoroutine(nsEffectCtr.CoroutineAct());
                    }
                    break;

                // A tap during the count-up skips the 0.2 s pause. Both paths send a tension event
                // bonus to state 9 and everything else straight to the special-bonus stage at 3.
                case 201:
                    if (m_skipFlag)
                    {
                        // A tension bonus counts only when tension points were used, the reward
                        // was earned, and its effect type is EVENT_BONUS; SetParameter uses the
                        // same test to add it to the mid snapshot.
                        bool flg =
                            Singleton<RhythmRamData>.GetInstance().useTensionPoint &&
                            m_rhythmGameData.m_personal.isGetTensionBonusReward() &&
                            m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.EVENT_BONUS;

                        if (flg)
                        {
                            // Clears the skip so the tension reward and its count-up play in full.
                            m_skipFlag = false;
                            m_step = 9;
                        }
                        else
                        {
                            m_step = 3;
                        }
                    }
                    else
                    {
                        // Without a skip, Wait moves the state from 202 to 203, which then makes
                        // the same branch.
                        StartCoroutine(Wait(0.2f));
                        m_step = 202;
                    }
                    break;

                case 203:
                    if (Singleton<RhythmRamData>.GetInstance().useTensionPoint &&
                            m_rhythmGameData.m_personal.isGetTensionBonusReward() &&
                            m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.EVENT_BONUS)
                    {
                        m_skipFlag = false;
                        m_step = 9;
                    }
                    else
                    {
                        m_step = 3;
                    }
                    break;

                // Moves to 900 and starts the result controller's tension reward presentation as a
                // separate coroutine.
                case 9:
                    m_step *= 100;
                    StartCoroutine(m_rggrc.OpenTesionReward(m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect));
                    break;

                // Pauses 0.6 s; Wait then moves 902 to 903.
                case 900:
                    StartCoroutine(Wait(0.6f));
                    m_step = 902;
                    break;

                // Second count-up, from the base snapshot to the mid snapshot, which is the
                // tension bonus alone. With a tension value of 40, ddStep is 0, raised to 1.
                case 903:
                    int ddStep = (m_midEventPoint - m_baseEventPoint) / 50;
                    ddStep = ddStep == 0 ? 1 : ddStep;
                    NumEffectCtr totaleventpointEffectCtr1 = new NumEffectCtr(m_guiData.m_LabelTotalEventPoint, m_midTotalEventPoint, m_baseTotalEventPoint, ddStep, NumEffectFinish);
                    totaleventpointEffectCtr1.checkSkipFunc = isSkipAction;
                    StartCoroutine(totaleventpointEffectCtr1.CoroutineAct());
                    NumEffectCtr eventpointEffectCtr1 = new NumEffectCtr(m_guiData.m_LabelEventPoint, m_midEventPoint, m_baseEventPoint, ddStep, null);
                    eventpointEffectCtr1.checkSkipFunc = isSkipAction;
                    StartCoroutine(eventpointEffectCtr1.CoroutineAct());
                    NumEffectCtr rewardEffectCtr1 = new NumEffectCtr(m_guiData.m_LabelNextRewardPoint, m_midNextRewardPoint, m_baseNextRewardPoint, -ddStep, null);
                    rewardEffectCtr1.checkSkipFunc = isSkipAction;
                    StartCoroutine(rewardEffectCtr1.CoroutineAct());

                    if (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE)
                    {
                        NumEffectCtr tvpEffectCtr1 = new NumEffectCtr(m_guiData.m_LabelTotalVotePoint, m_midTotalVotePoint, m_baseTotalVotePoint, ddStep, null);
                        tvpEffectCtr1.checkSkipFunc = isSkipAction;
                        StartCoroutine(tvpEffectCtr1.CoroutineAct());

                    }
                    else if (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA)
                    {
                        NumEffectCtr nsEffectCtr1 = new NumEffectCtr(m_guiData.m_LabelNextStoryPoint, m_midNextStoryPoint, m_baseNextStoryPoint, -ddStep, null);
                        nsEffectCtr1.checkSkipFunc = isSkipAction;
                        StartCoroutine(nsEffectCtr1.CoroutineAct());
                    }

                    // Waiting state; NumEffectFinish from the total counter moves it to 905.
                    m_step = 904;
                    break;

                case 905:
                    m_step = 3;
                    break;

                #endregion

                #region [Add Special]

                // Starts the special stage. When special bonuses exist, the regular rows fade to
                // almost transparent over 0.5 s, and the tween's finish callback moves the state
                // from 3 to 4.
                case 3:
                    // Effectあり
                    if (m_specialBonusCount > 0)
                    {
                        // レギュラーボーナス画像表示アニメーション
                        m_eveptBonus.m_root.SetActive(true);
                        // Guards the setup so the tween and its callback are added only once, even
                        // though case 3 runs every frame until the fade ends.
                        if (m_eveptBonus.m_regularBonusTweenOnce == null)
                        {
                            m_eveptBonus.m_regularBonusTweenOnce = m_eveptBonus.m_RegularBonusObj.gameObject.AddComponent<TweenAlpha>();
                            m_eveptBonus.m_regularBonusTweenOnce.from = 1.0f;
                            m_eveptBonus.m_regularBonusTweenOnce.to = 0.01f;
                            m_eveptBonus.m_regularBonusTweenOnce.style = UITweener.Style.Once;
                            m_eveptBonus.m_regularBonusTweenOnce.duration = 0.5f;
                            m_eveptBonus.m_regularBonusTweenOnce.PlayForward();
                            // Keeps the delegate so the skip path can detach it; otherwise a later
                            // finish would bump m_step a second time.
                            m_eveptBonus.m_regularBonusTweenOnceEV = EventDelegate.Set(m_eveptBonus.m_regularBonusTweenOnce.onFinished, NumEffectFinish);
                        }

                        // On skip, detaches the callback and forces the fade to its end value,
                        // then goes to 4 directly.
                        if (m_skipFlag)
                        {
                            m_eveptBonus.m_regularBonusTweenOnce.RemoveOnFinished(m_eveptBonus.m_regularBonusTweenOnceEV);
                            m_eveptBonus.m_regularBonusTweenOnce.value = m_eveptBonus.m_regularBonusTweenOnce.to;
                            m_step = 4;
                        }
                    }
                    // Effectなし
                    else
                    {
                        m_step = 4;
                    }
                    break;

                case 4:
                    // Animates the special bonuses one at a time. The skip path shows all of them
                    // at once and writes every label's final aft value, which skips the additions
                    // in 4001.
                    if (m_specialBonusCount > m_specialBonusShowIndex)
                    {
                        // スキップ
                        if (m_skipFlag)
                        {
                            // Plays each active slot's clip at speed 100 so all rows jump to their
                            // final pose on the next frame.
                            for (int i = 0; i < m_specialBonusCount; i++)
                            {
                                m_eveptBonus.m_SpecialBonusObjs[i].gameObject.SetActive(true);
                                m_eveptBonus.m_SpecialBonusAnimation[i]["EveSpecialBonus2"].speed = 100.0f;
                                m_eveptBonus.m_SpecialBonusAnimation[i].Play("EveSpecialBonus2");
                            }
                            // Switches the event-point label to the special look, as case 4001
                            // does for the first bonus.
                            m_guiData.m_LabelEventPoint.bitmapFont = m_specialBonusFont;
                            m_guiData.m_SpriteEventPoint.spriteName = "event_result_txt_pt2";
                            m_guiData.m_LabelTotalEventPoint.text = m_aftTotalEventPoint.ToString();
                            m_guiData.m_LabelEventPoint.text = m_aftEventPoint.ToString();
                            m_guiData.m_LabelNextRewardPoint.text = m_aftNextRewardPoint.ToString();

                            if (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE)
                            {
                                m_guiData.m_LabelTotalVotePoint.text = m_aftTotalVotePoint.ToString();
                            }
                            else if (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA)
                            {
                                m_guiData.m_LabelNextStoryPoint.text = m_aftNextStoryPoint.ToString();
                            }
                            m_step = 401;
                        }
                        // ゆっくり再生
                        else if (!m_eveptBonus.m_animation.isPlaying)
                        {
                            // Slow path: once the previous animation has stopped, it shows the
                            // next slot and sets 4000; Wait(0.3) then moves the state to 4001 for
                            // the count-up.
                            m_step = 4000;
                            // The animation now being tracked becomes this slot's clip, so the
                            // next pass through case 4 waits for it.
                            m_eveptBonus.m_animation = m_eveptBonus.m_SpecialBonusAnimation[m_specialBonusShowIndex];
                            m_eveptBonus.m_SpecialBonusObjs[m_specialBonusShowIndex].gameObject.SetActive(true);
                            m_eveptBonus.m_animation.Play("EveSpecialBonus2");
                            StartCoroutine(Wait(0.3f));
                        }
                    }
                    // エフェクトなし
                    else if (m_specialBonusCount == 0)
                    {
                        // With no special bonuses, the stage ends here; with some, the last one in
                        // 4001 sends the state to 400 instead of back to 4.
                        m_step = 401;
                    }
                    break;

                // Adds one special bonus to every running mid value and counts the labels up from
                // the old values. Bonuses before the last return to 4 through
                // SpecialBonusEffectFinish; the last one goes 400 to 401 through NumEffectFinish.
                case 4001:
                    AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_91");
                    if (m_specialBonusShowIndex == 0)
                    {
                        m_guiData.m_LabelEventPoint.bitmapFont = m_specialBonusFont;
                        m_guiData.m_SpriteEventPoint.spriteName = "event_result_txt_pt2";
                    }

                    // Sets 4000, a state with no case, so nothing runs until the finish callback.
                    m_step -= 1;
                    // The index is read before it is incremented below, so bonus 0 is used on the
                    // first pass.
                    int tempPoint = m_specialEventPoints[m_specialBonusShowIndex];
                    NumEffectCtr.FinishDelegate finishDel = SpecialBonusEffectFinish;
                    // On the last bonus the state is set to 400 and the plain increment callback
                    // is used, which ends the stage at 401.
                    if (m_specialBonusShowIndex == m_specialBonusCount - 1)
                    {
                        m_step = 400;
                        finishDel = NumEffectFinish;
                    }
                    m_specialBonusShowIndex += 1;

                    // For example, a card bonus of 120 gives a step of 2, and a bonus of 30 gives
                    // 0, which is raised to 1.
                    int fStep = tempPoint / 50;
                    fStep = fStep == 0 ? 1 : fStep;

                    // Each old value is kept as the count-up start before the mid field is
                    // advanced. The final label values match the aft snapshot only when the
                    // special points add up to m_aftEventPoint minus m_midEventPoint.
                    int tempMidTotalEventPoint = m_midTotalEventPoint;
                    m_midTotalEventPoint += tempPoint;
                    int tempMidEventPoint = m_midEventPoint;
                    m_midEventPoint += tempPoint;
                    int tempMidNextRewardPoint = m_midNextRewardPoint;
                    // The remaining distance stops at 0: with 30 left and a bonus of 100, the
                    // label counts down from 30 to 0.
                    m_midNextRewardPoint = Mathf.Max(m_midNextRewardPoint - tempPoint, 0);

                    int tempMidTotalVotePoint = m_midTotalVotePoint;
                    m_midTotalVotePoint += tempPoint;
                    int tempMidNextStoryPoint = m_midNextStoryPoint;
                    m_midNextStoryPoint = Mathf.Max(m_midNextStoryPoint - tempPoint, 0);

                    NumEffectCtr totaleventpointEffectCtr2 = new NumEffectCtr(m_guiData.m_LabelTotalEventPoint, m_midTotalEventPoint, tempMidTotalEventPoint, fStep, finishDel);
                    totaleventpointEffectCtr2.checkSkipFunc = isSkipAction;
                    StartCoroutine(totaleventpointEffectCtr2.CoroutineAct());
                    NumEffectCtr eventpointEffectCtr2 = new NumEffectCtr(m_guiData.m_LabelEventPoint, m_midEventPoint, tempMidEventPoint, fStep, null);
                    eventpointEffectCtr2.checkSkipFunc = isSkipAction;
                    StartCoroutine(eventpointEffectCtr2.CoroutineAct());
                    NumEffectCtr rewardEffectCtr2 = new NumEffectCtr(m_guiData.m_LabelNextRewardPoint, m_midNextRewardPoint, tempMidNextRewardPoint, -fStep, null);
                    rewardEffectCtr2.checkSkipFunc = isSkipAction;
                    StartCoroutine(rewardEffectCtr2.CoroutineAct());

                    if (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE)
                    {
                        NumEffectCtr tvpEffectCtr2 = new NumEffectCtr(m_guiData.m_LabelTotalVotePoint, m_midTotalVotePoint, tempMidTotalVotePoint, fStep, null);
                        tvpEffectCtr2.checkSkipFunc = isSkipAction;
                        StartCoroutine(tvpEffectCtr2.CoroutineAct());
                    }
                    else if (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA)
                    {
                        NumEffectCtr nsEffectCtr2 = new NumEffectCtr(m_guiData.m_LabelNextStoryPoint, m_midNextStoryPoint, tempMidNextStoryPoint, -fStep, null);
                        nsEffectCtr2.checkSkipFunc = isSkipAction;
                        StartCoroutine(nsEffectCtr2.CoroutineAct());
                    }
                    break;

                // Gives the event-point label its scale pop and sound, fades the bonus containers,
                // and checks whether this play crossed the next reward threshold.
                case 401:
                    m_guiData.m_LabelEventPoint.gameObject.GetComponent<TweenScale>().PlayForward();
                    AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_55");

                    if (m_specialBonusCount > 0)
                    {
                        m_eveptBonus.m_regularBonusTween.PlayForward();
                        m_eveptBonus.m_specialBonusTween.PlayForward();
                    }

                    // The reward was reached when it was still pending before play (bef not 0) but
                    // the final distance is 0; then the dialogs start after a 0.3 s wait through
                    // 4010.
                    if (m_aftNextRewardPoint == 0 && m_befNextRewardPoint != 0)
                    {
                        StartCoroutine(Wait(0.3f));
                        m_step = 4010;
                    }
                    else
                    {
                        m_step = 402;
                    }
                    break;

                // Shows the unlock dialog for the first asset of the current reward; the reward
                // must have at least one asset.
                case 4011:
                    AssetData.Asset asset = m_befNextPointReward.rewardList[0];
                    string rewardName = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster(asset.AssetType, asset.assetId);
                    m_rewardDialog.OpenDialog("event_result_title_pt_achieve", "獲得活動 pt 達標獎勵！", asset.fileIconS, rewardName, 0);
                    m_step = 4012;
                    break;

                // Waits for the dialog to close, updates the reward frame to the following reward,
                // and then decides whether to show more unlocked rewards.
                case 4012:
                    if (!m_rewardDialog.isActive)
                    {
                        // Calling this again for each chained reward writes the same final values,
                        // so running it more than once is harmless.
                        SetRewardParam(m_lastNextRewardPoint, m_aftNextPointReward);
                        m_step = 402;
                    }

                    // This second check runs in the same frame as the first and picks the next
                    // state, overriding the 402 above.
                    if (m_rewardDialog.isActive == false)
                    {
                        // Rewards unlocked by this play continue up to the server's last released
                        // index. If the current reward has index 3 and the last released index is
                        // 5, dialogs are shown for rewards 3, 4 and 5.
                        int lastAddCount = EventDataAccessor.Common.UserReleasePointRewardsLastIndex - m_befNextPointReward.index;
                        if (lastAddCount > 0)
                        {
                            m_befNextPointReward = EventDataAccessor.Common.GetPointRewardList()[m_befNextPointReward.index + 1];
                            m_step = 4011;
                        }
                        else
                        {
                            m_step = 4013;
                        }
                    }
                    break;

                // The dialog is already closed when this state is reached, so the sequence
                // continues to the story check.
                case 4013:
                    if (!m_rewardDialog.isActive)
                    {
                        m_step = 402;
                    }
                    break;

                #endregion

                #region [Story Result Event]

                // Story counterpart of case 401: a story point that was pending before play and is
                // 0 now means a story was unlocked, so its dialog opens after a 0.3 s wait through
                // 4020.
                case 402:
                    if (m_aftNextStoryPoint == 0 && m_befNextStoryPoint != 0)
                    {
                        StartCoroutine(Wait(0.3f));
                        m_step = 4020;
                    }
                    else
                    {
                        m_step = 5;
                    }
                    break;

                // Opens the unlock dialog using the story title; the final argument differs from
                // the reward dialog, which passes 0.
                case 4021:
                    m_rewardDialog.OpenDialog("event_result_title_drama_open", "已解鎖新活動劇情！", "item_event_drama", m_befNextStoryContents.story_event.title, 1);
                    m_step = 4022;
                    break;

                // After each closed dialog, it moves to the next story in the list while the
                // current index is below the last released index, in the same way as case 4012.
                case 4022:
                    if (m_rewardDialog.isActive == false)
                    {
                        int lastAddCount = EventDataAccessor.Drama.UserReleaseStoryContentsLastIndex - m_befNextStoryContents.index;
                        if (lastAddCount > 0)
                        {
                            m_befNextStoryContents = EventDataAccessor.Drama.GetStoryContentsList()[m_befNextStoryContents.index + 1];
                            m_step = 4021;
                        }
                        else
                        {
                            m_step = 4023;
                        }
                    }
                    break;

                // After all dialogs, it shows the distance to the story that follows, or the
                // all-complete state.
                case 4023:
                    SetStoryParam(m_lastNextStoryPoint, m_aftNextStoryContents);
                    m_step = 5;
                    break;

            #endregion

                #region [End]

                // Shows the tap prompt on the parent and waits in state 500.
                case 5:
                    m_step = 500;
                    transform.parent.FindChild("SpriteTap").gameObject.SetActive(true);
                    break;

                // A tap here has already set m_skipFlag at the top of Update, so it is cleared
                // before the closing animation; otherwise the closing animation would be skipped
                // at once.
                case 500:
                    if (TapFallThrough.IsMouseButtonDown)
                    {
                        m_skipFlag = false;
                        transform.parent.FindChild("SpriteTap").gameObject.SetActive(false);
                        animation.Play("guiEventResultAnime2");
                        m_step = 6;
                    }
                    break;

                // Starts the closing clip again, so state 6 begins it from its start on the frame
                // after the tap.
                case 6:
                    animation.Play("guiEventResultAnime2");
                    m_step = 7;
                    break;

                // Waits for the closing clip to end; a new tap makes it play at speed 100.
                case 7:
                    if (animation.isPlaying == false)
                    {
                        m_step = 8;
                    }
                    else if (m_skipFlag)
                    {
                        animation["guiEventResultAnime2"].speed = 100.0f;
                    }
                    break;

                // State 999 makes isPlayEffect return false.
                case 8:
                    m_step = 999;
                    break;

                    #endregion
            }
        }

        /// <summary>
        /// Timer shared by all waiting states. After the delay it adds one to m_step, so the caller
        /// sets a step that has no case (such as 101) and the next case (102) runs afterwards.
        /// </summary>
        IEnumerator Wait(float time)
        {
            yield return new WaitForSeconds(time);
            m_step += 1;
        }

        /// <summary>
        /// Passed to every count-up as its skip test, so one tap affects all the counters that are
        /// running.
        /// </summary>
        bool isSkipAction()
        {
            return m_skipFlag;
        }

        /// <summary>
        /// Finish callback that moves a waiting state to its next case, for example 200 to 201 or
        /// 904 to 905.
        /// </summary>
        void NumEffectFinish()
        {
            m_step += 1;
        }
        /// <summary>
        /// Finish callback for special bonuses before the last one; it returns the state to 4 so
        /// the next slot can be shown.
        /// </summary>
        void SpecialBonusEffectFinish()
        {
            m_step = 4;
        }

        /// <summary>
        /// Fills the reward frame. A zero distance or a null reward switches to the complete
        /// container and clears the icon, name and count.
        /// </summary>
        void SetRewardParam(int point, EventDataAccessor.PointReward reward)
        {
            if (point != 0 && reward != null)
            {
                AssetData.Asset asset = reward.rewardList[0];
                m_guiData.m_ContainerNextRewrd.gameObject.SetActive(true);
                m_guiData.m_ContainerCompleteReward.gameObject.SetActive(false);
                m_guiData.m_LabelNextRewardPoint.text = point.ToString();
                // Loads the small icon of the first asset into the reward texture; the reward list
                // must not be empty.
                new TextureAssetCallBack(ref m_guiData.m_TextureRewardIcon, asset.fileIconS, null);
                m_guiData.m_LabelRewardName.text = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster(asset.AssetType, asset.assetId);
                m_guiData.m_LabelRewardNum.text = "×" + asset.assetNum.ToString() + asset.unitString;
            }
            else
            {
                m_guiData.m_ContainerNextRewrd.gameObject.SetActive(false);
                m_guiData.m_ContainerCompleteReward.gameObject.SetActive(true);
                m_guiData.m_LabelRewardNum.text = string.Empty;
                m_guiData.m_LabelRewardName.text = string.Empty;
                m_guiData.m_TextureRewardIcon.mainTexture = null;
            }
        }

        /// <summary>
        /// Fills the story frame in the same way. A zero distance or a null story shows the
        /// complete container with a fixed text in place of the story name.
        /// </summary>
        void SetStoryParam(int point, EventDataAccessor.StoryContents story)
        {
            if (point != 0 && story != null)
            {
                m_guiData.m_ContainerNextStory.gameObject.SetActive(true);
                m_guiData.m_ContainerCompleteStory.gameObject.SetActive(false);
                m_guiData.m_LabelNextStoryPoint.text = point.ToString();
                m_guiData.m_LabelStoryName.text = story.story_event.title;
            }
            else
            {
                m_guiData.m_ContainerNextStory.gameObject.SetActive(false);
                m_guiData.m_ContainerCompleteStory.gameObject.SetActive(true);
                m_guiData.m_LabelStoryName.text = "全部達成了！";
            }
        }

        /// <summary>
        /// Must be called before StartEffect: it computes every snapshot used by Update, sets up
        /// the bonus rows and the frame layout, and writes the before-play values into the labels.
        /// </summary>
        public void SetParameter(RhythmGameData rgd)
        {
            m_rhythmGameData = rgd;

            //順位ボーナス
            m_orderBounusRatio = EventDataAccessor.Score.MusicalOrder2BonusRatio(EventDataAccessor.Score.UserNowOrder);
            // The point fields are cast from the finish result to int; the ratios are used only
            // for the "(×ratio)" labels.
            m_orderBounusPoint = (int)Singleton<UserStatus>.GetInstance().musicalFinishResult.addScoreOrderBonusPoint;

            //配役ボーナス
            m_musicalBounusRatio = EventDataAccessor.Drama.MusicalMstId2BonusRatio(rgd.m_personal);
            m_musicalBounusPoint = (int)Singleton<UserStatus>.GetInstance().musicalFinishResult.addDramaMusicalBonusPoint;

            //追加event_point
            m_aftEventPoint = EventDataAccessor.Common.UserNowEventPoint;

            //カードボーナス
            m_cardBounusRatio = (float)Singleton<UserStatus>.GetInstance().musicalFinishResult.addCardBonusRatio;
            m_cardBounusPoint = (int)Singleton<UserStatus>.GetInstance().musicalFinishResult.addCardBonusPoint;

            //アイテムアクティブ倍率
            m_itemBounusRatio = (float)Singleton<UserStatus>.GetInstance().musicalFinishResult.addItemBonusRatio;
            m_itemBounusPoint = (int)Singleton<UserStatus>.GetInstance().musicalFinishResult.addItemBonusPoint;

            //boostボーナス
            m_boostBounusRatio = (float)Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostActiveRatio;
            m_boostBounusPoint = (int)Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostActivePoint;

            //加算前event_point
            m_baseEventPoint = (int)Singleton<UserStatus>.GetInstance().musicalFinishResult.addBaseEventPoint;

            //RankBreakポーナス
            m_rankBounusAddRatio = (float)Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBreakBonusRatio;
            m_rankBounusAddPoint = (int)Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBreakBonusPoint;

            //Rank倍率
            m_rankBounusTotalRatio = Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBonusRatio;
            // A non-positive rank ratio from the result is replaced by the ratio for this game's
            // clear rank.
            if (m_rankBounusTotalRatio <= 0.0f) {
                m_rankBounusTotalRatio = EventDataAccessor.Common.ClearRank2BonusRatio(rgd.scoreClearType);
            }
            m_rankBounusTotalPoint = (int)Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBonusPoint;


            // A tension event bonus adds its value between the base and mid snapshots; otherwise
            // base and mid are equal.
            int tensionBonusEventPoint = 0;
            if (
                Singleton<RhythmRamData>.GetInstance().useTensionPoint &&
                    m_rhythmGameData.m_personal.isGetTensionBonusReward() &&
                    m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.EVENT_BONUS)
            {
                tensionBonusEventPoint = m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect.value;
            }

            //加算前-最終(ボーナス加算前event_point)
            m_baseEventPoint = m_baseEventPoint + m_rankBounusAddPoint + m_rankBounusTotalPoint + m_musicalBounusPoint + m_orderBounusPoint;

            //テンションボーナス加算後event_point
            m_midEventPoint = m_baseEventPoint + tensionBonusEventPoint;

            //加算前-全体(イベントダイアログに表示されていた値)
            m_aftTotalEventPoint = EventDataAccessor.Common.UserEventPoint;
            // The before and mid totals are worked back from the server's final total. With a
            // final total of 1260, a final gain of 260, a mid gain of 200 and a tension value of
            // 40, bef is 1000, mid is 1200 and base is 1160.
            m_befTotalEventPoint = m_aftTotalEventPoint - m_aftEventPoint;
            m_midTotalEventPoint = m_aftTotalEventPoint - (m_aftEventPoint - m_midEventPoint);
            m_baseTotalEventPoint = m_midTotalEventPoint - tensionBonusEventPoint;

            // Four entries, enough for the three special bonuses that SetParameter can add.
            m_specialEventPoints = new int[4];

            Debug.Log("m_aftEventPoint:" + m_aftEventPoint);
            Debug.Log("m_aftTotalEventPoint:" + m_aftTotalEventPoint);

            //追加演技前投票数
            Dictionary<CharacterData.ID, int> votePointByChara = EventDataAccessor.Score.UserVotePointByChara;
            // The lookup throws if the dictionary has no entry for the leader's character id.
            if (votePointByChara != null && rgd.m_leaderCard.isMainCharacter)
            {
                // Vote snapshots use the same offsets as the event totals, so a final vote count
                // of 500 with the numbers above gives 240 before play.
                m_aftTotalVotePoint = votePointByChara[(CharacterData.ID)rgd.m_leaderCard.characterId];
                m_befTotalVotePoint = m_aftTotalVotePoint - m_aftEventPoint;
                m_midTotalVotePoint = m_aftTotalVotePoint - (m_aftEventPoint - m_midEventPoint);
                m_baseTotalVotePoint = m_midTotalVotePoint - tensionBonusEventPoint;
            }

            //次のRewardの取得
            m_aftNextPointReward = EventDataAccessor.Common.GetNextPointReward();
            // The reward that was next before the game decides whether the reward counters animate
            // at all; if it is null, every reward distance is 0.
            m_befNextPointReward = rgd.m_preGameData.m_nextPointReward;

            if (m_befNextPointReward != null)
            {
                // With a threshold of 1250 and the totals above: the final distance is 0 and the
                // before distance is 250; mid is 250 - 200 = 50 and base is 50 + 40 = 90.
                m_aftNextRewardPoint = Mathf.Max(m_befNextPointReward.point_range - m_aftTotalEventPoint, 0);
                m_befNextRewardPoint = m_befNextPointReward.point_range - m_befTotalEventPoint;
                m_midNextRewardPoint = Mathf.Max(m_befNextRewardPoint - m_midEventPoint, 0);
                m_baseNextRewardPoint = Mathf.Max(m_midNextRewardPoint + tensionBonusEventPoint, 0);
                // Distance to the reward that follows the reached one, or 0 when none is left;
                // case 4012 shows it.
                m_lastNextRewardPoint = (m_aftNextPointReward != null) ? m_aftNextPointReward.point_range - m_aftTotalEventPoint : 0;
            }
            else
            {
                m_aftNextRewardPoint = 0;
                m_befNextRewardPoint = 0;
                m_midNextRewardPoint = 0;
                m_lastNextRewardPoint = 0;
                m_baseNextRewardPoint = 0;
            }

            //次のStoryの取得
            m_aftNextStoryContents = EventDataAccessor.Drama.GetNextStoryContents();
            m_befNextStoryContents = rgd.m_preGameData.m_nextStoryContents;

            // Story distances follow the same formulas as the reward distances, using the story
            // threshold.
            if (m_befNextStoryContents != null)
            {
                m_aftNextStoryPoint = Mathf.Max(m_befNextStoryContents.point_range - m_aftTotalEventPoint, 0);
                m_befNextStoryPoint = m_befNextStoryContents.point_range - m_befTotalEventPoint;
                m_midNextStoryPoint = Mathf.Max(m_befNextStoryPoint - m_midEventPoint, 0);
                m_baseNextStoryPoint = Mathf.Max(m_midNextStoryPoint + tensionBonusEventPoint, 0);
                m_lastNextStoryPoint = (m_aftNextStoryContents != null) ? m_aftNextStoryContents.point_range - m_aftTotalEventPoint : 0;
            }
            else
            {
                m_aftNextStoryPoint = 0;
                m_befNextStoryPoint = 0;
                m_midNextStoryPoint = 0;
                m_baseNextStoryPoint = 0;
                m_lastNextStoryPoint = 0;
            }

            // 表示桁数設定
            string decimalDigit = "f2";
            // Picks one number format for all ratio labels: two decimals, raised to three when any
            // ratio's text has three digits after the point. Ratios of 1.5, 1.25 and 1.125 give
            // "f3"; longer fractions are ignored.
            float[] bounusRatios = new float[] {
                m_rankBounusAddRatio,
                m_rankBounusTotalRatio,
                m_itemBounusRatio,
                m_orderBounusRatio,
                m_musicalBounusRatio,
                m_boostBounusRatio,
            };
            int dDigit = 2;
            foreach (float ratio in bounusRatios)
            {
                string strRatio = ratio.ToString();
                int dotIndex = strRatio.IndexOf(".");
                if (dotIndex != -1)
                {
                    int digit = strRatio.Substring(dotIndex + 1).Length;
                    if (dDigit < digit && digit <= 3)
                    {
                        dDigit = digit;
                    }
                }
            }
            decimalDigit = "f" + dDigit.ToString();

            //合計イベントポイント
            m_guiData.m_LabelTotalEventPoint.text = m_befTotalEventPoint.ToString();
            // The gain label starts at 0 because the first count-up in case 2 runs from 0 to the
            // base gain.
            m_guiData.m_LabelEventPoint.text = 0.ToString();

            // Slot 0 is always the rank bonus; each further regular bonus with positive points
            // takes the next slot and activates its object.
            int rBonusIndex = 0;

            //レギュラーのランクボーナス
            m_eveptBonus.m_LabelRegularBonusTitle[rBonusIndex].text = MusicalData.GetClearTypeName(rgd.scoreClearType) + " Rank";
            m_eveptBonus.m_LabelRegularBonusRatio[rBonusIndex].text = "(×" + m_rankBounusTotalRatio.ToString(decimalDigit) + ")";
            m_eveptBonus.m_LabelRegularBonusNum[rBonusIndex].text = m_rankBounusTotalPoint.ToString() + "pt";

            //SランクBreak
            if (m_rankBounusAddPoint > 0)
            {
                ++rBonusIndex;
                m_eveptBonus.m_RegularBonusObjs[rBonusIndex].gameObject.SetActive(true);
                m_eveptBonus.m_LabelRegularBonusTitle[rBonusIndex].text = "S Rank突破";
                m_eveptBonus.m_LabelRegularBonusRatio[rBonusIndex].text = "(×" + m_rankBounusAddRatio.ToString(decimalDigit) + ")";
                m_eveptBonus.m_LabelRegularBonusNum[rBonusIndex].text = m_rankBounusAddPoint.ToString() + "pt";
            }

            //順位ボーナス
            if (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE)
            {
                if (EventDataAccessor.Common.isEnableVoteRanking)
                {
                    m_guiData.m_SpriteFrame[2].gameObject.SetActive(true);
                }
                else
                {
                    // Without vote ranking, the score frame is hidden and the reward frame is
                    // widened to fill its place.
                    m_guiData.m_SpriteFrame[1].width = 769;
                    m_guiData.m_SpriteFrame[2].gameObject.SetActive(false);
                }
                m_guiData.m_SpriteFrame[3].gameObject.SetActive(false);

                if (m_orderBounusPoint > 0)
                {
                    ++rBonusIndex;
                    m_eveptBonus.m_RegularBonusObjs[rBonusIndex].gameObject.SetActive(true);
                    m_eveptBonus.m_LabelRegularBonusTitle[rBonusIndex].text = "名次";
                    m_eveptBonus.m_LabelRegularBonusRatio[rBonusIndex].text = "(×" + m_orderBounusRatio.ToString(decimalDigit) + ")";
                    m_eveptBonus.m_LabelRegularBonusNum[rBonusIndex].text = m_orderBounusPoint.ToString() + "pt";
                }
            }
            //配役ボーナス
            else if (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA)
            {
                m_guiData.m_SpriteFrame[2].gameObject.SetActive(false);
                m_guiData.m_SpriteFrame[3].gameObject.SetActive(true);

                if (m_musicalBounusPoint > 0)
                {
                    ++rBonusIndex;
                    m_eveptBonus.m_RegularBonusObjs[rBonusIndex].gameObject.SetActive(true);
                    m_eveptBonus.m_LabelRegularBonusTitle[rBonusIndex].text = "樂曲";
                    m_eveptBonus.m_LabelRegularBonusRatio[rBonusIndex].text = "(×" + m_musicalBounusRatio.ToString(decimalDigit) + ")";
                    m_eveptBonus.m_LabelRegularBonusNum[rBonusIndex].text = m_musicalBounusPoint.ToString() + "pt";
                }
            }

            // 専用ボーナス
            int sBonusIndex = 0;

            // Each special bonus with positive points is added in the order card, item, boost. The
            // sBonusIndex slot and the m_specialEventPoints index advance together, which keeps
            // the labels and the count-ups lined up.
            m_specialBonusCount = 0;

            // カードボーナス
            if (m_cardBounusPoint > 0)
            {
                m_specialEventPoints[m_specialBonusCount] = m_cardBounusPoint;
                ++m_specialBonusCount;
                m_eveptBonus.m_LabelSpecialBonusTitle[sBonusIndex].text = "演員";
                m_eveptBonus.m_LabelSpecialBonusRatio[sBonusIndex].text = "(×" + m_cardBounusRatio.ToString(decimalDigit) + ")";
                m_eveptBonus.m_LabelSpecialBonusNum[sBonusIndex].text = m_cardBounusPoint.ToString() + "pt";
                ++sBonusIndex;
            }

            // アイテムボーナス
            if (m_itemBounusPoint > 0)
            {
                m_specialEventPoints[m_specialBonusCount] = m_itemBounusPoint;
                ++m_specialBonusCount;
                // The item bonus shows an icon child in place of its title text.
                m_eveptBonus.m_LabelSpecialBonusTitle[sBonusIndex].gameObject.SetActive(false);
                m_eveptBonus.m_SpecialBonusObjs[sBonusIndex].FindChild("EveSpecialBonus/Bonus/IconItem").gameObject.SetActive(true);
                m_eveptBonus.m_LabelSpecialBonusRatio[sBonusIndex].text = "(×" + m_itemBounusRatio.ToString(decimalDigit) + ")";
                m_eveptBonus.m_LabelSpecialBonusNum[sBonusIndex].text = m_itemBounusPoint.ToString() + "pt";
                ++sBonusIndex;
            }

            // Boostボーナス
            if (m_boostBounusPoint > 0)
            {
                m_specialEventPoints[m_specialBonusCount] = m_boostBounusPoint;
                ++m_specialBonusCount;
                m_eveptBonus.m_LabelSpecialBonusTitle[sBonusIndex].text = "boost";
                m_eveptBonus.m_LabelSpecialBonusRatio[sBonusIndex].text = "(×" + m_boostBounusRatio.ToString(decimalDigit) + ")";
                m_eveptBonus.m_LabelSpecialBonusNum[sBonusIndex].text = m_boostBounusPoint.ToString() + "pt";
                ++sBonusIndex;
            }

            //演技前投票数
            m_guiData.m_LabelTotalVotePoint.text = m_befTotalVotePoint.ToString();

            //次のReward
            SetRewardParam(m_befNextRewardPoint, m_befNextPointReward);

            //次のストーリーGET
            SetStoryParam(m_befNextStoryPoint, m_befNextStoryContents);

            // The character frame defaults to an empty icon and a fixed name in black; only a
            // main-character leader replaces them with the character's icon, name and sub color.
            m_guiData.m_SpriteCharaIcon.spriteName = string.Empty;
            m_guiData.m_LabelCharaName.text = "無";
            m_guiData.m_LabelCharaName.color = Color.black;

            // キャラクター情報はキャラクターのみ
            if (rgd.m_leaderCard.isMainCharacter)
            {
                m_guiData.m_SpriteCharaIcon.spriteName = "icon_favorite_" + rgd.m_leaderCard.characterId.ToString();
                CharacterDataProfileTable.CharacterDataMainProfile prof =
                    Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)rgd.m_leaderCard.characterId);
                m_guiData.m_LabelCharaName.text = prof.name;
                m_guiData.m_LabelCharaName.color = prof.sub_color;
            }
        }

        /// <summary>
        /// Begins playback. SetParameter must have run first; a true skipFlag makes the opening
        /// animation run fast, and case 102 then clears the flag.
        /// </summary>
        public void StartEffect(bool skipFlag)
        {
            m_skipFlag = skipFlag;
            // Activating the object lets Unity call Update again; state 1 runs on the next update.
            gameObject.SetActive(true);
            m_step = 1;
        }
    }
}
