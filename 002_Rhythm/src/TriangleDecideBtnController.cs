/*
 * Shows a decide button as enabled or disabled: the type picks the label sprite pair, and the flag
 * picks the sprite variant and which of two child objects is visible. SetEnableCollider toggles
 * every BoxCollider on this object.
 */
using UnityEngine;

public class TriangleDecideBtnController : MonoBehaviour
{
    public enum Type
    {
        CASTING = 0,
        MUSICAL,
    }

    public GameObject EnableButton;
    public GameObject DisableButton;
    public UISprite TextSprite;

    public void Setup(bool _enable, Type type)
    {
        if (type == Type.CASTING)
        {
            TextSprite.spriteName = _enable ? "musical_txt_dete" : "musical_txt_dete_b";
        }
        else
        {
            TextSprite.spriteName = _enable ? "musical_txt_start" : "musical_txt_start_b";
        }
        EnableButton.gameObject.SetActive(_enable);
        DisableButton.gameObject.SetActive(!_enable);
    }

    public void SetEnableCollider(bool e)
    {
        foreach (var c in GetComponents<BoxCollider>())
        {
            c.enabled = e;
        }
    }
}
