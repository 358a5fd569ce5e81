/*
 * Singleton holding scene-wide references that the theater code shares: the theater controllers,
 * the effect pools, the comment log and the list of visitors now shown. TheaterMain fills the
 * effect pools in its Setting and reads and adds to activeVisitorList. Init must run before any
 * visitor is added, because the list is null until then.
 */
using UnityEngine;
using System.Collections;

public class TheaterComponent : Singleton<TheaterComponent> {

	//! メニュービュー参照.
	public TheatreController theatreCtrl = null;
	public TutorialTheatreController tutorialTheatreCtrl = null;
	//! メニュービュー共通表示.
	public MenuCommonDisp menuCommonDisp = null;
	//! 劇場共通表示.
	public TheaterMain theaterTheatreCtrl = null;
	//! 表示中のビジターリスト.
	public ArrayList activeVisitorList = null;
	//! フルーツのスターエフェクトコントロール.
	public EffectFruitStarCtrl effectFruitStarCtrl = null;

	//! プレゼントゲット後のエフェクト.
	public NGUIParticlePool addEpParticleCtrl = null;
	//! フルーツゲット用のヒット計エフェクトプール.
	public NGUIParticlePool effectFruitHitCtrl = null;
	//! フルーツ移動用の星移動エフェクトプール.
	public NGUIParticlePool effectFruitMoveCtrl = null;
	//! 宝箱のゲットエフェクトコントロール.
	public NGUIParticle effectGetPresentBoxCtrl = null;

	//! デバック用愛バター表示切替.
	public bool isDebugAvatarOpen = false;

	//! コメントログ.
	public CommentLogCtrl commentLogCtrl = null;

	//! 初期化.
	public void Init()
	{
		activeVisitorList = new ArrayList();
	}
	
	//! 終了時処理.
	public void Term()
	{
		// Dropping the list here means anything that walks activeVisitorList after Term will meet
		// null.
		activeVisitorList = null;
		effectFruitStarCtrl = null;
	}
}
