/*
 * Wraps a particle prefab. On Awake it instantiates the prefab under this object and finds its
 * ParticleSystem. It can push every renderer in the subtree to render queue 4000 with a chosen
 * sorting order, copies this object's layer onto the instance, and hides it. Play shows the
 * instance, starts the system with its children and may fire a sound cue. Update hides the
 * instance again once the system has stopped without being paused, so each Play reuses the same
 * instance.
 */
using UnityEngine;

public class ParticleWrapper : EffectWrapper
{
	[SerializeField]
	private GameObject prefabParticle;
	private GameObject instanceParticle;
	private ParticleSystem mainParticle;

	public enum RenderType
	{
		FRONT,
		BACK,
	}
	public RenderType m_type = RenderType.FRONT;

	public bool m_PlayOnEnable = false;

	[SerializeField]
	private string m_onSoundCueName = string.Empty;

	public int m_OrderInLayer = 0;
	
	public ParticleSystem ParticleData
	{
		get { return mainParticle; }
	}
	
	// Use this for initialization
	void Awake ()
	{
		instanceParticle = (GameObject)GameObject.Instantiate( prefabParticle );
		instanceParticle.transform.parent = transform;
		instanceParticle.transform.localScale = Vector3.one;
		instanceParticle.transform.localPosition = Vector3.zero;
		
		mainParticle = instanceParticle.GetComponent<ParticleSystem> ();
		// Falls back to a child when the prefab root has no ParticleSystem. If neither has one,
		// mainParticle stays null and Play, Update and isPlaying do nothing.
		if (mainParticle == null)
		{
			mainParticle = instanceParticle.GetComponentInChildren<ParticleSystem>();
		}
		
		if( m_type == RenderType.FRONT ){
			// Starting from this component also covers the instance just parented under it. BACK
			// leaves renderer settings as the prefab has them.
			SetRenderQueueByRecursive( this, 4000, m_OrderInLayer );
		}

		//インスタンス親のレイヤーをセットするように先祖コピー=>第二引数が異なる
		SetLayerByRecursive( instanceParticle, this.gameObject.layer );
		
		instanceParticle.SetActive( false );
	}

	private static void SetRenderQueueByRecursive( Component comp, int rq, int so )
	{
		if (comp.renderer != null)
		{
			comp.renderer.material.renderQueue = rq;
			comp.renderer.sortingOrder = so;
		}
		
		Transform tRootTran = comp.transform;
		
		for (int ii = 0; ii < tRootTran.childCount; ++ii){
			SetRenderQueueByRecursive( tRootTran.GetChild( ii ), rq, so );
		}
	}

	private static void SetLayerByRecursive( GameObject go, int layer ){
		go.layer = layer;
		for( int ii = 0; ii < go.transform.childCount; ++ii ){
			SetLayerByRecursive( go.transform.GetChild( ii ).gameObject, layer );
		}
	}
	
	void Update()
	{
		if (mainParticle == null)
			return;
		
		if (instanceParticle.activeSelf && 
		    mainParticle.isPlaying == false &&
		    mainParticle.isPaused == false)
			instanceParticle.SetActive( false );
	}

	void OnEnable()
	{
		if( m_PlayOnEnable == true ){
			Play();
		}
	}

	// 再生
	public override void Play( bool isRefresh = false )
	{
		if ( mainParticle == null ){
			return;
		}

		// A refresh restarts only a system that is already playing, clearing its live particles.
		// Without a refresh, Play on a running system lets it continue.
		if ( isRefresh == true && mainParticle.isPlaying == true )
		{
			mainParticle.Stop();
			mainParticle.Clear();
		}

		instanceParticle.SetActive( true );
		mainParticle.Play(true);

		//SE
		if ( m_onSoundCueName == string.Empty) {
			return;
		}
		// ゲーム中はADXでパーティクルSEを鳴らす
		AdxSoundManager.GetInstance().PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, m_onSoundCueName );
	}
	public override bool isPlaying {
		get {
			if ( mainParticle == null ) {
				return false;
			} else {
				return mainParticle.isPlaying;
			}
		}
	}
}
