/*
 * Serializable config entry for one level section: data file, level count, URL, id, version.
 */
using System;
using UnityEngine;

[Serializable]
public class Section
{
    public string name;
    public string file;
    public int levelCount;

    public string url;
    public string id;

    public int version;

}
