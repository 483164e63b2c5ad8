/*
 * Inspector record pairing a thumbnail type with its icon sprite and title text code.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    [Serializable]
    public class ThumbnailTitleInfo
    {
        public ThumbnailType Type;
        public Sprite IconSprite;
        public string TitleTextCode;
    }
}
