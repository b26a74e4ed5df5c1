/*
 * Lays out child UI elements on a columns-by-rows grid sized to this RectTransform, in edit mode
 * too. Each LateUpdate recomputes cellSize and then places every child that has a
 * CanvasGridElement.
 */
using UnityEngine;

[ExecuteAlways]
public class CanvasGrid : MonoBehaviour {
    [Min(1)]
    public int columns;
    [Min(1)]
    public int rows;
    public Vector2 padding;

    private RectTransform rect;
    private float width;
    private float height;
    public Vector2 cellSize;

    // Start is called before the first frame update
    void Start() {
        // CalcDimensions reads rect, so this must be set before the first LateUpdate.
        rect = transform as RectTransform;
        CalcDimensions();
    }

    // Update is called once per frame
    void LateUpdate() {
        CalcDimensions();

        foreach (Transform child in transform) {
            CanvasGridElement element = child.GetComponent<CanvasGridElement>();

            if (element != null) {
                RectTransform childRT = child.transform as RectTransform;
                childRT.pivot = new Vector2(0.5f, 0.5f);

                // Centre of the spanned cells, measured rightwards and downwards from the anchor;
                // for example column {2,1} with a cell width of 100 gives (2+1+1)*100/2 = 200, and
                // a width of 2*100 minus padding.
                float posX = (element.column[0] + element.column[1] + 1) * cellSize.x / 2;
                float posY = (element.row[0] + element.row[1] + 1) * cellSize.y / -2;

                childRT.sizeDelta = new Vector2((element.column[0] - element.column[1] + 1) * cellSize.x - padding.x, (element.row[0] - element.row[1] + 1) * cellSize.y - padding.y);
                childRT.anchoredPosition = new Vector2(posX, posY);
            }
        }
    }

    void CalcDimensions() {
        cellSize = new Vector2(rect.rect.width / columns, rect.rect.height / rows);
    }
}
