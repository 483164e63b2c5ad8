using UnityEngine;

// Base of the table views and their cells.
public class ViewController : MonoBehaviour
{
    private RectTransform _cachedRectTransform;

    public RectTransform CachedRectTransform
    {
        get
        {
            if (_cachedRectTransform == null)
            {
                _cachedRectTransform = GetComponent<RectTransform>();
            }
            return _cachedRectTransform;
        }
    }
}
