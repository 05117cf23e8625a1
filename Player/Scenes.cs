// The scenes, built in code: each holds only what the scripts reach (objects by field, tag, name and
// child name, the components the scripts get from them, buttons wired to the handlers, colliders
// where taps land, and positions only where hit tests need them). Prefabs are templates held
// outside the scene. Art is left out; clips are silent.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    public const string StartUp = "start";
    /// <summary>The tag of AndroidUnityInteraction.go, which the game uses as its bundle key.</summary>
    public const string BundleKey = "bundleKey";

    public static readonly string[] Names =
        { StartUp, "home", "selectColor2", "colorGame", "selectPaint", "selectPaintMap", "paintGameFree", "paintGameLine", "checkColor" };

    public static void Build(string name)
    {
        if (name == StartUp) BuildStartUp();
        else if (name == "home") BuildHome();
        else if (name == "selectColor2") BuildSelectColor();
        else if (name == "colorGame") BuildColorGame();
        else if (name == "checkColor") Obj("checkColor", null).AddComponent<CheckColor>();
        else if (name == "selectPaint") BuildSelectPaint();
        else if (name == "selectPaintMap") BuildSelectPaintMap();
        else if (name == "paintGameFree") BuildPaintFree();
        else if (name == "paintGameLine") BuildPaintLine();
        GameObject camera = Obj("Main Camera", null, 0, 0, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }

    // ---- helpers

    static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static BoxCollider Box(GameObject go, float width, float height)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, 0.1f);
        return box;
    }

    static tk2dButton Button(GameObject go, GameObject target, string message, float width, float height)
    {
        Box(go, width, height);
        tk2dButton button = go.AddComponent<tk2dButton>();
        button.targetObject = target;
        button.messageName = message;
        return button;
    }

    /// <summary>An animator with clips "name:seconds" (played once) or "name" (looping); the first is the default.</summary>
    static tk2dSpriteAnimator Animator(GameObject go, params string[] clips)
    {
        tk2dSpriteAnimator animator = go.AddComponent<tk2dSpriteAnimator>();
        animator.clips = clips.Select(c => c.Split(':')).Select(c => new tk2dSpriteAnimationClip
        {
            name = c[0],
            loop = c.Length == 1,
            length = c.Length == 1 ? 1f : float.Parse(c[1], System.Globalization.CultureInfo.InvariantCulture),
        }).ToArray();
        return animator;
    }

    /// <summary>An object with a button to the handler on the scene's root panel and an animator with the clips.</summary>
    static GameObject Clipped(GameObject parent, string name, string message, float x, float y, float width, float height, params string[] clips)
    {
        GameObject go = Obj(name, parent, x, y);
        Button(go, parent.transform.root.gameObject, message, width, height);
        Animator(go, clips);
        return go;
    }

    /// <summary>
    /// A painting screen's share view (panel_share, a button for each share handler) and its direct
    /// quit (buttonExit, onQuit), in a row along the top, answered by the screen's root panel.
    /// </summary>
    static GameObject ShareAndQuit(GameObject parent, GameObject root)
    {
        GameObject share = Obj("panel_share", parent, 0, 2.9f);
        string[] handlers = { "onWeChat", "onQQ", "onFriend", "onFaceBook" };
        for (int i = 0; i < handlers.Length; i++)
            Button(Obj("button" + handlers[i].Substring(2), share, -1.6f + 0.8f * i, 0, -2), root, handlers[i], 0.7f, 0.7f);
        Button(Obj("buttonExit", parent, 1.6f, 2.9f, -2), root, "onQuit", 0.7f, 0.7f);
        return share;
    }

    static AudioClip Silence(string name, float seconds = 1f)
    {
        return AudioClip.Create(name, (int)(8000 * seconds), 1, 8000, false);
    }

    // ---- the start-up scene

    static void BuildStartUp()
    {
        GameObject key = Obj("bundleKey", null);
        key.tag = BundleKey;

        GameObject android = Obj("AndroidAndUnity", null);
        android.tag = "Android";
        AndroidUnityInteraction aui = android.AddComponent<AndroidUnityInteraction>();
        aui.go = key;
        aui.isSDK = true;

        GameObject audio = Obj("audio", null);
        audio.tag = "audio";
        ItselfAudio itselfAudio = audio.AddComponent<ItselfAudio>();
        foreach (FieldInfo f in typeof(ItselfAudio).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(itselfAudio, Silence(f.Name));
        foreach (FieldInfo f in typeof(ItselfAudio).GetFields().Where(f => f.FieldType == typeof(AudioSource)))
            f.SetValue(itselfAudio, audio.AddComponent<AudioSource>());
        itselfAudio.m_AudioBG.clip = Silence("bg", 60f);
        itselfAudio.m_AudioBG.loop = true;
        itselfAudio.m_AudioEraserBar.clip = Silence("eraserBar");
        itselfAudio.m_AudioPenBar.clip = Silence("penBar");
        itselfAudio.effects = new AudioClip[24];
        itselfAudio.haha = new AudioClip[12];
        itselfAudio.picPaint = Enumerable.Range(1, Stamps).Select(n => Silence("picPaint" + n)).ToArray();

        Obj("ADControl", null).AddComponent<ADControlInterface>();
        Obj("KeyMonitor", null).AddComponent<ItselfKeyMonitor>();
        Obj("MessengerHelper", null).AddComponent<MessengerHelper>();

        GameObject locker = Obj("locker", null, 0, 0, -9);
        locker.tag = "locker";
        Box(locker, 9.6f, 6.4f).enabled = false;
        locker.AddComponent<Itself>();

        GameObject masker = Obj("masker", null, 0, 0, -8);
        masker.tag = "masker";
        masker.AddComponent<ItselfMask>();
        masker.AddComponent<MeshRenderer>().enabled = false;

        Obj("PreLoad", null).AddComponent<PreLoad>();
    }

    // ---- prefabs

    /// <summary>The PanelExit dialog: a child for each kind, its buttons answering "close" or "quit".</summary>
    static GameObject ExitDialog()
    {
        GameObject root = Obj("panelExit", null, 0, 0, -5);
        root.AddComponent<PanelExit>();
        foreach (string kind in new[] { "tuichu", "xiuxi", "fanhui" })
        {
            GameObject variant = Obj(kind, root);
            Box(variant, 9.6f, 6.4f);
            if (kind != "xiuxi") Button(Obj("buttonClose", variant, -1.2f, -1, -1), root, "onButtonClose", 1.6f, 0.8f);
            Button(Obj("buttonQuit", variant, kind == "xiuxi" ? 0 : 1.2f, -1, -1), root, "onButtonQuit", 1.6f, 0.8f);
        }
        return Host.MakeTemplate(root);
    }

    static GameObject Bubble()
    {
        GameObject bubble = Obj("qiPao", null);
        bubble.AddComponent<tk2dSprite>();
        return Host.MakeTemplate(bubble);
    }

    // ---- home

    /// <summary>The rabbit or the fox: a group holding the character (idle clips NAME2, NAME3; NAME1 to leave) and its shadow.</summary>
    static GameObject Character(GameObject panel, string n, float x, string clips, out GameObject role, out GameObject shadow)
    {
        GameObject item = Obj("role" + n + "Item", panel, x, -0.4f);
        role = Clipped(item, "role" + n, "onRole" + n, 0, 0, 1.6f, 2.2f, clips + "1:1", clips + "2:2", clips + "3:2");
        shadow = Obj("role" + n + "Shadow", item, 0, -1.2f);
        shadow.AddComponent<tk2dSprite>();
        return item;
    }

    static GameObject Fish(GameObject panel, string name, string message, float x, float y, string clips)
    {
        GameObject fish = Clipped(panel, name, message, x, y, 1f, 0.6f, clips + "Normal", clips + "Touch:1");
        fish.AddComponent<tk2dSprite>();
        return fish;
    }

    static void BuildHome()
    {
        GameObject panel = Obj("panel_home", null);
        PanelHome home = panel.AddComponent<PanelHome>();
        home.panelExitInstantiate = ExitDialog();
        home.qiPaoInstantiate = Bubble();
        home.wave = Obj("wave", panel, 0, -2.6f);

        home.role1Item = Character(panel, "1", -2.6f, "tuzi", out home.role1, out home.role1Shadow);
        home.role2Item = Character(panel, "2", 2.6f, "huli", out home.role2, out home.role2Shadow);

        home.role3 = Clipped(panel, "role3", "onRole3", 0.3f, -2.5f, 1f, 0.8f, "pangxie");

        home.role4 = Fish(panel, "role4", "onRole4", -2.8f, 2f, "yu1");
        home.role5 = Fish(panel, "role5", "onRole5", 1.8f, 2.2f, "yu2");

        home.rock1 = Obj("rock1", panel, -4.2f, -2.8f);
        home.rock2 = Obj("rock2", panel, -1.4f, -2.9f);
        home.rock3 = Obj("rock3", panel, 4.2f, -2.8f);
        Button(home.rock1, panel, "onRock1", 0.8f, 0.6f);
        Button(home.rock2, panel, "onRock2", 0.8f, 0.6f);
        Button(home.rock3, panel, "onRock3", 0.8f, 0.6f);

        home.productIconButton = Obj("productIconButton", panel, 4.3f, 2.8f);
        Button(home.productIconButton, panel, "onProduct", 0.7f, 0.7f);
    }
}
