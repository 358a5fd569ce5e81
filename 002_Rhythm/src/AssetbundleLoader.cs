/*
 * Singleton loader that downloads asset bundles by name, caches each bundle's main asset, and fans
 * one load out to every caller that asked while it was in flight. Load serves cached assets at
 * once, queues callbacks for files already loading, or starts a coroutine that tries up to five
 * downloads. Pending WWW requests are tracked so Finish and OnDestroy can dispose them. After a
 * failed load it waits five seconds and issues the queued requests again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class AssetbundleLoader : MonoBehaviour
{
	public delegate void CallBack(UnityEngine.Object obj);

	string base_url;
	/// <summary>
	/// Substituted as {1} in base_url, with the file name as {0}.
	/// </summary>
	string target = "Android";
	List<WWW> loading_www;
	Dictionary<string, List<CallBack>> loading;
	Dictionary<string, UnityEngine.Object> prefabs;
	
	string debug_log = "";

	private static AssetbundleLoader instance = null;
	/// <summary>
	/// With _isCheck true it only returns the current instance; otherwise it creates one, and
	/// AddComponent runs Awake, which sets instance before the return.
	/// </summary>
	public static AssetbundleLoader getInstance(bool _isCheck = false){
		if (_isCheck == false && instance == null){
			GameObject go = new GameObject("AssetbundleLoader");
			AssetbundleLoader ab = go.AddComponent<AssetbundleLoader>();
		}
		return instance;
	}

    public static void Finish()
    {
        if (instance != null) {
            instance.StopAllCoroutines();
            if (instance.loading != null) {
                instance.loading.Clear();
            }
            if (instance.loading_www != null) {
                foreach(WWW w in instance.loading_www) {
                    w.Dispose();
                }
                instance.loading_www.Clear();
            }
            Destroy(instance.gameObject);
        }
    }

    public Dictionary<string, List<CallBack>> getLoadingDict() { return loading; }
    public Dictionary<string, UnityEngine.Object> getPrefabsDict() { return prefabs; }


	/// <summary>
	/// Only the first loader becomes the instance; a later one returns here without creating its
	/// collections.
	/// </summary>
	void Awake(){
		if (instance != null){
			return;
		}
		
		base_url = "http://" + Boot.ip_addr + "/contents/asset/AssetBundles/{1}/{0}.unity3d";
        if (!string.IsNullOrEmpty(Boot.assetbundle_url)) {
            base_url = Boot.assetbundle_url + "{1}/{0}.unity3d";
        }
		Dorbetor.Log.d ("assetbundle:" + base_url);
		instance = this;
		loading_www = new List<WWW>();
		loading = new Dictionary<string, List<CallBack>>();
		prefabs = new Dictionary<string, UnityEngine.Object>();
	}

	public bool isLoaded(string file) {
		return prefabs.ContainsKey (file);
	}

	/// <summary>
	/// Duplicate requests share one download: a second Load for a file in flight only adds its
	/// callback to that file's list.
	/// </summary>
	public void Load(string file, CallBack callback = null){
		if (prefabs.ContainsKey(file)){
			if (callback != null){
                callback(prefabs[file]);
			}
		}else if (loading.ContainsKey(file)){
			if (callback != null){
				loading[file].Add(callback);
			}
		}else{
			StartCoroutine(load(file, callback));
		}
	}
	
	IEnumerator load(string file, CallBack callback) {
		LogDebug (string.Format("AssetBundle Load Start. [{0}]", file));
		
		// Registering the callback list before the first yield lets Load calls made during the
		// download join it.
		List<CallBack> cblist = new List<CallBack> ();
		loading.Add (file, cblist);
		if (callback != null) {
			cblist.Add (callback);
		}

		string url = string.Format(base_url, file, target);
		LogDebug (url);
		int cnt = 0;
		bool loaded = false;
		UnityEngine.Object obj_ = null;
		while (++cnt <= 5) {
			LogDebug (string.Format("Trial {0}", cnt));
			// The same version, 1, is passed for every file, so a cached copy is reused instead of
			// being downloaded again.
			using (WWW w = WWW.LoadFromCacheOrDownload (url, 1)) {
				// Tracked while pending so Finish and OnDestroy can dispose it.
				loading_www.Add (w);
				yield return w;
				loading_www.Remove (w);

				if (w.error != null) {
					LogError (string.Format ("{0} [{1}]", w.error, file));
					continue;
				}
		
		
				try {
					List<CallBack> cb = loading [file];
					if (w.assetBundle.mainAsset != null) {
                        obj_ = w.assetBundle.mainAsset;
                        prefabs.Add (file, (UnityEngine.Object)obj_);
                        // Unload(false) releases the bundle but keeps the loaded main asset alive
                        // in the cache.
                        w.assetBundle.Unload(false);
                        w.Dispose();
					}
					foreach (CallBack callback_ in cb) {
						if (callback_ != null) {
							// Each callback has its own try, so one that throws does not stop the
							// rest from running.
							try {
                                if (obj_ != null) {
                                    callback_ ((UnityEngine.Object)obj_);
                                } else {
                                    LogDebug(string.Format("AssetBundle Not Included Object. [{0}]", file));
                                }
							} catch (System.Exception e) {
								LogError (string.Format ("{0} [{1}]", e.Message, file));
							}
							
						}
					}
					loading.Remove (file);
					loaded = true;
				} catch (System.Exception e) {
					LogError (string.Format ("{0} [{1}]", e.Message, file));
				}
				
                if (loaded) {
					LogDebug (string.Format ("AssetBundle Load Success. [{0}]", file));
					break;
				}
			}
		}
		
		// Runs after five failures and also when the bundle had no main asset. Example: with
		// callbacks A and B queued, Load(file, A) starts a new coroutine that re-registers the
		// file before its first yield, so Load(file, B) joins A's list.
		if (!loaded || obj_ == null) {
			LogDebug (string.Format("AssetBundle Load Error. [{0}]", file));
			yield return new WaitForSeconds (5.0f);
			loading.Remove (file);
			Load(file, cblist.Count > 0 ? cblist[0] : null);
			for (int i = 1; i < cblist.Count; i++) {
				Load(file, cblist[i]);
			}
		}
	}
    void Start()
    {
		
    }
	// Update is called once per frame
	void Update () {
	}
	
	public string getDebugLog() {
		return debug_log;
	}
	private void LogDebug(string str) {
		Dorbetor.Log.d (str);
	}
	private void LogError(string str) {
		Dorbetor.Log.e (str);
		Debug (str);
	}
	public void Debug(string str) {
		// Puts the newest message first.
		debug_log = string.Format("{0}\n{1}", str, debug_log);
	}

	/// <summary>
	/// Drops every cached asset, then asks Unity to free assets that are no longer referenced.
	/// </summary>
	public static void UnloadUnusedAssets() {
		if (instance != null) {
			instance.clear ();
		}
		Resources.UnloadUnusedAssets (); 
	}
	public static void UnloadUnusedAsset(string file) {
		if (instance != null) {
			instance.clearSingle ( file );
		}
	}
	public static void Clear() {
		if (instance != null) {
			instance.clear();
		}
	}
	private void clear() {
		if (prefabs != null) {
			prefabs.Clear();
		}
	}
	
	private void clearSingle(string file){
		if (prefabs.ContainsKey (file)) {
			prefabs.Remove (file);
		}
	}

    void OnDestroy() {
        StopAllCoroutines();
		if (loading != null){
			loading.Clear();
		}
        if (loading_www != null) {
            foreach(WWW w in loading_www) {
                w.Dispose();
            }
            loading_www.Clear();
        }

        if (prefabs != null) {
            prefabs.Clear();
        }
		Resources.UnloadUnusedAssets();
        LogDebug("AssetBundleLoader Destroy");
        // Clears the static reference only for the registered instance, so destroying a duplicate
        // leaves the singleton in place.
        if(instance == this) {
			instance = null;
		}
    }

}
