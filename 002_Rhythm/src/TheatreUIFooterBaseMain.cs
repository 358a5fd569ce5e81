/*
 * Subclass of SystemCtrlBase that adds no members or behaviour of its own.
 */
using UnityEngine;

public class TheatreUIFooterBaseMain : SystemCtrlBase
{

}
