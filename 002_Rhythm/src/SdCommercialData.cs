/*
 * Serializable commercial entry: a master id and its script lines, with property wrappers around
 * both fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SdCommercialData
{
    public long master_id;
    public List<string> script_list = new List<string>();

    public long masterId { get { return master_id; } }

    List<string> textList { get { return script_list; } }
}
