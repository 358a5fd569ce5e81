// Account of the game's own server: the login key (uuid) kept on the device and the session key (sid) that
// every later call carries. Server calls, in the form of Tellarel.TellarelAccount's (POST, empty body,
// the parameters X_OR-encoded in the last path segment):
//   login : ralnezo/login/{X_OR(JSON {"uuid": <login_key.uuid>})}
//   create: ralnezo/create/{X_OR(JSON {})}
// Both are answered with the Rpc envelope (see Rpc.cs) whose "data" is this class's own state,
//   {"mL": {"uuid": <uuid>}, "mS": {"sid": <sid>}}
// and whose "err" is null on success, or 1 (FAILED: no account for that uuid), 2 (SVERROR), another
// number (INVALID).
using System.Collections;
using Dorbetor;

namespace Ralnezo
{
	public class CmnAccount
	{
		public enum RetMes
		{
			SUCCESS,
			FAILED,
			SVERROR,
			INVALID,
		}

		public delegate void ConnectCallBack(CmnAccount.RetMes mes, CmnAccount acc, int net_err_code);

		public class LoginKey
		{
			public string uuid;

			public LoginKey() { }
			public LoginKey(LoginKey src)
			{
				uuid = src.uuid;
			}
		}

		public class SessionKey
		{
			public string sid;

			public SessionKey() { }
			public SessionKey(SessionKey src)
			{
				sid = src.sid;
			}
		}

		private LoginKey mL = new LoginKey();
		private SessionKey mS = new SessionKey();

		public Tellarel.TellarelAccount tellarelAcc;

		public CmnAccount()
		{
		}

		public CmnAccount(Tellarel.TellarelAccount tellarel_acc)
		{
			tellarelAcc = tellarel_acc;
		}

		public LoginKey login_key
		{
			get { return mL; }
			set { mL = value; }
		}

		public SessionKey session_key
		{
			get { return mS; }
			set { mS = value; }
		}

		public void login(CmnAccount.ConnectCallBack cb, int time_out = -1)
		{
			Hashtable htb = new Hashtable();
			htb.Add("uuid", mL.uuid);
			connect("ralnezo/login/", htb, cb, time_out);
		}

		public void create(CmnAccount.ConnectCallBack cb, int time_out = -1)
		{
			connect("ralnezo/create/", new Hashtable(), cb, time_out);
		}

		private void connect(string url, Hashtable htb, CmnAccount.ConnectCallBack cb, int time_out)
		{
			HttpHandler h = new HttpHandler();
			h.url = url + Security.encrypt(Security.Mode.X_OR, NewJSON.JsonEncode(htb));
			h.timeout = time_out;
			h.loaded = (byte[] data) =>
			{
				Rpc<CmnAccount, int> r = new Rpc<CmnAccount, int>(Security.Mode.X_OR, data);
				if (r.err > 0)
				{
					if (r.err == 1)
					{
						cb(CmnAccount.RetMes.FAILED, this, 500);
					}
					else if (r.err == 2)
					{
						cb(CmnAccount.RetMes.SVERROR, this, 500);
					}
					else
					{
						cb(CmnAccount.RetMes.INVALID, this, 500);
					}
				}
				else if (r.data != null && r.data.mL != null && r.data.mS != null)
				{
					mL = new LoginKey(r.data.mL);
					mS = new SessionKey(r.data.mS);
					cb(CmnAccount.RetMes.SUCCESS, this, 200);
				}
				else
				{
					cb(CmnAccount.RetMes.INVALID, this, 500);
				}
			};
			h.error = (int error_code, HttpHandler handle) =>
			{
				Log.w("CmnAccount " + url + " connection error : code " + error_code);
				cb(CmnAccount.RetMes.SVERROR, this, error_code);
			};
			Http.connect(h);
		}
	}
}
