/*
 * Loops the listed sprites on the attached SpriteRenderer, restarting from the first sprite
 * whenever the object is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class RhythmSkillPanelController : MonoBehaviour
{
		public List<Sprite> m_spriteList = new List<Sprite>();
		private	SpriteRenderer m_spriteRenderer;
		private float onEnableTime;

		// Use this for initialization

		void Awake()
		{
			m_spriteRenderer = transform.GetComponent<SpriteRenderer>();
		}
		void OnEnable()
		{
			onEnableTime = Time.realtimeSinceStartup;
		}

		// Update is called once per frame
		void Update ()
		{
			if (m_spriteList.Count > 0)
			{
				// Real time ignores time scale: after 1.0 s with 4 sprites, 1.0 / 0.3 gives 3, so
				// sprite 3 shows.
				int nowPos = (int)((Time.realtimeSinceStartup - onEnableTime) / 0.3f) % m_spriteList.Count;

				m_spriteRenderer.sprite = m_spriteList [nowPos];
			}
		}
}
