/*
 * Keeps a screen-edge arrow pointing at this object whenever it is outside the margin rectangle or
 * behind the camera. Update rebuilds two points one unit in front of and behind the camera.
 * IndicateObject then decides which side the object is on and projects it to the screen. It places
 * the arrow where the line from the screen centre toward the object meets the margin rectangle,
 * and rotates the arrow from its place on that edge. The arrow is hidden when the object is in
 * front and well inside the screen.
 */
using UnityEngine;

public class Indicator : MonoBehaviour {
    public GameObject player;
    public GameObject arrow;
    public int margin = 100;
    private Camera mainCamera;
    private Vector3 frontVectorCamera;
    private Vector3 backVectorCamera;
    private int resX;
    /// <summary>
    /// Screen size is captured once in Start, so later resolution changes are not picked up.
    /// </summary>
    private int resY;

    void Start()
    {
        mainCamera = Camera.main;
        resX = Screen.width;
        resY = Screen.height;
    }

    void Update()
    {
        // Points one unit ahead of and behind the camera along its forward axis.
        frontVectorCamera = new Vector3(mainCamera.transform.position.x + mainCamera.transform.forward.x, mainCamera.transform.position.y + mainCamera.transform.forward.y, mainCamera.transform.position.z + mainCamera.transform.forward.z);
        backVectorCamera = new Vector3(mainCamera.transform.position.x - mainCamera.transform.forward.x, mainCamera.transform.position.y - mainCamera.transform.forward.y, mainCamera.transform.position.z - mainCamera.transform.forward.z);

        IndicateObject();
    }

    void IndicateObject()
    {
        float distanceToFront = Vector3.Distance(frontVectorCamera, gameObject.transform.position);
        float distanceToBack = Vector3.Distance(backVectorCamera, gameObject.transform.position);
        // Being closer to the back point means the object lies behind the camera plane, and equal
        // distances also count as behind. Its projection is then mirrored, so the side tests below
        // swap.
        bool isBehind = (distanceToFront < distanceToBack) ? false : true;
        Vector3 playerScreenpoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);

        // Picks the right or left margin column, and likewise the top or bottom margin row, each
        // swapped when the object is behind.
        float xIndicator = ((playerScreenpoint.x > resX / 2) && !isBehind) ||
            ((playerScreenpoint.x <= resX / 2) && isBehind) ? resX - margin : margin;

        float yIndicator = ((playerScreenpoint.y > resY / 2) && !isBehind) ||
            ((playerScreenpoint.y <= resY / 2) && isBehind) ? resY - margin : margin;

        // Finds where the line from the screen centre through the projected point crosses the
        // chosen row (xIndicator2) and the chosen column (yIndicator2). At 1000x800 with margin
        // 100, a point at (1300, 500) in front gives row 700 and xIndicator2 2900, which is off
        // the band, so the arrow goes to column 900 at yIndicator2 = 100/800*400+400 = 450.
        float xIndicator2 = ((yIndicator - resY / 2) * (playerScreenpoint.x - resX / 2) / (playerScreenpoint.y - resY / 2)) + resX / 2;
        float yIndicator2 = ((playerScreenpoint.y - resY / 2) / (playerScreenpoint.x - resX / 2) * (xIndicator - resX / 2)) + resY / 2;

        arrow.transform.position = ((xIndicator2 > resX - margin) || (xIndicator2 < margin)) ?
            new Vector2(xIndicator, yIndicator2) : new Vector2(xIndicator2, yIndicator);

        // Exact comparisons hold because the chosen column value is assigned unchanged. The left
        // edge runs from 135° at the bottom to 45° at the top and the right edge from -135° to
        // -45°; the bottom row runs from 135° to 225°, and otherwise the top row runs from 45° to
        // -45°.
        if (arrow.transform.position.x == margin)
        {
            arrow.transform.eulerAngles = new Vector3(0f, 0f, RemapValueRange(arrow.transform.position.y, margin, resY - margin, 135f, 45f));
        }
        else if (arrow.transform.position.x == resX - margin)
        {
            arrow.transform.eulerAngles = new Vector3(0f, 0f, RemapValueRange(arrow.transform.position.y, margin, resY - margin, -135f, -45f));
        }
        else if (arrow.transform.position.y == margin)
        {
            arrow.transform.eulerAngles = new Vector3(0f, 0f, RemapValueRange(arrow.transform.position.x, margin, resX - margin, 135f, 225f));
        }
        else
        {
            arrow.transform.eulerAngles = new Vector3(0f, 0f, RemapValueRange(arrow.transform.position.x, margin, resX - margin, 45f, -45f));
        }

        // The arrow shows unless the point is in front and strictly inside the margin rectangle;
        // the activeSelf checks skip redundant SetActive calls.
        if (playerScreenpoint.x > margin && playerScreenpoint.x < resX - margin && playerScreenpoint.y > margin && playerScreenpoint.y < resY - margin && !isBehind)
        {

            if (arrow.activeSelf)
            {
                arrow.SetActive(false);
            }
        }
        else if (!arrow.activeSelf)
        {
            arrow.SetActive(true);
        }

    }

    /// <summary>
    /// Linear map: the earlier arrow at y 450 on the right edge maps 100..700 to -135..-45 as -135
    /// + 350*90/600 = -82.5. Needs rangeFromMax to differ from rangeFromMin, which means the screen
    /// must be larger than twice the margin.
    /// </summary>
    float RemapValueRange(float value, float rangeFromMin, float rangeFromMax,
        float rangeToMin, float rangeToMax)
    {
        return (rangeToMin + (value - rangeFromMin) *
            (rangeToMax - rangeToMin) / (rangeFromMax - rangeFromMin));
    }
}
