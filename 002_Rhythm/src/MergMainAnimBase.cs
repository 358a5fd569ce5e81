/*
 * Plays the card merge (training) result animation. Setting stores the base card, the materials,
 * the result and the flags, and it must run before the object is enabled, because OnEnable reads
 * them. OnEnable then picks a particle and an animation manager for the result, and TextureSetting
 * fills in the textures. When the flash target's texture finishes loading, the animation starts.
 * Its end plays the white fade, and OnFinishedFadeToResult resets the slots, may play a voice and
 * switches the controller to the result mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class MergMainAnimBase: MonoBehaviour
{
/// <summary>
/// Index into particle: SUCCESS is 0 and AMAZING is 1.
/// </summary>
private enum MERG_RESULT_TYPE
{
    SUCCESS=0,
    AMAZING=1,
}

public CardMainController controller = null;
public TweenAlpha whiteFillter;

public GameObject[] particle;

private AnimateMngr m_currentAnimateMngr;
public AnimateMngr[] animateMngr;
private UITexture[] m_mergMember;
private UITexture m_mergTarget;
private bool m_levelMax_flag = false;
private bool m_skillUp_flag = false;
private CardData m_BaseCardData = null;
private List<CardData> m_MaterialCardData = null;
private OrderData.TRAIN_RESULT k_MergResult;

public int debugId = 0;

// 素材表示優先度
private int[] SHOW_MATERIAL_PRIORITY = { 4, 5, 3, 6, 2, 7, 1, 8, 0, 9, };

/// <summary>
/// The base card is looked up by id and may be null; TextureSetting then uses a placeholder cut-in
/// for every slot.
/// </summary>
public void Setting( ulong _baseCardDataId, List<CardData> _materialCardDatas, OrderData.TRAIN_RESULT _result, bool _isMaxLv, bool _skillUp = false )
{
    this.m_BaseCardData = Singleton<UserStatus>.GetInstance().GetCardData(_baseCardDataId);
	this.m_MaterialCardData = _materialCardDatas;
    this.k_MergResult = _result;
    this.m_skillUp_flag = _skillUp;

    this.m_levelMax_flag = _isMaxLv;
}

public  void OnEnable()
{
    var target = null as UITexture;

    whiteFillter.gameObject.SetActive(false);
    for (int i = 0; i < animateMngr.Length; ++i)
    {
        animateMngr[i].Init();
    }

    // GREAT, NO and PERFECT share particle 1 and animateMngr[1]; only SUCCESS uses index 0. Any
    // other result leaves m_currentAnimateMngr as it was.
    switch (k_MergResult)
    {
        case OrderData.TRAIN_RESULT.SUCCESS:
            particle[(int)MERG_RESULT_TYPE.SUCCESS].transform.SafeFind("particle01/particles_03").gameObject.SetActive(true);
            m_currentAnimateMngr = animateMngr[0];
            break;
        case OrderData.TRAIN_RESULT.GREAT:
            particle[(int)MERG_RESULT_TYPE.AMAZING].transform.SafeFind("particle01/particles_03").gameObject.SetActive(true);
            m_currentAnimateMngr = animateMngr[1];
            break;
        case OrderData.TRAIN_RESULT.NO:
        case OrderData.TRAIN_RESULT.PERFECT:
            particle[(int)MERG_RESULT_TYPE.AMAZING].transform.SafeFind("particle01/particles_03").gameObject.SetActive(true);
            m_currentAnimateMngr = animateMngr[1];
            break;
    }

    TextureSetting();

}
void TextureSetting()
{
    UITexture target;
    string file_cutin = null;
    string[] file_cutins = new string[10];    // 素材カード10枚

    // ベースカード
    if (m_BaseCardData != null)
    {
        file_cutin = m_BaseCardData.fileCutin;
        for (int i = 0; i < file_cutins.Length; i++)
        {
            // Slots past the material count stay null and later get the blank transparent texture.
            file_cutins[i] = m_MaterialCardData.Count > i ? m_MaterialCardData[i].fileCutin : null;
        }
    }
    else
    {
        file_cutin = "card_c_10001";
        for (int i = 0; i < file_cutins.Length; i++)
        {
            file_cutins[i] = "card_c_10001";
        }
    }

    // Material i is drawn in slot SHOW_MATERIAL_PRIORITY[i], so with three materials they land in
    // Line_4, Line_5 and Line_3, filling outward from the middle.
    for (int i = 0; i < 10; ++i)
    {
        int index = SHOW_MATERIAL_PRIORITY[i];

        target = m_currentAnimateMngr.transform.SafeFind("Group_0/BgBase/Line_" + index + "/TexChara_" + index).GetSafeComponent<UITexture>();

        // 素材カードがある場合は設定
        if (file_cutins[i] != null)
        {
            new TextureAssetCallBack(ref target, file_cutins[i], null);
        }
        else
        {
            target.mainTexture = (Texture)Resources.Load("ARPG/Menu/card_blank_transparency");
        }
    }
    // At max level, every order entry with groupId above 0 is marked isThrough;
    // OnFinishedFadeToResult clears the mark again.
    if (m_levelMax_flag == true)
    {
        for (int i = 0; i < m_currentAnimateMngr.orderList.Length; i++)
        {
            if (m_currentAnimateMngr.orderList[i].groupId > 0)
            {
                m_currentAnimateMngr.orderList[i].isThrough = true;
            }
        }
    }
    target = m_currentAnimateMngr.transform.SafeFind("Group_1/Target").GetSafeComponent<UITexture>();
    new TextureAssetCallBack(ref target, file_cutin, null);

    target = m_currentAnimateMngr.transform.SafeFind("Group_1/Target/FlushTarget").GetSafeComponent<UITexture>();
    // Only this load has a callback, so the animation begins once the FlushTarget texture is
    // loaded.
    new TextureAssetCallBack(ref target, file_cutin, new TextureAssetCallBack.CallBack(OnFinishedTextureLoad));

    // The Amazing child is optional; when present, its prefab is created.
    var amazing = m_currentAnimateMngr.transform.FindChild ("Group_1/Amazing");
    if (amazing != null)
    {
        amazing.GetSafeComponent<NguiPrefabWrapper>().Create();
    }
}

void OnFinishedTextureLoad( UITexture _tex )
{
    m_currentAnimateMngr.Begin(new EventDelegate.Callback(OnFinishedAnimate));
}

/// <summary>
/// Runs when the animation manager ends: it restarts the white filter tween from its start and
/// plays it forward.
/// </summary>
public void OnFinishedAnimate()
{
    whiteFillter.ResetToBeginning();
    whiteFillter.gameObject.SetActive(true);
    whiteFillter.PlayForward();
}

/// <summary>
/// Undoes the per-run changes so the next merge starts clean: it restores isThrough, blanks and
/// parks each slot, and clears the manager.
/// </summary>
public void OnFinishedFadeToResult()
{
    if (m_levelMax_flag == true)
    {
        for (int i = 0; i < m_currentAnimateMngr.orderList.Length; i++)
        {
            if (m_currentAnimateMngr.orderList[i].groupId > 0)
            {
                m_currentAnimateMngr.orderList[i].isThrough = false;
            }
        }
    }
    for (int i = 0; i < 10; ++i)
    {
        int index = SHOW_MATERIAL_PRIORITY[i];

        var target = m_currentAnimateMngr.transform.SafeFind("Group_0/BgBase/Line_" + index + "/TexChara_" + index).GetSafeComponent<UITexture>();

        target.mainTexture = (Texture)Resources.Load("ARPG/Menu/card_blank_transparency");
        UITweener[] UITs = target.transform.GetComponents<UITweener>();
        foreach (UITweener UIT in UITs)
        {
            // The slot tweeners are disabled so they do not move the slot away from the parked
            // position set next.
            UIT.enabled = false;
        }
        target.gameObject.transform.localPosition = new Vector3(-1280.0f, 0.0f, 0.0f);
    }
    m_currentAnimateMngr.Clear();
    // A voice plays unless the card hit max level without a skill-up, and only for main or
    // collaboration characters: SUCCESS uses the 600 voice type and other results use the 700
    // type.
    if (m_levelMax_flag == false || m_skillUp_flag == true)
    {
        if (m_BaseCardData != null)
        {
            if (m_BaseCardData.isMainCharacter || m_BaseCardData.isCollaboCharacter)
            {
                AdxSoundManager.GetInstance (true).PlayVoice(m_BaseCardData.characterId,(k_MergResult == OrderData.TRAIN_RESULT.SUCCESS) ? (int)card_voice_type.CARD_MERG_MAIN_600_MIN : (int)card_voice_type.CARD_MERG_MAIN_700_MIN,"sv_");
            }
        }
    }
    // The controller is optional; when it is set, it moves to MERG_RESULT after the fade.
    if (controller != null)
    {
        controller.Mode = CardMainController.MODE.MERG_RESULT;
    }

}
}
