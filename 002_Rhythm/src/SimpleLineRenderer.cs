/*
 * Stretches the child sprite "line" into a segment between two local points. UpdateLine puts it at
 * their midpoint, rotates its up axis along the segment, and scales height by the length and width
 * by m_width. Each scale uses the factors Setup derives as 100 divided by the texture's size.
 */
using UnityEngine;

public class SimpleLineRenderer : MonoBehaviour {
	
	SpriteRenderer m_lineSprite;
	
	float m_unitWidth;
	float m_unitHeight;
	
	
	[SerializeField]
	Vector2 m_element0 = new Vector2();
	[SerializeField]
	Vector2 m_element1 = new Vector2();
	[SerializeField]
	float m_width = 1.0f;
	
	// Use this for initialization
	void Awake () {
		if(m_lineSprite == null)
		{
			Setup();
		}
		
	}
	
	void Setup()
	{
		m_lineSprite = transform.FindChild("line").GetComponent<SpriteRenderer>();
		
		m_unitWidth = 100f / m_lineSprite.sprite.texture.width;
		m_unitHeight = 100f / m_lineSprite.sprite.texture.height;
	}
	
	public void UpdateLine()
	{
		Vector2 midPoint = (m_element0 + m_element1) / 2;
		Vector2 angle = (m_element0 - m_element1).normalized;
		float height = (m_element0 - m_element1).magnitude;
		
		
		// Vector2.Angle is unsigned, so the x order sets the rotation direction. For (0,0) to
		// (0,2) the angle is 180 and the sign is -1, giving -180.
		int sign = m_element0.x < m_element1.x?1:-1;
		
		
		
		m_lineSprite.transform.localPosition = new Vector3(midPoint.x, midPoint.y, 0);
		
		m_lineSprite.transform.localRotation = Quaternion.Euler(new Vector3(0,0,sign * Vector2.Angle(new Vector2(0,1), angle)));
		
		m_lineSprite.transform.localScale = new Vector3(m_unitWidth * m_width, m_unitHeight * height, 1);
	}
	
	/// <summary>
	/// An index other than 0 or 1 changes nothing, but the line is still redrawn.
	/// </summary>
	public void SetElement(int index, Vector2 ele)
	{
		switch(index)
		{
			case 0:
				m_element0 = ele;
				break;
			case 1:
				m_element1 = ele;
				break;
		}
		UpdateLine();
	}
	
	public void SetWidth(float wid)
	{
		m_width = wid;
		UpdateLine();
	}
	
	
	public void SetColor(Color c)
	{
		m_lineSprite.color = c;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Inspector edits may arrive before Awake, so the sprite is set up here if needed.
	/// </summary>
	void OnValidate()
	{
		if(m_lineSprite == null)
		{
			Setup();	
		}
		UpdateLine();

	}
}
