using UnityEngine;

/// <summary>
/// Destroys its object once none of the particle systems in it is playing any more.
/// </summary>
public class ParticleAutodestruct : MonoBehaviour
{
	private ParticleSystem[] m_particleList;

	private void Start()
	{
		m_particleList = GetComponentsInChildren<ParticleSystem>( true );
	}

	private void LateUpdate()
	{
		foreach ( ParticleSystem _particle in m_particleList )
		{
			if ( _particle != null && _particle.isPlaying )
			{
				return;
			}
		}
		Destroy( gameObject );
	}
}
