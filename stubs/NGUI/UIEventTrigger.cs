// Stand-in for NGUI (not rebuilt): UIEventTrigger, an area that turns touches on it into event delegates.
// Touch input does nothing here.
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
}
