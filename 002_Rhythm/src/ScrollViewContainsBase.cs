/*
 * Marks a fixed slot that ScrollViewLoopCtrl parents items under; Awake sets its GameObject
 * active.
 */
using UnityEngine;

public class ScrollViewContainsBase : MonoBehaviour
{
    void Awake()
    {
        gameObject.SetActive(true);
    }
}
