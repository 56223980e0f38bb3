/*
 * Sizes the cells of the GridLayoutGroup on this object so a set number of columns and/or rows
 * fills the parent's RectTransform. Start caches both components and applies the sizing once.
 * Update repeats the same arithmetic every frame, also in the editor because of ExecuteInEditMode,
 * so resizing the parent is followed. Each axis has its own flag, and an axis left off keeps the
 * grid's current cell size.
 */
using UnityEngine;

using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(GridLayoutGroup))]
public class AutoGridLayoutGroup : MonoBehaviour
{
    [SerializeField]
    private bool _useXSpace;
    /// <summary>
    /// Margin on each side of the row: it is subtracted twice, once for the left and once for the
    /// right.
    /// </summary>
    [SerializeField]
    private float _XSpace;
    [SerializeField]
    private int _numberColums;

    [SerializeField]
    private bool _useYSpace;
    [SerializeField]
    private float _YSpace;
    [SerializeField]
    private int _numberRows;

    private GridLayoutGroup _gridLayoutGroup;
    private RectTransform _rectTransform;

    /// <summary>
    /// Gathers both axes before one assignment, because cellSize is set as a whole Vector2.
    /// </summary>
    private Vector2 _cellSize;

    private void Start()
    {
        _gridLayoutGroup = GetComponent<GridLayoutGroup>();
        if (transform.parent != null)
        {
            _rectTransform = transform.parent.GetComponent<RectTransform>();
        }

        if (_gridLayoutGroup != null && _rectTransform != null)
        {
            float width = _rectTransform.rect.width;
            float height = _rectTransform.rect.height;

            // Between n columns there are n - 1 gaps. With width 1000, _XSpace 20, spacing.x 10, 4
            // columns and no padding, the result is (1000 - 40 - 30 - 0) / 4 = 232.5.
            float widthCell = (width - (_XSpace * 2) - (_gridLayoutGroup.spacing.x * (_numberColums - 1)) -
                                _gridLayoutGroup.padding.horizontal) / _numberColums;
            float heightCell = (height - (_YSpace * 2) - (_gridLayoutGroup.spacing.y * (_numberRows - 1)) -
                                _gridLayoutGroup.padding.vertical) / _numberRows;

            if (_useXSpace)
            {
                _cellSize.x = widthCell;
            }
            else
            {
                // The axis is off, so the grid's own cell width is written back unchanged.
                _cellSize.x = _gridLayoutGroup.cellSize.x;
            }

            if (_useYSpace)
            {
                _cellSize.y = heightCell;
            }
            else
            {
                _cellSize.y = _gridLayoutGroup.cellSize.y;
            }

            _gridLayoutGroup.cellSize = _cellSize;
        }
    }

    private void Update()
    {
        // Reads the parent's rect again every frame, so the cell size follows parent resizes.
        float width = transform.parent.GetComponent<RectTransform>().rect.width;
        float height = transform.parent.GetComponent<RectTransform>().rect.height;

        float widthCell = (width - (_XSpace * 2) - (_gridLayoutGroup.spacing.x * (_numberColums - 1)) - GetComponent<GridLayoutGroup>().padding.horizontal) / _numberColums;
        float heightCell = (height - (_YSpace * 2) - (GetComponent<GridLayoutGroup>().spacing.y * (_numberRows - 1)) - GetComponent<GridLayoutGroup>().padding.vertical) / _numberRows;

        if (_useXSpace)
        {
            _cellSize.x = widthCell;
        }
        else
        {
            _cellSize.x = GetComponent<GridLayoutGroup>().cellSize.x;
        }

        if (_useYSpace)
        {
            _cellSize.y = heightCell;
        }
        else
        {
            _cellSize.y = GetComponent<GridLayoutGroup>().cellSize.y;
        }

        GetComponent<GridLayoutGroup>().cellSize = _cellSize;
    }
}
