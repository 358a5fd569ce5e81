/*
 * Letterboxes or pillarboxes the attached camera so a manualWidth×manualHeight design fits the
 * screen, with extra room capped at maxWidth or maxHeight. It runs once in Start and then removes
 * itself.
 */
using UnityEngine;


public class CameraCtrl : MonoBehaviour {

	public int		manualWidth		= 960;
	public int		manualHeight	= 640;
	public int		maxWidth		= 1136;
	public int		maxHeight		= 640;

	
	void Start()
	{
		Camera c = this.gameObject.GetComponent<Camera>();
		Rect rect;
		int adjHeight;

		// The value is above 1 when the screen is taller than the design ratio. For a 1024×768
		// screen it is 1.125, so adjHeight becomes 720, which is capped by maxHeight 640, giving
		// adjRate 0.889 and a vertical band from y 0.056.
		float aspeck = (float)(Screen.height * manualWidth) / (float)(Screen.width * manualHeight);

		if( aspeck > 1.0f )
		{
			adjHeight = (int)(manualHeight*aspeck);
			float adjRate;
			if( adjHeight > maxHeight )
			{
				adjRate = (float)(Screen.width * maxHeight) / (float)(Screen.height * manualWidth);
			}
			else
			{
				adjRate = (float)(Screen.width * adjHeight) / (float)(Screen.height * manualWidth);
			}
			if( adjRate > 1.0f ) adjRate = 1.0f;
			rect = new Rect(0f, (1.0f-adjRate) * 0.5f, 1f, adjRate);
		}
		else
		{
			adjHeight = manualHeight;
			float adjRate = (float)(Screen.height * maxWidth) / (float)(Screen.width * adjHeight);
			if( adjRate > 1.0f ) adjRate = 1.0f;
			rect = new Rect((1.0f-adjRate) * 0.5f, 0.0f, adjRate, 1);
		}

		c.rect = rect;
		
		Destroy( this );
	}
}
