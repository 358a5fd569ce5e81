/*
 * A scene controller that adds nothing to SceneCtrlBase.
 */
using UnityEngine;

public class ScrollListBuilderStandAloneController : SceneCtrlBase
{

}
