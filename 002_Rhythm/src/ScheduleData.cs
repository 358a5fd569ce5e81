/*
 * Serializable schedule entry: a date, text fields, a link, and flags for showing and notifying.
 */
using System;
using UnityEngine;

#region ScheduleData
[System.Serializable]
public class ScheduleData
{
    public string date;
    public string official;
    public string url;
    public bool isShow;
    public bool isNotification;
}
#endregion
