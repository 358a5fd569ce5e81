/*
 * Drives an owner's modes by reflection, calling the owner's methods that are named after an enum
 * value plus a suffix. Set only records the pending mode, and the switch happens inside Proc. Call
 * binds each name once and caches the result, including null for a missing method.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public class Util
{
	//====================================================================================
	// モード管理
	//------------------------------------------------------------------------------------
	// TOwner のメソッド「モード名_Init」「モード名_Proc」「モード名_Term」を呼ぶ。
	// Set で予約したモードは次の Proc で切り替わり、旧モードの Term、新モードの Init の
	// 順に呼ばれてから、現在のモードの Proc が呼ばれる。無いメソッドは呼ばない。
	//====================================================================================
	public class Mode<TOwner, TEnum> where TEnum : struct
	{
		private const BindingFlags METHOD_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		private TOwner m_owner;
		/// <summary>
		/// -1 means no mode, so Proc does nothing until the first Set.
		/// </summary>
		private int m_mode = -1;
		private int m_next = -1;
		private Dictionary<string, Action> m_methodTable = new Dictionary<string, Action>();

		public Mode( TOwner owner_ )
		{
			m_owner = owner_;
		}

		public void Set( TEnum mode_ )
		{
			m_next = Convert.ToInt32( mode_ );
		}

		public int Get()
		{
			return m_mode;
		}

		public void Proc()
		{
			if ( m_next != -1 )
			{
				// m_next is cleared before Term and Init run, so a Set made inside them takes
				// effect on the next Proc.
				int _next = m_next;
				m_next = -1;
				if ( m_mode != -1 )
				{
					Call( m_mode, "_Term" );
				}
				m_mode = _next;
				Call( m_mode, "_Init" );
			}
			if ( m_mode != -1 )
			{
				Call( m_mode, "_Proc" );
			}
		}

		private void Call( int mode_, string suffix_ )
		{
			string _name = Enum.GetName( typeof(TEnum), mode_ ) + suffix_;
			Action _method;
			if ( m_methodTable.TryGetValue( _name, out _method ) == false )
			{
				// Only parameterless instance methods match, so an overload with parameters is
				// cached as missing.
				MethodInfo _info = typeof(TOwner).GetMethod( _name, METHOD_FLAGS, null, Type.EmptyTypes, null );
				_method = ( _info != null ) ? (Action)Delegate.CreateDelegate( typeof(Action), m_owner, _info ) : null;
				m_methodTable.Add( _name, _method );
			}
			if ( _method != null )
			{
				_method();
			}
		}
	}
}
