// Stand-in for 2D Toolkit's scroll area: a drag that starts on its collider moves contentContainer
// with the pointer, up from 0 to ContentLength - VisibleAreaLength (vertical), or left from 0 by
// as much (horizontal); OnScrollStop is raised when that drag ends.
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

    bool dragging;
    Vector3 startMouse, startContent;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            dragging = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition)).Any(h => h.collider.gameObject == gameObject);
            startMouse = Input.mousePosition;
            startContent = contentContainer.transform.localPosition;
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
        if (scrollAxes == Axes.YAxis)
            p.y = Mathf.Clamp(startContent.y + (Input.mousePosition.y - startMouse.y) / 100f, 0, range);
        else
            p.x = Mathf.Clamp(startContent.x + (Input.mousePosition.x - startMouse.x) / 100f, -range, 0);
        contentContainer.transform.localPosition = p;
    }
}
