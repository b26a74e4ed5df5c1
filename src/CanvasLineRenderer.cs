/*
 * Draws a straight line on a canvas by stretching and rotating this Image's RectTransform between
 * two points. The points are either set directly or taken from two scene objects, which are
 * projected through the main camera into canvas coordinates. Init fixes the pivot at the left edge
 * so the rect grows from start, and Load lets a caller initialise and place the line at once
 * instead of waiting for Start and Update.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class CanvasLineRenderer : MonoBehaviour
{
    public GameObject startReference;
    public GameObject endReference;
    public Vector2 start;
    public Vector2 end;
    public Vector2 canvasRect;
    public float width = 1f;

    Image image;
    RectTransform rectTransform;


    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    public void Init() {
        this.image = GetComponent<Image>();
        this.rectTransform = transform as RectTransform;
        this.rectTransform.sizeDelta = new Vector2(this.width, this.rectTransform.rect.height);
        // With the pivot at the left middle, placing the rect at start and setting its width to
        // the distance makes it reach end.
        this.rectTransform.pivot = new Vector2(0, 0.5f);
    }

    public void Load() {
        Init();
        UpdatePosition();
    }

    // Update is called once per frame
    void Update()
    {
        UpdatePosition();
    }

    private void UpdatePosition() {
        if(startReference != null) {
            Vector2 viewportPoint = Camera.main.WorldToViewportPoint(startReference.transform.position);
            // Viewport 0..1 is scaled by canvasRect and shifted so the canvas centre is the
            // origin; for example viewport (0.75, 0.5) on an 800x600 canvas gives (200, 0).
            start = new Vector2(viewportPoint.x * canvasRect.x - (canvasRect.x * 0.5f), viewportPoint.y * canvasRect.y - (canvasRect.y * 0.5f));
        }

        if(endReference != null) {
            Vector2 viewportPoint = Camera.main.WorldToViewportPoint(endReference.transform.position);
            end = new Vector2(viewportPoint.x * canvasRect.x - (canvasRect.x * 0.5f), viewportPoint.y * canvasRect.y - (canvasRect.y * 0.5f));
        }

        float distance = Vector2.Distance(start, end);
        rectTransform.sizeDelta = new Vector2(distance, this.width);

        
        Vector2 newPos = start;
        rectTransform.anchoredPosition = newPos;

        // Only whether start.x < end.x changes the result, because both y branches set the same
        // values. For start (0,0) and end (3,4), the distance is 5 and deslocamento is -4, and
        // -asin(-0.8) gives about 53.13 degrees. When end lies to the left, the x scale of -1
        // mirrors the rect and the angle's sign flips.
        float deslocamento = (start - end).y;
        if(start.y < end.y) {
            if(start.x < end.x) {
                rectTransform.localScale = new Vector3(1, 1, 1);
                rectTransform.rotation = Quaternion.Euler(0, 0, -Mathf.Asin(deslocamento/distance) * (180/Mathf.PI));
            }else {
                rectTransform.localScale = new Vector3(-1, 1, 1);
                rectTransform.rotation = Quaternion.Euler(0, 0, Mathf.Asin(deslocamento/distance) * (180/Mathf.PI));
            }
        } else {
            if(start.x < end.x) {
                rectTransform.localScale = new Vector3(1, 1, 1);
                rectTransform.rotation = Quaternion.Euler(0, 0, -Mathf.Asin(deslocamento/distance) * (180/Mathf.PI));
            }else {
                rectTransform.localScale = new Vector3(-1, 1, 1);
                rectTransform.rotation = Quaternion.Euler(0, 0, Mathf.Asin(deslocamento/distance) * (180/Mathf.PI));
            }
        }
    }
}
