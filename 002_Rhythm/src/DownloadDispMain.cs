/*
 * Drives a download screen around AdxFileManager's CPK installs. Enabling it resets the gauge and,
 * if useStartWindow is set, opens a start dialog whose closing fires OnStartDownload and begins
 * polling. While polling, Update checks for an install error first, then copies overall progress
 * into the gauge. An error opens a retry dialog, and reaching 1 fires OnFinishDownload. Screen
 * sleep is disabled while polling and restored on error, completion or disable.
 */
using UnityEngine;

public class DownloadDispMain : MonoBehaviour{
	
	public EventDelegate OnStartDownload;		//開始時のコールバックを登録し、スタートメソッドで呼び出す
	public EventDelegate OnFinishDownload;		//終了時（ダウンロードと解凍終了を指す）のコールバックを登録してあげる
	public EventDelegate OnRetryDownload;		//エラー時のリトライのコールバックを登録
	public EventDelegate OnCancelDownload;		//エラー時のキャンセルのコールバックを登録

	public LoadGaugeBase m_loadGauge;			//ロードゲージ
	public CommonDialogCtrl m_loadStartWindow;	//ロードスタートのインフォメーションウィンドウ
	public CommonDialogCtrl m_loadErrorWindow;	//エラー発生時のエラーウィンドウ

	public bool useStartWindow = true;	// 経過メッセージ表示（LMWINDOW_0010）

	private float progress;				//ロードの進捗
	private bool isDownloadStart;		//有効なロードが走っているか

	/// <summary>
	/// Reads the progress Update last stored, which each OnEnable resets to 0.
	/// </summary>
	public bool isDownloadFinish(){
		return 1.0f <= progress;
	}

	void Awake () {
	
	}
	
	public void OnClosedStartDialogCallback()
	{
		string button = m_loadStartWindow.GetClickBtnName();
		// Neither case does anything, so closing the start dialog by either button starts the
		// download.
		switch( button )
		{
		case "DecideBtn":
			break;
		case "CloseBtn":
			break;
		}

		if( OnStartDownload != null ) OnStartDownload.Execute();

		StartDawnload();
	}

	public void OnClosedErrorDialogCallback()
	{
		// リトライ待ち
		string button = m_loadErrorWindow.GetClickBtnName();
		switch( button )
		{
		case "DecideBtn":
		// Any button other than the two cancel names, including an unknown one, counts as retry
		// and restarts polling.
		default:
			if( OnRetryDownload != null ) OnRetryDownload.Execute();
			
			//この場合はリトライする
			StartDawnload ();
			break;
		case "CancelBtn":
		case "CloseBtn":
			if( OnCancelDownload != null ) OnCancelDownload.Execute();
			break;
		}
	}

	void OnEnable()
	{
		progress = 0f;
		
		m_loadGauge.value = progress;

		// Without the start window nothing begins polling here; the caller must call StartDawnload
		// itself.
		if ( useStartWindow ) m_loadStartWindow.Open(OnClosedStartDialogCallback);				//ロードウィンドウを開く（今回は適当にインフォメのウィンドウが起動する）
	}

	void OnDisable()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;				// スリープ設定復帰
	}

	public void StartDawnload()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;					// スリープ無効
		isDownloadStart = true;
		m_loadGauge.isLoading = true;
	}
	
	void Update(){
	
		if( isDownloadStart ){
			
			//エラー発生時の対応
			string error_result = AdxFileManager.GetInstance(true).GetErrInstallCpkFileAll();
			// Errors are checked before progress, so a failed install never reports completion in
			// the same frame.
			if( error_result != null ){
				
				//エラーウィンドウを開く
				//今回はインフォメのエラーウィンドウを開き
				//OKからリトライ。CANCELでメインシーンに移行する
				m_loadErrorWindow.Open ( OnClosedErrorDialogCallback );
				isDownloadStart = false;
				m_loadGauge.isLoading = false;
				Screen.sleepTimeout = SleepTimeout.SystemSetting;				// スリープ設定復帰
				Debug.LogWarning("AdxFileManagerError:" + error_result);
				return;
			}
			
			//ロード進捗を取得して
			progress = AdxFileManager.GetInstance(true).GetInstallProgressAll();
			if(1.0f <= progress){
				
				//完了していたら終了
				progress = 1.0f;
				//イベントがセットされていたら通知を出す
				if( OnFinishDownload != null ) OnFinishDownload.Execute();
				isDownloadStart = false;
				m_loadGauge.isLoading = false;
				Screen.sleepTimeout = SleepTimeout.SystemSetting;				// スリープ設定復帰
			}
			//現在の進捗を反映する
			m_loadGauge.value = progress;
		}
	}
}
