/*
 * Describes one request: its URL, GET or POST method, form fields, per-request headers, timeout,
 * send delay and progress, loaded and error callbacks. Every construction runs init, which makes a
 * random eight-letter private key and a time-stamped cache key. getHeader always adds both keys
 * under reserved names, so they go out with each request. addHeader refuses those reserved names.
 * Http passes a Clone to the connector, while the callbacks stay on the original handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HttpHeader = System.Collections.Generic.Dictionary<string, string>;

namespace Dorbetor
{
    public class HttpHandler
    {

        /// <summary>
        /// Reserved header name under which getHeader sends mCacheKey.
        /// </summary>
        private const string CacheKey = "DorbetorCacheKey";
        /// <summary>
        /// Reserved header name under which getHeader sends mPrivateKey.
        /// </summary>
        private const string PrivateKey = "LANVANIAAppConnect";

        private string mUrl = "http://localhost";
        private Method mMethod = Method.POST;
        private int mTimeout;
        private HttpHeader mForm = new HttpHeader();
        private HttpHeader mHead = new HttpHeader();

        private LoadedCallback mLoaded = null;
        private ErrorCallback mError = null;
        private ProgressCallback mProg = null;

        private string mCacheKey = string.Empty;
        private string mPrivateKey = string.Empty;
        private bool mIsAbsolute = false;

        private int mDelayTime;

        public enum Method
        {
            GET,
            POST,
        }

        public delegate void ProgressCallback(float rate);

        public delegate void LoadedCallback(byte[] data);

        public delegate void ErrorCallback(int error_code, HttpHandler handle);

        public HttpHandler()
        {
            init();
        }

        /// <summary>
        /// Copies each entry of _form through addForm, so later changes to the caller's dictionary
        /// do not affect this handler.
        /// </summary>
        public HttpHandler(string _url, Method _method = Method.POST, HttpHeader _form = null, int _timeout = -1, ProgressCallback _loading = null, LoadedCallback _loaded = null, ErrorCallback _error = null)
        {
            init();
            url = _url;
            method = _method;
            timeout = _timeout;
            loading = _loading;
            loaded = _loaded;
            error = _error;

            if (_form != null)
            {
                foreach (string key in _form.Keys)
                {
                    addForm(key, _form[key]);
                }
            }
        }

        /// <summary>
        /// Leaves the method at its POST default and the form empty.
        /// </summary>
        public HttpHandler(string _url, int _timeout = -1, LoadedCallback _loaded = null, ErrorCallback _error = null, ProgressCallback _loading = null)
        {
            init();
            url = _url;
            timeout = _timeout;
            loading = _loading;
            loaded = _loaded;
            error = _error;
        }

        /// <summary>
        /// The new object's constructor runs init, so the clone has its own private key, but
        /// mCacheKey is copied over. Headers and form are copied into new dictionaries, while
        /// callbacks and delay stay at their defaults.
        /// </summary>
        public HttpHandler Clone()
        {
            return new HttpHandler(){
				mUrl = this.mUrl,
				mMethod = this.mMethod,
				mHead = new HttpHeader(this.mHead),
				mForm = new HttpHeader(this.mForm),
				mCacheKey = this.mCacheKey,
			    mTimeout = this.mTimeout
			};
        }

        public string url
        {
            get { return mUrl; }
            set { mUrl = value; }
        }

        public bool isAbsoluteUrl
        {
            set { mIsAbsolute = value; }
            get { return mIsAbsolute; }
        }

        public Method method
        {
            set { mMethod = value; }
            get { return mMethod; }
        }

        public int timeout
        {
            get { return mTimeout; }
            set { mTimeout = value; }
        }

        //ヘッダを全消し
        public void clearHeader()
        {
            mHead = new HttpHeader();
        }

        //ヘッダ追加
        public void addHeader(string key, string val)
        {
            // Stops callers from replacing the generated keys. A value stored under these names
            // would be overwritten by getHeader anyway.
            if (key == CacheKey || key == PrivateKey)
            {
                throw new Exception(key + "無法將   設為密碼");
            }

            mHead[key] = val;
        }

        //ヘッダ削除
        public void delHeader(string key)
        {
            if (mHead.ContainsKey(key))
            {
                mHead.Remove(key);
            }
        }

        /// <summary>
        /// Returns a copy with both generated keys set, so they are sent even after clearHeader or
        /// delHeader.
        /// </summary>
        public HttpHeader getHeader()
        {
            HttpHeader tmp = new HttpHeader(mHead);
            tmp[CacheKey] = mCacheKey;
            tmp[PrivateKey] = mPrivateKey;
            return tmp;
        }

        //フォーム全消し
        public void clearForm()
        {
            mForm = new HttpHeader();
        }

        //フォーム追加
        public void addForm(string key, string val)
        {
            mForm[key] = val;
        }

        //フォーム削除
        public void delForm(string key)
        {
            if (mForm.ContainsKey(key))
            {
                mForm.Remove(key);
            }
        }

        public HttpHeader getForm()
        {
            HttpHeader tmp = new HttpHeader(mForm);
            return tmp;
        }

        public LoadedCallback loaded
        {
            get { return mLoaded; }
            set { mLoaded = value; }
        }

        public ProgressCallback loading
        {
            get { return mProg; }
            set { mProg = value; }
        }

        public ErrorCallback error
        {
            get { return mError; }
            set { mError = value; }
        }

        public int delayTime
        {
            get { return mDelayTime; }
            set { mDelayTime = value; }
        }

        /// <summary>
        /// Each random byte modulo 25 gives 0 to 24, so each character falls between 'A' and 'Y';
        /// for example, byte 200 gives 200 % 25 = 0, which is 'A'.
        /// </summary>
        void init()
        {
            mPrivateKey = string.Empty;
            byte[] rand = new byte[8];
            new System.Security.Cryptography.RNGCryptoServiceProvider().GetBytes(rand);
            for (int i = 0; i < 8; ++i)
            {
                mPrivateKey += (char)(65 + rand[i] % 25);
            }
            mCacheKey = GetCacheKey();
        }

        private static System.DateTime UNIX_EPOCH = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        /// <summary>
        /// Random.value is truncated after scaling, so 0.5 gives 65 + 12.5, which becomes 'M'. The
        /// elapsed milliseconds, printed as a double, are appended after the eight letters.
        /// </summary>
        public static string GetCacheKey()
        {
            string ret = string.Empty;
            for (int i = 0; i < 8; ++i)
            {
                ret += (char)(65 + UnityEngine.Random.value * 25);
            }
            return ret + (System.DateTime.UtcNow - UNIX_EPOCH).TotalMilliseconds;
        }
    }
}
