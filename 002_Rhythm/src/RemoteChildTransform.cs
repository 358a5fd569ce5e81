/*
 * Keeps this object's local position at the fixed offset from parent's local position that Awake
 * measured, and removes itself if parent is unset.
 */
using UnityEngine;

public class RemoteChildTransform : MonoBehaviour
{
    public Transform parent;
    private Vector3 localPosition;

    void Awake()
    {
        if (parent == null)
        {
            Destroy(this);
            return;
        }

        localPosition = transform.localPosition - parent.transform.localPosition;
    }

    void Update()
    {
        transform.localPosition = parent.localPosition + localPosition;
    }
}
