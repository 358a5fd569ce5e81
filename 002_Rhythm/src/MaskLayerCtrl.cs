/*
 * Lays out five child UITextures around a rectangle. Index 0 is placed and sized to the rect, and
 * the other four fill the bands above, below, left and right of it, out to the ±320 on y and ±568
 * on x used in the formulas. Setting activates the object, caches the textures on first use and
 * lays them out. When isUpdateRenew is set, Update repeats the layout every frame from the public
 * maskRect, so edits to it take effect live.
 */
using UnityEngine;

public class MaskLayerCtrl : MonoBehaviour
{
    /// <summary>
    /// The values index the array returned by GetComponentsInChildren, so the children must come in
    /// the order M, U, D, L, R.
    /// </summary>
    private enum OW
    {
        M = 0,
        U,
        D,
        L,
        R
    }

    public Rect maskRect = new Rect( 0.0f, 0.0f, 256.0f, 256.0f );
    public bool isUpdateRenew;

    private UITexture[] m_maskTexList;

    public void Setting(Rect maskRect_)
    {
        this.transform.gameObject.SetActive(true);
        if (m_maskTexList == null)
        {
            m_maskTexList = this.transform.GetComponentsInChildren<UITexture>();
        }

        maskRect = maskRect_;
        UpdateRect();
    }

    public void SetMaskTexture(UITexture tex_)
    {
        // The texture list is filled by Setting or UpdateRect, so one of them must run before this
        // call.
        m_maskTexList[0].mainTexture = tex_.mainTexture;
    }

    private void UpdateRect()
    {
        if (m_maskTexList == null)
        {
            m_maskTexList = this.transform.GetComponentsInChildren<UITexture>();
        }

        //////////////////////////////////////////////////////////////////////////////////////////
        // Mask
        m_maskTexList[ (int)(OW.M) ].transform.localPosition = new Vector3(maskRect.x, maskRect.y, 0.0f);
        m_maskTexList[ (int)(OW.M) ].width = (int)(maskRect.width);
        m_maskTexList[ (int)(OW.M) ].height = (int)(maskRect.height);


        //////////////////////////////////////////////////////////////////////////////////////////
        // Other
        m_maskTexList[(int)(OW.U)].height = (int)(320 - (m_maskTexList[(int)(OW.M)].transform.localPosition.y + (maskRect.height / 2)) );
        m_maskTexList[(int)(OW.U)].transform.localPosition = new Vector3( 0.0f, m_maskTexList[(int)(OW.M)].transform.localPosition.y + (maskRect.height / 2) );

        m_maskTexList[(int)(OW.D)].height = (int)( Mathf.Abs(-320 -(m_maskTexList[(int)(OW.M)].transform.localPosition.y - (maskRect.height / 2)) ));
        m_maskTexList[(int)(OW.D)].transform.localPosition = new Vector3( 0.0f, m_maskTexList[(int)(OW.M)].transform.localPosition.y - (maskRect.height / 2) );

        // For the same rect, L width is |-568-(0-128)|=440 at x=-128, and R width is 568-128=440
        // at x=128. Both are as tall as the mask and sit at maskRect.y.
        m_maskTexList[(int)(OW.L)].width = (int)(Mathf.Abs(-568 - (m_maskTexList[(int)(OW.M)].transform.localPosition.x - (maskRect.width / 2)))) ;
        m_maskTexList[(int)(OW.L)].height = (int)(maskRect.height);
        m_maskTexList[(int)(OW.L)].transform.localPosition = new Vector3(m_maskTexList[(int)(OW.M)].transform.localPosition.x - (maskRect.width / 2), maskRect.y, 0.0f);

        m_maskTexList[(int)(OW.R)].width = (int)(568 - (m_maskTexList[(int)(OW.M)].transform.localPosition.x + (maskRect.width / 2)));
        m_maskTexList[(int)(OW.R)].height = (int)(maskRect.height);
        m_maskTexList[(int)(OW.R)].transform.localPosition = new Vector3(m_maskTexList[(int)(OW.M)].transform.localPosition.x + (maskRect.width / 2), maskRect.y, 0.0f);

    }

    void Update()
    {
        if (isUpdateRenew)
        { 
            UpdateRect();
        }
    }
}
