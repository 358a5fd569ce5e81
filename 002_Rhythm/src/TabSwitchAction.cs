using UnityEngine;

/// <summary>
/// The common tab (TabSwitchActionCmn) with the members its screens call: Disable and IsDisable
/// for its disable state, and the label colours a TabButtonManager gives its label sprite.
/// </summary>
public class TabSwitchAction : TabSwitchActionCmn
{
	public Color activeLabelColor = new Color( 0.96078431f, 0.68235296f, 0.21176471f );
	public Color normalLabelColor = new Color( 1.0f, 0.84313726f, 1.0f );

	/// <summary>
	/// Either way the tab ends switched off, so a caller that wants its state back switches it on
	/// again afterwards.
	/// </summary>
	public void Disable( bool isDisable_ )
	{
		if ( isDisable_ )
		{
			DisableOn();
		}
		else
		{
			DisableOff();
		}
	}

	public bool IsDisable()
	{
		return DisableFlag;
	}
}
