/*
 * HttpConnector built on HTTP.Request. connect builds the final URL, puts the handler's form into
 * a POST body or a GET query string, applies the headers and sends the request. status sorts the
 * request's state into WAIT, WORKING, LOADED or ERROR. Http calls data only after LOADED and
 * progress only while WORKING, so both run only after connect has created the request. error
 * returns the HTTP status code when a response exists.
 */
using UnityEngine;
using System;
using HttpHeader = System.Collections.Generic.Dictionary<string, string>;

namespace Dorbetor
{

    public class UniWebConnector : HttpConnector
    {
        private HTTP.Request mWWW = null;

        public UniWebConnector()
        {

        }

        /// <summary>
        /// Matches HttpConnector.Creater, so it can be passed to Http.Init.
        /// </summary>
        public static HttpConnector Factory()
        {
            return new UniWebConnector();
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
                // Relative URLs are appended to Http.base_url with no separator added, so one of
                // the two must supply the slash.
                url = Http.base_url + handler.url;
            }

            if (handler.method == HttpHandler.Method.POST)
            {
                WWWForm mForm = new WWWForm();
                HttpHeader form = handler.getForm();
                foreach (string key in form.Keys)
                {
                    mForm.AddField(key, form[key]);
                }

                mWWW = new HTTP.Request(url, mForm);
                mWWW.method = "POST";
                mWWW.timeout = handler.timeout;
            }
			else
            {
                string param = null;
                HttpHeader form = handler.getForm();
                foreach (String key in form.Keys)
                {
                    if (param == null)
                    {
                        param = "?" + UnityEngine.WWW.EscapeURL(key) + "=" + UnityEngine.WWW.EscapeURL((string)form[key]);
                    }
                    else
                    {
                        param += ("&" + UnityEngine.WWW.EscapeURL(key) + "=" + UnityEngine.WWW.EscapeURL((string)form[key]));
                    }
                }

                if (param == null)
                {
                    param = string.Empty;
                }

                mWWW = new HTTP.Request("GET", url + param);
                mWWW.method = "GET";
                mWWW.timeout = handler.timeout;
            }

            // The shared headers are applied first and the handler's headers second, so the
            // handler's value wins when both set the same key.
            HttpHeader header = Http.getHeader();
            foreach (string key in header.Keys)
            {
                mWWW.headers.Set(key, header[key]);
            }

            header = handler.getHeader();
            foreach (string key in header.Keys)
            {
                mWWW.headers.Set(key, header[key]);
            }

            mWWW.Send();
        }

        public override HttpConnector.Status status()
        {
            if (mWWW == null)
            {
                return HttpConnector.Status.WAIT;
            }

            // A finished request is counted as an error if there is no response, if an exception
            // was recorded, or if its status is not a success.
            if (mWWW.isDone)
            {
                if (mWWW.response == null)
                {
                    return HttpConnector.Status.ERROR;
                }

                if (mWWW.exception != null)
                {
                    return HttpConnector.Status.ERROR;
                }

                if (isSuccess(mWWW.response.status) == false)
                {
                    return HttpConnector.Status.ERROR;
                }
                return HttpConnector.Status.LOADED;
            }

            return HttpConnector.Status.WORKING;
        }

        public override float progress()
        {
            return mWWW.Progress;
        }

        public override byte[] data()
        {
            return mWWW.response.Bytes;
        }

        public override int error()
        {
            // With no response there is no HTTP status, so the fixed value 105 is returned
            // instead.
            if (mWWW.response == null)
            {
                return 105;
            }

            return mWWW.response.status;
        }

        /// <summary>
        /// Accepts 2xx responses and 304. For example, 204 counts as success, while 301 or 404
        /// count as errors.
        /// </summary>
        private bool isSuccess(int code)
        {
            if (200 <= code && code < 300 || code == 304)
            {
                return true;
            }
            return false;
        }
    }
}
