/*
 * Sends the game version and platform code to the server and reports the result through a
 * callback. The request data is JSON-encoded, encrypted with RSA and placed in the URL path under
 * "ralnezo/connector/". The handler keeps its POST default, so it sends an empty form to
 * Http.base_url plus that path. The reply is read as X_OR-encoded Rpc data: an err value maps to
 * FAILED, SVERROR or INVALID, and a data Hashtable stores its "url" entry for ResultBaseUrl.
 * Transport failures report SVERROR with the network error code; every other path passes -1.
 */
using UnityEngine;
using System;
using System.Collections;
using Dorbetor;

namespace Ralnezo
{
    public class ServerConnector
    {
        #region API
        public enum RetMes
        {
            SUCCESS,
            FAILED,
            SVERROR,
            INVALID,
        }

        private string result_base_url;
        private Hashtable rHash;
        public ServerConnector() { }
        public delegate void ConnectCallBack(RetMes mes, ServerConnector scon, int net_err_code );

        public void connections(ConnectCallBack cb,int timeout=-1)
        {
            Hashtable reqHash = new Hashtable(){
                {"game_version",GetGameVersion()},
                {"platform",getPlatformInt()}
            };

            HttpHandler hand = new HttpHandler();
            // Encrypt replaces '/' with '_', so the cipher text stays a single path segment.
            hand.url = "ralnezo/connector/" + Ralnezo.Security.encrypt(Security.Mode.RSA, NewJSON.JsonEncode(reqHash));
			Log.d (hand.url);
            hand.timeout = timeout;
            hand.loaded = (byte[] data) =>
            {
                string sorceString = System.Text.Encoding.UTF8.GetString(data);
                Rpc rp = new Rpc(Security.Mode.X_OR, sorceString, (Security.RSAKey)null);

                if (rp.err != null)
                {
                    // Unboxing needs the exact stored type, so err must hold a double before it is
                    // converted to int.
                    int err = (int)(double)rp.err;
                    if (err == 1)
                    {
                        cb(RetMes.FAILED, this, -1);
                    }
                    else if (err == 2)
                    {
                        cb(RetMes.SVERROR, this, -1);
                    }
                    else
                    {
                        cb(RetMes.INVALID, this, -1);
                    }
                }
                else if (rp.data != null)
                {
                    // If data is not a Hashtable, rHash becomes null and the lookup on the next
                    // line throws.
                    rHash = rp.data as Hashtable;
                    result_base_url = rHash["url"] as string;

                    cb(RetMes.SUCCESS, this, -1);
                }
                else
                {
                    cb(RetMes.INVALID, this, -1);
                }

            };

            // Called by Http for HTTP errors, failed requests and the 15-second watchdog, with the
            // connector's error code.
            hand.error = (int error_code,HttpHandler handle) =>
            {
                Log.e("ServerConnector. connection error : code " + error_code);
                cb(RetMes.SVERROR, this, error_code);
            };

            Http.connect(hand);
        }

        public string ResultBaseUrl{get{ return result_base_url; }}
        public Hashtable ReturnHash { get { return rHash; } }

        /// <summary>
        /// Codes: 0 for Android, 1 for iPhone, 2 for any platform whose name contains "WebPlayer",
        /// and 3 for every other platform.
        /// </summary>
        public static int getPlatformInt()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return 0;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return 1;
            }
            else if (Application.platform.ToString().Contains("WebPlayer"))
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }

        public static string GetGameVersion()
        {
            return "2.3.4";
        }
        #endregion
    }
}
