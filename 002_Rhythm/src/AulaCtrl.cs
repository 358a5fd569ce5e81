using UnityEngine;

/// <summary>
/// One layer of the aura around a visitor carrying a rare fruit; its texture follows the visitor's
/// look and facing.
/// </summary>
public class AulaCtrl : MonoBehaviour
{
	private UITexture m_tex;

	/// <summary>
	/// Loads the aura for the visitor, e.g. type B facing back gives "theatre_aula_b_back", and draws
	/// it at depth_.
	/// </summary>
	public void SetTexture(VisitorMain.VISITOR_TYPE type_, VisitorMain.VISITOR_DIRE dire_, int depth_)
	{
		if (this.m_tex == null)
		{
			this.m_tex = base.transform.GetSafeComponent<UITexture>();
		}
		this.m_tex.depth = depth_;
		new TextureAssetCallBack(ref this.m_tex, "theatre_aula_" + VisitorMain.visitorTypeName[(int)type_] + "_" + VisitorMain.visitorDireName[(int)dire_], null);
	}
}
