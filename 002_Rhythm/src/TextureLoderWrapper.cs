/*
 * Queues texture asset names, loads them through AssetbundleLoader in batches of up to ten, and
 * keeps the results by name. Callers use RequestLoad, then poll IsLoading each frame. Its getter
 * starts the next batch whenever none is in flight and reports whether any requested texture is
 * still missing. Finished loads return through AddDictionary, and GetTexture returns null until a
 * name's texture has arrived.
 */
using System;
using System.Collections.Generic;

public class TextureLoderWrapper
{
	/// <summary>
	/// Requested textures not yet delivered; IsLoading is true while this is above zero.
	/// </summary>
	private int m_textureMakeCount;
	/// <summary>
	/// Loads in the current batch not yet delivered; a new batch starts only when this is zero.
	/// </summary>
	private int m_requestCount;
	private Dictionary<string,UnityEngine.Texture> m_textureList = new Dictionary<string,UnityEngine.Texture>();
	private List<string> m_requestList = new List<string>();

	public void Clear()
	{
		m_textureList.Clear();
		// Loads already in flight are no longer counted; queued requests are kept.
		m_requestCount = 0;
		m_textureMakeCount = m_requestList.Count;
	}

	public void RequestLoad(string fileName)
	{
		var iconName = fileName;

		// Empty names are ignored, and a name already queued or already in the table is not
		// counted twice.
		if (fileName == string.Empty)
		{
			return;
		}

		if (!m_requestList.Contains(fileName) &&
		    !m_textureList.ContainsKey(iconName))
		{
			m_requestList.Add(fileName);
			m_textureMakeCount++;
		}
	}

	public UnityEngine.Texture GetTexture(string fileName)
	{
		var iconName = fileName;
		if (m_textureList.ContainsKey(iconName))
		{
			return m_textureList[iconName];	
		}
		else
		{
			return null;
		}
	}

	private void AddDictionary(UnityEngine.Object _obj)
	{
		var texture = (UnityEngine.Texture)_obj;
		// Only fills a null placeholder added by IsLoading; a texture whose name matches no
		// pending placeholder leaves both counters unchanged.
		if (m_textureList.ContainsKey(texture.name) && m_textureList[texture.name] == null)
		{
			m_textureList[texture.name] = texture;
			m_textureMakeCount--;
			m_requestCount--;
		}
	}

	/// <summary>
	/// テクスチャロード中か.
	/// </summary>
	public bool IsLoading
	{
		get
		{
			if (m_requestCount == 0)
			{
				int deleteCount = 0;
				// Example: 25 queued names go out in batches of 10, 10 and 5, each added to the
				// table as a null placeholder before its load starts.
				for (int ii = 0; ii < 10; ii++)
				{
					if (ii >= m_requestList.Count)
					{
						break;
					}

					deleteCount++;
					m_requestCount++;
					m_textureList.Add(m_requestList[ii],null);
					AssetbundleLoader.getInstance(false).Load(m_requestList[ii], AddDictionary);
				}

				m_requestList.RemoveRange(0, deleteCount);
			}
			return m_textureMakeCount > 0;
		}
	}

	public void UnloadAllTexture()
	{
		// Refuses to unload while loads are outstanding; the check itself can start a batch.
		if (IsLoading)
		{
			UnityEngine.Debug.LogError("Error:TextureLoderWrapper.UnloadAllTexture");	
			return;
		}

		foreach (var key in m_textureList.Keys)
		{
			AssetbundleLoader.UnloadUnusedAsset(key);
		}
		m_textureList.Clear();
	}
}
