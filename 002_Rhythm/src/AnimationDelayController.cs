using UnityEngine;

public class AnimationDelayController : Base {
	//再生遅延時間
	public float delayTime;
	//ループ再生するか
	public bool loop = false;
	//再生を開始する時間
	protected float m_beginTime;
	//再生を開始してからの経過時間
	protected float m_playTime;
	//再生開始しているか
	protected bool m_isBegin;
	
	void Awake(){
		if (animation.isPlaying){
			animation.Stop();
		}
	}

	// Use this for initialization
	void OnEnable () {
		if (animation.isPlaying){
			animation.Stop();
		}
		//遅延再生開始時間を作る（現在時間+遅延時間）
		m_beginTime = Time.realtimeSinceStartup + delayTime;
		//実効経過時間加算用の変数(現在時間)
		m_playTime = Time.realtimeSinceStartup;
		//再生開始していない(false)
		m_isBegin = false;
	}
	
	// Update is called once per frame
	void Update () {
		// The timer starts at realtimeSinceStartup and advances by Time.deltaTime, so the delay
		// follows scaled frame time rather than the real clock.
		if (m_isBegin == false){
			//実行時間を加算
			m_playTime += Time.deltaTime;
			if (m_beginTime < m_playTime){
				//指定した時間がたったらアニメーションを再生する
				animation.Play();
				// With loop set, the timer restarts on each play, so the animation replays about
				// every delayTime seconds.
				m_isBegin = true;
				//ループ再生なら、遅延時間ごとに再生する
				if (loop){
					//再生開始時間を更新する（現在時間＋遅延時間）
					m_beginTime = Time.realtimeSinceStartup + delayTime;
					//加算変数初期化(現在時間)
					m_playTime = Time.realtimeSinceStartup;
					//再生開始していないとする
					m_isBegin = false;
				}
			}
		}
	}
}
