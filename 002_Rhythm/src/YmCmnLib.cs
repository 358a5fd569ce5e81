/*
 * Per-frame input and UI helpers kept in a singleton. Update must be called once per frame. It
 * samples mouse button 0 into a two-entry tap buffer and refreshes a count value scaled by frame
 * time. The tap getters and drag helpers read the newest and previous entries of that buffer.
 * SetTapInvalid stops sampling and blanks the newest entry, so reads see no tap. The other methods
 * handle hierarchy lookup and parenting, NGUI sprite sizing, digit counting and colour building.
 */
using UnityEngine;

/// <summary>
/// 共通のライブラリクラス
/// </summary>
public class YmCmnLib : Singleton<YmCmnLib>
{
    /// <summary>
    /// Frame rate that the count value is normalised to.
    /// </summary>
    public const float TGT_FPS = 60.0f;

    private float countValue = 0.0f;
    private bool isTapInvalid = false;

    public string GetGameObjectPath(GameObject target_)
    {
        // Builds the path by prepending each ancestor's name; for example, an object named Button
        // under Panel under Root gives Root/Panel/Button.
        string path = target_.transform.name;
        Transform parent = target_.transform.parent;
        while (parent != null)
        {
            path = parent.name + "/" + path;
            parent = parent.parent;
        }
        return path;
    }

    /// <summary>
    /// 子のGameObjectを探索する
    /// </summary>
    /// <param name="tgt_">Tgt_.</param>
    /// <param name="name_">Name_.</param>
    public GameObject GetChiled(GameObject tgt_, string name_)
    {
        // GetComponentsInChildren includes tgt_ itself and searches depth-first, skipping inactive
        // children by default. The first name match wins, and tgt_ can match its own name.
        Transform[] parts = tgt_.GetComponentsInChildren<Transform>();
        foreach (Transform tr in parts)
        {
            if (tr.gameObject.name == name_)
            {
                return tr.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// オブジェクトをつける
    /// </summary>
    /// <param name="tgt_">Tgt_.</param>
    /// <param name="attachObj_">Attach object.</param>
    /// <param name="name_">Name.</param>
    public void AttachObj(GameObject tgt_, GameObject attachObj_, string name_)
    {
        // Requires a child named name_, because GetChiled returns null otherwise. Position comes
        // from that child but rotation from tgt_. Setting parent afterwards keeps the world pose.
        GameObject parts = GetChiled(tgt_, name_);
        attachObj_.transform.position = parts.transform.position;
        attachObj_.transform.rotation = tgt_.transform.rotation;
        attachObj_.transform.parent = parts.transform;
    }

    /// <summary>
    /// オブジェクトをつける
    /// </summary>
    /// <param name="tgt_">Tgt_.</param>
    /// <param name="attachObj_">Attach object.</param>
    public void AttachObj(GameObject tgt_, GameObject attachObj_)
    {
        // Copies the target's world pose, then parents, so the attached object sits exactly on
        // tgt_.
        attachObj_.transform.position = tgt_.transform.position;
        attachObj_.transform.rotation = tgt_.transform.rotation;
        attachObj_.transform.parent = tgt_.transform;
    }

    /// <summary>
    /// 位置と回転を指定してつける
    /// </summary>
    /// <param name="tgt_">Tgt_.</param>
    /// <param name="attachObj_">Attach object.</param>
    /// <param name="name_">Name.</param>
    /// <param name="pos_">Position.</param>
    /// <param name="rot_">Rotation.</param>
    public void AttachObj(GameObject tgt_, GameObject attachObj_, string name_, Vector3 pos_, Quaternion rot_)
    {
        GameObject parts = GetChiled(tgt_, name_);
        // pos_ and rot_ are world values set before parenting, so the object keeps them under the
        // found child.
        attachObj_.transform.position = pos_;
        attachObj_.transform.rotation = rot_;
        attachObj_.transform.parent = parts.transform;
    }

    /// <summary>
    /// UISpriteを指定して画像を変更 サイズ調整もやっちゃう
    /// </summary>
    /// <param name="spr_">Spr_.</param>
    /// <param name="spriteName_">Sprite name.</param>
    public void ChangeSpriteNGUI(UISprite spr_, string spriteName_)
    {
        // Resizes the widget to the atlas entry's pixel size after swapping the name, so the name
        // must exist in the atlas.
        spr_.spriteName = spriteName_;
        UISpriteData info = spr_.GetAtlasSprite();
        spr_.width = info.width;
        spr_.height = info.height;
    }

    /// <summary>
    /// UISpriteを指定して画像を変更
    /// </summary>
    /// <param name="spr_">Spr_.</param>
    /// <param name="spriteName_">Sprite name.</param>
    public void ChangeSpriteNGUINoFit(UISprite spr_, string spriteName_)
    {
        spr_.spriteName = spriteName_;
    }

    /// <summary>
    /// UISpriteに何らかのスケール設定をしたいとき
    /// </summary>
    /// <param name="spr_">Spr_.</param>
    /// <param name="defSize_">Def size_.</param>
    /// <param name="value_">Value_.</param>
    /// <param name="isVertical_">If set to <c>true</c> is vertical_.</param>
    public void SpriteUVScaleNGUI(UISprite spr_, Vector2 defSize_, float value_, bool isVertical_)
    {
        if (isVertical_ == false)
        {
            // Scales one side to value_ times the default and clamps it to 0..default. For
            // example, width 200 with value_ 0.35 gives 70, and value_ 1.5 clamps to 200. The
            // clamped size is also written into the UISpriteData returned by GetAtlasSprite.
            int valW = (int)(defSize_.x * value_);
            int clampW = Mathf.Clamp(valW, 0, (int)defSize_.x);

            UISpriteData info = spr_.GetAtlasSprite();
            info.width = clampW;
            spr_.width = clampW;
        }
        else
        {
            int valH = (int)(defSize_.y * value_);
            int clampH = Mathf.Clamp(valH, 0, (int)defSize_.y);

            UISpriteData info = spr_.GetAtlasSprite();
            info.height = clampH;
            spr_.height = clampH;
        }
    }

    /// <summary>
    /// 数値の表示に必要なDigit数を計算
    /// </summary>
    /// <returns>The digit number.</returns>
    /// <param name="num_">Number_.</param>
    public int CalcDigitNum(int num_)
    {
        // Counts the divisions by 10 that leave a positive quotient, then adds one. For 1234 the
        // quotients are 123, 12, 1 and 0, giving 3 plus 1 = 4. Both 0 and 5 give 1. A negative
        // input also gives 1, because its quotient is never positive.
        int count = 0;
        while (true)
        {
            num_ /= 10;
            if (num_ > 0)
                count++;
            else
                break;
        }

        count++;
        return count;
    }

    /// <summary>
    /// カウント用の値
    /// </summary>
    private void UpdateCountValue()
    {
        // deltaTime times 60 is 1.0 at 60 fps and 2.0 at 30 fps, so adding it each frame advances
        // at the same rate at any frame rate.
        countValue = Time.deltaTime * TGT_FPS;
    }

    public float GetCountValue()
    {
        return countValue;
    }

    #region tap
    /// <summary>
    /// One frame's sample of button 0. isTap holds while the button is pressed; isTapTrigger and
    /// isTapRelease are true only on the press frame and the release frame.
    /// </summary>
    private class TapData
    {
        public bool isTapDown;
        public bool isTapUp;
        public bool isTap;
        public bool isTapTrigger;
        public bool isTapRelease;
        public Vector3 tapPoint;
    }
    private const int TAP_BUFF_MAX = 2;
    private int TAP_NOW = 1;
    private int TAP_PREV = 0;
    /// <summary>
    /// Holds at most two TapData: index TAP_PREV (0) is the previous frame and TAP_NOW (1) the
    /// current one.
    /// </summary>
    private System.Collections.ArrayList tapBuff = new System.Collections.ArrayList();

    private void UpdateTapData()
    {
        // Pads the buffer with blank entries up to two, for example after ClearTapBuffer, so the
        // read of TAP_NOW below has an entry.
        if (tapBuff.Count <= 1)
        {
            for (int i = tapBuff.Count; i < TAP_BUFF_MAX; ++i)
            {
                this.tapBuff.Add(new TapData());
            }
        }

        TapData data = new TapData();
        data.isTapDown = Input.GetMouseButtonDown(0);
        data.isTapUp = Input.GetMouseButtonUp(0);

        if (data.isTapUp)
        {
            data.isTap = false;
            data.isTapTrigger = false;
            data.isTapRelease = true;
            // On a release frame the point is reset to zero.
            data.tapPoint = Vector3.zero;
        }
        else if (data.isTapDown)
        {
            data.isTap = true;
            data.isTapTrigger = true;
            data.isTapRelease = false;

            // On touch devices the first touch is used, and the point is zero if none is reported.
            if (Input.touchSupported)
            {
                if (Input.touches.Length > 0)
                    data.tapPoint = Input.touches[0].position;
                else
                    data.tapPoint = Vector3.zero;
            }
            else
            {
                data.tapPoint = Input.mousePosition;
            }
        }
        else
        {
            // With neither a press nor a release edge, isTap carries over from the previous
            // sample, so a held press stays true until a release frame. A touch point falls back
            // to the previous one when no touch is reported.
            TapData test = (TapData)tapBuff[TAP_NOW];
            data.isTap = test.isTap;
            data.isTapTrigger = false;
            data.isTapRelease = false;

            if (Input.touchSupported)
            {
                if (Input.touches.Length > 0)
                    data.tapPoint = Input.touches[0].position;
                else
                    data.tapPoint = test.tapPoint;
            }
            else
            {
                data.tapPoint = Input.mousePosition;
            }
        }

        // Shifts the window: the old current entry becomes TAP_PREV and the new sample becomes
        // TAP_NOW.
        if (tapBuff.Count < 2)
        {
            tapBuff.Add(data);
        }
        else
        {
            tapBuff.RemoveAt(0);
            tapBuff.Add(data);
        }
    }

    /// <summary>
    /// The next UpdateTapData refills the buffer, and the tap getters need that refill before they
    /// are read.
    /// </summary>
    public void ClearTapBuffer()
    {
        tapBuff = new System.Collections.ArrayList();
    }

    public bool IsTap()
    {
        return (tapBuff[TAP_NOW] as YmCmnLib.TapData).isTap;
    }

    public bool IsTapTrigger()
    {
        return (tapBuff[TAP_NOW] as YmCmnLib.TapData).isTapTrigger;
    }

    public bool IsTapRelease()
    {
        return (tapBuff[TAP_NOW] as YmCmnLib.TapData).isTapRelease;
    }

    public Vector3 GetTapPoint()
    {
        return (tapBuff[TAP_NOW] as YmCmnLib.TapData).tapPoint;
    }

    public Vector3 GetPrevTapPoint()
    {
        return (tapBuff[TAP_PREV] as YmCmnLib.TapData).tapPoint;
    }

    /// <summary>
    /// Drag方向のタイプ
    /// </summary>
    public enum DRAG_DIRECTION
    {
        NONE,
        LEFT,
        RIGHT,
        UP,
        DOWN
    }
    /// <summary>
    /// Drag方向取得(左右) note : へたなフリックするとNONEにしかならないのでちゃんとフリックしましょう
    /// </summary>
    /// <returns></returns>
    public DRAG_DIRECTION GetDragDirectionLR(float range_)
    {
        // Compares squared distance with range_ squared to avoid a square root. For example,
        // range_ 10 needs a move of at least 10 units between the two samples; past that, x
        // decides LEFT or RIGHT. Only the last frame's move is measured.
        if (tapBuff.Count <= 1)
            return DRAG_DIRECTION.NONE;

        Vector3 now = GetTapPoint();
        Vector3 prev = GetPrevTapPoint();
        float distance = (now - prev).sqrMagnitude;
        if (distance < range_ * range_)
        {
            return DRAG_DIRECTION.NONE;
        }

        if (now.x < prev.x)
            return DRAG_DIRECTION.LEFT;
        else
            return DRAG_DIRECTION.RIGHT;

    }

    public DRAG_DIRECTION GetDragDirectionUD(float range_)
    {
        // Uses the same threshold; Unity screen y grows upward, so a smaller current y is DOWN.
        if (tapBuff.Count <= 1)
            return DRAG_DIRECTION.NONE;

        Vector3 now = GetTapPoint();
        Vector3 prev = GetPrevTapPoint();
        float distance = (now - prev).sqrMagnitude;
        if (distance < range_ * range_)
        {
            return DRAG_DIRECTION.NONE;
        }

        if (now.y < prev.y)
            return DRAG_DIRECTION.DOWN;
        else
            return DRAG_DIRECTION.UP;
    }

    public DRAG_DIRECTION GetVectorDirection(Vector3 delta_)
    {
        // Acos of x over the length gives 0 to 180 degrees; for negative y the angle is mirrored
        // to 180 to 360. 45 to 135 maps to DOWN, 135 to 225 to LEFT, 225 to 315 to UP, and the
        // rest to RIGHT. For example, (0, 5) gives 90, DOWN, and (-3, 0) gives 180, LEFT.
        float radian = Mathf.Acos(delta_.x / Mathf.Sqrt(delta_.x * delta_.x + delta_.y * delta_.y));

        float angle = radian * 180f / System.Convert.ToSingle(System.Math.PI);
        if (delta_.y < 0)
            angle = 360 - angle;

        if (angle >= 45 && angle < 135)
        {
            return YmCmnLib.DRAG_DIRECTION.DOWN;
        }
        else if (angle >= 135 && angle < 225)
        {
            return YmCmnLib.DRAG_DIRECTION.LEFT;
        }
        else if (angle >= 225 && angle < 315)
        {
            return YmCmnLib.DRAG_DIRECTION.UP;
        }
        return YmCmnLib.DRAG_DIRECTION.RIGHT;
    }

    /// <summary>
    /// blockin用
    /// </summary>
    /// <param name="flag_"></param>
    public void SetTapInvalid(bool flag_)
    {
        // While the flag is set, Update stops sampling. Setting it drops the oldest entry and
        // appends a blank TapData, so the current entry reads as no tap and the former current
        // entry becomes the previous one.
        this.isTapInvalid = flag_;

        if (isTapInvalid == true)
        {
            //前回のデータを削除するため情報を書き換える
            if (tapBuff.Count > 0)
                tapBuff.RemoveAt(0);

            this.tapBuff.Add(new TapData());

        }
    }
    #endregion

    /// <summary>
    /// 色を作る便利関数
    /// </summary>
    /// <param name="r_"></param>
    /// <param name="g_"></param>
    /// <param name="b_"></param>
    /// <param name="a_"></param>
    /// <returns></returns>
    public Color Color(int r_, int g_, int b_, int a_)
    {
        // Multiplies each 0 to 255 channel by 1/255; for example, 255 gives 1.0 and 128 about
        // 0.502. Values outside 0 to 255 are not clamped.
        return new Color(0.003921569f * (float)r_, 0.003921569f * (float)g_, 0.003921569f * (float)b_, 0.003921569f * (float)a_);
    }

    public void Update()
    {
        // Tap sampling pauses while taps are invalid, but the count value still updates every
        // frame.
        if (!isTapInvalid)
        {
            UpdateTapData();
        }

        UpdateCountValue();
    }
}
