// The paint selection screen (selectPaint): PanelSelectPaint with the two preview boards, the
// buttons to free painting and to the line pictures, the two roles, the bees and the trees; and the
// line-picture picker (selectPaintMap): PanelSelectMenu over a scrolled grid of paper25..paper48.
using UnityEngine;

public static partial class Scenes
{
    static GameObject Butterfly()
    {
        GameObject root = Obj("butterflyFly", null);
        Obj("butterfly", root).AddComponent<tk2dSprite>();
        return Host.MakeTemplate(root);
    }

    static GameObject Preview(GameObject board, string name)
    {
        GameObject go = Obj(name, board);
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    static void BuildSelectPaint()
    {
        GameObject panel = Obj("panel_selectPaint", null);
        PanelSelectPaint sp = panel.AddComponent<PanelSelectPaint>();
        sp.panelLoadingInstantiate = Loading();
        sp.panelExitInstantiate = ExitDialog();
        sp.butterflyInstantiate = Butterfly();

        // The two boards: the last free drawing on the left, the last line drawing on the right.
        sp.panel_color = Obj("panel_color", panel);
        sp.panel_color.AddComponent<tk2dCameraAnchor>();
        sp.bg = Obj("bg", sp.panel_color, 0, 0, 5);
        GameObject free = Obj("boardFree", sp.panel_color, -2.2f, 0.6f), line = Obj("boardLine", sp.panel_color, 2.2f, 0.6f);
        sp.spriteBG = Preview(free, "spriteBG");
        sp.sprite = Preview(free, "sprite");
        sp.spriteKuang = Preview(free, "spriteKuang");
        sp.spriteNormal = Preview(line, "spriteNormal");
        sp.spriteWhite = Preview(line, "spriteWhite");
        sp.spriteLine = Preview(line, "spriteLine");
        sp.spriteNormalLine = Preview(line, "spriteNormalLine");
        sp.spriteWW = Obj("spriteWW", line);

        sp.button1 = Clipped(panel, "button1", "onButton1", -2.2f, -1.6f, 1.4f, 1.2f, "button:1");
        sp.button2 = Clipped(panel, "button2", "onButton2", 2.2f, -1.6f, 1.4f, 1.2f, "button:1");
        sp.role1 = Clipped(panel, "role1", "onRole1", -4f, -2f, 1.4f, 1.2f, "draw:1", "smile:1");
        sp.role2 = Clipped(panel, "role2", "onRole2", 4f, -2f, 1.4f, 1.2f, "draw:1", "smile:1");
        sp.tree1Pos = Obj("tree1", panel, -4.2f, 1f);
        Button(sp.tree1Pos, panel, "onTree1", 1f, 2f);
        sp.tree2Pos = Obj("tree2", panel, 4.2f, 1f);
        Button(sp.tree2Pos, panel, "onTree2", 1f, 2f);

        // Bee 1 patrols with its group beeKe; bee 2 sits on the ground.
        sp.beeKe = Obj("beeKe", panel, 0, 2.4f);
        sp.bee = Obj("bee", sp.beeKe);
        Button(sp.bee, panel, "onBee1", 0.6f, 0.6f);
        sp.bee.AddComponent<tk2dSprite>();
        sp.bee2 = Obj("bee2", panel, 0, -2.7f);
        sp.bee2.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        Button(sp.bee2, panel, "onBee2", 1.2f, 1.2f);
        Button(Obj("buttonHome", panel, -4.3f, 2.8f), panel, "onHome", 0.7f, 0.7f);
    }

    static void BuildSelectPaintMap()
    {
        GameObject panel = Obj("panel_selectPaintMap", null);
        // The scroll area's collider lies behind the pages, which take the taps.
        Box(panel, 9.6f, 6.4f);
        tk2dUIScrollableArea area = panel.AddComponent<tk2dUIScrollableArea>();
        area.contentContainer = Obj("content", panel);
        area.VisibleAreaLength = 6.4f;
        area.ContentLength = 10.4f;
        var pages = new GameObject[24];
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i] = Obj("paper" + (25 + i), area.contentContainer, -3.3f + 2.2f * (i % 4), 1.8f - 1.6f * (i / 4), -0.5f);
            Box(pages[i], 1.96f, 1.31f);
            pages[i].AddComponent<tk2dSprite>();
            pages[i].AddComponent<tk2dUIItem>();
        }
        PanelSelectMenu menu = panel.AddComponent<PanelSelectMenu>();
        menu.content = area.contentContainer;
        menu.buttons = pages;
        menu.panelLoadingInstantiate = Loading();
        menu.panelExitInstantiate = ExitDialog();
    }
}
