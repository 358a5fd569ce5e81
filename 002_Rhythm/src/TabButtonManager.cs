/*
 * Keeps one selected tab among the TabSwitchAction buttons in m_tabSwitchActionList. Start selects
 * m_firstSelectIndex unless it is -1, then hooks every button's click to OnClickTab, which selects
 * the clicked tab. Selecting calls Switch on the previous tab and then on the new one, recolors
 * each tab's Sprite child from its SwitchFlag, and reports the new index through switchEvent.
 */
using UnityEngine;
using System.Collections.Generic;

public class TabButtonManager : MonoBehaviour {

  private TabSwitchAction m_currrentButton;

  private void Start()
  {
    if( -1 != m_firstSelectIndex )
    {
      SelectTab(m_firstSelectIndex);
    }

    foreach ( TabSwitchAction tab in m_tabSwitchActionList )
    {
      tab.GetComponent<UIButton>().onClick.Add( new EventDelegate( OnClickTab )); 
    }
  }

  private void Update()
  {

  }

  private void OnClickTab()
  {
    UIButton button = UIButton.current;
    TabSwitchAction switchaAction = button.GetComponent<TabSwitchAction>();
    // A click on the tab that is already current does nothing.
    if( m_currrentButton == UIButton.current.GetComponent<TabSwitchAction>() ) return;
    SelectTab( m_tabSwitchActionList.IndexOf( switchaAction ) );
  }

  /// <summary>
  /// Marks the tab as current without calling Switch, recoloring it or firing switchEvent, so its
  /// look is left to the caller.
  /// </summary>
  public void SetCurrentTab(int index)
  {
    if (m_tabSwitchActionList.Count > index)
    {
      m_currrentButton = m_tabSwitchActionList[index];
    }
  }

  public void SelectTab( int index,bool isCallBackEnable=true )
  {
    // Only the upper bound is checked, so a negative index makes the list indexer throw.
    if( m_tabSwitchActionList.Count > index )
    {
      if( m_currrentButton == m_tabSwitchActionList[index] ) return;

      if( m_currrentButton != null )
      {
        SwitchTab( m_currrentButton );
      }

      SwitchTab( m_tabSwitchActionList[index] );
      
      m_currrentButton = m_tabSwitchActionList[index];

      if( switchEvent != null && isCallBackEnable )
      {
        switchEvent( index );
      }
    }
  }

  private void SwitchTab( TabSwitchAction target )
  {
    target.Switch();
    Transform labelSprite = target.transform.FindChild( "Sprite" );
    if( labelSprite != null )
    {
      // The color is read after Switch, so it reflects the flag's new value.
      labelSprite.GetComponent<UISprite>().color = target.SwitchFlag ? target.activeLabelColor : target.normalLabelColor;
    }
  }

  public void SetTabLable( int index, string name )
  {
    if( m_tabSwitchActionList.Count > index )
    {
      m_tabSwitchActionList[index].transform.FindChild( "Label" ).GetComponent<UILabel>().text = name;
    }

  }
  public void SetTabActive( int index, bool isActive )
  {
    if( m_tabSwitchActionList.Count > index )
    {
      m_tabSwitchActionList[index].gameObject.SetActive( isActive );
    }
    
  }

  /// <summary>
  /// Returns the list count when no tab matches, for example 3 for three tabs before any selection.
  /// </summary>
  public int GetCurrentTabIndex()
  {
    int result = 0;
    for( result = 0; result < m_tabSwitchActionList.Count; result++ )
    {
      if( m_currrentButton == m_tabSwitchActionList[result] )
      {
        break;
      }
    }
    return result;
  }

  public delegate void SwitchDelegate(int index);
  public List<TabSwitchAction> m_tabSwitchActionList = new List<TabSwitchAction>();

  public SwitchDelegate switchEvent;

  /// <summary>
  /// Defaults to 0, so Start selects the first tab unless this is set to -1.
  /// </summary>
  public int m_firstSelectIndex;
}
