/*
 * Requests one user's record from the server through the Access base class, keyed by either "id"
 * or "name", and exposes the result for polling. The constructor sends the request at once, and
 * onLoaded fills Data and sets the finished flag. Database errors, empty replies and transport
 * errors call reconnect to try again. A reply with code 1 finishes with null data, so callers
 * check isFinished before get and treat null as no such user.
 */
using System.Collections;

namespace Server
{
    public class UserInfo : Access
    {
        public class Data
        {
            public string id;
            public string name;
            public int job;
            public int atk;
            public int def;
        };

        private bool mLoaded;
        private Data mData;

        public UserInfo(string key, string data)
            : base("arpg/MasterData/getUserInfo",
                    30,
                    Ralnezo.Security.Mode.X_OR, Ralnezo.Security.Mode.X_OR)
        {
            Hashtable htTable = new Hashtable();
            htTable.Add(key, data);

            // The request goes out from the constructor, so each query needs a new instance.
            connect(htTable);
        }

        public static UserInfo getUserInfoById(string id)
        {
            return new UserInfo("id", id);
        }

        public static UserInfo getUserInfoByName(string name)
        {
            return new UserInfo("name", name);
        }

        public bool isFinished()
        {
            return mLoaded;
        }
        public Data get()
        {
            return mData;
        }




        protected override void onLoaded(Ralnezo.Rpc rpc)
        {
            if (rpc.err != null)
            {
                switch ((int)((double)rpc.err))
                {
                    case 2: Dorbetor.Log.e("DB連線錯誤"); break;
                    case 1: Dorbetor.Log.e("查無指定USER"); mData = null; mLoaded = true; return;
                    default: break;
                }
                reconnect();
            }
            else if (rpc.data != null)
            {
                Hashtable itr = rpc.data as Hashtable;
                var data = new Data();

                data.name = itr["name"] as string;
                // Numbers are decoded as double and truncated to int by the cast.
                data.job = (int)((double)itr["job"]);
                data.id = itr["id"] as string;
                data.atk = (int)((double)itr["atk"]);
                data.def = (int)((double)itr["def"]);

                mData = data;
                mLoaded = true;
            }
            else
            {
                Dorbetor.Log.e("擷取資料異常");
                reconnect();
            }
        }


        protected override void onError(int error_code)
        {
            Dorbetor.Log.e("Server.DungeonList.onError code:" + error_code);
            reconnect();
        }

    }
}
