/*
 * Plays the test drama list one entry at a time: Start finds the MiniDramaBase child and starts
 * the first entry, and each finish callback removes that entry and starts the next. The object
 * deactivates itself when the list is null or becomes empty. SetSceneCtrl must be called before
 * Start runs.
 */
using UnityEngine;

public class MiniDramaTestBaseMain : MonoBehaviour
{
    private MiniDramaTestController m_sceneCtrl = null;
    private MiniDramaBaseMain m_ctrl = null;

    public void SetSceneCtrl( MiniDramaTestController ctrl_ )
    {
        m_sceneCtrl = ctrl_;
    }

    private void Start()
    {
        m_ctrl = transform.SafeFind( "MiniDramaBase" ).GetSafeComponent<MiniDramaBaseMain>();
        if ( m_sceneCtrl.TgtList == null )
        {
            gameObject.SetActive( false );
            return;
        }
        m_ctrl.Setting( m_sceneCtrl.TgtList[ 0 ].masterId, m_sceneCtrl.TgtList[ 0 ].script_list, OnFinishedTestMiniDrama );
    }

    private void OnFinishedTestMiniDrama()
    {
        Debug.Log( "TestDramaFinish" );
        m_sceneCtrl.TgtList.RemoveAt( 0 );
        if ( m_sceneCtrl.TgtList.Count <= 0 )
        {
            gameObject.SetActive( false );
            return;
        }
        m_ctrl.Setting( m_sceneCtrl.TgtList[ 0 ].masterId, m_sceneCtrl.TgtList[ 0 ].script_list, OnFinishedTestMiniDrama );
    }
}
