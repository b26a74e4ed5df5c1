using UnityEngine;

[ExecuteAlways]
public class CanvasGridElement : MonoBehaviour
{
    public int[] column = new int[2];
    public int[] row = new int[2];
    public CanvasGrid parent;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (parent != null) {
            // Index 0 is kept inside the grid and index 1 is held at or below index 0, which keeps
            // every span at least one cell.
            column[0] = Mathf.Clamp(column[0], 0, parent.columns-1);
            column[1] = Mathf.Clamp(column[1], 0, column[0]);
            row[0] = Mathf.Clamp(row[0], 0, parent.rows-1);
            row[1] = Mathf.Clamp(row[1], 0, row[0]);
        }
    }
}
