/*
 * Sends an HTTP request through Unity's WWW class, built from an HttpHandler's description, and
 * reports on it afterwards. connect builds the URL, body and headers and starts the request.
 * status, progress, data and error then read that same stored WWW object, so they assume connect
 * has run first.
 */
using UnityEngine;
using HttpHeader = System.Collections.Generic.Dictionary<string, string>;

namespace Dorbetor
{
	public class WWWConnector : HttpConnector
	{
		private WWW mWWW = null;
		
		public WWWConnector()
		{
			
		}
		
		public static HttpConnector Factory()
		{
			return new WWWConnector();
		}
		
		public override void connect(HttpHandler handler)
		{
            string url = string.Empty;
            if (handler.isAbsoluteUrl == true)
            {
                url = handler.url;
            }
            else
            {
                url = Http.base_url + handler.url;
            }

            WWWForm mForm = new WWWForm();
            string param = string.Empty;
            bool isPost = (handler.method == HttpHandler.Method.POST);
            HttpHeader form = handler.getForm();
            foreach (string key in form.Keys)
            {
                if (isPost)
                {
                    mForm.AddField(key, form[key]);
                }
                else
                {
                    // For GET, form fields become an escaped query string, with "?" before the
                    // first pair and "&" before later ones: a=1 and b=2 give "?a=1&b=2".
                    param += ((param.Length == 0) ? "?" : "&") + WWW.EscapeURL(key) + "=" + WWW.EscapeURL(form[key]);
                }
            }

            // Later copies overwrite earlier ones, so handler headers win over the shared Http
            // headers, which win over the form's own headers on POST.
            HttpHeader requestHeaders = isPost ? mForm.headers : new HttpHeader();
            HttpHeader header = Http.getHeader();
            foreach (string key in header.Keys)
            {
                requestHeaders[key] = header[key];
            }

            header = handler.getHeader();
            foreach (string key in header.Keys)
            {
                requestHeaders[key] = header[key];
            }

            mWWW = new WWW(url + param, isPost ? mForm.data : null, requestHeaders);
		}
		
		public override HttpConnector.Status status()
		{
			if (mWWW == null)
			{
				return HttpConnector.Status.WAIT;
			}
			
			// The error is checked before isDone, so a finished request that failed reports ERROR
			// rather than LOADED.
			if (string.IsNullOrEmpty(mWWW.error) == false)
			{
				return HttpConnector.Status.ERROR;
			}
			
			if (mWWW.isDone == true)
			{
				return HttpConnector.Status.LOADED;
			}
			
			return HttpConnector.Status.WORKING;
		}
		
		public override float progress()
		{
			return mWWW.progress;
		}
		
		public override byte[] data()
		{
			return mWWW.bytes;
		}
		
		public override int error()
		{
			string status = null;
			foreach (string key in mWWW.responseHeaders.Keys)
			{
				if (key.ToLower() == "status")
				{
					status = mWWW.responseHeaders[key];
					break;
				}
			}
			
			if (status == null)
			{
				return 0;
			}
			
			// The first word that parses as an integer is returned, so "HTTP/1.1 404 Not Found"
			// yields 404. No status header, or no number in it, gives 0.
			string[] words = status.Split(new char[] {' '});
			
			for (int i = 0; i < words.Length; ++i)
			{
				int num;
				if (int.TryParse(words[i], out num) == true)
				{
					return num;
				}
			}
			
			return 0;
		}
	}
}
