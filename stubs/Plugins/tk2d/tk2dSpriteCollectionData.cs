// Stand-in for 2D Toolkit's sprite collection. Only src/tk2dRuntime/ISpriteCollectionForceBuild.cs
// names it, and nothing implements that interface, so it holds nothing.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour { }
