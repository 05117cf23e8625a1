// Stand-in for 2D Toolkit's sprite: its colour and scale. There is no renderer.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
}
