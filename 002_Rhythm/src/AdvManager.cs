/*
 * Loads the adventure master data table once and groups its rows into per-scene lists keyed by
 * GetAdvId, each sorted by step. Reading isReady requests the load as a side effect. m_isRequest
 * blocks duplicate requests until the callback arrives.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AdvManager : Singleton<AdvManager> {
	private	bool							m_isRequest = false;
	private Dictionary<int, List<AdvData.Data>>	m_dataDict;

	// 準備完了か
	public bool isReady{
		get {
			if(m_dataDict == null) {
				if(!m_isRequest) {
					Load();
				}
				return false;
			}
			return true;
		}
	}

	// 指定のアドバンス情報取得
	public List<AdvData.Data> GetData(int _dungeonId, AdvData.TYPE _type)
	{
		if(m_dataDict != null && m_dataDict.Count > 0) {
			// Throws if no list exists for this id; it returns null with an error only when
			// nothing is loaded.
			return m_dataDict[GetAdvId(_dungeonId, _type)] as List<AdvData.Data>;
		}
		// reqを出したはずなのに引けない
		Dorbetor.Log.e("Adv Resource is not received. dungeonId:" + _dungeonId + " / " + _type);
		return null;
	}

	// Masterdataのリクエスト
	public void Load(){
		if(!m_isRequest){
			Server.MasterData.load<AdvData.ReceiveData>("lang_adv_jp", LoadCallBack, "id");
			m_isRequest = true;
			Dorbetor.Log.i("Request lang_adv_jp.");
		}
	}
	// Masterdataが来た時にコールされるコールバック
	public void LoadCallBack(List<AdvData.ReceiveData> _res){

		// 受信データを転写
		m_dataDict = new Dictionary<int, List<AdvData.Data>>();
		for(int i = 0; i < _res.Count; i++) {
			AdvData.Data data = _res[i].GetData();
			int advId = GetAdvId(data.dungeonId, data.type);
			if(m_dataDict.ContainsKey(advId)) {
				m_dataDict[advId].Add(data);
			}else{
				m_dataDict.Add(advId, new List<AdvData.Data>());
				m_dataDict[advId].Add(data);
			}
		}

		// ステップにそってソーティング
		foreach(int value in m_dataDict.Keys) {
			m_dataDict[value].Sort((a, b)	=>  {
				// Ascending step order, which the controller walks by index.
				return a.step - b.step;
			});
		}

		// ロードは完了。このまま継続
		m_isRequest = false;
		Dorbetor.Log.i("AdvData dictionary Loaded.");
	}

	private int GetAdvId(int _dungeonId, AdvData.TYPE _type)
	{
		// E.g. dungeon 1010101 with type value 1 gives 10101011; keys stay distinct only while
		// type values are below 10.
		return _dungeonId * 10 + (int)_type;
	}
}
