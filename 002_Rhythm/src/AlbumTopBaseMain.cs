/*
 * Fades in from white over 0.5, passing OnFinishedFadeIn as the callback that has the controller
 * show the menu's left anchor, header and footer.
 */
using UnityEngine;

public class AlbumTopBaseMain : SystemCtrlBase {

    private AlbumTopController m_controller;

	void Awake () {
        m_controller = Controller<AlbumTopController>();
        BeginGuardFadeIn(0.5f, Color.white, OnFinishedFadeIn);
	}
    void OnFinishedFadeIn() {
        m_controller.StartMenuCommonDisp(true);
    }
}
