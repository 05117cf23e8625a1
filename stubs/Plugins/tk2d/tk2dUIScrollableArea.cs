// Stand-in for 2D Toolkit's vertical scroll area: a drag that starts on its collider moves
// contentContainer up or down with the pointer, from 0 to ContentLength - VisibleAreaLength.
using System.Linq;
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
    public GameObject contentContainer;
    public float ContentLength;
    public float VisibleAreaLength;

    bool dragging;
    float startMouseY, startContentY;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            dragging = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition)).Any(h => h.collider.gameObject == gameObject);
            startMouseY = Input.mousePosition.y;
            startContentY = contentContainer.transform.localPosition.y;
        }
        else if (Input.GetMouseButtonUp(0)) dragging = false;
        if (!dragging) return;
        // The camera shows 100 pixels a unit.
        float y = Mathf.Clamp(startContentY + (Input.mousePosition.y - startMouseY) / 100f, 0, System.Math.Max(0, ContentLength - VisibleAreaLength));
        Vector3 p = contentContainer.transform.localPosition;
        contentContainer.transform.localPosition = new Vector3(p.x, y, p.z);
    }
}
