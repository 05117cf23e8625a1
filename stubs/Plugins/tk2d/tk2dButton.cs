// Stand-in for 2D Toolkit's button: a click (press and release) on its collider sends its message
// to its target, while it is enabled. A collider nearer the camera takes the click instead.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
    public GameObject targetObject;
    public string messageName = "";
    /// <summary>The sprite shown while pressed; there is no renderer to show it.</summary>
    public string buttonDownSprite = "";

    bool pressed;

    void Update()
    {
        if (Input.GetMouseButtonDown(0)) pressed = UnderMouse(gameObject);
        else if (Input.GetMouseButtonUp(0))
        {
            if (pressed && UnderMouse(gameObject) && targetObject != null) targetObject.SendMessage(messageName);
            pressed = false;
        }
    }

    /// <summary>Whether the object's own collider is the nearest under the mouse.</summary>
    internal static bool UnderMouse(GameObject go)
    {
        RaycastHit hit;
        return Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider.gameObject == go;
    }
}
