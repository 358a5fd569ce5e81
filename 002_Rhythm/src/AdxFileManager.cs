/*
 * Manages downloadable CPK archives through the CRI file system. It downloads them from a server
 * into CriWare.installTargetPath, records which exist locally, binds them into one shared
 * CriFsBinder and loads files out of that binder through callbacks. UpdateStageTable builds the
 * stage lists from master data, and the Master wrappers and list methods filter those lists by
 * stage before calling the per-file methods. Each per-file operation is a coroutine that first
 * registers its name in a request dictionary, then waits for a free slot under a counter, then
 * records its result in bindList or existCpkList. One instance survives scene loads, Awake must
 * run before anything else, and SetupIP must run before any download.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// ADXファイル管理
/// </summary>
public class AdxFileManager : MonoBehaviour {

	// ダウンロードステージ(MasterDataと同じ値であること)
	public enum STAGE
	{
		/// <summary>
		/// Stage filters compare these values with &lt;=, so their numeric order matters: a filter
		/// of COMMON covers both TUTORIAL and COMMON entries.
		/// </summary>
		NONE = 0,   // 未定義
		TUTORIAL,	// チュートリアル用 
		COMMON,     // 共通バナー
		MAX         // エラー処理用
	}

	// ※:CallBackはシングルスレッドで処理されているため、コールバック内で、
	// 別のLoadFileを呼び出したり、yieldでUnity側に制御を返したりしてはいけない

	// CallBack処理型
	public delegate void CallBackBytes(byte[] _bytes);		// バイト型
	public delegate void CallBackText(string _text);		// テキスト型
	public delegate void CallBackTexture(Texture _tex);		// テクスチャ型
	public delegate void CallBackAssetBundle(AssetBundle _asset);	// アセットバンドル型

	// CPKダウンロード情報クラス
	public class DownLoadCpk
	{
		public readonly string cpkname;		// cpk名
		public readonly STAGE stage;		// 必要なステージ
		public readonly bool isBind;		// 起動時ロード対象か
		public readonly int  priority;		// 優先度

		// コンストラクタ
		public DownLoadCpk(MasterData.CpkVersion _cpkVersion)
		{
			// download_stage is cast straight to STAGE, so any integer from master data becomes a
			// STAGE value that still takes part in the <= comparisons.
			cpkname = _cpkVersion.cpk_file_name;
			stage = (STAGE)_cpkVersion.download_stage;
			isBind = _cpkVersion.bind_on_stage;
			priority = _cpkVersion.priority;
		}
	}

	// CPKダウンロードリスト
	private List<DownLoadCpk> StageCpkList;     // ダウンロードに使用するステージ用CPKリスト
	/// <summary>
	/// Filled from the NONE stage and read only by UnInstallCpkUnusedMaster, where it keeps those
	/// files from being deleted.
	/// </summary>
	private List<DownLoadCpk> StageCpkListOthers; // ダウンロードには使用しないステージ用CPKリスト

	// field
	private string cpk_url;		// CPK取得URLフォーマット

	/// <summary>
	/// The single binder shared by every bind and every file load; it is created in Awake and
	/// disposed in OnDestroy.
	/// </summary>
	private CriFsBinder binder;	// CPK格納用バインダー

	// インストール管理リスト
	private Dictionary<string, CriFsBindRequest> bindRQList;		// バインド管理
	/// <summary>
	/// An entry is added with a null value when a download is queued and is replaced by the request
	/// once it starts. It stays after completion, so finished and failed downloads keep counting
	/// until FinishInstallCpkFileAll or UpdateStageTable clears them.
	/// </summary>
	private Dictionary<string, CriFsInstallRequest> installRQList;	// インストール管理

	// 管理用リスト
	private Dictionary<string, uint> bindList;		// バインド済みリストkey:名前、val:バインドID
	/// <summary>
	/// Filled only by a successful bind or existence check in BindCpkInternal; a finished download
	/// does not add to it.
	/// </summary>
	private HashSet<string> existCpkList;			// ローカルに存在するファイルのリスト
	private Dictionary<string, CriFsBindRequest> checkRQList;		// 存在チェックリスト

	// 数値制御用
	private int bindingCount;	// ロード中の数
	/// <summary>
	/// These counters limit how many bind and install coroutines run at once; waiting coroutines
	/// poll them every frame.
	/// </summary>
	private int installingCount;// ダウンロード中の数

	/// <summary>
	/// Fills the {1} slot of cpk_url in InstallCpkInternal.
	/// </summary>
	private string target_os = "Android";

	/// <summary>
	/// Every Master wrapper acts on StageCpkList, which stays null until UpdateStageTable has run.
	/// </summary>
	public void CheckExistCpkListMaster(STAGE _stage = STAGE.COMMON)
	{
		CheckExistCpkList(StageCpkList, _stage);
	}

	/// <summary>
	/// 指定ステージ以下で1つでもダウンロードしていないファイルが存在するか
	/// </summary>
	/// <returns>The down load cpk list master.</returns>
	public bool CheckDownLoadCpkListMaster(STAGE _stage = STAGE.COMMON)
	{
		return CheckDownLoadCpkList(StageCpkList, _stage);
	}

	public void StartDownLoadCpkListMaster(STAGE _stage = STAGE.COMMON)
	{
		StartDownLoadCpkList(StageCpkList, _stage);
	}

	public void BindCpkListMaster(STAGE _stage = STAGE.COMMON)
	{
		BindCpkList(StageCpkList, _stage);
	}

	public void UnbindCpkListMaster(STAGE _stage = STAGE.COMMON)
	{
		UnbindCpkList(StageCpkList, _stage);
	}

	public void UnInstallCpkUnusedMaster()
	{
		// Keeps files named in either stage list and deletes every other .cpk file in the install
		// folder.
		UnInstallCpkUnused(StageCpkList, StageCpkListOthers);
	}

	/// <summary>
	/// Rebuilds both stage lists for the player's current stage, which is read from
	/// playerBasic.now() or is 0 when no player data is loaded. Before that it forgets every known
	/// local file and install entry and unbinds everything, so existence checks and binds must be
	/// run again afterwards. It depends on Awake having created the dictionaries, because
	/// UnbindCpkAll runs without a null check.
	/// </summary>
	public void UpdateStageTable()
	{
		int lastStage;
		if (Singleton<UserStatus>.GetInstance().playerBasic != null)
		{
			lastStage = Singleton<UserStatus>.GetInstance().playerBasic.now();
		}
		else
		{
			lastStage = 0;
		}
		if (StageCpkList != null)
		{
			StageCpkList = null;
		}
		if (StageCpkListOthers != null)
		{
			StageCpkListOthers = null;
		}
		if (existCpkList != null)
		{
			existCpkList.Clear();
		}
		if (installRQList != null)
		{
			installRQList.Clear();
			installingCount = 0;
		}

		UnbindCpkAll();

		StageCpkList = new List<DownLoadCpk>();
		// Walks from TUTORIAL through COMMON, since MAX is exclusive, and appends each stage's
		// rows in that order.
		for (int i = (int)STAGE.TUTORIAL; i < (int)STAGE.MAX; i++)
		{
			List<MasterData.CpkVersion> list = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionByStageFast(i, lastStage);
			foreach (MasterData.CpkVersion data in list)
			{
				StageCpkList.Add(new DownLoadCpk(data));
			}
		}

		StageCpkListOthers = new List<DownLoadCpk>();
		List<MasterData.CpkVersion> listOthers = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionByStageFast((int)STAGE.NONE, lastStage);
		foreach (MasterData.CpkVersion data in listOthers)
		{
			StageCpkListOthers.Add(new DownLoadCpk(data));
		}
	}

	//-------------------------------------------------------------------

	//----------インスタンス化用----------
	private static AdxFileManager m_instance = null;
	public static void Finish()
	{
		// Destroying the object triggers OnDestroy, which stops downloads and releases the binder.
		if (m_instance != null) Destroy(m_instance.gameObject);
	}
	/// <summary>
	/// Returns the instance already in the scene, or else creates a new GameObject carrying this
	/// component. With isCreate false it only returns the cached reference, which may be null. A
	/// found or created object is marked DontDestroyOnLoad.
	/// </summary>
	public static AdxFileManager GetInstance(bool isCreate = true)
	{
		if (m_instance == null && isCreate)
		{
			System.Type type = typeof(AdxFileManager);
			m_instance = (AdxFileManager)FindObjectOfType(type);
			if (m_instance == null)
			{
				string name = type.ToString();
				GameObject obj = new GameObject(name, new System.Type[] { type });
				m_instance = obj.GetComponent<AdxFileManager>();
				if (m_instance == null)
				{
					Debug.LogError("Problem during the creation of " + name, obj);
				}
			}
			if( m_instance != null)
			{
				DontDestroyOnLoad(m_instance.gameObject);
			}
		}
		return m_instance;
	}
	/// <summary>
	/// A second copy sees that the cached instance is not itself and destroys its own GameObject.
	/// Its Awake then returns before creating any fields, and OnDestroy handles that case by
	/// returning on a null installRQList.
	/// </summary>
	protected bool CheckInstance()
	{
		if (this == GetInstance(true))
		{
			return true;
		}
		Destroy(gameObject);

		return false;
	}
	//-------------------------------------

	public CriFsBinder GetBinder()
	{
		return binder;
	}

	private int NumberOfBinders
	{
		get { return AdxSoundManager.GetInstance(true).criWareInitializer.fileSystemConfig.numberOfBinders; }
	}
	private int NumberOfBinding
	{
		// A fixed cap on simultaneous bind coroutines, shared by real binds and existence checks.
		get { return 32; }
	}
	/// <summary>
	/// Number of CRI ADX loader installers 
	/// </summary>
	/// <value>インストール用LoaderのInstance数</value>
	private int NumberOfInstallers
	{ 
		// Read again on every wait-loop pass in InstallCpkInternal, from the sound manager's CRI
		// initializer settings.
		get { return AdxSoundManager.GetInstance(true).criWareInitializer.fileSystemConfig.numberOfInstallers; }
	}

	/// <summary>
	/// Awake
	/// </summary>
	void Awake ()
	{
		if(!CheckInstance())
		{
			return;
		}

		binder = new CriFsBinder();
		bindList = new Dictionary<string, uint>();
		installRQList = new Dictionary<string, CriFsInstallRequest>();
		bindRQList = new Dictionary<string, CriFsBindRequest>();
		existCpkList = new HashSet<string>();
		checkRQList = new Dictionary<string, CriFsBindRequest>();
	}

	/// <summary>
	/// Setups IP
	/// </summary>
	/// <param name="_ip">IP</param>
	public void SetupIP(string _ip)
	{
		// Any value containing "http" is used as a ready base URL with the path appended directly,
		// so it needs its own trailing slash; any other value is wrapped as a host. In both cases
		// {0} later becomes the cpk name and {1} becomes target_os, so a name bgm ends in
		// cpk/Android/bgm.cpk.
		if (_ip.IndexOf ("http") != -1) {
			// コンテンツDLURL指定形式があれば、それをそのまま指定する
			cpk_url = _ip + "cpk/{1}/{0}.cpk";
			Dorbetor.Log.d("cpk:" + cpk_url);
		} else {
			// デフォルトURL形式
			cpk_url = "http://" + _ip + "/contents/asset/cpk/{1}/{0}.cpk";
		}
	}
	/// <summary>
	/// Stops running installs before unbinding and disposing the binder; pending bind requests are
	/// stopped inside UnbindCpkAll.
	/// </summary>
	private void OnDestroy()
	{
		if (installRQList == null)
		{
			return;
		}

		// インストール処理キャンセル
		foreach(CriFsInstallRequest rq in installRQList.Values)
		{
			if (rq != null)
			{
				rq.Stop();
			}
		}
		installRQList.Clear();
		installingCount = 0;

		UnbindCpkAll();

		binder.Dispose();
		binder = null;
	}

	//-------------------------------------------------------------------

	/// <summary>
	/// 指定したCPKファイルが存在するかチェック(非同期)
	/// ※bind前にチェック必要
	/// </summary>
	/// <param name="_cpkname">Cpkname.拡張子なしの名前のみ</param>
	public void CheckExistCpkFile(string _cpkname)
	{
		// A bound file or an already found file counts as existing, and a name already under check
		// is not checked twice. A file that was checked and not found is checked again on every
		// call.
		if (bindList.ContainsKey (_cpkname))
		{	// バインド済みならチェック済み
			return;
		}
		if (existCpkList.Contains (_cpkname))
		{	// チェック済み
			return;
		}
		if (checkRQList.ContainsKey (_cpkname))
		{	// チェック中
			return;
		}
		StartCoroutine(BindCpkInternal(_cpkname, 0, true)); // 存在チェックのバインドはプライオリティ関係ない
	}

	/// <summary>
	/// CPKファイルの存在確認が終了したかチェック(非同期)
	/// </summary>
	/// <returns><c>true</c>, if cpk file is finished, <c>false</c> otherwise.</returns>
	/// <param name="_cpkname">Cpkname.拡張子なしの名前のみ</param>
	public bool IsFinishCheckExistCpkFile(string _cpkname)
	{
		if (checkRQList.ContainsKey (_cpkname))
		{	// チェック中
			return false;
		}
		// Also true for a name that was never checked, because only names with a pending check are
		// in checkRQList.
		return true;
	}

	/// <summary>
	/// CPKファイルの存在確認が全て終了したかチェック(非同期)
	/// Checks if is finished check exist cpk file all.
	/// </summary>
	/// <returns><c>true</c>, if finished check exist cpk file all was ised, <c>false</c> otherwise.</returns>
	public bool IsFinishCheckExistCpkFileAll()
	{
		return (checkRQList.Count <= 0);
	}

	/// <summary>
	/// 指定CPKファイル(.cpk)がローカルに存在するかチェック(IsExsitCpkFile(string _cpkname))
	/// </summary>
	/// <returns><c>true</c>, if exsit file was ised, <c>false</c> otherwise.</returns>
	/// <param name="_cpkname">Cpkname.拡張子なしの名前のみ</param>
	public bool IsExsitCpkFile(string _cpkname)
	{
		if (existCpkList.Contains (_cpkname))
		{	// ローカルにファイルが存在する
			return true;
		}
		return false;
	}

	/// <summary>
	/// 指定CPKファイルのダウンロードをスタート(Install State非同期)
	/// </summary>
	/// <param name="_cpkname">Cpkname.拡張子なしの名前のみ</param>
	public void StartDownLoadCpkFile(string _cpkname)
	{
		// A file that was never checked is downloaded even if it is already on disk, so the
		// existence check has to finish first if present files are to be skipped.
		if (existCpkList.Contains (_cpkname))
		{	// ローカルにファイルが存在すればダウンロードスキップ
			return;
		}
		if (bindList.ContainsKey (_cpkname))
		{	// バインド済みならダウンロードスキップ
			return;
		}
		if (bindRQList.ContainsKey (_cpkname))
		{	// バインド中ならダウンロードスキップ
			return;
		}
		if (installRQList.ContainsKey (_cpkname))
		{	// 既にダウンロード中
			return;
		}

		StartCoroutine(InstallCpkInternal(_cpkname));
	}

	/// <summary>
	/// 指定CPKファイル全てのダウンロードが終了したかチェック(非同期)
	/// </summary>
	/// <returns><c>true</c>, if finished download cpk file all was ised, <c>false</c> otherwise.</returns>
	public bool IsFinishInstallCpkFileAll()
	{
		// A null placeholder means a download is still waiting for an installer slot. An empty
		// dictionary reports finished, which includes the case where a download was refused
		// because no URL was set.
		foreach (CriFsInstallRequest rq in installRQList.Values)
		{
			if (rq == null)
			{	// nullがあったら終わってない
				return false;
			}
			if (!rq.isDone)
			{	// まだ終わってないの有り
				return false;
			}
		}
		return true;
	}

	public string GetErrInstallCpkFileAll()
	{
		// Returns the first error found in dictionary order, or null; placeholders are skipped.
		foreach (CriFsInstallRequest rq in installRQList.Values)
		{
			if (rq != null)
			{
				if (rq.error != null)
				{	// 1つエラーあり
					return rq.error;
				}
			}
		}
		// エラーなし
		return null;
	}

	public void RetryInstallCpkFileAll()
	{
		// Failed keys are collected first because the dictionary cannot change while its keys are
		// enumerated. Removing each entry before StartDownLoadCpkFile lets its duplicate guard
		// pass, so a fresh install coroutine is queued.
		List<string> list = new List<string>();
		foreach (string key in installRQList.Keys)
		{
			if (installRQList[key] != null)
			{
				if (installRQList[key].error != null)
				{	// リトライリストに登録
					list.Add(key);
				}
			}
		}
		foreach (string key in list)
		{
			installRQList.Remove(key);
			StartDownLoadCpkFile(key);
		}
	}

	public void FinishInstallCpkFileAll()
	{
		// Forgets all install entries so that progress and completion start over; running requests
		// are not stopped here.
		installRQList.Clear();
		installingCount = 0;
	}

	//-------------------------------------------------------------------

	/// <summary>
	/// 指定CPKファイルをバインド(非同期)
	/// </summary>
	/// <param name="_cpkname">Cpkname.拡張子なしの名前のみ</param>
	/// <param name="_prio">Priority.優先度(大きいほど優先度が上)</param>
	public void BindCpkFile(string _cpkname, int _prio = 0)
	{
		// Only pending binds are checked, not pending existence checks, so a bind and a check of
		// the same file can run side by side in separate dictionaries.
		if (bindList.ContainsKey (_cpkname))
		{	// 多重にバインドしない
			return;
		}
		if (bindRQList.ContainsKey (_cpkname))
		{	// バインド中ならバインドしない
			return;
		}
		StartCoroutine(BindCpkInternal(_cpkname, _prio, false));
	}

	/// <summary>
	/// 指定CPKファイルのバインドが終了したかチェック(非同期)
	/// </summary>
	/// <returns><c>true</c>, if cpk file is finished, <c>false</c> otherwise.</returns>
	/// <param name="_cpkname">Cpkname.拡張子なしの名前のみ</param>
	public bool IsBindCpkFile(string _cpkname)
	{
		if (bindRQList.ContainsKey (_cpkname))
		{	// バインド中
			return false;
		}
		// Reports only that no bind is pending, so it is true for a failed or never-requested bind
		// too.
		return true;
	}

	/// <summary>
	/// 指定CPKファイル全てのバインドが終了したかチェック(非同期)
	/// </summary>
	/// <returns><c>true</c>, if cpk file is finished, <c>false</c> otherwise.</returns>
	public bool IsBindCpkFileAll()
	{
		return (bindRQList.Count <= 0);
	}
	//-------------------------------------------------------------------

	/// <summary>
	/// 指定されたcpkをbindする内部処理
	/// </summary>
	/// <returns>The internal.</returns>
	/// <param name="_cpkname">Cpkname.拡張子なしの名前のみ</param>
	/// <param name="_prio">Priority.優先度(大きいほど優先度が上)</param>
	/// <param name="_isCheck">Is check.trueだとチェックだけ</param>
	IEnumerator BindCpkInternal(string _cpkname, int _prio, bool _isCheck)
	{
		// Existence checks and real binds share this coroutine but track pending work in separate
		// dictionaries; IsFinishCheckExistCpkFile and IsBindCpkFile each read their own.
		Dictionary<string, CriFsBindRequest> _RqList = _isCheck ? checkRQList : bindRQList;

		// The name is registered with a null value before the wait so duplicate guards see it at
		// once. Add throws on a name already present, which the public callers' guards rule out.
		_RqList.Add (_cpkname, null);

		// 同時に制御できる数以上なら待つ
		while (bindingCount >= NumberOfBinding)
		{
			yield return null;
		}
		// 数を増やしておく
		bindingCount++;

		// If another coroutine bound the file during the wait, nothing is left to do and only the
		// request entry is removed.
		if (!bindList.ContainsKey (_cpkname))
		{
			string path = Path.Combine(CriWare.installTargetPath, _cpkname + ".cpk");

			CriFsBindRequest request = CriFsUtility.BindCpk(binder, path);
			_RqList[_cpkname] = request;
			yield return request.WaitForDone(this);

			// Success needs both no error and a positive bind id. A failed attempt unbinds any id
			// it got, so a missing file leaves no binding behind.
			if ((request.error == null) && (request.bindId > 0))
			{	// バインド成功
				existCpkList.Add (_cpkname);
				if (_isCheck)
				{	// 存在チェックだけならここでアンバインドして終わり
					if (request.bindId > 0)
					{
						CriFsBinder.Unbind(request.bindId);
					}
				}
				else
				{	// バインド済みリストに登録して優先度を設定
					// Only real binds keep their id, which UnblindCpk and UnbindCpkAll later use
					// to release the binding.
					bindList.Add(_cpkname, request.bindId);
					CriFsBinder.SetPriority( request.bindId, _prio);
				}
			}
			else
			{
				if (request.bindId > 0)
				{
					CriFsBinder.Unbind(request.bindId);
				}
			}
		}
		// Every path reaches this removal and the counter decrement, which free the name and the
		// slot for later calls.
		_RqList.Remove (_cpkname);

		bindingCount--;
	}

	/// <summary>
	/// 指定されたcpkをインストールする内部処理
	/// </summary>
	/// <returns>The internal.</returns>
	/// <param name="_cpkname">Cpkname.拡張子なしの名前のみ</param>
	IEnumerator InstallCpkInternal(string _cpkname)
	{
		// Without SetupIP nothing is registered, so completion checks report done for this name
		// and no error is recorded.
		if (cpk_url == null)
		{
			Debug.LogError("AdxFileManager: error- url is uninitialized");
			yield break;
		}

		// リクエスト登録
		installRQList.Add (_cpkname, null);

		// 同時に制御できる数以上なら待つ
		while (installingCount >= NumberOfInstallers)
		{
			yield return null;
		}
		// 数を増やしておく
		installingCount++;

		string install_path = Path.Combine(CriWare.installTargetPath, _cpkname + ".cpk");
		string src_path = string.Format(cpk_url, _cpkname, target_os);
		// The file is written under installTargetPath with the same name and extension that
		// BindCpkInternal binds, which is how a download later becomes bindable.
		CriFsInstallRequest request = CriFsUtility.Install( null, src_path, install_path);
		installRQList[_cpkname] = request;

		yield return request.WaitForDone(this);
		// The outcome is only logged; the error stays on the request in installRQList, where
		// GetErrInstallCpkFileAll and RetryInstallCpkFileAll read it.
		if (request.error == null)
		{
			Debug.Log("Completed installation." + src_path);
		}
		else
		{
			Debug.LogWarning("Failed installation." + src_path);
		}

		installingCount--;
	}

	/// <summary>
	/// 全てのインストールの進捗度(非同期)
	/// GetInstallProgressAll
	/// </summary>
	/// <returns>The install progress all.</returns>
	public float GetInstallProgressAll()
	{
		// Averages progress over every entry, including finished ones and waiting placeholders
		// that count as 0. For example, one finished request at 1.0 and one placeholder give (1.0
		// + 0) / 2 = 0.5. With no entries it returns 1.0, so an empty queue reads as complete.
		float progress = 0.0f;
		int CpkCount = 0;
		foreach (CriFsInstallRequest rq in installRQList.Values)
		{
			progress += (rq != null) ? rq.progress : 0.0f;
			CpkCount++;
		}
		if (CpkCount > 0)
		{
			return progress / CpkCount;
		}

		return 1.0f;
	}

	//-------------------------------------------------------------------

	/// <summary>
	/// 指定された名前のCpkを解除する
	/// </summary>
	/// <param name="_name">Name.拡張子なしの名前のみ</param>
	public void UnblindCpk(string _name)
	{
		// A name that is not bound is ignored; once removed, the file can be bound again with
		// BindCpkFile.
		if (bindList.ContainsKey(_name))
		{
			if (bindList[_name] > 0)
			{
				CriFsBinder.Unbind(bindList[_name]);
			}
			bindList.Remove(_name);
		}
	}

	/// <summary>
	/// 全てのバインドを解除する
	/// </summary>
	public void UnbindCpkAll()
	{
		// バインド中を停止
		foreach (CriFsBindRequest request in bindRQList.Values)
		{
			// Null placeholders belong to binds still waiting for a slot and have no request to
			// stop.
			if (request != null)
			{
				request.Stop();
			}
		}
		bindRQList.Clear();
		bindingCount = 0;

		// バインド済みリストを解除
		foreach(uint id in bindList.Values)
		{
			if (id > 0)
			{
				CriFsBinder.Unbind(id);
			}
		}
		bindList.Clear();
	}

	// リスト制御

	/// <summary>
	/// 指定したリストのCPKファイルが存在するかチェック(非同期)
	/// ※bind前にチェック必要
	/// </summary>
	/// <param name="_list">cpkリスト</param>
	/// <param name="_stage">チェック対象ステージ</param>
	public void CheckExistCpkList(List<DownLoadCpk> _list, STAGE _stage = STAGE.COMMON)
	{
		// Only entries whose stage is at or below _stage are handled; with the default COMMON,
		// both TUTORIAL and COMMON entries qualify.
		int size = _list.Count;

		for (int i = 0; i < size; i++)
		{
			if (_list[i].stage <= _stage)
			{	// 対象ならチェック
				CheckExistCpkFile(_list[i].cpkname);
			}
		}
	}

	/// <summary>
	/// 指定したリストのCPKファイルをバインド(非同期)
	/// </summary>
	/// <param name="_list">cpkリスト</param>
	/// <param name="_stage">バインド対象ステージ</param>
	public void BindCpkList(List<DownLoadCpk> _list, STAGE _stage = STAGE.COMMON)
	{
		int size = _list.Count;

		for (int i = 0; i < size; i++)
		{
			// Binding also requires isBind, so entries without it are checked and downloaded by
			// the other list methods but never bound here.
			if ((_list[i].isBind)&&(_list[i].stage <= _stage))
			{	// 対象ならバインド
				BindCpkFile(_list[i].cpkname, _list[i].priority);
			}
		}
	}

	/// <summary>
	/// 指定したリストのCPKファイルをアンバインド(非同期)
	/// </summary>
	/// <param name="_list">cpkリスト</param>
	/// <param name="_stage">解除対象ステージ</param>
	public void UnbindCpkList(List<DownLoadCpk> _list, STAGE _stage = STAGE.COMMON)
	{
		int size = _list.Count;

		for (int i = 0; i < size; i++)
		{
			if (_list[i].stage <= _stage)
			{	// 対象ならアンバインド
				UnblindCpk(_list[i].cpkname);
			}
		}
	}

	/// <summary>
	/// 指定ステージ以下で1つでもダウンロードしていないファイルが存在するか
	/// </summary>
	/// <returns><c>true</c>, if download cpk list was ised, <c>false</c> otherwise.</returns>
	/// <param name="_list">cpkリスト</param>
	/// <param name="_stage">チェック対象ステージ</param>
	public bool CheckDownLoadCpkList(List<DownLoadCpk> _list, STAGE _stage = STAGE.COMMON)
	{
		int size = _list.Count;

		for (int i = 0; i < size; i++)
		{
			// Relies on existCpkList, so it only reports missing files correctly after
			// CheckExistCpkList has finished for the same stage.
			if ((_list[i].stage <= _stage) && (!IsExsitCpkFile(_list[i].cpkname)))
			{	// 1つでも対象ステージ以下のファイルでダウンロードしていないファイルがあればtrue
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 指定ステージ以下のダウンロードをスタート(InstallState非同期)
	/// 一気に全部スタートしてしまうので待機時間を設けたい場合は個別にスタートすること
	/// </summary>
	/// <param name="_list">cpkリスト</param>
	/// <param name="_stage">スタートさせる対象ステージ</param>
	public void StartDownLoadCpkList(List<DownLoadCpk> _list, STAGE _stage = STAGE.COMMON)
	{
		int size = _list.Count;

		for (int i = 0; i < size; i++)
		{
			if (_list[i].stage <= _stage)
			{	// 対象ならダウンロード
				StartDownLoadCpkFile(_list[i].cpkname);
			}
		}
	}

	/// <summary>
	/// 保存済みの全CPKファイルを削除
	/// </summary>
	public static void UnInstallCpkAll()
	{
		// Bindings are released and install tracking is cleared before any file is deleted.
		// GetInstance may create the manager if none exists.
		GetInstance(true).UnbindCpkAll();
		GetInstance(true).FinishInstallCpkFileAll();
		GetInstance(true).existCpkList.Clear();

		var files = Directory.GetFiles(CriWare.installTargetPath, "*.cpk");
		foreach(var file in files)
		{
			File.Delete(file);
		}
	}
	/// <summary>
	/// リストに存在しないものかつ使用不要なcpkを削除(リストにあればCPKをバインドしているのでバインドしている可能性がある状態での削除は避けたい)
	/// </summary>
	/// <param name="_list">cpkリスト</param>
	/// <param name="_list_none">削除しないcpkリスト</param>
	public static void UnInstallCpkUnused(List<DownLoadCpk> _list, List<DownLoadCpk> _list_none)
	{
		var files = Directory.GetFiles(CriWare.installTargetPath, "*.cpk");
		foreach (var file in files)
		{	// リストに登録されているものは使用しているかもしれないので消してはだめ
			bool isKeep = false;

			// Matching is by substring of the full path returned by GetFiles, so a listed name bgm
			// also keeps a file named bgm_extra.cpk.
			foreach (DownLoadCpk cpk in _list)
			{
				// リストにあったら残す
				if (file.IndexOf(cpk.cpkname) >= 0)
				{	// keep!
					isKeep = true;
					break;
				}
			}

			if (!isKeep)
			{	// 削除確認不要ファイル️リストをチェック
				foreach (DownLoadCpk cpk in _list_none)
				{
					// リストにあったら残す
					if (file.IndexOf(cpk.cpkname) >= 0)
					{	// keep!
						isKeep = true;
						break;
					}
				}
			}

			if (!isKeep)
			{
				File.Delete(file);
			}
		}
	}
	//-------------------------------------------------------------------


	/// <summary>
	/// [非同期Call Back処理]指定したファイルを読み込む(バイト型)
	/// </summary>
	/// <param name="_fname">FileName.パスも含めたファイル名</param>
	/// <param name="_cb">Cb.コールバックメソッド</param>
	public void LoadFile(string _fname, CallBackBytes _cb)
	{
		StartCoroutine( coLoadFile(_fname, _cb));
	}
	IEnumerator coLoadFile(string _fname, CallBackBytes _cb)
	{
		// The name is resolved through the shared binder, so the archive holding the file must be
		// bound first. On failure only a warning is logged and the callback is never invoked.
		CriFsLoadFileRequest request = CriFsUtility.LoadFile(GetBinder(), _fname, 1024 * 1024);
		yield return request.WaitForDone(this);

		if (request.error == null)
		{
			if (_cb != null)
			{
				_cb(request.bytes);
			}
		}
		else
		{
			Debug.LogWarning("AdxfileManager::Failed to load - " + _fname);
		}

	}

	/// <summary>
	/// [非同期Call Back処理]指定したファイルを読み込む(テキスト型)
	/// </summary>
	/// <param name="_fname">FileName.パスも含めたファイル名</param>
	/// <param name="_cb">Cb.コールバックメソッド</param>
	public void LoadTextFile(string _fname, CallBackText _cb)
	{
		StartCoroutine( coLoadTextFile(_fname, _cb));
	}
	IEnumerator coLoadTextFile(string _fname, CallBackText _cb)
	{
		CriFsLoadFileRequest request = CriFsUtility.LoadFile(GetBinder(), _fname, 1024 * 1024);
		yield return request.WaitForDone(this);
		if (request.error == null)
		{
			if (_cb != null)
			{
				// The bytes are always decoded as UTF-8.
				System.Text.Encoding enc = System.Text.Encoding.GetEncoding("utf-8");	// とりあえずutf-8
				string _txt = enc.GetString(request.bytes);
				_cb(_txt);
			}
		}
		else
		{
			Debug.LogWarning("AdxfileManager::Failed to load - " + _fname);
		}
	}

	/// <summary>
	/// [非同期Call Back処理]指定したファイルを読み込む(テクスチャ型)
	/// </summary>
	/// <param name="_fname">FileName.パスも含めたファイル名</param>
	/// <param name="_cb">Cb.コールバックメソッド</param>
	public void LoadTextureFile(string _fname, CallBackTexture _cb)
	{
		StartCoroutine( coLoadTextureFile(_fname, _cb));
	}
	IEnumerator coLoadTextureFile(string _fname, CallBackTexture _cb)
	{
		CriFsLoadFileRequest request = CriFsUtility.LoadFile(GetBinder(), _fname, 1024 * 1024);
		yield return request.WaitForDone(this);
		if (request.error == null)
		{
			if (_cb != null)
			{
				// LoadImage resizes the 0x0 texture to the decoded image. Apply with
				// makeNoLongerReadable true then drops the CPU-side copy, so the callback gets a
				// texture whose pixels cannot be read back.
				Texture2D _tex = new Texture2D(0, 0, TextureFormat.RGB24, false);
				_tex.LoadImage(request.bytes);
				_tex.anisoLevel = 9;
				_tex.Apply(false, true);
				_cb(_tex);
			}
		}
		else
		{
			Debug.LogWarning("AdxfileManager::Failed to load - " + _fname);
		}
	}

	/// <summary>
	/// [非同期Call Back処理]指定したファイルを読み込む(アセットバンドル型)
	/// </summary>
	/// <param name="_fname">FileName.パスも含めたファイル名</param>
	/// <param name="_cb">Cb.コールバックメソッド</param>
	public void LoadAssetBundleFile(string _fname, CallBackAssetBundle _cb)
	{
		StartCoroutine( coLoadAssetBundleFile(_fname, _cb));
	}
	IEnumerator coLoadAssetBundleFile(string _fname, CallBackAssetBundle _cb)
	{
		// Same wait-then-callback flow as coLoadFile, but it hands over the AssetBundle built by
		// the request instead of raw bytes.
		CriFsLoadAssetBundleRequest request = CriFsUtility.LoadAssetBundle(GetBinder(), _fname, 1024 * 1024);
		yield return request.WaitForDone(this);
		if (request.error == null)
		{
			if (_cb != null)
			{
				_cb(request.assetBundle);
			}
		}
		else
		{
			Debug.LogWarning("AdxfileManager::Failed to load - " + _fname);
		}
	}

}
