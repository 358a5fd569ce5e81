/*
 * Holds the arguments of one managed coroutine run: the target's GameObject, the iterator method,
 * its argument and the callback to run once the iterator ends.
 */
using UnityEngine;
using System.Collections;
	
public class CoroutineMngr
{
    public GameObject m_parent;
    public CoroutineMngrWork m_method;
    public object m_value;
    public EventDelegate.Callback m_callback;

    public delegate System.Collections.IEnumerator CoroutineMngrWork( object value_ );

    public CoroutineMngr( GameObject parent_, CoroutineMngrWork method_, object value_, EventDelegate.Callback cb_ )
    {
        m_parent = parent_;
        m_method = method_;
        m_value = value_;
        m_callback = cb_;
    }

}
