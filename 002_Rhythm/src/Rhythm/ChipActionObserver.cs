/*
 * Queried for a corner position by index and for whether an action is active.
 */
using UnityEngine;

namespace Rhythm
{
	/// <summary>
	/// リズムインターフェース
	/// </summary>
	public interface ChipActionObserver
	{
		Vector3 GetCornerPos( int index );
		bool IsAction();
	}
}
