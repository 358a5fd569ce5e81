/*
 * Fetches rows of a server-side table over HTTP and turns each row into an instance of a
 * caller-chosen type T by reflection, matching column names to public fields or properties. A load
 * call builds a request from the table name, the key column and, when ids are given, only those
 * ids not already in the static row cache. The response handler fills objects, stores their rows
 * in the cache and passes the list to the Loadend callback. Failures go to an Errorend callback,
 * and the overloads without one resend the same request after every error. Cached rows live in one
 * static list shared by all calls and bounded by CacheSize.
 */
#define DORBETOR_DEBUG
using System;
using System.Collections;
using System.Collections.Generic;

using System.Reflection;
using System.Linq;

namespace Server
{
    public class MasterData
    {
        /// <summary>
        /// Upper bound on cached rows; addCache drops the last entry once the count goes past this.
        /// </summary>
        private const int CacheSize = 1000;
        /// <summary>
        /// Index at which newly seen rows are inserted once the cache holds more than this many
        /// entries, so the entries already at the front keep their places ahead of new ones.
        /// </summary>
        private const int CacheInsert = 200;

        public enum ERR_CODE
        {
            NETWORK = 0,	//!< network error
            DATABASE = 1,	//!< database error
            NOTABLE = 2,	//!< table fatal error
            EXPORT = 3,		//!< export error
            UNKNOWN			//!< unknown error
        }
        public delegate void Loadend<T>(List<T> data);
        public delegate void Errorend(ERR_CODE err);

        /// <summary>
        /// Empties the shared row cache, so later id loads fetch every row from the server again.
        /// </summary>
        static public void clearCache()
        {
            mCache.Clear();
        }

        /// <summary>
        /// MasterData.load(table : string); 
        /// Load all tables to link classfield. Need specified Classes has data field. (Member field or Property)
        /// Available data type: bool(bool) char(char) short(int16) ushort(uint16) int(int32) uint(uint32) long(int64) ulong(uint64) float(float32) double(float64) string
        /// Available valiable type: IList<numeric> is applied "1,2,3" string like value.
        /// Exp. class Hoge { public int int_1; public string str_var {get;set;} public List<bool> bool_list;}
        /// cb.Invoke(data) data : List<Hoge> : Extract all data from receive data.
        /// err.Invoke( ERR_CODE ) err : Handle network or fatal error.
        /// Usage:MasterData.load<Hoge>("table_name",Hoge_List=>{ Hoge_List.ForEach(v=>{ Debug.log(v.int_1)}},err=>{ Debug.LogError("MasterData:"+err);});
        /// </summary>
        static public void load<T>(String tbl, Loadend<T> cb, string id_key = "id")
        {
            // Passing null ids selects the load-all path, which requests every row and returns
            // them in the order the server sends them.
            MasterData.load(tbl, null, cb, id_key);
        }
        static public void load<T>(String tbl, Loadend<T> cb, Errorend err, string id_key = "id")
        {
            MasterData.load(tbl, null, cb, err, id_key);
        }

        /// <summary>
        /// MasterData.load(table : string, id : int) Specify load row
        /// </summary>
        static public void load<T>(String tbl, int id, Loadend<T> cb, string id_key = "id")
        {
            // A single id is wrapped in a one-element array, so the callback receives a list of
            // exactly one entry, which is default(T) if the row is not returned.
            MasterData.load(tbl, new int[] { id }, cb, id_key);
        }
        static public void load<T>(String tbl, int id, Loadend<T> cb, Errorend err, string id_key = "id")
        {
            MasterData.load(tbl, new int[] { id }, cb, err, id_key);
        }

        /// <summary>
        /// MasterData.load(table : string, ids : Array[int]) Specify Load rows. cb return List is same order as row.
        /// </summary>
        static public void load<T>(String tbl, int[] ids, Loadend<T> cb, string id_key = "id")
        {
            // Declared before assignment so the lambda can pass itself as the error handler of the
            // retry; each error is logged and the identical request is sent again, with no limit
            // on attempts.
            Errorend ee = null;
            ee = (ERR_CODE err) =>
            {
                Dorbetor.Log.e("MasterData code:" + err);
                MasterData.load(tbl, ids, cb, ee, id_key);
            };
            MasterData.load(tbl, ids, cb, ee, id_key);
        }
        static public void load<T>(String tbl, int[] ids, Loadend<T> cb, Errorend err, string id_key = "id")
        {
            Dorbetor.HttpHandler handle = new Dorbetor.HttpHandler();
            Hashtable data = new Hashtable();

            // One slot per requested id, in request order: cached rows are placed now and uncached
            // ids get null until the response fills them.
            List<ArrayList> buff = new List<ArrayList>();
            System.Boolean is_all = (ids == null);

            data["t"] = tbl;
            if (is_all == false)
            {
                ArrayList wait_ids = new ArrayList();
                for (int i = 0; i < ids.Length; ++i)
                {
                    ArrayList cache = hasCache(tbl, ids[i]);
                    buff.Add(cache);
                    if (cache == null)
                    {
                        wait_ids.Add(ids[i]);
                    }
                }

                // Only ids missing from the cache are sent; for ids {5,7,9} with 7 cached, "i" is
                // [5,9].
                data["i"] = wait_ids;
            }
            data["k"] = id_key;

            // The request parameters are JSON-encoded, passed through Ralnezo.Security in X_OR
            // mode and appended to the path.
            handle.url = "arpg/MasterData/load/" + Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, Dorbetor.NewJSON.JsonEncode(data));

            handle.loaded = (byte[] rawdata) =>
            {
                Ralnezo.Rpc rpc = new Ralnezo.Rpc(Ralnezo.Security.Mode.X_OR, rawdata);
                if (rpc.err != null)
                {
                    // Error codes arrive as JSON numbers, hence the double-to-int cast; 1 maps to
                    // NOTABLE, 2 to DATABASE and anything else to UNKNOWN, and the data callback
                    // is not called.
                    switch ((int)((double)rpc.err))
                    {
                        case 1: err(ERR_CODE.NOTABLE); break;
                        case 2: err(ERR_CODE.DATABASE); break;
                        default: err(ERR_CODE.UNKNOWN); break;
                    }
                }
                else
                {
                    Type type = typeof(T);
                    Hashtable ret = rpc.data as Hashtable;

                    // The response carries column names in "k" and rows in "v", each row being a
                    // list of values in column order; if either is missing, EXPORT is reported.
                    ArrayList pack_key = ret["k"] as ArrayList;
                    ArrayList pack_val = ret["v"] as ArrayList;
                    if ((pack_key == null) || (pack_val == null))
                    {
                        err(ERR_CODE.EXPORT);
                        return;
                    }

                    // Maps each field or property of T whose name matches a column to that
                    // column's index; columns with no matching member are ignored, and members
                    // with no column keep the values the constructor gives them.
                    var members = new Dictionary<MemberInfo, int>();
                    int id_key_index = -1;
                    for (int i = 0, i_max = pack_key.Count; i < i_max; ++i)
                    {
                        string col_name = (string)pack_key[i];
                        // The key column is found case-insensitively; its index is used only for
                        // cache keys on the load-all path.
                        if (col_name.ToLower() == id_key.ToLower()) { id_key_index = i; }
                        MemberInfo[] check1 = type.GetMember(col_name);
                        for (int j = 0; j < check1.Length; ++j)
                        {
                            if ((check1[j].MemberType != MemberTypes.Field) && (check1[j].MemberType != MemberTypes.Property)) { continue; }
                            if (check1[j].Name == col_name
                                || check1[j].Name == "_" + col_name
                                ) { members.Add(check1[j], i); }
                        }
                    }

                    var list = new List<T>();

                    if (is_all == true)
                    {
                        for (int k = 0, k_max = pack_val.Count; k < k_max; ++k)
                        {
                            ArrayList pack = pack_val[k] as ArrayList;
                            // Each row's key value is converted to int for the cache key; if no
                            // column matches id_key the index stays -1 and this lookup throws.
                            int pack_id = (int)Convert.ChangeType(pack[id_key_index], typeof(int));

                            // Activator.CreateInstance needs T to have a public parameterless
                            // constructor.
                            object val = Activator.CreateInstance(type);
                            foreach (KeyValuePair<MemberInfo, int> member in members)
                            {
                                if (member.Key.MemberType == MemberTypes.Field)
                                {
                                    FieldInfo fi = type.GetField(member.Key.Name);
                                    // Each raw value is converted to the member's declared type by
                                    // cnvType before being set.
                                    fi.SetValue(val, cnvType(fi.FieldType, pack[member.Value]));
                                }
                                else if (member.Key.MemberType == MemberTypes.Property)
                                {
                                    PropertyInfo pi = type.GetProperty(member.Key.Name);
                                    pi.SetValue(val, cnvType(pi.PropertyType, pack[member.Value]), null);
                                }
                            }
                            list.Add((T)val);
                            addCache(tbl, pack_id, pack);
                        }
                    }
                    else
                    {
                        // j is kept across iterations so server rows fill the null slots of buff
                        // strictly left to right: with buff [null, row7, null] and response [row5,
                        // row9], buff becomes [row5, row7, row9]. This depends on the server
                        // returning rows in the order of "i".
                        int j = 0;
                        for (int i = 0, i_max = pack_val.Count; i < i_max; ++i)
                        {
                            for (int j_max = buff.Count; j < j_max; ++j)
                            {
                                if (buff[j] == null)
                                {
                                    buff[j] = (pack_val[i]) as ArrayList;
                                    break;
                                }
                            }
                        }

                        for (int k = 0, k_max = buff.Count; k < k_max; ++k)
                        {
                            ArrayList pack = buff[k];
                            // A slot still null means the server returned fewer rows than were
                            // missing; default(T) keeps the position so output indexes still match
                            // ids.
                            if (pack == null)
                            {
                                list.Add(default(T));
                                continue;
                            }

                            object val = Activator.CreateInstance(type);
                            foreach (KeyValuePair<MemberInfo, int> member in members)
                            {
                                if (member.Key.MemberType == MemberTypes.Field)
                                {
                                    FieldInfo fi = type.GetField(member.Key.Name);
                                    fi.SetValue(val, cnvType(fi.FieldType, pack[member.Value]));
                                }
                                else if (member.Key.MemberType == MemberTypes.Property)
                                {
                                    PropertyInfo pi = type.GetProperty(member.Key.Name);
                                    pi.SetValue(val, cnvType(pi.PropertyType, pack[member.Value]), null);
                                }
                            }

                            list.Add((T)val);
                            // Rows served from the cache are passed to addCache as well, which
                            // moves them to the front of the cache.
                            addCache(tbl, ids[k], pack);
                        }
                    }

                    cb.Invoke(list);
                }
            };
            // Transport failures are logged and reported as NETWORK.
            handle.error = (error_code, hand) =>
            {
                Dorbetor.Log.e("MasterData network error code:" + error_code);
                err.Invoke(ERR_CODE.NETWORK);
            };

            Dorbetor.Http.connect(handle);
        }

        /// <summary>
        /// Converts one raw column value to a member type: numbers, bools and chars are parsed from
        /// the value as a string with Convert.ChangeType, strings pass through, the listed List
        /// types are parsed by cnvList, and any other type yields null. Values are expected to
        /// arrive as strings, since each branch casts to String.
        /// </summary>
        private static object cnvType(Type to_type, object data)
        {
            if ((to_type == typeof(System.Boolean)) || (to_type == typeof(System.Boolean))
                || (to_type == typeof(System.Int16)) || (to_type == typeof(System.UInt16))
                || (to_type == typeof(System.Int32)) || (to_type == typeof(System.Int16))
                || (to_type == typeof(System.Int32)) || (to_type == typeof(System.Int64))
                || (to_type == typeof(System.UInt32)) || (to_type == typeof(System.UInt16))
                || (to_type == typeof(System.UInt32)) || (to_type == typeof(System.UInt64))
                || (to_type == typeof(System.Int64)) || (to_type == typeof(System.UInt64))
                || (to_type == typeof(System.Double)) || (to_type == typeof(System.Single))
                || (to_type == typeof(System.Char)) || (to_type == typeof(System.Decimal)))
            {
                return Convert.ChangeType((System.String)data, to_type);
            }
            else if (to_type == typeof(System.String))
            {
                return (System.String)data;
            }
            else if (to_type == typeof(System.Collections.Generic.List<System.Boolean>)) return cnvList<System.Boolean>((System.String)data);
            else if (to_type == typeof(System.Collections.Generic.List<System.Char>)) return cnvList<System.Char>((System.String)data);
            else if (to_type == typeof(System.Collections.Generic.List<System.Int16>)) return cnvList<System.Int16>((System.String)data);
            else if (to_type == typeof(System.Collections.Generic.List<System.Int32>)) return cnvList<System.Int32>((System.String)data);
            else if (to_type == typeof(System.Collections.Generic.List<System.Int64>)) return cnvList<System.Int64>((System.String)data);
            else if (to_type == typeof(System.Collections.Generic.List<System.Single>)) return cnvList<System.Single>((System.String)data);
            else if (to_type == typeof(System.Collections.Generic.List<System.Double>)) return cnvList<System.Double>((System.String)data);
            else if (to_type == typeof(System.Collections.Generic.List<System.UInt16>)) return cnvList<System.UInt16>((System.String)data);
            else if (to_type == typeof(System.Collections.Generic.List<System.UInt32>)) return cnvList<System.UInt32>((System.String)data);
            else if (to_type == typeof(System.Collections.Generic.List<System.UInt64>)) return cnvList<System.UInt64>((System.String)data);

            return null;
        }
        /// <summary>
        /// Splits a comma-separated string and converts each piece through double to T, so "1,2,3"
        /// gives List&lt;int&gt; {1,2,3} and, for bool, "0,1" gives {false,true}; null or empty
        /// input yields an empty list.
        /// </summary>
        private static object cnvList<T>(String data)
        {
            Type to_type = typeof(T);

            List<T> val = new List<T>();
            if ((data != null) && (data.Length > 0))
            {
                System.String[] list = data.Split(',');
                for (int i = 0; i < list.Length; ++i)
                {
                    val.Add((T)Convert.ChangeType(System.Convert.ToDouble(list[i]), to_type));
                }
            }
            return val;
        }

        ///////////////////////////////////////////////////////////////
        class CachePair
        {
            /// <summary>
            /// Key has the form "table:id", such as "item:5"; val is the raw row list as received.
            /// </summary>
            public string key;
            public ArrayList val;
        }
        /// <summary>
        /// Most recently placed entries sit at the front; lookups scan the list from the start.
        /// </summary>
        private static List<CachePair> mCache = new List<CachePair>();
        /// <summary>
        /// Returns the cached row for tbl and id, or null when it is missing or when Boot.isCache
        /// is off, which makes every id count as uncached.
        /// </summary>
        private static ArrayList hasCache(string tbl, int id)
        {
            if (Boot.isCache == false) { return null; }

            string key = tbl + ":" + id;
            IEnumerable<ArrayList> caches = mCache.Where(cache => { return (cache.key == key); }).Select(cache => { return cache.val; });
            ArrayList ret = null;
            foreach (ArrayList a in caches)
            {
                ret = a;
                break;
            }

            return ret;
        }

        /// <summary>
        /// Records a row under "table:id" only while Boot.isCache is on. An existing entry keeps
        /// its stored row and moves to the front; a new entry goes to the front, or to index
        /// CacheInsert once the cache holds more than CacheInsert entries.
        /// </summary>
        private static void addCache(string tbl, int id, ArrayList ary)
        {
            if (Boot.isCache == false) { return; }

            string key = tbl + ":" + id;
            IEnumerable<CachePair> caches = mCache.Where(cache => { return (cache.key == key); });
            CachePair pair = null;
            foreach (CachePair c in caches)
            {
                pair = c;
                break;
            }

            bool nowake = false;
            if (pair == null)
            {
                pair = new CachePair();
                pair.key = key;
                pair.val = ary;
                nowake = true;
            }

            if (nowake && (mCache.Count > CacheInsert))
            {
                mCache.Insert(CacheInsert, pair);
            }
            else
            {
                mCache.Remove(pair);
                mCache.Insert(0, pair);
            }

            // Each add grows the list by at most one, so dropping the single last entry keeps the
            // count at CacheSize.
            if (mCache.Count > CacheSize)
            {
                mCache.RemoveAt(mCache.Count - 1);
            }
        }
    }
}
