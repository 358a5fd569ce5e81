/*
 * Scrolls the texture's UV x-offset at u_speed per second, while value shrinks the bar's width and
 * its UV span together.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class AnimProgressbar : MonoBehaviour
{
	public float u_speed;
	public float value = 1f;

	private UITexture m_Tex;
	private Rect base_rect;
	private float u_anim;


	void Awake()
	{
		m_Tex = gameObject.GetSafeComponent<UITexture>();
		base_rect = m_Tex.uvRect;
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		u_anim += u_speed*Time.deltaTime;
		// Wraps the offset back into 0..1 once per frame; for example, 1.2 becomes 0.2 and -0.1
		// becomes 0.9.
		if( u_anim > 1f ) u_anim -= 1f;
		if( u_anim < 0f ) u_anim += 1f;

		m_Tex.uvRect = new Rect( base_rect.x + u_anim, base_rect.y, base_rect.width*value, base_rect.height );
		transform.localScale = new Vector3( value, 1f, 1f );
	}
}
