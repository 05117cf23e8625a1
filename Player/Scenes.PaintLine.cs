// Line colouring (paintGameLine): PanelPaintLineControl with its layers (draw, white, and the line
// and normal pictures under baseGO), tool buttons, the pen-size and eraser-blind sliders, the pen
// tray (PanelDownPen1), the picture tray (PanelDownMenu),
// the share view, the direct quit and the PanelPush menus.
using UnityEngine;

public static partial class Scenes
{
    static void BuildPaintLine()
    {
        GameObject root = Obj("panel_paintLine", null);
        root.AddComponent<tk2dCameraAnchor>();
        PanelPaintLineControl pplc = root.AddComponent<PanelPaintLineControl>();
        pplc.panelExitInstantiate = ExitDialog();
        pplc.panelPushInstantiate = PushDialog(true);
        pplc.panelPushInstantiate2 = PushDialog(false);

        // Back to front: the normal picture, the white cover, the paint, the faint line picture.
        pplc.baseGO = Obj("baseGO", root, 0, 0, 0.3f);
        pplc.normal = Obj("drawNormal", pplc.baseGO);
        pplc.normal.AddComponent<SpriteRenderer>();
        pplc.line = Obj("drawLine", pplc.baseGO, 0, 0, -0.5f);
        pplc.line.AddComponent<SpriteRenderer>();
        pplc.white = Layer("white", root, 0.2f);
        pplc.draw = Layer("draw", root, 0.1f);
        Corners(pplc, root);

        // The sliders run between y 0.8 and -0.8, between the upper and lower tool buttons.
        pplc.panel_left = Obj("panel_left", root, -4.585f, 0);
        pplc.panel_right = Obj("panel_right", root, 4.585f, 0);
        pplc.buttonPen = ToolButton("buttonPen", pplc.panel_left, root, "onPen", 2.85f);
        pplc.buttonHand = ToolButton("buttonHand", pplc.panel_left, root, "onHand", 2.1f);
        pplc.buttonEraser = ToolButton("buttonEraser", pplc.panel_left, root, "onEraser", 1.35f);
        pplc.buttonMenu = ToolButton("buttonMenu", pplc.panel_left, root, "onButtonMenu", -1.35f);
        pplc.buttonLine = ToolButton("buttonLine", pplc.panel_left, root, "onLine", -2.1f);
        ToolButton("buttonBack", pplc.panel_right, root, "onMenu", 2.85f);
        ToolButton("buttonPush", pplc.panel_right, root, "onButtonPush", 2.1f);
        ToolButton("buttonUndo", pplc.panel_right, root, "onUndo", -2.1f);
        ToolButton("buttonShare", pplc.panel_right, root, "onShare", -2.85f);
        pplc.panel_share = ShareAndQuit(root, root);
        pplc.sliderTop = Obj("sliderTop", root, 0, 0.8f);
        pplc.sliderDown = Obj("sliderDown", root, 0, -0.8f);
        pplc.sliderPen = Obj("buttonMovePen", pplc.panel_left, 0, 0.8f, -2);
        Box(pplc.sliderPen, 0.6f, 0.4f);
        pplc.sliderEraser = Obj("buttonMoveEraser", pplc.panel_right, 0, 0.8f, -2);
        Box(pplc.sliderEraser, 0.6f, 0.4f);

        Effects(pplc, root);
        pplc.bgSpriteDown = Obj("bgSpriteDown", root, 0, -3, 2);
        pplc.bgSpriteDown.AddComponent<tk2dCameraAnchor>();

        // panel_downAll slides back to y 0 (panelDownPosSave); the two trays sit in it at the bottom.
        pplc.panel_downAll = Obj("panel_downAll", root, 0, 0, -1);
        pplc.panel_downPen1 = Tray("panel_downPen1", pplc.panel_downAll, out GameObject penContent);
        PanelDownPen1 pen = pplc.panel_downPen1.AddComponent<PanelDownPen1>();
        pen.buttons = Pens(penContent);
        pen.currentButton = pen.buttons[1];
        pplc.currentColorPen1 = PenColours[0];
        pen.hand = Obj("hand", penContent);
        pen.touchTX = pplc.touchTX;

        pplc.panel_downMenu = Tray("panel_downMenu", pplc.panel_downAll, out GameObject menuContent);
        pplc.panel_downMenu.GetComponent<tk2dUIScrollableArea>().ContentLength = 20f;
        StampButtons(menuContent, "button", 25, 24);
        pplc.panel_downMenu.AddComponent<PanelDownMenu>();
    }
}
