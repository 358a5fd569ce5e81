/*
 * Shows a live device camera feed on an NGUI UITexture. StartCam opens the camera at device_num.
 * The first frame Update sees swaps the feed in for the texture's usual image, which EndCam later
 * puts back. Each new frame reapplies vertical flip, front-camera mirroring and rotation to match
 * the feed. With startOnActive the camera follows enable and disable; otherwise callers use
 * StartCam, EndCam and the toggle and pause methods.
 */
using UnityEngine;

// カメラ撮影クラス.
public class WebCamTex : MonoBehaviour {

	public UITexture targetTexture;
	public int Width = 1136;   // 幅、今回はとりあえず足固定
	public int Height = 640; // 高さ、今回はとりあえず足固定
	public int FPS = 20;     // 秒間の読み出し回数
	public bool startOnActive = false;

	private WebCamTexture webcamTexture;
	/// <summary>
	/// Set once the feed has replaced the original texture, which storeTexture then holds; EndCam
	/// restores only when this is true.
	/// </summary>
	private bool m_bSetCamTexture = false;

	private Texture storeTexture = null;	// 通常使用のテクスチャ退避用
	
	private int device_num = 0;

	void OnEnable()
	{
		if( startOnActive ) StartCam();
	}

	void OnDisable()
	{
		if( startOnActive ) EndCam();
	}
	//-----------------------------------------
	// カメラデバイスの有無確認
	//-----------------------------------------
	public static bool isMountCamDevice()
	{
		WebCamDevice[] devices = WebCamTexture.devices;
		return devices.Length > 0;
	}
	
	public void StartCam()
	{
		m_bSetCamTexture = false;
		
		// A second call while a camera exists does not open another one.
		if( webcamTexture == null)
		{
			WebCamDevice[] devices = WebCamTexture.devices;
			if(devices.Length > 0)//カメラが使えるかチェック
			{
				// カメラ個数上限は越えないようにする
				if ( device_num >= devices.Length )
				{
					device_num = 0;
				}
				
				// ネームチェック
				if (!string.IsNullOrEmpty(devices[device_num].name))
				{
					// カメラ起動
					webcamTexture = new WebCamTexture ( devices[device_num].name, Width, Height, FPS );
					if ( webcamTexture != null )
					{
						webcamTexture.Play ();
					}
				}
			}
			else
			{
				Debug.Log("搜尋不到Web相機");
				return;
			}
		}
	}
	
	//-----------------------------------------
	//-----------------------------------------
	void Update () {
		
		// Waits for an actual frame before swapping, so the old image stays visible until the
		// camera delivers.
		if ( webcamTexture != null && webcamTexture.isPlaying && webcamTexture.didUpdateThisFrame )
		{
			if ( !m_bSetCamTexture )
			{
				storeTexture = targetTexture.mainTexture;
				targetTexture.mainTexture = webcamTexture;
				
				m_bSetCamTexture = true;
			}
			
			//カメラが上下逆になることへの対処
			if ( webcamTexture.videoVerticallyMirrored )
			{
				// 上下反対だよ
				targetTexture.uvRect = new Rect ( 0, 1, 1, -1 );
			}
			else
			{
				targetTexture.uvRect = new Rect ( 0, 0, 1, 1 );
			}
			
			//ミラーリング
			if ( WebCamTexture.devices[device_num].isFrontFacing )
			{
				// Front cameras are mirrored horizontally by a negative x scale.
				targetTexture.gameObject.transform.localScale = new Vector3(-1, 1, 0);
			}
			else
			{
				// 通常
				targetTexture.gameObject.transform.localScale = new Vector3(1, 1, 0);
			}
			
			// 角度補正
			targetTexture.gameObject.transform.localEulerAngles = new Vector3( 0, 0, webcamTexture.videoRotationAngle );
		}
	}
	//-----------------------------------------
	// カメラの停止
	//-----------------------------------------
	public void EndCam()
	{
		// Restores the texture only if it was swapped, so ending before the first frame leaves it
		// untouched.
		if ( m_bSetCamTexture )
		{
			targetTexture.mainTexture = storeTexture;
			storeTexture = null;
		}
		
		if ( webcamTexture != null )
		{
			webcamTexture.Stop ();
			webcamTexture = null;
		}
		m_bSetCamTexture = false;
	}
	//-----------------------------------------
	// カメラON・OFFトグル
	//-----------------------------------------
	public void ToggleCam()
	{
		if ( webcamTexture == null )
		{
			StartCam();
		}
		else
		{
			EndCam();
		}
	}
	
	//-----------------------------------------
	// カメラデバイスの使用デバイストグル
	//-----------------------------------------
	public void ToggleCamDevice()
	{
		// Only switches while a feed is showing. device_num cycles with wrap-around, so with 2
		// cameras 1 becomes 0, and the same texture object restarts on the new device.
		if ( webcamTexture != null && m_bSetCamTexture )
		{
			WebCamDevice[] devices = WebCamTexture.devices;

			// 個数上限を超えないようにする
			device_num = ( device_num + 1 ) % devices.Length;
			if(!string.IsNullOrEmpty(devices[device_num].name))
			{
				webcamTexture.Stop();
				webcamTexture.deviceName = devices[device_num].name;
				webcamTexture.Play ();
			}
		}
	}
	
	//---------------------------------------------------
	// 撮影一時停止
	//---------------------------------------------------
	public void Pause( bool _enable )
	{
		if ( webcamTexture != null )
		{
			if ( _enable )
			{
				webcamTexture.Pause();
			}
			else
			{
				webcamTexture.Play();
			}
		}
	}
	
	public void PauseEnable()
	{
		Pause( true );
	}
	public void PauseDisable()
	{
		Pause( false );
	}
}
