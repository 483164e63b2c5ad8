/*
 * Drag handler that moves this UI object with the pointer. It snaps to the raw screen position,
 * then, while dragging, to the world point under the pointer on the last RectTransform entered. It
 * colours _image black while _coll.Overlaps reports true for it, and white otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TestMoveImage : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
    RectTransform m_DraggingPlane;

    public UnityEngine.UI.Image _image;
    public RectTransform _coll;
	
    public void OnBeginDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;
        
        // The last RectTransform under the pointer is kept, so the plane persists when the pointer
        // leaves UI.
        if (eventData.pointerEnter != null 
            && eventData.pointerEnter.transform as RectTransform != null)
        {
            m_DraggingPlane = eventData.pointerEnter.transform as RectTransform;
        }

        var rt = m_DraggingPlane;
        Vector3 globalMousePos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            transform.position = globalMousePos;
        }


        if (_coll.Overlaps(_image.rectTransform))
        {
            _image.color = Color.black;
        }
        else
        {
            _image.color = Color.white;
        }
        
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        
    }
}
