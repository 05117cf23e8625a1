// The colouring game (colorGame): PanelColorControl with its canvas, tool buttons, eraser slider,
// the pen tray (PanelColorDown), the stamp tray (PanelColorDownPic),
// the share view, the direct quit and the PanelPush menus.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>Canvas texels are 0.95 / 100 units wide: the 1080x720 texture spans 10.26 x 6.84 units.</summary>
    const float CanvasHalfWidth = 5.13f, CanvasHalfHeight = 3.42f;
    /// <summary>The visible frame, texels 80..1000 by 44..676.</summary>
    const float ViewHalfWidth = 4.37f, ViewHalfHeight = 3.0f;

    static readonly Color[] PenColours =
    {
        new Color(0.9f, 0.1f, 0.1f), new Color(1f, 0.55f, 0f), new Color(1f, 0.9f, 0.1f), new Color(0.2f, 0.7f, 0.2f),
        new Color(0.1f, 0.8f, 0.9f), new Color(0.1f, 0.3f, 0.9f), new Color(0.6f, 0.2f, 0.8f), new Color(1f, 0.5f, 0.7f),
        new Color(0.5f, 0.3f, 0.1f), new Color(0f, 0f, 0f), new Color(0.5f, 0.5f, 0.5f),
    };

    /// <summary>The number of stamps in the stamp trays: stamp/01 to stamp/10.</summary>
    public const int Stamps = 10;

    /// <summary>
    /// The canvas collider "base", and the corners that the script's fields p1..p4 (the canvas) and
    /// viewP1..viewP4 (the visible frame) name: top left, top right, bottom left, bottom right.
    /// </summary>
    static void Corners(MonoBehaviour script, GameObject parent)
    {
        Box(Obj("base", parent, 0, 0, 1), 2 * ViewHalfWidth, 2 * ViewHalfHeight);
        foreach (var (name, w, h) in new[] { ("p", CanvasHalfWidth, CanvasHalfHeight), ("viewP", ViewHalfWidth, ViewHalfHeight) })
            for (int i = 0; i < 4; i++)
                script.GetType().GetField(name + (i + 1)).SetValue(script, Obj(name + (i + 1), parent, i % 2 == 0 ? -w : w, i < 2 ? h : -h));
    }

    /// <summary>A layer of the canvas: a sprite showing a 1080x720 texture of its own.</summary>
    static GameObject Layer(string name, GameObject parent, float z)
    {
        GameObject layer = Obj(name, parent, 0, 0, z);
        layer.transform.localScale = new Vector3(0.95f, 0.95f, 1);
        layer.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(1080, 720) { name = name }, new Rect(0, 0, 1080, 720), new Vector2(0.5f, 0.5f));
        return layer;
    }

    /// <summary>A particle effect: SortOrderPar on the root with three emitter children.</summary>
    static GameObject Particles(string name, GameObject parent)
    {
        GameObject root = Obj(name, parent, 0, 0, -2);
        root.AddComponent<ParticleEmitter>();
        root.AddComponent<ParticleRenderer>();
        SortOrderPar par = root.AddComponent<SortOrderPar>();
        GameObject[] children = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            children[i] = Obj(name + (i + 1), root);
            children[i].AddComponent<ParticleEmitter>();
            children[i].AddComponent<ParticleRenderer>();
            children[i].AddComponent<SortOrder>().sortOrder = 10;
        }
        par.child1 = children[0];
        par.child2 = children[1];
        par.child3 = children[2];
        return root;
    }

    /// <summary>What every painting screen holds: the eraser band, the particle effects and the photo flash.</summary>
    static void Effects(dynamic control, GameObject parent)
    {
        control.eraserWhite = Obj("eraserWhite", parent, 0, 6.3f);
        control.eraserTX = Particles("eraserTX", parent);
        control.touchTX = Particles("touchTX", parent);
        GameObject flash = Obj("flash", parent, 0, 0, -4);
        flash.AddComponent<tk2dSprite>();
        flash.SetActive(false);
        control.flash = flash;
    }

    static GameObject StampAnimation(string name, params string[] stamps)
    {
        GameObject root = Obj(name, null, 0, 0, -3);
        Animator(root, System.Array.ConvertAll(stamps, s => s + ":1"));
        return Host.MakeTemplate(root);
    }

    /// <summary>
    /// The PanelPush menu: "fanhui" (back: close, quit and three other pictures) or "push" (more
    /// pictures: close and three pictures). The pictures scroll sideways in content.
    /// </summary>
    static GameObject PushDialog(bool withQuit)
    {
        GameObject root = Obj("panelPush", null, 0, 0, -5);
        Box(root, 9.6f, 6.4f).center = new Vector3(0, 0, 0.5f);
        PanelPush push = root.AddComponent<PanelPush>();
        GameObject content = Obj("content", root, 0, -0.4f, -0.1f);
        tk2dUIScrollableArea area = root.AddComponent<tk2dUIScrollableArea>();
        area.contentContainer = content;
        area.scrollAxes = tk2dUIScrollableArea.Axes.XAxis;
        area.VisibleAreaLength = 9.6f;
        push.content = content;
        push.up = Obj("up", root, 0, 2.4f, -0.2f);
        push.down = Obj("down", root, 0, -2.6f, -0.2f);
        push.bannerTop = Obj("bannerTop", push.up, 0, 0.6f);
        push.buttonClose = Obj("buttonClose", push.up, 3.8f, 0, -0.1f);
        Button(push.buttonClose, root, "onButtonClose", 0.8f, 0.8f);
        if (withQuit) Button(Obj("buttonQuit", push.down, 0, 0, -0.1f), root, "onButtonQuit", 1.6f, 0.8f);
        push.images = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            push.images[i] = Obj("image" + (i + 1), content);
            Box(push.images[i], 4.55f, 3f);
            push.images[i].AddComponent<tk2dSprite>();
            push.images[i].AddComponent<MeshRenderer>().enabled = false;
            push.images[i].AddComponent<tk2dUIItem>();
        }
        return Host.MakeTemplate(root);
    }

    /// <summary>A tray at the bottom: its collider in front of its buttons takes the press, and its content scrolls sideways.</summary>
    static GameObject Tray(string name, GameObject parent, out GameObject content)
    {
        GameObject tray = Obj(name, parent, -4.8f, -2.75f);
        Box(tray, 8f, 1.2f).center = new Vector3(4.8f, 0, -3);
        tray.AddComponent<tk2dCameraAnchor>();
        content = Obj("content", tray);
        tk2dUIScrollableArea area = tray.AddComponent<tk2dUIScrollableArea>();
        area.contentContainer = content;
        area.scrollAxes = tk2dUIScrollableArea.Axes.XAxis;
        area.VisibleAreaLength = 9.6f;
        area.ContentLength = 9.6f;
        return tray;
    }

    /// <summary>The colour pens: buttonColor (the clear pen) first, then one pen a colour.</summary>
    static GameObject[] Pens(GameObject content)
    {
        var pens = new GameObject[PenColours.Length + 1];
        for (int i = 0; i < pens.Length; i++)
        {
            GameObject pen = Obj(i == 0 ? "buttonColor" : "pen" + i.ToString("00"), content);
            pen.tag = "colorButton";
            Box(pen, 0.6f, 1f);
            pen.AddComponent<tk2dSprite>().color = i == 0 ? Color.white : PenColours[i - 1];
            Animator(Obj("face", pen), "an1", "an2", "an3", "an4");
            Animator(Obj("mouse", pen), "mouse");
            Obj("s", pen).AddComponent<tk2dSprite>();
            pens[i] = pen;
        }
        return pens;
    }

    /// <summary>The stamps 01..NN (or other tray buttons PREFIX+NN from first on), tagged colorButton, in a row.</summary>
    static GameObject[] StampButtons(GameObject content, string prefix = "stamp", int first = 1, int count = Stamps)
    {
        var stamps = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            stamps[i] = Obj(prefix + (first + i).ToString("00"), content, 1 + 0.8f * i, 0.053f, -2);
            stamps[i].tag = "colorButton";
            Box(stamps[i], 0.8f, 0.8f);
            stamps[i].AddComponent<tk2dSprite>().SetSprite((first + i).ToString("00"));
        }
        return stamps;
    }

    static GameObject ToolButton(string name, GameObject parent, GameObject target, string message, float y)
    {
        GameObject button = Obj(name, parent, 0, y, -2);
        Button(button, target, message, 0.7f, 0.7f);
        return button;
    }

    static void BuildColorGame()
    {
        GameObject root = Obj("panel_color", null);
        root.AddComponent<tk2dCameraAnchor>();
        PanelColorControl pcc = root.AddComponent<PanelColorControl>();
        pcc.panelExitInstantiate = ExitDialog();
        pcc.panelPushInstantiate = PushDialog(true);
        pcc.panelPushInstantiate2 = PushDialog(false);
        pcc.picAnInstantiate1 = StampAnimation("picAn1", "01", "05", "06");
        pcc.picAnInstantiate2 = StampAnimation("picAn2", "03", "10");

        pcc.baseGO = Obj("baseGO", root, 0, 0, 0.3f);
        pcc.draw = Layer("draw", root, 0.2f);
        pcc.drawPic = Layer("drawPic", root, 0.1f);
        Corners(pcc, root);

        pcc.panel_left = Obj("panel_left", root, -4.585f, 0);
        pcc.panel_right = Obj("panel_right", root, 4.585f, 0);
        pcc.buttonColor = ToolButton("buttonColor", pcc.panel_left, root, "onColor", 2.4f);
        pcc.buttonHand = ToolButton("buttonHand", pcc.panel_left, root, "onHand", 1.5f);
        pcc.buttonPic = ToolButton("buttonPic", pcc.panel_left, root, "onPic", 0.6f);
        pcc.buttonEraser = ToolButton("buttonEraser", pcc.panel_left, root, "onEraser", -0.3f);
        pcc.buttonLine = ToolButton("buttonLine", pcc.panel_left, root, "onLine", -1.2f);
        ToolButton("buttonMenu", pcc.panel_right, root, "onMenu", 2.6f);
        ToolButton("buttonPush", pcc.panel_right, root, "onButtonPush", 1.8f);
        ToolButton("buttonUndo", pcc.panel_right, root, "onUndo", -1.8f);
        ToolButton("buttonShare", pcc.panel_right, root, "onShare", -2.6f);
        pcc.panel_share = ShareAndQuit(root, root);
        pcc.sliderTop = Obj("sliderTop", pcc.panel_right, 0, 1.2f);
        pcc.sliderDown = Obj("sliderDown", pcc.panel_right, 0, -1.2f);
        pcc.slider = Obj("buttonMove", pcc.panel_right, 0, 1.2f, -2);
        Box(pcc.slider, 0.6f, 0.4f);

        Effects(pcc, root);
        pcc.touch3 = Obj("touch3", root);
        pcc.bgSprite = Obj("bgSprite", root, 0, 0, 2);
        pcc.bgSprite.AddComponent<tk2dSprite>();
        pcc.bgSpriteDown = Obj("bgSpriteDown", root, 0, -3, 2);

        // panel_downAll slides back to y 0 (PanelColorControl's panelDownPosSave); the trays sit in it at the bottom.
        pcc.panel_downAll = Obj("panel_downAll", root, 0, 0, -1);
        pcc.panel_down = Tray("panel_down", pcc.panel_downAll, out GameObject penContent);
        PanelColorDown down = pcc.panel_down.AddComponent<PanelColorDown>();
        down.buttons = Pens(penContent);
        down.currentButton = down.buttons[1];
        pcc.currentColor = PenColours[0];
        down.hand = Obj("hand", penContent);
        down.touchTX = pcc.touchTX;

        pcc.panel_downPic = Tray("panel_downPic", pcc.panel_downAll, out GameObject stampContent);
        PanelColorDownPic downPic = pcc.panel_downPic.AddComponent<PanelColorDownPic>();
        downPic.currentButton = StampButtons(stampContent)[0];
    }
}
