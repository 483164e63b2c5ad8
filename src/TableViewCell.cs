/*
 * Generic base for a table view cell. Subclasses override the empty virtual hooks to fill, select,
 * refresh or disable the cell with data of type T. The size and edge properties let a layout read
 * and place a cell by its height, width or edges. They convert between an edge coordinate and
 * anchoredPosition using the rect's local corners, which depend on the pivot.
 */
using UnityEngine;
using UnityEngine.UI;

// TableView를 위한 Cell Scrip 클래스 (수정 불가)
// **주의** DataClass 마다 생성해줘야함!
public class TableViewCell<T> : ViewController
{
    /// <summary>
    /// Index of the data item this cell shows; nothing in this class sets it.
    /// </summary>
    public int _dataIndex;

    /// <summary>
    /// Every hook is empty, so a subclass overrides only what it needs.
    /// </summary>
    public virtual void Initialize() { }

    // CellItem 갱신
    public virtual void UpdateContent(T itemData) { }

    // Row Position
    public virtual void SelectContent(T index) { }

    /// <summary>
    /// Empty hook with no caller in this class.
    /// </summary>
    public virtual void RefreshContent() { }

    /// <summary>
    /// Empty hook with no caller in this class.
    /// </summary>
    public virtual void DisableContent() { }

    // RectTransform.sizeDelta.y 반환
    public float Height
    {
        get
        {
            // sizeDelta.y equals the height only when the vertical anchors coincide; with
            // stretched anchors it is the size difference.
            return CachedRectTransform.sizeDelta.y;
        }
        set
        {
            // sizeDelta is a struct, so it is copied, changed and assigned back.
            Vector2 size = CachedRectTransform.sizeDelta;
            size.y = value;
            CachedRectTransform.sizeDelta = size;
        }
    }
    // RectTransform.sizeDelta.x 반환
    public float Width
    {
        get
        {
            return CachedRectTransform.sizeDelta.x;
        }
        set
        {
            Vector2 size = CachedRectTransform.sizeDelta;
            size.x = value;
            CachedRectTransform.sizeDelta = size;
        }
    }
    // 상단 (y only)
    public Vector2 Top
    {
        get
        {
            // GetLocalCorners fills the corners clockwise from bottom-left: 0 bottom-left, 1
            // top-left, 2 top-right, 3 bottom-right, relative to the pivot. A new array is
            // allocated on each access.
            Vector3[] corners = new Vector3[4];
            CachedRectTransform.GetLocalCorners(corners);
            // For example, height 100, pivot y 0.5 and anchoredPosition y -200 give corners[1].y
            // 50, so Top y is -150; x passes through unchanged.
            return CachedRectTransform.anchoredPosition + new Vector2(0f, corners[1].y);
        }
        set
        {
            Vector3[] corners = new Vector3[4];
            CachedRectTransform.GetLocalCorners(corners);
            // Inverse of the getter: setting Top y to -150 puts anchoredPosition y back at -200.
            // The value's x becomes anchoredPosition x.
            CachedRectTransform.anchoredPosition = value - new Vector2(0f, corners[1].y);
        }
    }
    // 하단 (y only)
    public Vector2 Bottom
    {
        get
        {
            Vector3[] corners = new Vector3[4];
            CachedRectTransform.GetLocalCorners(corners);
            // corners[3].y is -pivot.y × height, so with pivot y 0 Bottom equals anchoredPosition.
            return CachedRectTransform.anchoredPosition + new Vector2(0f, corners[3].y);
        }
        set
        {
            Vector3[] corners = new Vector3[4];
            CachedRectTransform.GetLocalCorners(corners);
            CachedRectTransform.anchoredPosition = value - new Vector2(0f, corners[3].y);
        }
    }
    // 왼쪽 (x only)
    public Vector2 Left
    {
        get
        {
            Vector3[] corners = new Vector3[4];
            CachedRectTransform.GetLocalCorners(corners);
            // corners[0].x is -pivot.x × width. For example, width 80 and pivot x 0.5 give an
            // offset of -40.
            return CachedRectTransform.anchoredPosition + new Vector2(corners[0].x, 0f);
        }
        set
        {
            Vector3[] corners = new Vector3[4];
            CachedRectTransform.GetLocalCorners(corners);
            // Moves the rect so its left edge lands at value.x.
            CachedRectTransform.anchoredPosition = value - new Vector2(corners[0].x, 0f);
        }
    }
    // 오른쪽 (x only)
    public Vector2 Right
    {
        get
        {
            Vector3[] corners = new Vector3[4];
            CachedRectTransform.GetLocalCorners(corners);
            // corners[2].x is (1 - pivot.x) × width. For example, width 80 and pivot x 0 give
            // Right = anchoredPosition x + 80.
            return CachedRectTransform.anchoredPosition + new Vector2(corners[2].x, 0f);
        }
        set
        {
            Vector3[] corners = new Vector3[4];
            CachedRectTransform.GetLocalCorners(corners);
            // Moves the rect so its right edge lands at value.x.
            CachedRectTransform.anchoredPosition = value - new Vector2(corners[2].x, 0f);
        }
    }
}
