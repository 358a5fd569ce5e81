/*
 * Fetches whole tables over HTTP and hands each result to a callback as a LocalDB row cursor.
 * create starts a DirectTableConnector request and parks it with its callback in a shared static
 * list, reusing a null slot before growing the list. The WebDB object made by Init is kept across
 * scenes and polls that list every frame. It delivers finished successes, re-requests failures,
 * then clears the slot, so callbacks only fire while such a component is updating.
 */
using DataBase;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// WEB-DataBase
//-----------------------------------------------------------
public class WebDB : MonoBehaviour
{
	//----- Callback -----
	public delegate void callback( LocalDB ldb );

	private class CallbackPair
	{
		public callback cb;
		public DataBase.DirectTableConnector db;
	};

	/// <summary>
	/// Pending requests shared by all callers; null entries are free slots, so existing indices
	/// stay stable while Update walks the list.
	/// </summary>
	static private List<CallbackPair> mCb = new List<CallbackPair>();

	//-----------------------------------------------------------
	public static void create ( string tbl_name, callback cb )
	{
		CallbackPair cp = new CallbackPair();

		cp.cb = cb;
		cp.db = new DataBase.DirectTableConnector( tbl_name );

		//----- 空欄に登録する -----
		bool is_empty = true;
		for ( int i = 0, size = mCb.Count; i < size; ++i )
		{
			if ( mCb[i] == null )
			{
				mCb[i] = cp;
				is_empty = false;
				break;
			}
		}
		if ( is_empty )
		{
			mCb.Add( cp );
		}
	}

	//-----------------------------------------------------------
	void Update ()
	{
		// size is taken before the loop, so a retry that create appends at the end is first
		// checked on the next frame.
		for ( int i = 0, size = mCb.Count; i < size; ++i )
		{
			CallbackPair cp = mCb[i];
			if ( cp != null && cp.db.isFinished() )
			{
				if ( cp.db.state() == State.Success )
				{
					// Only successful fetches reach the callback, which receives a new LocalDB
					// built from the response list.
					LocalDB ldb = new LocalDB( cp.db.get() );
					cp.cb( ldb );
				}
				else
				{
					// A failed fetch restarts as a new request with the same table name and
					// callback, with no retry limit.
					create( cp.db.name, cp.cb );	// 失敗したら再取得
				}
				mCb[i] = null;
			}
		}
	}

	//-----------------------------------------------------------
	private static WebDB instance = null;

	public static void Init ()
	{
		Dorbetor.Log.i( "WebDB.Init" );
		new GameObject( "WebDB" ).AddComponent<WebDB>();
	}

	/// <summary>
	/// Keeps one instance: the first survives scene loads and any later one destroys its own
	/// GameObject.
	/// </summary>
	void Awake ()
	{
		if ( instance == null )
		{
			instance = this;
			Dorbetor.Scene.DontDestroyOnLoad( this.gameObject );
		}
		else
		{
			Destroy( this.gameObject );
		}
	}
	
	//-----------------------------------------------------------
	public class LocalDB
	{
		/// <summary>
		/// Maps column name to index within each row; getElem lowercases lookups, so only lowercase
		/// names here can be found.
		/// </summary>
		private Dictionary<string,int> mKey = new Dictionary<string,int>();
		private List<ArrayList> mValue = new List<ArrayList>();
		/// <summary>
		/// Starts before the first row, so next must be called once before any getter; first
		/// rewinds the same way.
		/// </summary>
		private int mCursor = -1;

		/// <summary>
		/// Expects data[1] to be a Hashtable of column name to index, stored as boxed double, and
		/// data[2] a list of row lists.
		/// </summary>
		public LocalDB ( ArrayList data )
		{
			Hashtable keyHash = data[1] as Hashtable;
			ArrayList valueArray = data[2] as ArrayList;

			foreach ( string key in keyHash.Keys )
			{
				mKey.Add( key, (int)(double)keyHash[key] );
			}
			for ( int i = 0, size = valueArray.Count; i < size; ++i )
			{
				mValue.Add ( valueArray[i] as ArrayList );
			}
		}
			
		public void first ()
		{
			mCursor = -1;
		}

		public bool next ()
		{
			++mCursor;
			return mCursor < mValue.Count;
		}

		public string getString ( string key )
		{
			return (string)getElem( key );
		}
		public int getInt ( string key )
		{
			// Numbers arrive as boxed doubles, so they are unboxed to double first; unboxing
			// straight to int would throw.
			return (int)(double)getElem( key );
		}
		public long getLong ( string key )
		{
			return (long)(double)getElem( key );
		}
		public double getDouble ( string key )
		{
			return (double)getElem( key );
		}
		public float getFloat ( string key )
		{
			return (float)(double)getElem( key );
		}

		private object getElem ( string key )
		{
			key = key.ToLower();
			if ( ! mKey.ContainsKey( key ) )
			{
				// An unknown column yields null, which getString returns as is but the numeric
				// getters fail to unbox.
				return (object)null;
			}
			return mValue[mCursor][mKey[key]];
		}
	};
}

namespace DataBase
{
	public class DirectTableConnector : Base
	{
		public string name = "";
		
		/// <summary>
		/// The request starts on construction, posting the table name as field tbl to the fixed
		/// endpoint passed to Base.
		/// </summary>
		public DirectTableConnector ( string table ) : base( "GUI/rpc/DirectTable.jsp" )
		{
			name = table;
			WWWForm form = new WWWForm();
			form.AddField( "tbl", table );
			connect( form );
		}
		
		public ArrayList get ()
		{
			return data() as ArrayList;
		}
	};
}
