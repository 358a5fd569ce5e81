/*
 * Sets this renderer's material instance to the inspector renderQueue once, on Awake.
 */
using UnityEngine;

public class RenderQueueCtrl : MonoBehaviour
{
    public int renderQueue;

    void Awake()
    {
        renderer.material.renderQueue = renderQueue;
    }
}
