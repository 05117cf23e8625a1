// Stand-in for 2D Toolkit's UI item: a click (press and release) on its collider raises
// OnClickUIItem, while it is enabled. A collider nearer the camera takes the click instead, and a
// drag that scrolls the item's scroll area cancels it.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event System.Action<tk2dUIItem> OnClickUIItem;

    bool pressed;

    void Update()
    {
        if (Input.GetMouseButtonDown(0)) pressed = tk2dButton.UnderMouse(gameObject);
        else if (Input.GetMouseButtonUp(0))
        {
            tk2dUIScrollableArea area = null;
            for (Transform t = transform.parent; t != null && area == null; t = t.parent) area = t.GetComponent<tk2dUIScrollableArea>();
            if (pressed && tk2dButton.UnderMouse(gameObject) && (area == null || !area.Scrolled) && OnClickUIItem != null) OnClickUIItem(this);
            pressed = false;
        }
    }
}
