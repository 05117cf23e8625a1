// Stand-in for 2D Toolkit's scroll area: a drag that starts on its collider moves contentContainer
// with the pointer, up from 0 to ContentLength - VisibleAreaLength (vertical), or left from 0 by
// as much (horizontal); OnScrollStop is raised when that drag ends. Once the pointer has moved more
// than a small distance along the axis, the drag has scrolled, and the press on an item in the
// area clicks nothing.
using System.Linq;
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
    public enum Axes { XAxis, YAxis }

    public GameObject contentContainer;
    public float ContentLength;
    public float VisibleAreaLength;
    public Axes scrollAxes = Axes.YAxis;
    public event System.Action OnScrollStop;

    /// <summary>Whether the last drag on the area moved the pointer beyond a small distance.</summary>
    internal bool Scrolled;

    bool dragging;
    Vector3 startMouse, startContent;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            dragging = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition)).Any(h => h.collider.gameObject == gameObject);
            startMouse = Input.mousePosition;
            startContent = contentContainer.transform.localPosition;
            Scrolled = false;
        }
        else if (Input.GetMouseButtonUp(0) && dragging)
        {
            dragging = false;
            if (OnScrollStop != null) OnScrollStop();
        }
        if (!dragging) return;
        // The camera shows 100 pixels a unit.
        float range = System.Math.Max(0, ContentLength - VisibleAreaLength);
        Vector3 p = contentContainer.transform.localPosition;
        Vector3 moved = Input.mousePosition - startMouse;
        if (System.Math.Abs(scrollAxes == Axes.YAxis ? moved.y : moved.x) > 10) Scrolled = true;
        if (scrollAxes == Axes.YAxis)
            p.y = Mathf.Clamp(startContent.y + (Input.mousePosition.y - startMouse.y) / 100f, 0, range);
        else
            p.x = Mathf.Clamp(startContent.x + (Input.mousePosition.x - startMouse.x) / 100f, -range, 0);
        contentContainer.transform.localPosition = p;
    }
}
