/*
 * Wraps one HTTP request made with Unity's WWW and decodes its UTF-8 body as JSON. A subclass
 * builds a request from a command, either appended to the shared static base URL or used as is,
 * then calls connect to start it. It polls the request through state, isFinished and data, and
 * each poll runs corutine, which moves mState out of Working once the download ends. Separately,
 * SetUrlBase stores the base URL and starts a probe fetch of index.html. CheckConnection polls
 * that probe and keeps its first final result.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Principal;
using System.Security.Cryptography;

namespace DataBase
{
    public class Base
    {
        public Base(string cmd)
        {
            this.simple = cmd;
            // If SetUrlBase has not been called, url is null and C# string concatenation yields
            // just cmd.
            this.init(url + cmd);
        }

        public Base(string cmd , bool use_base_url)
        {
            this.simple = cmd;
            this.init(use_base_url ? url + cmd : cmd);
        }

        private static WWWSTATE mWWWState = WWWSTATE.NULLDATA;

        public static void	SetUrlBase( string in_url )
        {
            url = in_url;
            testwww = new WWW( url + "/index.html" );
        }

        public static WWWSTATE CheckConnection()
        {
            // Once Connect or Disconnect is cached it is returned for good, even after a later
            // SetUrlBase call.
            if( mWWWState != WWWSTATE.NULLDATA )
            {
                return mWWWState;
            }
            if( testwww == null )
            {
                return WWWSTATE.Checking;
            }
            // Error is checked before isDone because a failed WWW also reports done, which would
            // otherwise count as Connect.
            if( ! string.IsNullOrEmpty( testwww.error ) )
            {
                testwww = null;
                mWWWState = WWWSTATE.Disconnect;
                return WWWSTATE.Disconnect;
            }
            if( testwww.isDone )
			{
                testwww = null;
				mWWWState = WWWSTATE.Connect;
                return WWWSTATE.Connect;
			}

            return WWWSTATE.Checking;
        }

		private void init(string cmd)
		{		
			// Slashes and colons are stripped, so "user/login" becomes "userlogin".
			this.simple = this.simple.Replace("/", string.Empty);
			this.simple = this.simple.Replace(":", string.Empty);
			mData = null;
			mCmd = cmd;
		}

		public State state()
		{
            corutine();
			return mState;
		}

		public bool isFinished()
		{
			return state() != State.Working;
		}

		public string getConnectionError()
		{
			return mWww.error;
		}

		protected void connect(WWWForm form)
		{
			if( form == null )
			{
				this.simple2 = this.simple;
			}
			else
			{
				// Form body "a=1&b=2" adds "a1b2" to the key.
				this.simple2 = this.simple + Encoding.UTF8.GetString( form.data ).Replace("=", string.Empty).Replace("&",string.Empty);
			}

			// The request starts only while state is Working, but simple2 is still updated when it
			// returns early.
			if (isFinished())
			{
				return;
			}

			if( form == null )
            {
                mWww = new WWW(mCmd);
            }
            else
            {
                mWww = new WWW( mCmd , form );
            }
		}

		protected object data()
		{
			corutine();
            return mData;
		}

		protected void delData()
		{
			mData = null;
		}

		private void corutine()
		{
			// After a final state is reached, nothing is re-read or re-decoded, so data() stays
			// null after delData.
			if (mState != State.Working)
			{
				return;
			}

			if (mWww == null)
			{
				return;
			}

            if (!string.IsNullOrEmpty(mWww.error))
            {
                mState = State.ConnectionError;
                return;
            }

			if (!mWww.isDone)
			{
				return;
			}

            if ( mData == null && mState == State.Working)
            {
                string data = Encoding.UTF8.GetString( mWww.bytes );
                mData = Dorbetor.NewJSON.JsonDecode( data );
                if( mData == null )
                {
                    // A null decode result is reported as a JSON parse failure rather than
                    // success.
                    mState = State.JsonPurseError;
                }
                else
                {
                    mState = State.Success;
                }
            }
		}

        private static string   url;
        private static WWW		testwww;

        private State mState;
        private string mCmd;
        private WWW mWww;
        private object mData;
        private string simple = string.Empty;
        private string simple2 = string.Empty;
    }
}
