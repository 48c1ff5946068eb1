/*
 * Holds an ID, a name and content text as public fields.
 */
using UnityEngine;

public class MapInfoDefine
{
    public int ID;
    public string Name;
    public string Content;
}
