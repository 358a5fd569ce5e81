/*
 * Adds a typed getter to Hashtable: a missing key returns null, and a stored value of another type
 * throws InvalidCastException.
 */
using UnityEngine;
using System.Collections;

public class HashGeneric : Hashtable {

	// Genericな値の取得.
	public T Get< T >( object key_ ) where T : class {
		return (T)this[ key_ ];
	}
}
