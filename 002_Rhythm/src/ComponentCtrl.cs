/*
 * Collects NGUI widgets and other MonoBehaviours found under this object into one Hashtable, keyed
 * by object name plus type name, and lets callers reach them by name to change text, sprites,
 * textures, button handlers, visibility and search-object values. SearchBasicComponent,
 * AppendComponent and AddComponentHash fill the table; each creates it on first use and skips keys
 * already present, so the first component stored under a name and type stays. The accessors all go
 * through AccessComponent, which builds the same key and logs every stored key when a lookup
 * misses. A lookup made before any fill finds no table and logs an error.
 */
using UnityEngine;
using System.Collections;

//====================================================================================
// コンポーネント管理クラス
//====================================================================================
public class ComponentCtrl : MonoBehaviour
{
    // コンポーネント用の連想配列
    Hashtable m_componentHash = null;

    //====================================================================================
    // キー名の作成
    //====================================================================================
    private string MakeKey<T>( string key_ ) where T : MonoBehaviour
    {
        // The type name is appended to the object name, so an object named Score holding a UILabel
        // gives ScoreUILabel; one name can hold one entry per type, never two of the same type.
        return key_ + typeof(T).Name;
    }

//--------------------------------------------- パブリック変数アクセス

    //====================================================================================
    // 基本コンポーネントの取得
    //------------------------------------------------------------------------------------
    // UILabel, UITexture, UISprite, UIButton,...
    //====================================================================================
    public void SearchBasicComponent( bool includeInactive_ = false )
    {
        // The table is created on the first call; later calls keep earlier entries and only add
        // keys not yet present.
        if ( m_componentHash == null ) {
            m_componentHash = new Hashtable();
        }

        // UILabelの取得
        UILabel[] lab = transform.GetComponentsInChildren<UILabel>(includeInactive_);
        // GetComponentsInChildren also returns components on this object itself; with
        // includeInactive_ false, widgets under inactive objects are left out.
        foreach ( UILabel _component in lab )
        {
            // When two children share a name, only the first one returned is kept, and later ones
            // with the same name and type are skipped without notice; the same rule holds for
            // every type gathered below.
            if ( m_componentHash.ContainsKey( MakeKey<UILabel>(_component.transform.name) ) == false )
            {
                m_componentHash.Add( MakeKey<UILabel>(_component.transform.name), _component );
            }
        }

        // UITextureの取得
        UITexture[] tex = transform.GetComponentsInChildren<UITexture>(includeInactive_);
        foreach ( UITexture _component in tex )
        {
            if ( m_componentHash.ContainsKey( MakeKey<UITexture>(_component.transform.name) ) == false )
            {
                m_componentHash.Add( MakeKey<UITexture>(_component.transform.name), _component );
            }
        }

        // UISpriteの取得
        UISprite[] spr = transform.GetComponentsInChildren<UISprite>(includeInactive_);
        foreach ( UISprite _component in spr )
        {
            if ( m_componentHash.ContainsKey( MakeKey<UISprite>(_component.transform.name) ) == false )
            {
                m_componentHash.Add( MakeKey<UISprite>(_component.transform.name), _component );
            }
        }

        // UIButtonの取得
        UIButton[] btn = transform.GetComponentsInChildren<UIButton>(includeInactive_);
        foreach ( UIButton _component in btn )
        {
            if ( m_componentHash.ContainsKey( MakeKey<UIButton>(_component.transform.name) ) == false )
            {
                m_componentHash.Add( MakeKey<UIButton>(_component.transform.name), _component );
            }
        }
        
        // UIPanelの取得
        UIPanel[] uip = transform.GetComponentsInChildren<UIPanel>(includeInactive_);
        foreach ( UIPanel _component in uip )
        {
            if ( m_componentHash.ContainsKey( MakeKey<UIPanel>(_component.transform.name) ) == false )
            {
                m_componentHash.Add( MakeKey<UIPanel>(_component.transform.name), _component );
            }
        }

        // UIScrollViewの取得
        UIScrollView[] usv = transform.GetComponentsInChildren<UIScrollView>(includeInactive_);
        foreach ( UIScrollView _component in usv )
        {
            if ( m_componentHash.ContainsKey( MakeKey<UIScrollView>(_component.transform.name) ) == false )
            {
                m_componentHash.Add( MakeKey<UIScrollView>(_component.transform.name), _component );
            }
        }

        // SystemSearchObjectの取得
        SystemSearchObject[] sso = transform.GetComponentsInChildren<SystemSearchObject>(includeInactive_);
        foreach ( SystemSearchObject _component in sso )
        {
            // These entries are the ones SetSearchObjectValue and GetSearchObjectValue reach by
            // object name.
            if ( m_componentHash.ContainsKey( MakeKey<SystemSearchObject>(_component.transform.name) ) == false )
            {
                m_componentHash.Add( MakeKey<SystemSearchObject>(_component.transform.name), _component );
            }
        }
    }

    //====================================================================================
    // コンポーネント用連想配列を取得
    //====================================================================================
    public Hashtable GetComponentHash()
    {
        // Returns the live table, not a copy, so adding or removing entries through it changes
        // what AccessComponent finds.
        if ( m_componentHash == null )
        {
            Debug.LogError( "GetComponentHash : m_componentHash is null." );
            return null;
        }

        return m_componentHash;
    }

    //====================================================================================
    // コンポーネント用連想配列の要素すべて
    //====================================================================================
    public void SetActiveObjectAll( bool isActive_ )
    {
        if ( m_componentHash == null )
        {
            Debug.LogError( "SetActiveObjectAll : m_componentHash is null." );
            return;
        }

        // One GameObject can sit under several keys, such as an object holding both a UISprite and
        // a UIButton, so it is set more than once, always to the same state.
        foreach ( string _key in m_componentHash.Keys )
        {
            MonoBehaviour _comp = (MonoBehaviour)m_componentHash[_key];
            _comp.gameObject.SetActive( isActive_ );
        }
    }

    //====================================================================================
    // コンポーネント用連想配列の要素すべて
    //====================================================================================
    public void SetActiveObject<T>( string objectName_, bool isActive_ ) where T : MonoBehaviour
    {
        // AccessComponent logs an error and returns null for an unknown name or type, so the
        // object must have been registered under type T beforehand.
        AccessComponent<T>( objectName_ ).gameObject.SetActive( isActive_ );
    }

    //====================================================================================
    // 名前だけで指定（型を問わず、その名前のオブジェクト）
    //====================================================================================
    public void SetActiveObject( string objectName_, bool isActive_ )
    {
        // Matches on the name only, through AccessObject, so it reaches objects registered under
        // any type.
        AccessObject( objectName_ ).SetActive( isActive_ );
    }

    /// <summary>
    /// Scans every stored component and returns the GameObject of the first one whose object name
    /// matches, whatever its type; the scan follows the Hashtable's order, which is unspecified, so
    /// with two different objects of the same name either one may be returned.
    /// </summary>
    public GameObject AccessObject( string objectName_ )
    {
        foreach ( MonoBehaviour _comp in m_componentHash.Values )
        {
            if ( _comp.transform.name == objectName_ )
            {
                return _comp.gameObject;
            }
        }
        // Reached only when no stored component sits on an object with this name; null is returned
        // after the log.
        Debug.LogError( "AccessObject : unknown object name -> " + objectName_ );
        return null;
    }

    //====================================================================================
    // コンポーネント要素の追加
    //====================================================================================
    public void AppendComponent<T>() where T : MonoBehaviour
    {
        if ( m_componentHash == null )
        {
            m_componentHash = new Hashtable();
        }

        // The parameterless overload leaves out components under inactive objects, unlike
        // SearchBasicComponent called with includeInactive_ true.
        T[] _array = transform.GetComponentsInChildren<T>();
        foreach ( T _component in _array )
        {
            if ( m_componentHash.ContainsKey( MakeKey<T>(_component.transform.name) ) == false )
            {
                m_componentHash.Add( MakeKey<T>(_component.transform.name), _component );
            }
        }
    }

    //====================================================================================
    // コンポーネント要素の追加
    //====================================================================================
    public void AddComponentHash<T>( T component_ ) where T : MonoBehaviour
    {
        if ( m_componentHash == null )
        {
            m_componentHash = new Hashtable();
        }

        // The key comes from the component's object name, so when an entry of the same type and
        // name already exists, the new component is not added and the older one stays.
        if ( m_componentHash.ContainsKey( MakeKey<T>( ((T)component_).transform.name ) ) == false )
        {
            m_componentHash.Add( MakeKey<T>(((T)component_).transform.name), component_ );
        }
    }

    //====================================================================================
    // コンポーネント要素の削除
    //====================================================================================
    public void RemoveComponentHash<T>( T component_ ) where T : MonoBehaviour
    {
        if ( m_componentHash == null )
        {
            return;
        }

        // Removal goes by name and type only, so a different component of the same type on an
        // object with the same name removes that entry too.
        if ( m_componentHash.ContainsKey( MakeKey<T>( ((T)component_).transform.name ) ) == true )
        {
            m_componentHash.Remove( MakeKey<T>(((T)component_).transform.name) );
        }
    }

//--------------------------------------------- 基本コンポーネントアクセス

    //====================================================================================
    // コンポーネント連想配列アクセス
    //------------------------------------------------------------------------------------
    // _key : オブジェクト名（ SystemCtrlObject.none -> oonone ）
    //====================================================================================
    public T AccessComponent<T>( string key_ ) where T : MonoBehaviour
    {
        // A null table means no fill method has run yet on this component.
        if ( m_componentHash == null )
        {
            Debug.LogError( "componentHash is null." );
            return null;
        }

        // On a miss every stored key is logged as a warning before the error, showing the exact
        // names and type suffixes that are available.
        if ( m_componentHash.ContainsKey( MakeKey<T>(key_) ) == false )
        {
            Debug.LogWarning( "hash include component : " );
            foreach ( string _key in m_componentHash.Keys )
            {
                Debug.LogWarning( " _key : " +  _key );
            }
            Debug.LogError( "AccessComponent : unknown key name -> " + MakeKey<T>(key_) );
            return null;
        }

        return (T)m_componentHash[ MakeKey<T>(key_) ];
    }

    //====================================================================================
    // ＵＩＳｐｒｉｔｅのスプライト書き換え
    //====================================================================================
    public void ChangeSprite( string key_, string atlasSpriteName_, bool isFit_ = true )
    {
        // With isFit_ true the widget is resized to the atlas entry's own pixel size after the
        // name changes, so a 64 by 32 atlas sprite makes the widget 64 wide and 32 high; with
        // false the widget keeps its current width and height.
        if ( isFit_ == true )
        {
            AccessComponent<UISprite>(key_).spriteName = atlasSpriteName_;
            
            // GetAtlasSprite is read after spriteName is set, so it returns the data for the new
            // sprite, not the old one.
            UISpriteData data_ = AccessComponent<UISprite>(key_).GetAtlasSprite();
            AccessComponent<UISprite>(key_).width = data_.width;
            AccessComponent<UISprite>(key_).height = data_.height;
        }
        else
        {
            AccessComponent<UISprite>(key_).spriteName = atlasSpriteName_;
        }
    }

    //====================================================================================
    // ＵＩＳｐｒｉｔｅのスプライトサイズ書き換え
    //====================================================================================
    public void ChangeSpriteSize( string key_, Vector2 size_ )
    {
        // Each float is cast to int, which drops the fraction, so a size of 100.9 by 50.2 becomes
        // 100 by 50.
        AccessComponent<UISprite>(key_).width = (int)size_.x;
        AccessComponent<UISprite>(key_).height = (int)size_.y;
    }

    //====================================================================================
    // ＵＩＬａｂｅｌの文字列変更
    //====================================================================================
    public void ChangeLabel( string key_, string text_ )
    {
        AccessComponent<UILabel>(key_).text = text_;
    }

    public void ChangeLabel( string key_, string text_, Color color_ )
    {
        AccessComponent<UILabel>(key_).text = text_;
        AccessComponent<UILabel>(key_).color = color_;
    }

    //====================================================================================
    // ＵＩＬａｂｅｌのテキスト・テキストカラー変更
    //====================================================================================
    public void ChangeLabel( string key_, string text_, Color color_, Color effectColor_ )
    {
        // In NGUI, effectColor is the color of the label's shadow or outline effect; it has a
        // visible result only when the label has such an effect set.
        AccessComponent<UILabel>(key_).text = text_;
        AccessComponent<UILabel>(key_).color = color_;
        AccessComponent<UILabel>(key_).effectColor = effectColor_;
    }

    //====================================================================================
    // ＵＩＬａｂｅｌのラベルサイズ変更
    //====================================================================================
    public void ChangeLabelSize( string key_, int size_ )
    {
        AccessComponent<UILabel>(key_).fontSize = size_;
    }

    //====================================================================================
    // ＵＩＴｅｘｔｕｒｅのテクスチャ変更
    //====================================================================================
    public void ChangeTexture( string key_, string assetName_, TextureAssetCallBack.CallBack cb_ = null )
    {
        // Only the exact empty string clears the texture; a null name is not equal to string.Empty
        // and takes the loading branch.
        if ( assetName_ == string.Empty )
        {
            AccessComponent<UITexture>(key_).mainTexture = null;
        }
        else
        {
            UITexture _texture = AccessComponent<UITexture>(key_);
            // The component is handed by ref to a new TextureAssetCallBack, together with the
            // asset name and the optional callback; the created object is not kept here.
            new TextureAssetCallBack( ref _texture, assetName_, cb_ );
        }
    }

    //====================================================================================
    // ＵＩＴｅｘｔｕｒｅのテクスチャ変更
    //====================================================================================
    public void ChangeTexture( string key_, Texture tex_ )
    {
        UITexture _texture = AccessComponent<UITexture>(key_);
        // Assigns the given texture directly with no loading step; passing null clears it, as the
        // empty-name form of the other overload does.
        _texture.mainTexture = tex_;
    }

//--------------------------------------------- イベント

    //====================================================================================
    // ＵＩＢｕｔｔｏｎのコールバックイベント変更
    //====================================================================================
    public void ChangeButtonCallback( string key_, EventDelegate.Callback cb_ )
    {
        // EventDelegate.Set replaces every handler in onClick with cb_, while AddButtonCallback
        // below keeps the existing handlers and appends cb_.
        EventDelegate.Set( AccessComponent<UIButton>(key_).onClick, cb_ );
    }

    //====================================================================================
    // ＵＩＢｕｔｔｏｎのコールバックイベント追加
    //====================================================================================
    public void AddButtonCallback( string key_, EventDelegate.Callback cb_ )
    {
        EventDelegate.Add( AccessComponent<UIButton>(key_).onClick, cb_ );
    }

//--------------------------------------------- システムオブジェクト
    //====================================================================================
    // シーンコントロールに配置したシステムオブジェクトにバリューを渡す
    //====================================================================================
    public void SetSearchObjectValue( string key_, object value_ )
    {
        // Reaches the SystemSearchObject registered under this object name, such as one gathered
        // by SearchBasicComponent, and passes the value to it as a plain object.
        AccessComponent<SystemSearchObject>(key_).SetValue( value_ );
    }

    //====================================================================================
    // シーンコントロールに配置したシステムオブジェクトからバリューを受け取る
    //====================================================================================
    public object GetSearchObjectValue( string key_ )
    {
        // The value comes back as object, and the caller casts it to the type it expects.
        return AccessComponent<SystemSearchObject>(key_).GetValue();
    }
}
