/*
 * Asks the server for a float developer parameter by id and hands the outcome to the callback.
 */
using UnityEngine;

public class DeveloperTool : object {
    public static void getDevParam(int id, DevParamCB cb) {
        MonoSingleton<RequestManager>.GetInstance().connectStd<float>("devparam", id, false,
            delegate(float data, RequestManager.ErrorResponse err, int status_code, RequestManager.Reconnector recon) {
                // Any error or a status code of zero or above reports failure with the value 0.
                if (err != null || status_code >= 0) { cb(false, 0); return; }
                cb(true, data);
            }, 15);
    }

    public delegate void DevParamCB (bool success, float val);
}
