// The colour mode screen (selectColor2): PanelST on panel_bg with the snail, the fish, the two
// characters and their buttons, and the two pickers that slide in over it.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The loading overlay is made once and shared by both pickers.
    /// </summary>
    static GameObject Loading()
    {
        GameObject root = Obj("panelLoading", null, 0, 0, -6);
        root.AddComponent<PanelLoading>();
        root.AddComponent<tk2dSprite>();
        return Host.MakeTemplate(root);
    }

    /// <summary>A character that walks to its button and pushes it, with its idle bob.</summary>
    static GameObject Walker(GameObject panel, string name, float x, float y)
    {
        // The four clips cover the idle bob, the push, and moving out and in; TweenPosition is
        // added for the walk.
        GameObject role = Obj(name, panel, x, y);
        Animator(role, "anNormal", "anPush:1", "anOut", "anIn");
        role.AddComponent<TweenPosition>();
        return role;
    }

    /// <summary>
    /// A picker: its collider in front of the pages takes the press, the pages paperNN (tagged
    /// colorButton, with their "line" thumbnail and "wait" children) sit in a scrolled grid, and
    /// the pen box answers onPen.
    /// </summary>
    static GameObject Picker(string name, int first, out GameObject[] pages, out GameObject[] pens, out GameObject hand, out GameObject basePos)
    {
        // The 24 pages form a grid of 4 columns and 6 rows spanning 10.4 units, so the 6.4-unit
        // view scrolls vertically.
        GameObject panel = Obj(name, null);
        Box(panel, 9.6f, 6.4f);
        panel.AddComponent<tk2dCameraAnchor>();
        GameObject content = Obj("content", panel, 0, 0, 0.5f);
        tk2dUIScrollableArea area = panel.AddComponent<tk2dUIScrollableArea>();
        area.contentContainer = content;
        area.VisibleAreaLength = 6.4f;
        area.ContentLength = 10.4f;
        basePos = Obj("basePos", content);
        pages = new GameObject[24];
        for (int i = 0; i < 24; i++)
        {
            // Column i % 4, row i / 4: page 5 lands at (−1.1, 0.2), and the last row sits at y 1.8
            // − 1.6 × 5 = −6.2. With first 25, the pages are named paper25 to paper48.
            GameObject page = Obj("paper" + (first + i).ToString("00"), content, -3.3f + 2.2f * (i % 4), 1.8f - 1.6f * (i / 4), 0.5f);
            page.tag = "colorButton";
            Box(page, 1.96f, 1.31f);
            page.AddComponent<tk2dSprite>();
            Obj("line", page).AddComponent<SpriteRenderer>();
            Obj("wait", page);
            pages[i] = page;
        }
        // The pen box sits at the bottom right; a press on it sends onPen to the picker panel.
        GameObject penBox = Obj("penBox", panel, 4.2f, -2.4f, -0.5f);
        Button(penBox, panel, "onPen", 1.2f, 1.2f);
        pens = new GameObject[4];
        for (int i = 0; i < pens.Length; i++)
        {
            // Four pens, 0.2 apart: x is −0.3, −0.1, 0.1 and 0.3.
            pens[i] = Obj("pen" + (i + 1), penBox, -0.3f + 0.2f * i, 0);
            Animator(Obj("mouse", pens[i]), "mouse");
        }
        hand = Obj("hand", penBox, 0, 0.6f);
        // The hand starts hidden.
        hand.SetActive(false);
        return panel;
    }

    /// <summary>
    /// The exit dialog, the bubble and the loading overlay are made once and shared by the mode
    /// screen and both pickers.
    /// </summary>
    static void BuildSelectColor()
    {
        GameObject exitDialog = ExitDialog(), bubble = Bubble(), loading = Loading();

        GameObject panel = Obj("panel_bg", null);
        PanelST st = panel.AddComponent<PanelST>();
        st.panelExitInstantiate = exitDialog;
        st.qiPaoInstantiate = bubble;
        // The mode screen lies behind the pickers, which slide in at z 0.
        st.panel_pos = Obj("panel_pos", panel, 0, 0, 2);
        st.panel_pos.AddComponent<tk2dCameraAnchor>();
        st.wave = Obj("wave", panel, 0, -2.6f);
        st.wave.AddComponent<tk2dCameraAnchor>();

        // The characters and their buttons are children of panel_pos, so they move with the mode
        // screen.
        st.role1 = Walker(st.panel_pos, "role1", -3.18f, -0.25f);
        st.role2 = Walker(st.panel_pos, "role2", 3.17f, -0.62f);
        st.buttonSim = Clipped(st.panel_pos, "buttonSim", "onSim", -2.94f, 0.2f, 1.2f, 1.2f, "push:1");
        st.buttonTrad = Clipped(st.panel_pos, "buttonTrad", "onTrad", 2.61f, 0.2f, 1.2f, 1.2f, "push:1");

        st.woniu = Clipped(st.panel_pos, "woniu", "onWoNiu", -1.2f, -2.3f, 0.8f, 0.6f, "an1:1", "an2:1", "an3:1");
        st.fishContain = Obj("fishContain", st.panel_pos, 0.6f, 2.2f);
        // The fish sits in fishContain, so the fish and its bubble child can move apart from the
        // container.
        st.fish = Clipped(st.fishContain, "fish", "onFish", 0, 0, 1f, 0.6f, "an3", "an1:1", "an2:1");
        Animator(Obj("qipao", st.fish), "qipao:1");

        st.rock1 = Obj("rock1", st.panel_pos, -4.2f, -2.8f);
        st.rock2 = Obj("rock2", st.panel_pos, 4.2f, -2.8f);
        Button(st.rock1, panel, "onRock1", 0.8f, 0.6f);
        Button(st.rock2, panel, "onRock2", 0.8f, 0.6f);
        Button(Obj("buttonHome", st.panel_pos, -4.3f, 2.8f), panel, "onHome", 0.7f, 0.7f);
        st.timer = Obj("timer", panel);
        st.timer2 = Obj("timer2", panel);

        // The first picker holds paper01 to paper24; its loadDone is sized to match the 24 pages.
        st.panel_selectColor = Picker("panel_selectColor", 1, out GameObject[] pages, out GameObject[] pens, out GameObject hand, out GameObject basePos);
        PanelSelectColor trad = st.panel_selectColor.AddComponent<PanelSelectColor>();
        trad.button = pages;
        trad.pen = pens;
        trad.hand = hand;
        trad.basePos = basePos;
        trad.loadDone = new int[24];

        // The out variables are reused for the second picker, whose pages are paper25 to paper48;
        // the first picker's arrays are already stored by then.
        st.panel_selectColorNew = Picker("panel_selectColorNew", 25, out pages, out pens, out hand, out basePos);
        PanelSelectColorNew sim = st.panel_selectColorNew.AddComponent<PanelSelectColorNew>();
        sim.button = pages;
        sim.pen = pens;
        sim.hand = hand;
        sim.basePos = basePos;
        sim.loadDone = new int[24];

        // Chained assignment gives both pickers the same shared templates and background panel.
        trad.panelLoadingInstantiate = sim.panelLoadingInstantiate = loading;
        trad.panelExitInstantiate = sim.panelExitInstantiate = exitDialog;
        trad.panel_bg = sim.panel_bg = panel;
        // Each picker gets a reference to the other picker.
        trad.panel_selectColorNew = st.panel_selectColorNew;
        sim.panel_selectColor = st.panel_selectColor;
    }
}
