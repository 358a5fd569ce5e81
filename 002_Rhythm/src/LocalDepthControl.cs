/*
 * Gives a set of NGUI widgets consecutive draw depths in descending world z order. Awake collects
 * all child widgets when none are assigned. LateUpdate re-sorts every frame while IgnoreUpdate is
 * true.
 */
using UnityEngine;

public class LocalDepthControl : MonoBehaviour {

	public int BottomDepth = 0;
	public UIWidget[] WidgetList;
	public bool IgnoreUpdate = true;

	void Awake()
	{
		if( WidgetList.Length == 0){
			WidgetList = gameObject.GetComponentsInChildren<UIWidget>();
		}
		SetDepth();
	}

	void LateUpdate()
	{
		if( IgnoreUpdate ){
			SetDepth();
		}
	}

	public void SetDepth()
	{
		// zpos でソートする
		int Max = WidgetList.Length;
		// Bubble sort into descending z: z values 0, 5, -5 become 5, 0, -5, and with BottomDepth
		// 10 they get depths 10, 11, 12.
		for( int i=0; i<Max-1; i++ ){
			for( int j=Max-1; j>i; j--){
				if( WidgetList[j].transform.position.z > WidgetList[j-1].transform.position.z ){
					UIWidget work = WidgetList[j];
					WidgetList[j] = WidgetList[j-1];
					WidgetList[j-1] = work;
				}
			}
		}

		int Depth = BottomDepth;
		foreach( UIWidget wd in WidgetList ){
			wd.depth = Depth;
			Depth++;
		}
	}

	public void ResetBottom(int _bottom)
	{
		BottomDepth = _bottom;
		int Depth = BottomDepth;
		foreach( UIWidget wd in WidgetList ){
			wd.depth = Depth;
			Depth++;
		}
	}
}
