/// <summary>
/// Sets the sprite name and, when isFit_ is true, resizes the widget to that atlas sprite's stored
/// width and height.
/// </summary>
public class SpriteCtrl : UISprite
{
    public SpriteCtrl()
    {
    }

    public void Change(string spriteName_, bool isFit_ = true)
    {
        spriteName = spriteName_;
        if (isFit_)
        {
            UISpriteData pAtlasSprite = GetAtlasSprite();
            width = pAtlasSprite.width;
            height = pAtlasSprite.height;
        }
    }
}
