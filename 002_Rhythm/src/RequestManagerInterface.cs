/*
 * Reports whether a named request completed, or failed with an error code.
 */
using UnityEngine;

public interface RequestManagerInterface {

	void requestFailed( string methedName, int errorCode );

	void requestCompleted( string methedName );
}
