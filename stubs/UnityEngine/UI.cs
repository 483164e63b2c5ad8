// Stand-in for Unity's uGUI (UnityEngine.UI graphics and controls, Canvas, CanvasGroup, RectTransformUtility): holds values and raises events, draws nothing.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color _color = Color.white;
        public Color color { get => _color; set => _color = value; }
        public RectTransform rectTransform => GetComponent<RectTransform>();
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite _sprite;
        [SerializeField] float _fillAmount = 1f;
        public Sprite sprite { get => _sprite; set => _sprite = value; }
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        [SerializeField] string _text = "";
        public string text { get => _text; set => _text = value ?? ""; }
    }

    public struct SpriteState
    {
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool _interactable = true;
        [SerializeField] SpriteState _spriteState;
        Image _image;
        public bool interactable { get => _interactable; set => _interactable = value; }
        public SpriteState spriteState { get => _spriteState; set => _spriteState = value; }
        // The target graphic: a saved UI control always has its Image.
        public Image image
        {
            get
            {
                // Unity returns the target graphic as an Image, or null when there is none. This
                // stub adds an Image to the GameObject when none is found, so the getter never
                // yields null here.
                if (!_image) _image = GetComponent<Image>();
                if (!_image) _image = gameObject.AddComponent<Image>();
                return _image;
            }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent _onClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick => _onClick;
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float _minValue, _maxValue = 1f, _value;
        [SerializeField] SliderEvent _onValueChanged = new SliderEvent();
        public SliderEvent onValueChanged => _onValueChanged;
        // Clamped to the range; a change raises onValueChanged.
        public float value
        {
            get => _value;
            set
            {
                float v = Mathf.Clamp(value, _minValue, _maxValue);
                if (v == _value) return;
                _value = v;
                _onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform _content;
        float _horizontal, _vertical = 1f;
        public RectTransform content { get => _content; set => _content = value; }
        public float horizontalNormalizedPosition { get => _horizontal; set => _horizontal = value; }
        public float verticalNormalizedPosition { get => _vertical; set => _vertical = value; }
    }

    public class HorizontalLayoutGroup : UIBehaviour
    {
        [SerializeField] float _spacing;
        public float spacing { get => _spacing; set => _spacing = value; }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        [SerializeField] ScreenMatchMode _screenMatchMode;
        [SerializeField] float _matchWidthOrHeight;
        public ScreenMatchMode screenMatchMode { get => _screenMatchMode; set => _screenMatchMode = value; }
        public float matchWidthOrHeight { get => _matchWidthOrHeight; set => _matchWidthOrHeight = value; }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        [SerializeField] float _scaleFactor = 1f;
        [SerializeField] int _sortingLayerID, _sortingOrder;
        Camera _worldCamera;
        public float scaleFactor { get => _scaleFactor; set => _scaleFactor = value; }
        public int sortingLayerID { get => _sortingLayerID; set => _sortingLayerID = value; }
        public int sortingOrder { get => _sortingOrder; set => _sortingOrder = value; }
        public Camera worldCamera { get => _worldCamera; set => _worldCamera = value; }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] float _alpha = 1f;
        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp01(value); }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    // Screen model: with no camera a screen pixel is a world unit; a camera maps the screen
    // orthographically around its position (orthographicSize = half the screen height).
    public static class RectTransformUtility
    {
        static Vector3 ScreenToWorld(Camera cam, Vector2 p, float z)
        {
            if (cam == null) return new Vector3(p.x, p.y, z);
            float k = 2f * cam.orthographicSize / Screen.height;
            Vector3 c = cam.transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, z);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 world)
        {
            if (cam == null) return world;
            float k = Screen.height / (2f * cam.orthographicSize);
            Vector3 c = cam.transform.position;
            return new Vector2((world.x - c.x) * k + Screen.width / 2f, (world.y - c.y) * k + Screen.height / 2f);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // Unity casts a camera ray onto the rect's plane, handling perspective cameras, and
            // returns false when the ray misses that plane. This stub always maps orthographically
            // at the rect's z and always returns true.
            worldPoint = ScreenToWorld(cam, screenPoint, rect.position.z);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 w);
            Vector3 l = Quaternion.Inverse(Quaternion.Euler(rect.eulerAngles)) * (w - rect.position);
            Vector3 s = rect.lossyScale;
            localPoint = new Vector2(s.x != 0f ? l.x / s.x : 0f, s.y != 0f ? l.y / s.y : 0f);
            return true;
        }
    }
}
