// Reply of every server call. The body is the Security-encoded (X_OR: Base64 of the XOR with the key,
// '/' written '_') JSON object
//   {"data": <payload>, "err": <error>}
// "err" is null (or left out) when the call succeeded; otherwise a number (a code of the call) or, for
// RequestManager's calls, an object {"code": int, "type": int, "title": string, "msg": string}.
// Rpc gives both as decoded by NewJSON (Hashtable, ArrayList, string, double, bool); Rpc<T,E> as T and E
// (NewJSON.JsonDecode<T> rules; a missing "err" is 0 for an int).
using System.Collections;
using Dorbetor;

namespace Ralnezo
{
	public class Rpc
	{
		public object data;
		public object err;

		public Rpc(Security.Mode mode, byte[] src, Security.RSAKey rsa = null)
			: this(mode, System.Text.Encoding.UTF8.GetString(src), rsa)
		{
		}

		public Rpc(Security.Mode mode, string src, Security.RSAKey rsa = null)
		{
			Hashtable envelope = NewJSON.JsonDecode(Security.decrypt(mode, src, rsa)) as Hashtable;
			if (envelope != null)
			{
				data = envelope["data"];
				err = envelope["err"];
			}
		}
	}

	public class Rpc<T, E>
	{
		public T data;
		public E err;

		public Rpc(Security.Mode mode, byte[] src, Security.RSAKey rsa = null)
			: this(mode, System.Text.Encoding.UTF8.GetString(src), rsa)
		{
		}

		public Rpc(Security.Mode mode, string src, Security.RSAKey rsa = null)
		{
			Rpc rpc = new Rpc(mode, src, rsa);
			data = (T)NewJSON.toType(rpc.data, typeof(T));
			err = (E)NewJSON.toType(rpc.err, typeof(E));
		}
	}
}
