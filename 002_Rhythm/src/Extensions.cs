/*
 * Helpers for getting or adding components and finding children, logging an error when something
 * expected is missing.
 */
using UnityEngine;
using Dorbetor;

public static class Extensions
{
	public static T GetSafeComponent<T>( this GameObject obj ) where T : MonoBehaviour
	{
		T result = obj.GetComponent<T>();
		// No exception is thrown; the caller still receives null.
		if( result == null )	Log.e( "Expected to find component of type " + typeof( T ) + " but found none at " + obj );
		return result;
	}

	public static T GetSafeComponent<T>( this Transform obj ) where T : MonoBehaviour
	{
		T result = obj.GetComponent<T>();
		if( result == null )	Log.e( "Expected to find component of type " + typeof( T ) + " but found none at " + obj );
		return result;
	}

	public static T AddSafeComponent<T>( this GameObject obj ) where T : MonoBehaviour
	{
		T result = obj.GetComponent<T>();
		// Reuses an existing component instead of adding a duplicate.
		return result != null ? result : obj.AddComponent<T>();
	}

	public static Transform SafeFind(this Transform obj, string _name, bool isLog_ = true)
	{
		Transform result = obj.Find( _name );
		// Passing isLog_ as false allows quiet lookups of children that may not exist.
		if( result == null && isLog_ )	Log.e( "Can't find transform " + _name + " in " + obj );
		return result;
	}
}
