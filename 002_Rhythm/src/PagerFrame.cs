/*
 * Creates a centered row of page-indicator sprites from a prefab and marks one of them as the
 * current page. Init must run before change: it clears any earlier row and then clones the icons.
 * change switches every sprite to the passive image, switches the chosen one to the active image,
 * and resizes each sprite to its atlas size.
 */
using UnityEngine;
using System.Collections.Generic;

public class PagerFrame : MonoBehaviour
{
    private const float BETWEEN_POS = 40f;
    public GameObject IconPrefab;
    public Transform ParentList;
    private List<UISprite> mSpriteList;
    private int kListLength;
    private int kIndex;
    public int Index
    {
        get { return kIndex; }
    }

    void Awake()
    {
        
    }

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    /// <summary>
    /// Destroys kListLength sprites, which is the length passed to the last Init.
    /// </summary>
    public void Delete()
    {
        if(mSpriteList != null)
        {
            for(int i = 0; i < kListLength; i++)
            {
                Destroy(mSpriteList[i].gameObject);
            }
            mSpriteList = null;
        }
    }

    public void Init(Transform _parent, int _length)
    {
        kIndex = 0;
        if (mSpriteList != null)
        {
            Delete();
        }
        mSpriteList = new List<UISprite>();
        kListLength = _length;
        // Centers the row on x = 0. Five icons start at -80, giving -80, -40, 0, 40 and 80. Four
        // icons start at -60, giving -60, -20, 20 and 60.
        float offset = (_length % 2 == 1 ? (_length / 2) * BETWEEN_POS * -1: (_length / 2) * BETWEEN_POS * -1 + 20);
        for (int i = 0; i < _length; i++)
        {
            GameObject obj = (GameObject)Instantiate(IconPrefab);
            obj.SetActive(true);
            obj.name = i.ToString();
            obj.transform.parent = _parent;
            float move = offset + BETWEEN_POS * i;
            obj.transform.localPosition = new Vector3(move, 0, 0);
            obj.transform.localScale = new Vector3(1, 1, 1);
            UISprite sprite = obj.GetComponent<UISprite>();
            mSpriteList.Add(sprite);
        }
        // The template is hidden after cloning, which is why each clone is set active on its own.
        IconPrefab.SetActive(false);
    }
    public void Init(int _length)
    {
        Init(ParentList, _length);
    }

    public void change(int _index)
    {
        // An out-of-range index logs a warning and leaves the current page unchanged.
        if(_index < 0 || _index >= mSpriteList.Count)
        {
            Dorbetor.Log.w("[Warning] ArgumentOutOfRangeException - Index: " + _index);
            return;
        }
        kIndex = _index;
        for (int i = 0; i < mSpriteList.Count; i++)
        {
            ChangeSprite(mSpriteList[i], "musical_passive");
        }
        ChangeSprite(mSpriteList[_index], "musical_active");
    }

    /// <summary>
    /// Resizes the sprite to the width and height of the named atlas sprite.
    /// </summary>
    void ChangeSprite(UISprite _spr, string _name)
    {
        _spr.spriteName = _name;
        UISpriteData data = _spr.GetAtlasSprite();

        _spr.width = data.width;
        _spr.height = data.height;
    }
}
