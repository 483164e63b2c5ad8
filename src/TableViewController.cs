using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scroll list base: one cell per _tableData entry, cloned from the cell prefab under the
/// scroll content and laid end to end, top-down when the cell height is non-zero, else left
/// to right. Cells beyond the data are disabled and kept for reuse.
/// </summary>
public abstract class TableViewController<T> : ViewController
{
    // Its root carries the TableViewCell<T> subclass.
    [SerializeField] private GameObject _cellBase;

    protected List<T> _tableData = new List<T>();

    // The live cells in row order.
    protected LinkedList<TableViewCell<T>> _cells = new LinkedList<TableViewCell<T>>();

    // Every cell made so far; the first _cells.Count are live.
    private List<TableViewCell<T>> _cellList = new List<TableViewCell<T>>();

    private ScrollRect _cachedScrollRect;

    protected ScrollRect CachedScrollRect
    {
        get
        {
            if (_cachedScrollRect == null)
            {
                _cachedScrollRect = GetComponent<ScrollRect>();
            }
            return _cachedScrollRect;
        }
    }

    protected virtual void Awake()
    {
        _cachedScrollRect = GetComponent<ScrollRect>();
    }

    protected virtual float CellHeightAtIndex(int index)
    {
        return 0.0f;
    }

    protected virtual float CellWidthAtIndex(int index)
    {
        return 0.0f;
    }

    protected void UpdateContents()
    {
        _cells.Clear();

        float position = 0.0f;
        bool isVertical = CellHeightAtIndex(0) > 0.0f;
        for (int i = 0; i < _tableData.Count; ++i)
        {
            TableViewCell<T> cell = i < _cellList.Count ? _cellList[i] : CreateCell();
            if (cell == null)
            {
                break;
            }

            cell._dataIndex = i;
            if (isVertical)
            {
                float height = CellHeightAtIndex(i);
                cell.Height = height;
                cell.Top = new Vector2(cell.Top.x, -position);
                position += height;
            }
            else
            {
                float width = CellWidthAtIndex(i);
                cell.Width = width;
                cell.Left = new Vector2(position, cell.Left.y);
                position += width;
            }

            cell.gameObject.SetActive(true);
            cell.UpdateContent(_tableData[i]);
            _cells.AddLast(cell);
        }

        for (int i = _cells.Count; i < _cellList.Count; ++i)
        {
            _cellList[i].DisableContent();
            _cellList[i].gameObject.SetActive(false);
        }

        RectTransform content = CachedScrollRect.content;
        Vector2 size = content.sizeDelta;
        if (isVertical)
        {
            size.y = position;
        }
        else
        {
            size.x = position;
        }
        content.sizeDelta = size;
    }

    protected void SelectContent(T item)
    {
        foreach (TableViewCell<T> cell in _cells)
        {
            cell.SelectContent(item);
        }
    }

    private TableViewCell<T> CreateCell()
    {
        if (_cellBase == null)
        {
            return null;
        }

        GameObject cellObj = Instantiate(_cellBase);
        cellObj.transform.SetParent(CachedScrollRect.content, false);

        TableViewCell<T> cell = cellObj.GetComponent<TableViewCell<T>>();
        if (cell == null)
        {
            Destroy(cellObj);
            return null;
        }

        cell.Initialize();
        _cellList.Add(cell);
        return cell;
    }
}
