/*
 * Serializable classes that hold a list of string Key and Value pairs, with no logic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
class KeyValueInfo
{
    public List<KeyValueNode> ConfigInfo;
}

[Serializable]
class KeyValueNode
{
    public string Key;
    public string Value;
}
