/*
 * Delete drop zone for decoration objects, reached through a static Instance. It exposes three
 * RectTransforms for other code to hit-test against. SetInside switches the background and icon
 * between their default and "inside" colors. Awake hides it, so it appears only when
 * SetEnable(true) is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    public class DecorationObjectDeleteUI : CommonBehaviour
    {
        private static DecorationObjectDeleteUI _instance = null;
        public static DecorationObjectDeleteUI Instance { get { return _instance; } }

        /// <summary>
        /// The background's rect is the area tested for being inside the zone.
        /// </summary>
        public RectTransform InsideCheckObject { get { return _bgImage.rectTransform; } }
        public RectTransform OutsideCheckObject { get { return _outSideRectTransform; } }
        public RectTransform OutsideOverlapsObject { get { return _outSideOverlapsRectTransform; } }

        [Header("[BG Image]")]
        [SerializeField] private Image _bgImage;

        [Header("[BG Color]")]
        [SerializeField] private Color _defaultBGColor;
        [SerializeField] private Color _insideBGColor;


        [Header("[BG Image]")]
        [SerializeField] private Image _iconImage;

        [Header("[Icon Color]")]
        [SerializeField] private Color _defaultIconColor;
        [SerializeField] private Color _insideIconColor;

        [Header("[Outside RectTransform(중점을 체크)]")]
        [SerializeField] private RectTransform _outSideRectTransform;

        [Header("[Outside Overlaps RectTransform(아주 밖으로 나간경우를 체크)]")]
        [SerializeField] private RectTransform _outSideOverlapsRectTransform;

        private void Awake()
        {
            _instance = this;
            // Starts hidden after Instance is set, so callers can find it before it is shown.
            SetEnable(false);
        }

        public void SetEnable(bool enable)
        {
            gameObject.SetActive(enable);
        }

        public void SetInside(bool isInside)
        {
            // Both images change together, so the zone looks highlighted only when isInside is
            // true.
            _bgImage.color = isInside ? _insideBGColor : _defaultBGColor;
            _iconImage.color = isInside ? _insideIconColor : _defaultIconColor;
        }
    }
}
