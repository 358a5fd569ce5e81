/*
 * Declares an empty SystemCtrlBase subclass; any behaviour it has is inherited.
 */
using UnityEngine;

public class MenuCommonDispTestBaseMain : SystemCtrlBase
{
}
