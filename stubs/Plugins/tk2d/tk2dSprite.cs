// Stand-in for 2D Toolkit's sprite: its colour, scale, sorting order and the name of the sprite it
// shows. There is no renderer and no sprite collection: every name is taken.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public string spriteName = "";
    /// <summary>The renderer's sorting order: which sprites it is drawn in front of.</summary>
    public int SortingOrder { get; set; }

    public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = spriteName }; } }

    public bool SetSprite(string name)
    {
        spriteName = name;
        return true;
    }
}

public class tk2dSpriteDefinition
{
    public string name;
}
