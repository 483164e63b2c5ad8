/*
 * A draggable UI test panel. A pointer drag moves the object to the world point under the cursor.
 * OnGUI draws two editable text fields, then read-only boxes showing the screen DPI, width and
 * height, stacked downward from _guiRect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using AS;

namespace AS
{
    public class TestBannerPosition: CommonBehaviour, IDragHandler
    {
        private RectTransform _rectTransform;

        public Rect _guiRect;

        public int _fontSize = 10;

        private string _x = "0";
        private string _y = "0";

        private void Awake()
        {
            _rectTransform = gameObject.GetComponent<RectTransform>();
        }

        private void Update()
        {
            int x = 0;
            int y = 0;
            // Centres a banner horizontally in dp: screen width in dp minus ADUtility.BannerWidth,
            // halved. For example, 400 dp minus 320 gives 40.
            x = (int)((CommonUtility.ConvertPixelsToDP(Screen.width) - ADUtility.BannerWidth) / 2f);
            float screenHeight = 1280;
            // y stays 0 unless the rect is taller than 1280. The excess height is halved,
            // converted to dp, and BannerHeight is added to it.
            if (screenHeight < _rectTransform.rect.height)
            {
                y = (int)CommonUtility.ConvertPixelsToDP((_rectTransform.rect.height - screenHeight) / 2) + ADUtility.BannerHeight;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector3 globalMousePos;
            // The object moves only while the RectTransform exists and the pointer position maps
            // onto the rect's plane.
            if ((bool)_rectTransform && RectTransformUtility.ScreenPointToWorldPointInRectangle(_rectTransform, eventData.position, eventData.pressEventCamera, out globalMousePos))
            {
                transform.position = globalMousePos;
            }
        }

        public void OnGUI()
        {
            GUIStyle style = new GUIStyle();
            style.fontSize = _fontSize;
            Rect r = _guiRect;
            // Writing the result back keeps typed text across frames, since immediate-mode GUI
            // holds no state itself.
            _x = GUI.TextField(r, _x, style);
            // Each control sits one rect height plus 30 pixels below the one before.
            r.y += r.height + 30;

            _y = GUI.TextField(r, _y, style);
            r.y += r.height + 30;

            GUI.TextArea(r, Screen.dpi.ToString(), style);
            r.y += r.height + 30;

            GUI.TextArea(r, Screen.width.ToString(), style);
            r.y += r.height + 30;

            GUI.TextArea(r, Screen.height.ToString(), style);
        }
    }

}
