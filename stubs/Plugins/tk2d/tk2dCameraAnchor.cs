// Stand-in for 2D Toolkit's camera anchor. The screen has one fixed size, so there is nothing to
// anchor to: the scripts force an update, which leaves the object where the scene put it, and
// switch it off.
public class tk2dCameraAnchor : UnityEngine.MonoBehaviour
{
    public void ForceUpdateTransform() { }
}
