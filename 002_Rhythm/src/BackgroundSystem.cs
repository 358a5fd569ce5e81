/*
 * Persistent singleton that polls the database connection every frame and relays a native
 * low-memory message to registered listeners.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundSystem :MonoBehaviour
{
	static BackgroundSystem ENTITY = null;
	
	public delegate void onLowMemory ();
	private List<onLowMemory> mOnLowMemory = new List<onLowMemory>();

	public static void Init(){
		new GameObject ("BackgroundSystem").AddComponent<BackgroundSystem>();
	}
	
	public static BackgroundSystem instance(){
		return ENTITY;
	}
	
	/// <summary>
	/// Reuses the first freed slot before appending, so IDs stay stable: add A (0), add B (1),
	/// delete 0, then adding C returns 0.
	/// </summary>
	public int addOnLowMemory(onLowMemory func){
		int id = -1;
		for (int i = 0, n = this.mOnLowMemory.Count;i < n; i++) {
			if( mOnLowMemory[i]==null ){
				id = i;
				mOnLowMemory[i]=func;
				break;
			}
		}
		if (id < 0) {
			id = mOnLowMemory.Count;
			mOnLowMemory.Add (func);
		}
		return id;
	}
	public void delOnLowMemory(int id){
        if (id < 0 || mOnLowMemory.Count <= id) {
            return;
        }
		mOnLowMemory [id] = null;
	}
	// システムからよばれるコールバック
	public void callFromNativeOnLowMemory (string msg)
	{
		// The count is read once, so listeners appended during the pass are not called in it; msg
		// is not used.
		for (int i = 0, n = this.mOnLowMemory.Count; i < n; i++) {
			if( mOnLowMemory[i]!=null ){
				mOnLowMemory[i]();
			}
		}
	}
	public void Update() {
		DataBase.Base.CheckConnection();
	}

	void Awake ()
	{
		// The first instance persists across scenes; later ones destroy themselves.
		if (ENTITY == null)
		{
			ENTITY = this;
			Dorbetor.Scene.DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
}
