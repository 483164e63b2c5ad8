using UnityEngine;
using UnityEngine.EventSystems;

public class DragThreshold : MonoBehaviour
{
    [Header("[DragThreshold]")]
    [SerializeField]
    private EventSystem _eventSystem;

    private const float inchToCm = 2.54f;

    [SerializeField]
    private float dragThresholdCM = 0.5f;

    private void Awake()
    {
        // Converts centimetres to pixels, e.g. 0.5 cm at 320 dpi is 62 px; a dpi of 0 from the
        // platform gives 0.
        _eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm);
    }
}
