// Stand-in for 2D Toolkit's UI item: a click (press and release) on its collider, when that collider
// is the nearest one under the pointer, raises OnClickUIItem.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event System.Action<tk2dUIItem> OnClickUIItem;

    bool pressed;

    void Update()
    {
        if (Input.GetMouseButtonDown(0)) pressed = UnderMouse();
        else if (Input.GetMouseButtonUp(0))
        {
            if (pressed && UnderMouse() && OnClickUIItem != null) OnClickUIItem(this);
            pressed = false;
        }
    }

    bool UnderMouse()
    {
        RaycastHit hit;
        return Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider.gameObject == gameObject;
    }
}
