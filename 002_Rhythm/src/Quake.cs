/*
 * Shakes the object about its Start position by (x, y), flipping their sign each frame so it
 * alternates between opposite offsets.
 */
using UnityEngine;

public class Quake : MonoBehaviour
{
	public float x = 0;			//振れ幅
	public float y = 0;
	
	private Vector3 org;		//元の位置
	private int count;

	
	void Start () {
		//元の値をとっておく
		org = transform.localPosition;
	}

    void Update()
    {
        //元の位置に振れ幅を足す
        transform.localPosition = org + new Vector3(x, y, 0.0f);

        //プラスとマイナスを反転させる
        x *= -1.0f;
        y *= -1.0f;
    }
}
