/*
 * Loads the help entries once and sorts them into one help list and four tips lists that other
 * screens read. LoadJsonData runs the loader as a coroutine on the caller's MonoBehaviour. The
 * license text loads first, then the help set. IsLoadCompleted turns true when m_helpHashList is
 * assigned, and the tips lists are filled in the same step with no yield between, so callers that
 * poll it see every list ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HelpJsonData : Singleton<HelpJsonData>
{
	public List<Hashtable> m_helpHashList;
	/// <summary>
	/// There are four tips categories, chosen by use_tips values 1 to 4 below.
	/// </summary>
	public List<Hashtable>[] m_tipsHashList = new List<Hashtable>[4];


	public void LoadJsonData(MonoBehaviour mb)
	{
		if (IsLoadCompleted)
		{
			return;
		}
		mb.StartCoroutine(LoadJsonDataInternal(mb));
	}

	public bool IsLoadCompleted
	{
		get
		{
			return m_helpHashList != null;
		}
	}

	private JsonFileLoder[] jfl = new JsonFileLoder[2];
    private IEnumerator LoadJsonDataInternal(MonoBehaviour mb) 
    {
        jfl[0] = new JsonFileLoder();
        jfl[1] = new JsonFileLoder();

        // The license text must already be loaded so it can take the place of the entry whose msg
        // is the license marker.
        yield return mb.StartCoroutine(jfl[1].RequestLoadByStreamingAssets("html/oss.txt"));
        yield return mb.StartCoroutine(jfl[0].RequestLoadByCpk("help/help_set.json"));

        object data = jfl[0].m_decodeData;

        ArrayList jdata = data as ArrayList;

        // The cast expects the decoded JSON to be an array of objects.
        List<Hashtable> tmpHash = new List<Hashtable>((Hashtable[])jdata.ToArray(typeof(Hashtable)));

	    // ライセンスキーを含む文字コードを切り分けたものを読み込んだ文字列に置換する	    
	    for(int i = 0;i < tmpHash.Count;i++)
	    {
	        Hashtable hash = tmpHash[i];
	        if (hash.Contains("msg"))
	        {
	            hash["msg"] = Utility.ConvMesString(hash["msg"].ToString());

	            // The marker is compared after ConvMesString has converted the text.
	            if (hash["msg"].ToString() == "[license_disp]")
	            {
	                hash["msg"] = Utility.ColorDefaultTextStr + jfl[1].m_decodeData;
	            }
	        }
	    }

		//ヘルプ列挙用
		m_helpHashList = new List<Hashtable>();

		//Tips順番に列挙用の連想配列
		for(int i = 0; i < m_tipsHashList.Length; ++i)
		{
			m_tipsHashList[i] = new List<Hashtable>();
		}

		for (int i = 0; i < tmpHash.Count; ++i)
		{
			Hashtable hash = tmpHash[i];

			//TipsListへ
			if (hash.ContainsKey("use_tips"))
			{
				// A use_tips of 2 puts the entry in lists 0 and 1. Any value outside 1 to 4 puts
				// it in no tips list.
				int tips_type = int.Parse(hash["use_tips"].ToString());
				switch (tips_type)
				{
					case 1:
						{
							m_tipsHashList[0].Add(hash);
							break;
						}
					case 2:
						{
							m_tipsHashList[0].Add(hash);
							m_tipsHashList[1].Add(hash);
							break;
						}
					case 3: m_tipsHashList[2].Add(hash); break;
					case 4:
						{
							m_tipsHashList[3].Add(hash);
							break;
						}
					default:
						break;
				}
			}

			// One entry can be in both the help list and a tips list.
			if (hash.ContainsKey("use_help"))
			{
				m_helpHashList.Add(hash);
			}
		}

		//ヘルプをListに詰めてソートしておく
		m_helpHashList.Sort(
			delegate(Hashtable a, Hashtable b)
			{
				// The JSON numbers decode as double and are cast to int. For example, indexes 3.0
				// and 1.0 give 2, so b sorts first.
				return (int)(double)a["index"] - (int)(double)b["index"];
			}
		);

		// The loaders are dropped here, and the parsed results stay in the lists.
		jfl[0] = null;
        jfl[1] = null;
    }
}
