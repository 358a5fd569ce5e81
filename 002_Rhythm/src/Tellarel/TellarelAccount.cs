/*
 * Sends two user requests to "tellarel" endpoints and reports each outcome through a
 * ConnectCallBack. Each method puts its parameters in a Hashtable, JSON-encodes it, encrypts it in
 * X_OR mode and appends the result to the URL path. Each reply is decoded as UTF-8 and parsed
 * through Rpc. The callback gets SUCCESS with error code -1, or SVERROR with the handler's error
 * code. Only FindUser stores the returned account, as a copy in TellarelAcc.
 */
using System.Collections;
using Dorbetor;
using Ralnezo;
using System.Text;

namespace Tellarel {
	public class TellarelAccount {
		/// <summary>
		/// Null until a FindUser reply arrives; each reply replaces it with a copy of the returned
		/// account.
		/// </summary>
		public TellarelAccount.Account TellarelAcc;
		/// <summary>
		/// On success the network error code is -1; on failure it is the code given to the HTTP
		/// error handler.
		/// </summary>
		public delegate void ConnectCallBack(TellarelAccount.RetMes mes, TellarelAccount acc, int net_err_code);

		public enum RetMes {
			SUCCESS = 0,
			SVERROR = 1
		}

        public TellarelAccount()
        {
        }

        public void FindUser(string session, TellarelAccount.ConnectCallBack cb, int time_out = -1)
        {
            HttpHandler h = new HttpHandler();
			Hashtable htb = new Hashtable();
            htb.Add("session", session);
            // The session travels as encrypted JSON in the URL path, not in a request body.
            h.url = "tellarel/find_user/" + Security.encrypt(Security.Mode.X_OR, NewJSON.JsonEncode(htb));
			h.timeout = time_out;
			h.loaded = (byte[] data) =>{
				string response = System.Text.Encoding.UTF8.GetString(data);
				Rpc<TellarelAccount.Account, int> r = new Rpc<TellarelAccount.Account, int>(Security.Mode.X_OR, response, null);
				UnityEngine.Debug.Log (string.Format ("r.data uuid:{0} account:{1}", r.data.uuid, r.data.account));
				// The copy keeps TellarelAcc as its own Account object, apart from the Rpc result.
				TellarelAcc = r.data.clone ();
                cb(TellarelAccount.RetMes.SUCCESS,this, -1);
            };
            h.error = delegate(int error_code, HttpHandler handle)
            {
				Log.e("Tellarel find user error");
				cb(TellarelAccount.RetMes.SVERROR, this, error_code);
            };
            Http.connect(h);
        }

		public void CreateUser(string uuid, string session, TellarelAccount.ConnectCallBack cb, int time_out = -1)
		{
			HttpHandler h = new HttpHandler();
			Hashtable htb = new Hashtable();
			// The uuid is sent under the key "lkey".
			htb.Add("lkey", uuid);
            htb.Add ("session", session);
			h.url = "tellarel/create_user/" + Security.encrypt(Security.Mode.X_OR, NewJSON.JsonEncode(htb));
			h.timeout = time_out;
			h.loaded = (byte[] data) =>{
				string response = System.Text.Encoding.UTF8.GetString(data);
				Rpc<TellarelAccount.Account, int> r = new Rpc<TellarelAccount.Account, int>(Security.Mode.X_OR, response, null);
				cb(TellarelAccount.RetMes.SUCCESS, this, -1);
			};
			h.error = delegate(int error_code, HttpHandler handle)
			{
				Log.e("Tellarel create user error");
				cb(TellarelAccount.RetMes.SVERROR, this, error_code);
			};
			Http.connect(h);
		}

		public class Account{
			public string uuid;
		    public string account;
		    public string type;
		    public string osType;

			public Account(){}
			public Account(string uuid, string account, string type, string osType)
		        {
		            this.uuid = uuid;
		            this.account = account;
		            this.type = type;
		            this.osType = osType;
		        }

			/// <summary>
			/// Copies the four string fields; strings are immutable, so the copy does not change
			/// when the original does.
			/// </summary>
			public Account clone(){
				return new Account (uuid, account, type, osType);
			}
		}
	}
}
