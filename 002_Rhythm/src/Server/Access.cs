using System.Collections;

namespace Server
{
	/// <summary>
	/// One server call of the ARPG data server: connect sends the parameters, as JSON encoded with
	/// send_mode, in the last path segment after url; the reply, decoded with recv_mode, goes to onLoaded,
	/// a transport error to onError. reconnect sends the same call again.
	/// </summary>
	public abstract class Access
	{
		private Dorbetor.HttpHandler mHandle = new Dorbetor.HttpHandler();
		private string mUrl;
		private Ralnezo.Security.Mode mSendMode;

		public Access(string url, int timeout, Ralnezo.Security.Mode send_mode, Ralnezo.Security.Mode recv_mode)
		{
			mUrl = url;
			mSendMode = send_mode;
			mHandle.timeout = timeout;
			mHandle.loaded = (byte[] data) =>
			{
				onLoaded(new Ralnezo.Rpc(recv_mode, data));
			};
			mHandle.error = (int error_code, Dorbetor.HttpHandler handle) =>
			{
				onError(error_code);
			};
		}

		protected void connect(Hashtable data)
		{
			mHandle.url = mUrl + "/" + Ralnezo.Security.encrypt(mSendMode, Dorbetor.NewJSON.JsonEncode(data));
			Dorbetor.Http.connect(mHandle);
		}

		protected void reconnect()
		{
			Dorbetor.Http.connect(mHandle);
		}

		protected abstract void onLoaded(Ralnezo.Rpc rpc);

		protected abstract void onError(int error_code);
	}
}
