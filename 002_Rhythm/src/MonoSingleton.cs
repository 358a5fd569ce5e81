using UnityEngine;

/// <summary>
/// シングルトン (MonoBehaviour版)
/// GetInstance finds the component in the scene, or makes a GameObject named after the type holding it,
/// and keeps it across scene loads.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_instance = null;

	public static T GetInstance()
	{
		if (m_instance == null)
		{
			System.Type type = typeof(T);
			m_instance = (T)FindObjectOfType(type);
			if (m_instance == null)
			{
				GameObject obj = new GameObject(type.ToString(), new System.Type[] { type });
				m_instance = obj.GetComponent<T>();
			}
			DontDestroyOnLoad(m_instance.gameObject);
		}
		return m_instance;
	}

	protected virtual void Awake()
	{
		if (m_instance == null)
		{
			m_instance = this as T;
		}
	}

	public virtual void OnApplicationQuit()
	{
		m_instance = null;
	}
}
