/*
 * On Start, moves each object in SortObjectList under scrollView and stacks them downward at fixed
 * spacing. A UIDragScrollView is added where missing, so dragging any of them scrolls the view.
 * The three Press methods only log.
 */
using UnityEngine;

public class ScrollListSetting : MonoBehaviour {

	//ドラッグで動く範囲
	public UIScrollView scrollView;

	//順番変動したい オブジェクトリスト
	public GameObject[] SortObjectList;

	//並び順のパラメータ
	public float ObjectDrawStart = -20.0f;//最初のオブジェクトの位置 (高さ)
	public float ObjectDrawHeight = 45.0f;//オブジェクトの一つの高さ

	void Awake(){
	}

	// Use this for initialization
	void Start () {

		//並び順整え
		if(scrollView!=null){

			for(int i = 0; i< SortObjectList.Length; i++){

				//オブジェクト移動
				GameObject eachObj = SortObjectList[i];
				eachObj.transform.parent = scrollView.transform;
				// Y = start − height × i; with the defaults, the positions are −20, −65 and −110.
				eachObj.transform.localPosition = new Vector3(0.0f, ObjectDrawStart + ObjectDrawHeight*i* -1 , 0.0f);
				// The scale is reset to 1 after reparenting.
				eachObj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);

				//ドラッグで連動して動く処理が入っていなければ追加
				UIDragScrollView ud = eachObj.GetComponent<UIDragScrollView>();
				if(ud == null){
					ud = eachObj.AddComponent<UIDragScrollView>();
				}
				// This is assigned even on existing components, so every object drags this
				// scrollView.
				ud.scrollView = scrollView;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void PressOpenDeckRename(){
		Debug.Log("PressOpenDeckRename");
	}

	public void PressOpenDeckChangeLeft(){
		Debug.Log("PressOpenDeckChangeLeft");
	}

	public void PressOpenDeckChangeRight(){
		Debug.Log("PressOpenDeckChangeRight");
	}
}
