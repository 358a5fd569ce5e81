/*
 * A marker with no behaviour; ScrollViewLoopCtrl finds these as the items it moves between slots.
 */
using UnityEngine;

public class ScrollViewContains : MonoBehaviour
{
}
