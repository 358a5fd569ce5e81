/*
 * Shows a number as three digit sprites. The sprites are found on the first Setting call, then
 * each digit picks a sprite named drama_count_ plus that digit's value.
 */
using UnityEngine;
using DorviTra = YmCmnLib;

public class TrophyRewardNumCtrl : MonoBehaviour
{

    private UISprite m_num100;
    private UISprite m_num010;
    private UISprite m_num001;

    public void Setting(int num_)
    {
        if (m_num100 == null)
        {
            m_num100 = this.transform.SafeFind("NumSpr_100").GetSafeComponent<UISprite>();
            m_num010 = this.transform.SafeFind("NumSpr_010").GetSafeComponent<UISprite>();
            m_num001 = this.transform.SafeFind("NumSpr_001").GetSafeComponent<UISprite>();
        }

        // For example, 247 gives 2, 4 and 7. For 1234 the hundreds value is 12, so it forms the
        // name drama_count_12.
        int hundred = num_ / 100;
        int tens = (num_ % 100) / 10;
        int ones = num_ % 10;

        DorviTra.GetInstance().ChangeSpriteNGUI(m_num100, "drama_count_" + hundred);
        DorviTra.GetInstance().ChangeSpriteNGUI(m_num010, "drama_count_" + tens);
        DorviTra.GetInstance().ChangeSpriteNGUI(m_num001, "drama_count_" + ones);
    }
}
