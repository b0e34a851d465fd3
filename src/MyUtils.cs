using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class MyUtils
{
    /// <summary>
    /// The source whose clip has that name, or null.
    /// </summary>
    public static AudioSource GetElementAtName(List<AudioSource> src, string name)
    {
        return src.FirstOrDefault(s => s != null && s.clip != null && s.clip.name == name);
    }

    /// <summary>
    /// The named direct child's GameObject.
    /// </summary>
    public static GameObject Child(this GameObject go, string name)
    {
        return go.transform.Find(name).gameObject;
    }
}
