/*
 * Copies a transform's direct children, not deeper descendants, into a new list in child order.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TransformExtensions 
{
    // convert the Trasform in List<Transform>
    public static List<Transform> ToList(this Transform self)
    {
        List<Transform> list = new List<Transform>(self.childCount);
        foreach (Transform child in self)
        {
            list.Add(child);
        }
        return list;
    }
}
