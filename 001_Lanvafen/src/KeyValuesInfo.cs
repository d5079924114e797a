/*
 * Serializable shapes for JsonUtility: a ConfigInfo list of Key/Value string pairs, where Clone
 * gives a shallow node copy.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class KeyValuesInfo
{
    public List<KeyValuesNode> ConfigInfo;
}

[Serializable]
public class KeyValuesNode : ICloneable
{
    public string Key;
    public string Value;

    public object Clone()
    {
        return this.MemberwiseClone();
    }
}
