/*
 * Drives one tappable panel of the rhythm game. Awake and Setup build the panel's mask, collider,
 * effect camera, connect lines and card art. After that, each frame animates the notes shown on
 * the panel and judges touches against their timing. PutBar hands each note to one of three chip
 * controllers in turn and adds a RhythmBarObs to rhythmBarObsList; the caller keeps that entry
 * through the returned interface. UpdatePanelBefore writes this panel's touches into a hit table
 * shared with the caller, and UpdatePanelAfter then applies a hit or release to the pending notes
 * and times out missed ones. A note leaves the list once its result becomes CRS_FINISH.
 */
using UnityEngine;
using System.Collections.Generic;
using static MusicalData;

namespace Rhythm{
    public class RhythmPanelController : MonoBehaviour {
        private RhythmReferenceData mr_reference;
        private ConfigData mr_config;
        /// <summary>
        /// Gauge objects found in Setup from routeSet. Only the entry at the RhythmPanelIndex.SKILL
        /// position has its effect children switched off there, and entry 2 holds the press marker
        /// placed at the panel centre.
        /// </summary>
        private GameObject[] gageIns = new GameObject[3];
    
        /// <summary>
        /// Number of chip controllers PutBar reuses in rotation, so a fourth note reuses the first
        /// note's controller. Plus one, it also sizes the first dimension of m_connectLine.
        /// </summary>
        private const int CHIP_MAX = 3;
        /// <summary>
        /// Timing window used in place of the configured ones while m_calibrationFlag is set, for
        /// both the hit check and the miss check. It is compared with GetHitLag in the same units.
        /// </summary>
        private static readonly long CalibCheckBorder = 500;
        /// <summary>
        /// Collider on a sibling object; while calibrating, HitCheck tests touches against it
        /// instead of this panel's own collider.
        /// </summary>
        private BoxCollider2D AllCollisionMesh;

        /// <summary>
        /// Indexed by ResultState2SeName: entry 0 for BOO or BAD, entry 1 for every other result,
        /// entry 2 whenever an item is picked up.
        /// </summary>
        public static readonly string[] TapSeName = { "yt_40", "yt_38", "yt_93" };

        /// <summary>
        /// 判定オブジェクト
        /// </summary>
        private class RhythmBarObs : RhythmChipData.ResultIF {
            public RhythmChipControllerEx chipCtrl = null;
            private ChipResultData crData = new ChipResultData();
            public ChipResultData result { get { return crData; } set { crData = value; } }
        }

        /// <summary>
        /// True while a connect line is drawn between a connected note and the note that ends the
        /// chain. PutBar sets it, and it is cleared when the end chip is held or done, or by
        /// ResetEffect.
        /// </summary>
        private bool m_isLineStart = false;
        /// <summary>
        /// The first index picks one of four line groups and matches the corner index passed to
        /// GetCornerPos and GetStartCornerPos. The second index picks the start sprite, the far
        /// sprite and the stretched middle sprite.
        /// </summary>
        private GameObjectAccessor<SpriteRenderer>[,] m_connectLine = new GameObjectAccessor<SpriteRenderer>[CHIP_MAX + 1, 3];
        /// <summary>
        /// Entry 0 is the chip that opened the connection and becomes null once its action ends.
        /// Entry 1 is the chip that closes it and stays null until PutBar receives a note not
        /// marked to connect onward.
        /// </summary>
        private RhythmChipControllerEx[] m_connectChip = new RhythmChipControllerEx[2];
        private RhythmTextureController m_rhythmTextureController;
        private RhythmSoundController m_soundCtrl;
        public RhythmChipControllerEx[] chipCtrl = new RhythmChipControllerEx[CHIP_MAX];

        /// <summary>
        /// Awake reads this to pick the mask mesh, so it must be set before Awake runs. Setup
        /// indexes the eight-entry deltaTimeAry with it, so only 0 to 7 are valid.
        /// </summary>
        public int PanelIndex = 0;      //  パネルを分類しているインデックス

        private Vector3 startPos;        
        /// <summary>
        /// Panel centre computed in Setup. The connect lines and the slide line are anchored here.
        /// </summary>
        private Vector3 corePos;
        private Vector3 direction;
        /// <summary>
        /// Slot in chipCtrl that the next PutBar uses, cycling 0, 1, 2, 0.
        /// </summary>
        private int flipIndex = 0;
        /// <summary>
        /// Corner data from Vertices2Square. Setup takes the horizontal midpoint from entries 0 and
        /// 1, the vertical midpoint from entries 0 and 2, and the collider height from entries 0
        /// and 3.
        /// </summary>
        public RhythmTextureController.VerticesInfo[] verticesInfo;

        private RhythmSlideController m_slideLine;
        private AlphaAction m_panelSpot;
        private AlphaAction m_panelFilter;
		private AlphaAction m_panelBreak;

        private SpriteRenderer m_activePanel;
        public SpriteRenderer activePanel{get{return m_activePanel;}}
        private GameObject m_charaSprite;

        /// <summary>
        /// Set by the caller. The pause flag skips HitCheck. The auto flag makes HitCheck judge
        /// notes itself and stops UpdatePanelAfter from sending releases. The calibration flag
        /// switches both windows to CalibCheckBorder and touches to AllCollisionMesh.
        /// </summary>
        public bool m_pauseFlag = false;
        public bool m_autoFlag = false;
        public bool m_calibrationFlag = false;
        
        /// <summary>
        /// Alpha handed to the active-panel fade each frame, and the value Awake gives
        /// m_panelFilter.
        /// </summary>
        public static float ActivePanelAlpha = 0.5f;

        /// <summary>
        /// Pending notes, newest at index 0 because PutBar inserts at the front. The reverse loops
        /// therefore visit the oldest note first, and HitAction and HitActionAuto stop after the
        /// first match, so each call judges only the oldest eligible note.
        /// </summary>
        private List<RhythmBarObs> rhythmBarObsList = new List<RhythmBarObs>();

        private BoxCollider2D m_panelCollider;
        public Texture m_testTex;

        /// <summary>
        /// The flag enables the spot fade, but only once the play time has reached syncDispTime;
        /// the break pair below works the same way.
        /// </summary>
        private bool isSyncDisp= false;
        private long syncDispTime = 0;
        private bool isBreakDisp= false;
        private long breakDispTime = 0;

        // Awake
        protected void Awake() {
            // Scene objects are found by name, so these objects must exist under exactly these
            // names.
            mr_reference = GameObject.Find("RhythmController").transform.GetComponent<RhythmReferenceData>();

            // ラインのセットアップ
            for (int paneli = 0; paneli < m_connectLine.GetLength(0); paneli++) {
                // ConnectLine0 to ConnectLine3 each hold connectLineTest_0 to _2, filling the
                // second index of m_connectLine.
                Transform baseObj = transform.FindChild("BackLayer/ConnectLines/ConnectLine"+paneli);
                for (int chipi = 0; chipi < 3; chipi++) {
                    m_connectLine[paneli, chipi] = new GameObjectAccessor<SpriteRenderer>(baseObj.FindChild("connectLineTest_"+chipi).GetComponent<SpriteRenderer>());
                }
                // Each group's parent stays hidden until PutBar starts a connection.
                m_connectLine[paneli,0].transform.parent.gameObject.SetActive(false);
            }

            // スライドラインの生成と非表示化
            m_slideLine = new RhythmSlideController ( transform.FindChild("FrontLayer/SlideLine") );
            // Hidden until a slide note arrives and PutBar calls Setup on it.
            m_slideLine.m_baseObject.SetActive(false);

            m_soundCtrl = GameObject.Find("SoundCtrl").GetComponent<RhythmSoundController>();

            // パネルのマスクを差し替える
            var panelMask = GameObject.Find("PanelMasks");               
            // Picks the mask mesh named after PanelIndex, e.g. panel3 for PanelIndex 3, and puts
            // it on the panel.
            Mesh mesh = panelMask.transform.FindChild("panel"+PanelIndex).GetComponent<MeshFilter>().mesh;
            transform.GetComponentInChildren<MeshFilter>().sharedMesh = mesh;

            // パネルの当たり判定を設定
            m_panelCollider = transform.FindChild("Collision").GetComponent<BoxCollider2D>();
            AllCollisionMesh = transform.parent.FindChild("AllCollision").GetComponent<BoxCollider2D>();

            // パネルの頂点取得
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            // GetComponentInChildren checks this object first, so it returned the MeshFilter read
            // here. The vertices below therefore come from the mask mesh just assigned, and
            // swapping these steps would read the old shape.
            Mesh currentMesh = meshFilter.mesh;
            m_rhythmTextureController = GetComponent<RhythmTextureController>();
            verticesInfo = GetComponent<RhythmTextureController>().Vertices2Square(currentMesh.vertices);

            // ActivePanel
            m_activePanel = transform.FindChild("BackLayer/YOKOKU/ActivePanel").GetComponent<SpriteRenderer>();
            m_panelFilter = new AlphaAction(m_activePanel, 200.0f, ActivePanelAlpha, 0f);

            // spot設定
            m_panelSpot = new AlphaAction(transform.FindChild("BackLayer/YOKOKU/spot").GetComponent<SpriteRenderer>(), 220f, 1.0f,0.0f);

            m_panelBreak = new AlphaAction(transform.FindChild("BackLayer/YOKOKU/break").GetComponent<SpriteRenderer>(), 150f, 1.0f,0.0f);
        }

        // レイヤー再起検索
        public static void SetLayerByRecursive(GameObject go, int layer) {
            go.layer = layer;
            for (int i = 0, n = go.transform.childCount; i < n; ++i) {
                SetLayerByRecursive(go.transform.GetChild(i).gameObject, layer);
            }
        }

        // レイヤー計算
        public int GetLayer() {
            // Assumes the effect layers are numbered contiguously; e.g. PanelIndex 3 gets the
            // layer three above RhythmEffect00.
            return PanelIndex + LayerMask.NameToLayer("RhythmEffect00");
        }

        /// <summary>
        /// Must run after Awake and before PutBar, since it creates the chip controllers and stores
        /// the config that the hit windows read. It then prepares the gauges, layers, effect
        /// camera, connect-line angles, collider and card art.
        /// </summary>
        public void Setup(ConfigData config, Texture texture,int loveLevel, OptionMenuData.RhythmQuality rq) {
            mr_config = config;

            string[] routeSet = new string[] {
                // 通常
                "BackLayer/Gage0",
                "BackLayer/Gage1",
                // スキル用 アニメ再生するため手動
                "FrontLayer/Gage2"
            };
            for (int paneli = 0; paneli < gageIns.Length; paneli++) {
                gageIns[paneli] = transform.gameObject.transform.FindChild(routeSet[paneli]).gameObject;

                // On the skill gauge, all twelve effects (GP3_0 to GP3_3 under each of GPC0 to
                // GPC2) start disabled. Below HIGH quality, their nested particle systems are
                // switched off too.
                if (paneli == (int)RhythmPanelIndex.SKILL) {
                    for (int gpi = 0; gpi < 3; gpi++) {

                        for (int eti = 0; eti < 4; eti++) {
                            Transform effTf = gageIns[paneli].transform.FindChild("GPC" + gpi).FindChild("GP3_" + eti);
                            effTf.gameObject.SetActive(false);

                            // ライトクオリティなら動作に影響の大きそうなエフェクトはけす
                            if (rq != OptionMenuData.RhythmQuality.HIGH) {
                                effTf.FindChild("TAIL/eff_basic(Clone)/Particle System/Particle System 1").gameObject.SetActive(false);
                                effTf.FindChild("MainEff/eff_basic(Clone)/Particle System/Particle System 1").gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }

            // notes of this panel
            for( int noteCounter = 0; noteCounter < chipCtrl.Length; noteCounter++ ){
                // One controller per slot, each given the panel's corners so it can compute corner
                // positions.
                chipCtrl[noteCounter] = new RhythmChipControllerEx(mr_reference, PanelIndex, gameObject, noteCounter, verticesInfo);
            }
            // Links the three controllers into the cycle SKILL to CARD_FLAT to CARD_UP to SKILL.
            // Here RhythmPanelIndex values index chipCtrl, so they must lie within 0 to 2.
            chipCtrl[(int)RhythmPanelIndex.SKILL].SetNextChipObserver(chipCtrl[(int)RhythmPanelIndex.CARD_FLAT]);
            chipCtrl[(int)RhythmPanelIndex.CARD_UP].SetNextChipObserver(chipCtrl[(int)RhythmPanelIndex.SKILL]);
            chipCtrl[(int)RhythmPanelIndex.CARD_FLAT].SetNextChipObserver(chipCtrl[(int)RhythmPanelIndex.CARD_UP]);


            // setup layer
            int panelLayer = GetLayer();
            // BackLayer goes on this panel's own effect layer so only cameras that include that
            // layer draw it; FrontLayer goes on Stage.
            SetLayerByRecursive(transform.gameObject.transform.FindChild("BackLayer").gameObject, panelLayer);
            SetLayerByRecursive(transform.gameObject.transform.FindChild("FrontLayer").gameObject, LayerMask.NameToLayer("Stage"));

            // setup camera
            int[] tateLineIndex = { 0, 1, 2, 3 };
            int[] yokoLineIndex = { 6, 7, 4, 5 };
            Transform effCamera = gameObject.transform.FindChild("Camera");

            // Only panels 0 to 3 appear in tateLineIndex. Panels 4 to 7 get -1 and have their
            // effect camera disabled in the else branch.
            int tateOrYokoIndex = System.Array.IndexOf(tateLineIndex, PanelIndex);
            if (tateOrYokoIndex != -1) {
                // For PanelIndex 2, for example, the paired index is yokoLineIndex[2] = 4. The
                // camera then shows the RhythmEffect layers of panels 2 and 4 and the RhythmPanel
                // layers of every other panel. The & 31 keeps each shift inside the 32-bit mask.
                for (int camerai = 0; camerai < RhythmGameData.PanelNum; camerai++) {
                    if (camerai != PanelIndex && camerai != yokoLineIndex[tateOrYokoIndex]) {
                        int cl = camerai + LayerMask.NameToLayer("RhythmPanel00");
                        effCamera.camera.cullingMask |= (1 << (cl & 31));
                    } else {
                        int cl = camerai + LayerMask.NameToLayer("RhythmEffect00");
                        effCamera.camera.cullingMask |= (1 << (cl & 31));
                    }
                }

                effCamera.camera.cullingMask |= (1 << (LayerMask.NameToLayer("RhythmPanel99") & 31));
                effCamera.camera.cullingMask |= (1 << (LayerMask.NameToLayer("RhythmEffectSkill") & 31));

                // Copies the main camera's placement, size and viewport so effects line up with
                // the stage. eventMask 0 keeps this camera from sending mouse events.
                effCamera.localPosition = Camera.main.transform.position;
                effCamera.localRotation = Camera.main.transform.localRotation;
                effCamera.camera.orthographicSize = Camera.main.orthographicSize;
                effCamera.camera.rect = Camera.main.rect;
                effCamera.camera.eventMask = 0;

            } else {
                effCamera.camera.enabled = false;
            }

            // キャラ演出のセットアップ

            Vector2 pv = new Vector2(verticesInfo[0].vert.x - (verticesInfo[0].vert.x - verticesInfo[1].vert.x) / 2.0f, verticesInfo[0].vert.y - (verticesInfo[0].vert.y - verticesInfo[2].vert.y) / 2.0f);

            startPos = new Vector3(pv.x, verticesInfo[0].vert.y,-1);
            corePos = new Vector3(pv.x, pv.y,-1);
            direction = (corePos - startPos).normalized;
            // Moves startPos 0.2 units along the unit direction from the top edge toward the
            // centre.
            startPos += direction*0.2f;

            gageIns[2].transform.FindChild("press").localPosition = new Vector3(pv.x, pv.y, -2);
            transform.FindChild("BackLayer/YOKOKU").localPosition = new Vector3(pv.x, pv.y, 0.7f);

            // Starts charaAnime99 at a per-panel fraction of its length, e.g. PanelIndex 3 starts
            // at 0.5 of its length.
            float[] deltaTimeAry = { 0.0f, 0.4f, 0.1f, 0.5f, 0.2f, 0.6f, 0.1f, 0.3f };
            var currentState = transform.FindChild("BackLayer").animation["charaAnime99"];
            currentState.time = deltaTimeAry[PanelIndex] * currentState.length;

            // ラインの傾き補正
            for (int li = 0; li < m_connectLine.GetLength(0); li++) {
                Vector2 axisVec = new Vector2(-1.0f, 0.0f);
                Vector2 targetVec = corePos - chipCtrl[(int)RhythmPanelIndex.CARD_FLAT].GetStartCornerPos(li);
                int upper = (li < 2) ? 1 : -1;
                m_connectLine[li, 0].transform.localRotation = Quaternion.Euler(new Vector3(0,0,upper*Vector2.Angle(axisVec,targetVec)));
                m_connectLine[li, 1].transform.localRotation = Quaternion.Euler(new Vector3(0,0,upper*Vector2.Angle(axisVec,targetVec)));
                m_connectLine[li, 2].transform.localRotation = Quaternion.Euler(new Vector3(0,0,upper*Vector2.Angle(axisVec,targetVec)));
            }

            // 当たり判定の設定
            float minX = Mathf.Min(verticesInfo[2].vert.x, verticesInfo[0].vert.x);
            float maxX = Mathf.Max(verticesInfo[3].vert.x, verticesInfo[1].vert.x);

            float posX = minX - (minX - maxX) / 2.0f;
            float posY = verticesInfo[0].vert.y - (verticesInfo[0].vert.y - verticesInfo[2].vert.y) / 2.0f;
            m_panelCollider.transform.localPosition = new Vector3(posX, posY, -5);
            m_panelCollider.size = new Vector3(maxX - minX, verticesInfo[0].vert.y - verticesInfo[3].vert.y, 1);

            SetCardTexture( texture, loveLevel);
        }

        /// <summary>
        /// カードのテクスチャを設定する
        /// </summary>
        /// <param name="texture">Texture.</param>
        /// <param name="loveLevel">Love level.</param>
        private void SetCardTexture(Texture texture, int loveLevel) {
            // m_testTex, when assigned, replaces the texture passed in.
            Texture2D texture2dTmp = (m_testTex != null) ? ((Texture2D)m_testTex) : ((Texture2D)texture);

            Transform baseTf = transform.FindChild("BackLayer").FindChild("Chara");
            var spr = baseTf.FindChild("Spr").GetComponent<SpriteRenderer>();
            // The y pivot is (800-170)/800 = 0.7875 when the texture controller's type is 0, and
            // (800-150)/800 = 0.8125 otherwise.
            spr.sprite = Sprite.Create(texture2dTmp, new Rect(0, 0, 566, 800), new Vector2(0.5477032f, (float)(800-((m_rhythmTextureController.type == 0) ? 170 : 150))/800.0f), 100.0f,1);

            // Two digits from 10 upward, e.g. 37 shows 3 and 7; 123 shows only 2 and 3. Levels 2
            // to 9 show one digit with Num1 hidden, and levels below 2 hide LoveLv entirely.
            if (loveLevel >= 10) {
                baseTf.FindChild("LoveLv/Base/Option/Num0").GetComponent<SpriteRenderer>().sprite = mr_reference.m_spriteLoveNum[(loveLevel/10)%10];
                baseTf.FindChild("LoveLv/Base/Option/Num1").GetComponent<SpriteRenderer>().sprite = mr_reference.m_spriteLoveNum[ loveLevel%10];
            }
            else if (loveLevel >= 2) {
                baseTf.FindChild("LoveLv/Base/Option/Num0").GetComponent<SpriteRenderer>().sprite = mr_reference.m_spriteLoveNum[loveLevel%10];
                baseTf.FindChild("LoveLv/Base/Option/Num1").gameObject.SetActive(false);
            }
            else {
                baseTf.FindChild("LoveLv").gameObject.SetActive(false);
            }

            // Kept for SetDispBySkillObstacle, which therefore needs Setup to have run first.
            m_charaSprite = baseTf.gameObject;
        }

        /// <summary>
        /// 二直線の交点を求める
        /// </summary>
        /// <returns>The intersect.</returns>
        /// <param name="origin1">Origin1.</param>
        /// <param name="direction1">Direction1.</param>
        /// <param name="origin2">Origin2.</param>
        /// <param name="direction2">Direction2.</param>
        private Vector2 LineIntersect(Vector2 origin1, Vector2 direction1, Vector2 origin2, Vector2 direction2) {
            Vector2 pos = Vector2.zero;

            Vector2 end1 = origin1 - direction1;
            float a = end1.y / end1.x;
            Vector2 end2 = origin2 - direction2;
            float b = end2.y / end2.x;
            pos.x = (a * origin1.x - b * origin2.x + origin2.y - origin1.y) / (a - b);
            pos.y = a * (pos.x - origin1.x) + origin1.y;
             
            return pos;
        }

        /// <summary>
        /// Updates the panel before.
        /// </summary>
        /// <param name="nowTime">Now time.</param>
        public void UpdatePanelBefore(long nowTime, ref RhythmController.HitInfo[,] panelHitInfo) {

            // Read once so the chip updates and the fades below use the same play time.
            long playTime = m_soundCtrl.getPlayTime();
            for (int bi = rhythmBarObsList.Count-1; bi >= 0; --bi) {
                rhythmBarObsList[bi].chipCtrl.UpdateAction(playTime);
            }

            // connect line update
            if (m_isLineStart) {
                Color c = Color.white;
                // The start end takes its alpha from the opening chip's effect. Once that chip's
                // action ends, entry 0 is cleared and every group's start end sits at corePos.
                if (m_connectChip[0] != null) {
                    c = new Color(1f,1f,1f, m_connectChip[0].GetStartEffectAlpha() );
                    if (!m_connectChip[0].IsAction()) {
                        m_connectChip[0] = null;
                    }
                }

                for (int i = 0; i < m_connectLine.GetLength(0); i++) {
                    if (m_connectChip[0] != null && m_connectChip[0].IsAction()) {
                        m_connectLine[i, 0].transform.localPosition = m_connectChip[0].GetCornerPos(i);
                        m_connectLine[i, 0].baseObj.color = c;
                    } else {
                        m_connectLine[i, 0].transform.localPosition = corePos;
                    }

                    // The far end follows the closing chip while it moves. With no closing chip
                    // yet, it mirrors the core across the flat chip's start corner; e.g. core
                    // (0,0) and corner (1,1) give (2,2). Once the closing chip is held or
                    // finished, the group is hidden and the connection ends.
                    if (m_connectChip[1] != null && m_connectChip[1].IsHoldAction()) {
                        m_connectLine[i, 0].transform.parent.gameObject.SetActive(false);
                        m_isLineStart = false;
                    } else if (m_connectChip[1] != null && m_connectChip[1].IsMoveAction()) {
                        m_connectLine[i, 1].transform.localPosition = m_connectChip[1].GetCornerPos(i);
                    } else if ( m_connectChip[1] == null ) {
                        m_connectLine[i, 1].transform.localPosition = chipCtrl[(int)RhythmPanelIndex.CARD_FLAT].GetStartCornerPos(i) - (corePos - chipCtrl[(int)RhythmPanelIndex.CARD_FLAT].GetStartCornerPos(i));
                    } else if ( m_connectChip[1].IsAction() == false ) {
                        // 連結チップが既に処理きれてたら
                        m_connectLine[i, 0].transform.parent.gameObject.SetActive(false);
                        m_isLineStart = false;
                    }

                    Vector2 p0 =  m_connectLine[i,0].transform.localPosition;
                    Vector2 p1 =  m_connectLine[i,1].transform.localPosition;
                    float mag = (p0 - p1).magnitude;
                    // The middle sprite shows only when the ends are more than 0.6 apart, e.g. a
                    // gap of 1.0 gives an x scale of (1.0-0.6)*100 = 40.
                    if ( mag > 0.6f ) {
                        m_connectLine[i,2].gameObject.SetActive( true );
                        m_connectLine[i,2].transform.localPosition = RhythmController.SetVectorZ(p0 + (p1-p0)/2.0f, -1 );
                        // line is vert, 0.x base is 100
                        m_connectLine[i,2].transform.localScale = new Vector3((mag-0.6f)*100.0f, 0.5f, 1);

                    } else {
                        m_connectLine[i,2].gameObject.SetActive( false );
                    }
                }
            }

            // Writes this panel's column of the shared hit table, which UpdatePanelAfter later
            // reads back as one entry.
            if (!m_pauseFlag) {
                HitCheck(ref panelHitInfo);
            }

            // エフェクト表示に伴う不具合対応
            {
                if ( !m_soundCtrl.isFinish() ) {
                    // The spot shows once sync display is on and playTime has reached
                    // syncDispTime. The filter condition is that no notes are pending. The break
                    // effect pings back and forth under the same timing rule as the spot.
                    m_panelSpot.UpdateAction(isSyncDisp && !(syncDispTime > playTime), playTime, 0f);
                    m_panelFilter.UpdateAction(rhythmBarObsList.Count == 0, playTime, ActivePanelAlpha);
                    m_panelBreak.UpdatePingPongAction(isBreakDisp && !(breakDispTime > playTime), playTime, 0f);
                }
            }
        }

        /// <summary>
        /// Call after UpdatePanelBefore in the same frame. A recorded hit is judged first; with no
        /// touch and no auto play, a release is sent so held notes end when the finger lifts.
        /// HitAfter then times out missed notes.
        /// </summary>
        public void UpdatePanelAfter(RhythmController.HitInfo hitInfo, bool isTouchAction) {
            if (hitInfo != RhythmController.HitInfo.NONE) {
                HitAction(hitInfo);
            } else if (isTouchAction == false && !m_autoFlag ) {
                HitAction(RhythmController.HitInfo.HIT_DETACH );
            }
            HitAfter( isTouchAction );
        }

        /// <summary>
        /// ホールドオブジェクトの状態を変更する
        /// </summary>
        /// <param name="enable"></param>
        public void SetHoldAction(bool enable) {
            // Scans from the oldest note, so the oldest note in CRS_HOLD is picked. Disabling it
            // finishes the note with its earlier lag and judgement unchanged.
            RhythmBarObs target = null;
            for (int i = rhythmBarObsList.Count - 1; i >= 0; --i) {
                if (rhythmBarObsList[i].result.state == ChipResultState.CRS_HOLD) {
                    target = rhythmBarObsList[i];
                    break;
                }
            }
            if (target != null) {
                if (enable) {
                    target.chipCtrl.HoldAction();
                } else {
                    target.result = new ChipResultData(ChipResultState.CRS_FINISH, target.result.timeLag, target.result.noteResult);
                    target.chipCtrl.FinishAction();
                    rhythmBarObsList.Remove(target);
                }
            }
        }

        public void SetSlideAction(bool enable) {
            // Same as SetHoldAction, but for the oldest note in CRS_SLIDE.
            RhythmBarObs target = null;
            for (int i = rhythmBarObsList.Count - 1; i >= 0; --i) {
                if (rhythmBarObsList[i].result.state == ChipResultState.CRS_SLIDE) {
                    target = rhythmBarObsList[i];
                    break;
                }
            }
            if (target != null) {
                if (enable) {
                    target.chipCtrl.SlideAction();
                } else {
                    target.result = new ChipResultData(ChipResultState.CRS_FINISH, target.result.timeLag, target.result.noteResult);
                    target.chipCtrl.FinishAction();
                    rhythmBarObsList.Remove(target);
                }
            }
        }

        public int GetCurrentNoteIndex() {
            // Returns the oldest pending note's index, since it sits last in the list.
            if (rhythmBarObsList.Count > 0) {
                return rhythmBarObsList[rhythmBarObsList.Count - 1].chipCtrl.putMusicData.m_index;
            }
            return RhythmController.INVALID_PRIORITY;
        }

        public void ResetEffect() {
            // Finishes every pending note without changing its result. It then hides all connect
            // lines and forces the spot and break fades to 0.
            for (int i = rhythmBarObsList.Count - 1; i >= 0; --i) {
                RhythmBarObs target = rhythmBarObsList[i];
                target.chipCtrl.FinishAction();
                rhythmBarObsList.Remove(target);
            }
            for (int i = 0; i < m_connectLine.GetLength(0); i++) {
                m_connectLine[i, 0].transform.parent.gameObject.SetActive(false);
            }
            m_isLineStart = false;
            m_panelSpot.UpdateActionForce(0f);
            m_panelBreak.UpdateActionForce(0f);
            m_panelFilter.Reset();
        }

        /// <summary>
        /// dispTime is the play time from which the spot may show.
        /// </summary>
        public void SetDispSync(bool d, long dispTime = 0) {
            isSyncDisp = d;
            syncDispTime = dispTime;
        }

        /// <summary>
        /// キャラ、パネル演出を非表示処理(スキルアクティブ用)
        /// </summary>
        public void SetDispBySkillObstacle(bool d) {
            m_charaSprite.gameObject.SetActive(d);
            activePanel.gameObject.SetActive(d);
        }

        /// <summary>
        /// dispTime is the play time from which the break effect may show.
        /// </summary>
        public void SetDispBreak(bool d, long dispTime = 0) {
            isBreakDisp = d;
            breakDispTime = dispTime;
        }

        public RhythmChipData.ResultIF PutBar(PutChipData pmData) {
            RhythmBarObs barObs = new RhythmBarObs();
            barObs.chipCtrl = chipCtrl[flipIndex];
            // The slide line is handed over only for slide notes; other notes get null.
            barObs.chipCtrl.StartAction(pmData, m_soundCtrl.getPlayTime(), (pmData.m_slideType == RhythmChipData.SlideType.NONE) ? null : m_slideLine);

            // A new connecting note arriving after the current chain already has its end chip
            // drops that chain, so the branch below starts a fresh one.
            if (pmData.m_isNextConnect && m_isLineStart && m_connectChip[1] != null) {
                // 連結終了フラグが立っていない場合に新規連結チップが来たら、ラインを切って新規に作る
                m_isLineStart = false;
            }
            // Starting a chain parks all twelve sprites at (0,0,10) until the next update places
            // them. It uses sprite set 1 when m_isLastConnectHold is set and set 0 otherwise.
            if (pmData.m_isNextConnect && !m_isLineStart) {
                //連結開始
                m_isLineStart = true;
                m_connectChip[0] = chipCtrl[flipIndex];
                m_connectChip[1] = null;
                for (int i = 0; i < m_connectLine.GetLength(0); i++) {
                    m_connectLine[i, 0].transform.parent.gameObject.SetActive(true);
                    for (int j = 0; j < m_connectLine.GetLength(1); j++) {
                        m_connectLine[i, j].transform.localPosition = new Vector3(0f, 0f, 10f);
                        m_connectLine[i, j].baseObj.sprite = mr_reference.GetSpriteConnectLine((pmData.m_isLastConnectHold) ? 1:0, j);
                    }
                }
            } else if (m_connectChip[1] == null && !pmData.m_isNextConnect && m_isLineStart) {
                //連結終了
                m_connectChip[1] = chipCtrl[flipIndex];
            }

            flipIndex++;
            if (flipIndex >= CHIP_MAX) {
                flipIndex = 0;
            }

            if (pmData.m_slideType != RhythmChipData.SlideType.NONE) {
                m_slideLine.Setup(corePos, pmData.m_slidePos, PanelIndex, pmData);
            }
            rhythmBarObsList.Insert(0, barObs);

            return barObs;
        }

        public Vector3 getCorePos() {
            return corePos;
        }

        public Sprite GetCardTexture() {
            return transform.FindChild("BackLayer").FindChild("Chara").FindChild("Spr").GetComponent<SpriteRenderer>().sprite;
        }

        /// <summary>
        /// 押された後
        /// </summary>
        private void HitAfter(bool isTouchAction) {

            // Notes still polling past this many lag units count as missed.
            long adjustBound = (m_calibrationFlag) ? CalibCheckBorder : mr_config.TapCheckBorderAfter;

            for (int i = rhythmBarObsList.Count - 1; i >= 0; --i) {
                bool finish = false;
                bool highScore = false;
                RhythmBarObs target = rhythmBarObsList[i];

                // E.g. with a bound of 120, a polling note whose lag reaches 130 finishes as BOO.
                if (target.result.state == ChipResultState.CRS_POLLING) {
                    // ミス判定ライン突破

                    if (target.chipCtrl.GetHitLag() > adjustBound) {
                        finish = true;
                    }

                } else if (target.result.state == ChipResultState.CRS_HOLD && isTouchAction) {
                    // ホールド中
                    if (target.chipCtrl.GetHitLag() >= 0) {
                        highScore = true;
                    }
                } else if (target.result.state == ChipResultState.CRS_SLIDE) {
                    // スライド判定
                    if ( target.chipCtrl.GetHitLag() >= 0 ) {
                        if ( target.chipCtrl.IsSlideSuccess && isTouchAction) {
                            highScore = true;
                        } 
                        else {
                            finish = true;
                        }
                    }
                }

                // There is no break, so every note in the list is checked each call. Removing at
                // index i is harmless because the loop runs backward.
                if (finish) {
                    target.result = new ChipResultData(ChipResultState.CRS_FINISH, target.chipCtrl.GetHitLag(), NoteResult.BOO);
                    target.chipCtrl.FinishAction();
                    rhythmBarObsList.Remove(target);
                
                } else if (highScore) {
                    target.result = new ChipResultData(ChipResultState.CRS_FINISH, target.chipCtrl.GetHitLag(), NoteResult.BRAVO);
                    target.chipCtrl.FinishAction();
                    rhythmBarObsList.Remove(target);
                }
            }
        }

        /// <summary>
        /// lag状態を判定用Seの名前に変換する
        /// </summary>
        public static string ResultState2SeName(MusicalData.NoteResult r, bool isItemGet) {

            // An item pickup takes priority over the judgement.
            if (isItemGet) {
                return TapSeName[2];
            }

            string name = TapSeName[1];
            switch (r) {
                case MusicalData.NoteResult.BOO:
                case MusicalData.NoteResult.BAD:
                    name = TapSeName[0];
                    break;
                default:
                    break;
            }

            return name;
        }

        /// <summary>
        /// 反応判定
        /// </summary>
        private void HitAction(RhythmController.HitInfo hitInfo) {
            // The window applies on both sides of the note time. E.g. with a bound of 100, a lag
            // of -80 hits, while a lag of 150 is skipped and the next note is tried.
            long adjustBound = (m_calibrationFlag) ? CalibCheckBorder : ConfigData.TapCheckBorderBefore;

            for (int i = rhythmBarObsList.Count - 1; i >= 0; --i) {
                RhythmBarObs target = rhythmBarObsList[i];

                if (target.result.state == ChipResultState.CRS_POLLING && hitInfo == RhythmController.HitInfo.HIT_TOUCH) {
                    long hitLag = target.chipCtrl.GetHitLag();
                    if (System.Math.Abs(hitLag) <= adjustBound) {
                        // Notes with a detach interval become holds and slide notes become slides,
                        // each keeping its judgement. Any other note finishes at once.
                        if (target.chipCtrl.putMusicData.m_detachInterval > 0) {
                            // extend note
                            target.result = new ChipResultData(ChipResultState.CRS_HOLD, hitLag, mr_config.lag2result(hitLag));
                            target.chipCtrl.ElemType = RhythmChipControllerEx.ElementType.DETACH;
                        } else if (target.chipCtrl.putMusicData.m_slideInterval > 0) {
                            // slide note
                            target.result = new ChipResultData(ChipResultState.CRS_SLIDE, hitLag, mr_config.lag2result(hitLag));
                            target.chipCtrl.ElemType = RhythmChipControllerEx.ElementType.SLIDE;
                        } else {
                            target.result = new ChipResultData(ChipResultState.CRS_FINISH, hitLag, mr_config.lag2result(hitLag));
                            target.chipCtrl.FinishAction();
                            rhythmBarObsList.Remove(target);
                        }
                        break;
                    }
                } else if (target.result.state == ChipResultState.CRS_HOLD && hitInfo == RhythmController.HitInfo.HIT_DETACH) {
                    long hitLag = target.chipCtrl.GetHitLag();

                    target.result = new ChipResultData(ChipResultState.CRS_FINISH, hitLag, mr_config.lag2result(hitLag));
                    target.chipCtrl.FinishAction();
                    rhythmBarObsList.Remove(target);
                    break;
                
                } else if (target.result.state == ChipResultState.CRS_SLIDE && hitInfo == RhythmController.HitInfo.HIT_DETACH) {
                    // スライド中、断続的な「非接触」は無効
                }
            }
        }

        /// <summary>
        /// [オート演奏]反応判定
        /// </summary>
        private void HitActionAuto() {
            for (int i = rhythmBarObsList.Count - 1; i >= 0; --i) {
                RhythmBarObs target = rhythmBarObsList[i];

                if (target.result.state == ChipResultState.CRS_POLLING) {
                    long hitLag = target.chipCtrl.GetHitLag();
                    if (hitLag >= 0) {
                        // extend note
                        target.result = new ChipResultData(ChipResultState.CRS_FINISH, hitLag, mr_config.lag2result(hitLag));

                        // A hold is entered only when the tap judgement is not BOO; otherwise the
                        // note finishes at once, as in the else branch.
                        if (target.chipCtrl.putMusicData.m_detachInterval > 0 && target.result.noteResult != NoteResult.BOO) {
                            target.result = new ChipResultData(ChipResultState.CRS_HOLD, hitLag, mr_config.lag2result(hitLag));
                            target.chipCtrl.HoldAction();
                        } else if (target.chipCtrl.putMusicData.m_slideInterval > 0) {
                            target.result = new ChipResultData(ChipResultState.CRS_SLIDE, hitLag, mr_config.lag2result(hitLag));
                            target.chipCtrl.ElemType = RhythmChipControllerEx.ElementType.SLIDE;
                        } else {
                            target.chipCtrl.FinishAction();
                            rhythmBarObsList.Remove(target);
                        }
                        break;
                    }
                } else if (target.result.state == ChipResultState.CRS_HOLD ) {
                    long hitLag = target.chipCtrl.GetHitLag();
                    if (hitLag >= 0) {
                        target.result = new ChipResultData(ChipResultState.CRS_FINISH, hitLag, mr_config.lag2result(hitLag));

                        target.chipCtrl.FinishAction();
                        rhythmBarObsList.Remove(target);

                        break;
                    }
                } else if (target.result.state == ChipResultState.CRS_SLIDE) {
                    long hitLag = target.chipCtrl.GetHitLag();
                    if (hitLag >= 0) {
                        target.result = new ChipResultData(ChipResultState.CRS_FINISH, hitLag, mr_config.lag2result(hitLag));

                        target.chipCtrl.FinishAction();
                        rhythmBarObsList.Remove(target);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 押されたか判定
        /// </summary>
        private void HitCheck(ref RhythmController.HitInfo[,] panelHitInfo) {
            // 判定存在
            if (m_autoFlag) {
                HitActionAuto();
            } else {
                Vector3 touchPos;
                // While calibrating, touches are tested against the shared collider instead of
                // this panel's own.
                var cc = (m_calibrationFlag) ? AllCollisionMesh : m_panelCollider;
                if ((Input.touchCount > 0)) {
                    // タッチ処理
                    for (int i = 0; i < Input.touchCount && i < RhythmController.PANEL_HIT_INFO_NUM; ++i) {
                        Touch panelTouch = Input.GetTouch(i);
                        if (panelTouch.phase == TouchPhase.Began || panelTouch.phase == TouchPhase.Ended) {
                            touchPos = Camera.main.ScreenToWorldPoint(panelTouch.position);
                            if (cc.OverlapPoint(touchPos)) {
                                panelHitInfo[i, PanelIndex] = (panelTouch.phase == TouchPhase.Began) ? RhythmController.HitInfo.HIT_TOUCH : RhythmController.HitInfo.HIT_DETACH;
                            }
                        }
                    }
                } else if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0)) {
                    // マウス処理
                    touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    if (cc.OverlapPoint(touchPos)) {
                        panelHitInfo[0, PanelIndex] = (Input.GetMouseButtonDown(0)) ? RhythmController.HitInfo.HIT_TOUCH : RhythmController.HitInfo.HIT_DETACH;
                    }
                }
            }
        }
    }
}
