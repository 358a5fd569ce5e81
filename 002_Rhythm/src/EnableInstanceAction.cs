/*
 * Each time this object is enabled, clones prefab as a child at the local origin with the given
 * scale and activates it, so every re-enable adds another copy.
 */
using UnityEngine;

public class EnableInstanceAction : MonoBehaviour {

    public GameObject prefab;
    public Vector3 scale = Vector3.one;

    void OnEnable()
    {
        GameObject g = (GameObject)GameObject.Instantiate(prefab);
        g.transform.parent = this.transform;
        g.transform.localScale = scale;
        g.transform.localPosition = Vector3.zero;
        g.gameObject.SetActive(true);
    }
}
