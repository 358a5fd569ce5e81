// Stand-in for NGUI (not rebuilt): UIDragObject, lets a touch drag its object around. Touch input does
// nothing here.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
}
