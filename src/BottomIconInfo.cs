/*
 * Serializable pair of enabled/disabled button sprites for one bottom icon.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class BottomIconInfo
{
    public BottomIcon_Type IconType;
    public Sprite EnableButtonSprite;
    public Sprite DisableButtonSprite;
}
