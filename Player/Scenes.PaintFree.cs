// Free painting (paintGameFree): PanelPaintFreeControl with its canvas, tool buttons and two
// sliders, the pen trays (PanelDownPen1, PanelDownPen2), the background and frame trays
// (PanelDownBG, PanelDownKuang), the stamp tray (PanelColorDownPic),
// the share view, the direct quit and the prefabs.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The number of backgrounds and frames in their trays: 00 (for frames, none) to 05.</summary>
    public const int Backgrounds = 6;

    /// <summary>A tray of pictures button00.., tagged colorButton, in a row.</summary>
    static GameObject PictureTray(string name, GameObject parent)
    {
        GameObject tray = Tray(name, parent, out GameObject content);
        for (int i = 0; i < Backgrounds; i++)
        {
            GameObject button = Obj("button" + i.ToString("00"), content, 1 + 1.2f * i, 0.1f, -2);
            button.tag = "colorButton";
            Box(button, 1.1f, 0.8f);
        }
        return tray;
    }

    /// <summary>A pen tray, PanelDownPen1 or PanelDownPen2 (alike, with no common base): the first colour pen chosen.</summary>
    static GameObject PenTray<T>(string name, GameObject parent, GameObject touchTX) where T : MonoBehaviour
    {
        GameObject tray = Tray(name, parent, out GameObject content);
        dynamic pens = tray.AddComponent<T>();
        pens.buttons = Pens(content);
        pens.currentButton = pens.buttons[1];
        pens.hand = Obj("hand", content);
        pens.touchTX = touchTX;
        return tray;
    }

    static void BuildPaintFree()
    {
        // The script maps a touch to texels by 100 / (its own scale x 1.32): the scale 0.95 / 1.32
        // makes texels 0.95 / 100 units wide, as in the colouring game. baseGO undoes it, so the
        // canvas inside is laid out as the colouring game's.
        const float s = 0.95f / 1.32f;
        GameObject root = Obj("panel_paintFree", null);
        root.transform.localScale = new Vector3(s, s, 1);
        PanelPaintFreeControl ppfc = root.AddComponent<PanelPaintFreeControl>();
        ppfc.panelExitInstantiate = ExitDialog();
        ppfc.picAnInstantiate1 = StampAnimation("picAn1", "01", "05", "06");
        ppfc.picAnInstantiate2 = StampAnimation("picAn2", "03", "10");
        // The pen-2 blot: clips 1 to 6 and a sprite the script tints with the pen colour.
        ppfc.pen2AnimationInstantiate = StampAnimation("pen2An", "1", "2", "3", "4", "5", "6");
        ppfc.pen2AnimationInstantiate.AddComponent<tk2dSprite>();

        ppfc.baseGO = Obj("baseGO", root, 0, 0, 0.3f);
        ppfc.baseGO.transform.localScale = new Vector3(1 / s, 1 / s, 1);
        ppfc.drawBG = Obj("drawBG", ppfc.baseGO, 0, 0, 0.3f);
        ppfc.drawBG.AddComponent<SpriteRenderer>();
        ppfc.draw = Layer("draw", ppfc.baseGO, 0.2f);
        ppfc.drawKuang = Obj("drawKuang", ppfc.baseGO, 0, 0, 0.1f);
        ppfc.drawKuang.AddComponent<SpriteRenderer>();
        Corners(ppfc, ppfc.baseGO);

        // The tools, at scale 1.
        GameObject tools = Obj("panel_tools", null);
        ppfc.panel_left = Obj("panel_left", tools, -4.585f, 0);
        ppfc.panel_left.AddComponent<tk2dCameraAnchor>();
        ppfc.panel_right = Obj("panel_right", tools, 4.585f, 0);
        ppfc.panel_right.AddComponent<tk2dCameraAnchor>();
        ppfc.buttonPen1 = ToolButton("buttonPen1", ppfc.panel_left, root, "onPen1", 2.4f);
        ppfc.buttonPen2 = ToolButton("buttonPen2", ppfc.panel_left, root, "onPen2", 1.6f);
        ppfc.buttonPic = ToolButton("buttonPic", ppfc.panel_left, root, "onPic", 0.8f);
        ppfc.buttonBG = ToolButton("buttonBG", ppfc.panel_left, root, "onBG", 0);
        ppfc.buttonKuang = ToolButton("buttonKuang", ppfc.panel_left, root, "onKuang", -0.8f);
        ppfc.buttonEraser = ToolButton("buttonEraser", ppfc.panel_left, root, "onEraser", -1.6f);
        ToolButton("buttonMenu", ppfc.panel_right, root, "onMenu", 2.6f);
        ToolButton("buttonUndo", ppfc.panel_right, root, "onUndo", -1.8f);
        ToolButton("buttonShare", ppfc.panel_right, root, "onShare", -2.6f);
        ppfc.panel_share = ShareAndQuit(tools, root);
        // The two sliders share one track; the pen size starts at 22, 0.35 of the way down.
        ppfc.sliderTop = Obj("sliderTop", ppfc.panel_right, 0, 1.2f);
        ppfc.sliderDown = Obj("sliderDown", ppfc.panel_right, 0, -1.2f);
        ppfc.sliderEraser = Obj("buttonMoveEraser", ppfc.panel_right, -0.25f, 1.2f, -2);
        Box(ppfc.sliderEraser, 0.45f, 0.4f);
        ppfc.sliderPen = Obj("buttonMovePen", ppfc.panel_right, 0.25f, 1.2f - 0.35f * 2.4f, -2);
        Box(ppfc.sliderPen, 0.45f, 0.4f);

        Effects(ppfc, tools);
        ppfc.bgSpriteDown = Obj("bgSpriteDown", tools, 0, -3, 2);
        ppfc.bgSpriteDown.AddComponent<tk2dCameraAnchor>();

        // panel_downAll slides back to y 0 (the script's panelDownPosSave); the trays sit in it at the bottom.
        ppfc.panel_downAll = Obj("panel_downAll", tools, 0, 0, -1);
        ppfc.panel_downPen1 = PenTray<PanelDownPen1>("panel_downPen1", ppfc.panel_downAll, ppfc.touchTX);
        ppfc.currentColorPen1 = PenColours[0];
        // Pen set 2 lays its pens 0.6 higher and further apart: its content sits lower and scrolls.
        ppfc.panel_downPen2 = PenTray<PanelDownPen2>("panel_downPen2", ppfc.panel_downAll, ppfc.touchTX);
        tk2dUIScrollableArea pen2Area = ppfc.panel_downPen2.GetComponent<tk2dUIScrollableArea>();
        pen2Area.contentContainer.transform.localPosition = new Vector3(0, -0.6f, 0);
        pen2Area.ContentLength = 12.2f;
        ppfc.currentColorPen2 = PenColours[0];
        ppfc.panel_downBG = PictureTray("panel_downBG", ppfc.panel_downAll);
        ppfc.panel_downBG.AddComponent<PanelDownBG>();
        ppfc.panel_downKuang = PictureTray("panel_downKuang", ppfc.panel_downAll);
        ppfc.panel_downKuang.AddComponent<PanelDownKuang>();
        ppfc.panel_downPic = Tray("panel_downPic", ppfc.panel_downAll, out GameObject stampContent);
        ppfc.panel_downPic.AddComponent<PanelColorDownPic>().currentButton = StampButtons(stampContent)[0];
    }
}
