/*
 * Runs HTTP requests by polling them from a single persistent Unity object that also holds the
 * settings every request shares. Init stores a factory for HttpConnector instances and creates the
 * object; Awake registers it as the instance and resets the shared header. connect wraps each
 * HttpHandler with a fresh connector in a ConnectSet, then sends it at once or schedules it for
 * later, and queues it in mWorker. Every frame Update polls each queued set and, depending on the
 * connector's status, calls the handler's loaded, error or loading callback; finished sets are
 * removed from the queue. connect throws if Init has not run.
 */
using System.Collections.Generic;

using UnityEngine;
using HttpHeader = System.Collections.Generic.Dictionary<string, string>;

namespace Dorbetor
{
	public class Http : MonoBehaviour
	{
		#region static
		/// <summary>
		/// Every call to connect invokes this factory, so each request gets its own connector.
		/// </summary>
		private static HttpConnector.Creater conFactory = null;
		private static Http instance = null;
		/// <summary>
		/// AddComponent runs Awake on the new object, and Awake sets instance, so connect can be
		/// used as soon as this returns. Calling Init again replaces the factory, while the second
		/// object destroys itself in Awake.
		/// </summary>
		public static void Init(HttpConnector.Creater factory)
		{
			GameObject obj = new GameObject("Http");
			Http http = obj.AddComponent<Http>();
			conFactory = factory;
		}
		/// <summary>
		/// Clears instance and factory only; base_url and the shared header keep their values.
		/// </summary>
		public static void Destroy()
		{
			if (instance == null)
			{
				return;
			}
			
			GameObject.Destroy(instance.gameObject);
			instance = null;
			conFactory = null;
		}
		
		private static string url = string.Empty;
		private static HttpHeader header = new HttpHeader();
		
		/// <summary>
		/// handle.delayTime is read in milliseconds; zero or less sends at once. An unreachable
		/// network is only logged, and the request is still queued and will end through the error
		/// or timeout path.
		/// </summary>
		public static void connect(HttpHandler handle)
		{
            if (instance == null)
            {
                throw new System.Exception("Http.Init沒有回應");
            }

			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				//接続できません
				Debug.Log("NetworkReachability.NotReachable");
			}
			ConnectSet cset = new ConnectSet(handle,conFactory());
            if (handle.delayTime <= 0)
            {
                cset.connect();
            }
            else
            {
                cset.delay(handle.delayTime);
            }
			instance.mWorker.Add(cset);
		}
		
		public static string base_url
		{
			set
			{
				url = value;
			}
			get
			{
				return url;
			}
		}
		
		public static void clearHeader()
		{
			header = new HttpHeader();
		}
		
		public static void addHeader(string key,string val)
		{
			header [key] = val;
		}
		
		public static void delHeader(string key)
		{
			if (header.ContainsKey(key))
			{
				header.Remove(key);
			}
		}
		
		/// <summary>
		/// Returns a copy, so a caller that edits the result does not change the shared header.
		/// </summary>
		public static HttpHeader getHeader()
		{
			HttpHeader tmp = new HttpHeader(header);
			return tmp;
		}
		#endregion

		/// <summary>
		/// Pending requests, polled by Update in every frame until each one loads, fails or times
		/// out.
		/// </summary>
		private List<ConnectSet>		mWorker = new List<ConnectSet>();
		
		/// <summary>
		/// Links one handler to its connector, together with the send schedule and a per-request
		/// watchdog.
		/// </summary>
		private class ConnectSet
		{
			public HttpHandler				handle;
			public HttpConnector			con;
			public bool						send;
			public long						request_time;
			public long						send_time;
			/// <summary>
			/// A 15-second watchdog, separate from handle.timeout. Update counts it down only while
			/// the connector reports WORKING.
			/// </summary>
			public float					timeOutSec = 15.0f;

			public ConnectSet(HttpHandler h,HttpConnector c)
			{
				handle = h;
				con = c;
			}
			
			/// <summary>
			/// The connector gets a clone, so later edits to the handle do not reach the request in
			/// flight. Callbacks are still called on the original handle.
			/// </summary>
			public void connect()
			{
				con.connect(handle.Clone());
				send = true;
			}

            /// <summary>
            /// DateTime ticks are 100 ns, so one millisecond is 10000 ticks; a 500 ms delay sets
            /// send_time 5,000,000 ticks after now.
            /// </summary>
            public void delay(int _millisecond)
            {
                long buf = System.DateTime.Now.Ticks;
                request_time = buf;
                send_time = buf + _millisecond * 10000;
                send = false;
            }

            /// <summary>
            /// Sends a delayed request as soon as its time has come, then returns true. It returns
            /// false while the request is still waiting.
            /// </summary>
            public bool sended()
            {
                if (send == false)
                {
                    long buf = System.DateTime.Now.Ticks;
                    if (buf < send_time)
                    {
                        return false;
                    }

                    connect();
                }

                return send;
            }
		}
		
		private void Awake()
		{
			// Only the first instance is kept, and it survives scene loads. Resetting header here
			// drops any header added before Init.
			if (instance == null)
			{
				instance = this;
				Scene.DontDestroyOnLoad(gameObject);
                header = new HttpHeader();
			}
			else
			{
				Destroy(gameObject);
			}
		}
		
		private void Update()
		{
			// The loop counts down, so removing the current entry does not shift the entries still
			// to be visited.
			for (int i = mWorker.Count - 1; i >= 0; --i)
			{
				ConnectSet cset = mWorker[i];
				if (cset.sended() == false)
				{
					continue;
				}
				
				HttpConnector.Status stat = cset.con.status();
                if (stat == HttpConnector.Status.LOADED)
                {
                    Log.d("HttpConnector.Status.LOADED URL:" + cset.handle.url);
                    cset.handle.loaded(cset.con.data());
                    mWorker.Remove(cset);
                }
                else if (stat == HttpConnector.Status.ERROR)
                {
                    HttpHandler handle = cset.handle;
                    Log.d("HttpConnector.Status.ERROR");
                    handle.error(cset.con.error(), handle);
                    mWorker.Remove(cset);
                }
                else if (stat == HttpConnector.Status.WORKING)
                {
                    // Example: at 60 fps each frame takes about 0.0167 s, so the budget runs out
                    // after about 900 WORKING frames.
                    cset.timeOutSec = cset.timeOutSec - Time.deltaTime;
                    if (cset.timeOutSec < 0.0f)
                    { // time out
                        HttpHandler handle = cset.handle;
                        Log.d("HttpConnector.Status.ERROR TimeOut");
                        handle.error(cset.con.error(), handle);
                        mWorker.Remove(cset);
                        // Leaves Update, so the entries not yet visited in the list are polled in
                        // the next frame.
                        return;
                    }

                    if (cset.handle.loading != null)
                    {
                        cset.handle.loading(cset.con.progress());
                    }
                }
			}
		}
	}
}
