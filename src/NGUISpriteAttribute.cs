/*
 * Inspector property attribute for picking an NGUI sprite; it defaults to no atlas and an empty
 * sprite name.
 */
using UnityEngine;

public class NGUISpriteAttribute : PropertyAttribute
{
    public NGUISpriteAttribute()
    {
        atlas = null;
        spriteName = string.Empty;
    }

    public UIAtlas atlas;
    public string spriteName;
}
