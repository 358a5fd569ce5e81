/*
 * Holds a visibility flag and a static instance for a memory debug component.
 */
using UnityEngine;

// Debug表示用
public class DevMemory : MonoBehaviour
{
    bool isVisible;

    private static DevMemory m_instance = null;

    public static void SetVisible(bool _eneble)
    {
    }
}
