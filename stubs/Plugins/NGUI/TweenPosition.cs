// Stand-in for NGUI's TweenPosition, the characters' idle bob. The scripts only switch it off while
// they move the character and on again after; the stand-in does not bob.
public class TweenPosition : UnityEngine.MonoBehaviour
{
}
