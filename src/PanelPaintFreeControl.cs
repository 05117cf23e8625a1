/*
 * Runs a Unity free-drawing screen that paints straight into the texture of the draw sprite. It
 * has a soft round pen, a pen that drops animated blots, an eraser, stamps, and a slider that
 * wipes horizontal bands; background and frame sprites are swapped when Messenger messages arrive.
 * Start registers those listeners and calls initNew, which fills baseDraw and works out the
 * rectangles used to turn world touches into texture pixels. Update sends each press by the
 * collider it hits, and paintType picks the tool. Each change records a full snapshot through
 * addUndo or addUndoPress, and at most maxUndo are kept. Saving and sharing pause drawing, slide
 * the UI away, play a flash in Update, then capture the screen in CaptureScreenshot once getDir
 * receives a directory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using LitJson;
using UnityEngine;

public class PanelPaintFreeControl : MonoBehaviour
{
    /// <summary>
    /// Prefab for the exit and rest dialog. onPanelRestShow and onMenu instantiate it and give it a
    /// callback that receives the reply string.
    /// </summary>
    public GameObject panelExitInstantiate;
    /// <summary>
    /// Prefab instantiated once for each pen-2 blot. Its animation must finish before the blot is
    /// pasted into baseDraw.
    /// </summary>
    public GameObject pen2AnimationInstantiate;
    /// <summary>
    /// Stamp animation prefab used for the stamps "01", "05" and "06"; picAnInstantiate2 is used
    /// for "03" and "10".
    /// </summary>
    public GameObject picAnInstantiate1;
    public GameObject picAnInstantiate2;
    /// <summary>
    /// eraserWhite and eraserTX are moved by updateSliderEraser to follow the eraser slider;
    /// touchTX follows the finger while the hand tool draws.
    /// </summary>
    public GameObject eraserWhite;
    public GameObject eraserTX;
    public GameObject touchTX;

    public GameObject draw;
    public GameObject drawBG;
    public GameObject drawKuang;
    public GameObject baseGO;
    public GameObject panel_right;
    public GameObject panel_left;
    public GameObject panel_downPen1;
    public GameObject panel_downPen2;
    public GameObject panel_downBG;
    public GameObject panel_downKuang;
    public GameObject panel_downPic;
    public GameObject panel_downAll;
    public GameObject panel_share;
    public GameObject bgSprite;
    public GameObject bgSpriteDown;
    public GameObject sliderPen;
    public GameObject sliderEraser;
    public GameObject sliderTop;
    public GameObject sliderDown;
    public GameObject buttonPen1;
    public GameObject buttonPen2;
    public GameObject buttonEraser;
    public GameObject buttonBG;
    public GameObject buttonPic;
    public GameObject buttonKuang;
    /*绘制用的逻辑变量*/
    private float penScale = 22;
    /// <summary>
    /// The texture of the draw sprite itself. Every stroke, stamp, wipe and undo writes its pixels
    /// and calls Apply, so changes show on screen at once.
    /// </summary>
    private Texture2D baseDraw;
    private Texture2D baseDrawSave;
    /// <summary>
    /// picName selects the stamp under Resources "stamp/". bgName and kuangName are saved to
    /// PlayerPrefs on leaving, and a kuangName of "00" means no frame.
    /// </summary>
    private string picName = "01";
    private string bgName = "00";
    private string kuangName = "00";
    /// <summary>
    /// While true, Update does no drawing and only watches for a tap on panel_share or advances the
    /// flash.
    /// </summary>
    private bool isPause;
    /// <summary>
    /// Divisor used to turn world offsets into texture pixels: pixel = offset * 100 / scale.
    /// initNew sets it to the transform scale times 1.32.
    /// </summary>
    private Vector2 scale = new Vector2();
    /// <summary>
    /// Canvas rectangle in world units, with its origin at p3, width reaching p4 and height
    /// reaching p1. Touch points are measured from r.x, r.y.
    /// </summary>
    private Rect r = new Rect();
    /// <summary>
    /// 1 is pen 1 (the eraser also runs as 1 with isEraser set), 2 is pen 2, 3 is stamps, 4 is the
    /// background picker and 5 is the frame picker. Update draws only for 1, 2 and 3.
    /// </summary>
    public int paintType = 1;
    private bool isBG = true;
    public GameObject p1;
    public GameObject p2;
    public GameObject p3;
    public GameObject p4;

    public GameObject viewP1;
    public GameObject viewP2;
    public GameObject viewP3;
    public GameObject viewP4;

    public GameObject viewKuangP1;
    public GameObject viewKuangP2;
    public GameObject viewKuangP3;
    public GameObject viewKuangP4;

    /// <summary>
    /// Area built from viewP1, viewP3 and viewP4 in which a press may place a stamp. With no frame,
    /// screenShot crops to it.
    /// </summary>
    private Rect viewR = new Rect();
    private Vector2 touchPoint = Vector2.zero;
    private Vector2 touchPointSave = Vector2.zero;
    /// <summary>
    /// A touchStart of Vector2.zero means "no previous point". Every press resets it, so the first
    /// drag frame only sets the starting point.
    /// </summary>
    private Vector2 touchStart = Vector2.zero;
    private Vector2 touchEnd = Vector2.zero;

    /// <summary>
    /// Full-texture snapshots, oldest first, kept in step with undoInt, which holds one code per
    /// snapshot. addUndo drops the oldest pair once maxUndo pairs are stored.
    /// </summary>
    private List<Color[]> undoDraw = new List<Color[]>();
    private List<int> undoInt = new List<int>();
    private int maxUndo = 4;
    /// <summary>
    /// Presses so far, and the last of them that recorded its undo step. A press records it at its
    /// first change; a pen-2 stroke when its first blot lands.
    /// </summary>
    private int undoPress;
    private int undoPressDone;
    /// <summary>
    /// Transparent white. The eraser lerps pixels toward it, and every clear fills with the same
    /// value.
    /// </summary>
    private Color colorEnd = new Color(1f, 1f, 1f, 0f);
    private Color colorStart = new Color(1f, 1f, 1f, 1f);

    public GameObject flash;
    /// <summary>
    /// The flash alpha starts at 0.01 and changes by flashTimeAdd every paused frame. Update flips
    /// the sign at 1 and puts both values back once the alpha reaches 0 or less.
    /// </summary>
    private float flashTime = 0.01f;
    private float flashTimeAdd = 0.2f;

    public Color currentColorPen1;
    public Color currentColorPen2;

    private int yy;
    private int xx;
    private bool isEraser;
    private bool isNormalColor;
    private bool isShowShare;
    private bool isSliderEraser;
    private bool isSliderPen;
    /// <summary>
    /// paintType as it was when the eraser was chosen. onEraser uses it to decide which pen panel
    /// to raise.
    /// </summary>
    private int pressEraserSave = 1;
    private bool isHand;
    /// <summary>
    /// Stamp texture loaded from Resources "stamp/" + picName. onChangePic reloads it only when the
    /// name changes.
    /// </summary>
    private Texture2D pic2D;
    /// <summary>
    /// 4 means save only, and CaptureScreenshot then just restores the UI. 1, 2 and 3 are sent to
    /// the "Android" object with the file name.
    /// </summary>
    private int shareType;
    private bool isFlash;
    private bool isLineEnd;
    /// <summary>
    /// penRSave is the eraser slider's fraction (0 at top, 1 at bottom) from the last frame.
    /// penRSaveMax is the deepest band already cleared in the current drag; both return to 0 on
    /// release.
    /// </summary>
    private float penRSave;
    private float penRSaveMax;
    /// <summary>
    /// Number of stamp animations still running. onPen1, onPen2, onEraser, onUndo and onMenu return
    /// early while it is above 0.
    /// </summary>
    private int picAnCount;
    private Vector2 v2ForPre = Vector2.zero;
    /// <summary>
    /// Last pointer world position seen by updateSliderEraser. A frame with the same position is
    /// skipped.
    /// </summary>
    private Vector2 v2Eraser = Vector2.zero;

    /// <summary>
    /// The six pen-2 blot textures, filled by LoadGameObject. They stay null until that coroutine
    /// has finished.
    /// </summary>
    private Texture2D[] pen2T2d;

    /// <summary>
    /// Slides the left, right and bottom panels out while a stroke is drawn (isHide true) and back
    /// when it ends. Targets are offsets of 2 units from the saved positions. DOKill first, so a
    /// quick press and release replaces the running tween instead of stacking with it.
    /// </summary>
    void onVisible(bool isHide)
    {
        if (isHide)
        {
            panel_left.transform.DOKill();
            panel_right.transform.DOKill();
            panel_downAll.transform.DOKill();

            // panelLeftPosSave and panelRightPosSave come from UIAlignment. panelDownPosSave keeps
            // its initial (0,0), so panel_downAll moves between local y -2 and 0.
            panel_left.transform.DOLocalMoveX(panelLeftPosSave.x - 2, 1).SetEase(Ease.OutExpo);
            panel_right.transform.DOLocalMoveX(panelRightPosSave.x + 2, 1).SetEase(Ease.OutExpo);
            panel_downAll.transform.DOLocalMoveY(panelDownPosSave.y - 2, 1).SetEase(Ease.OutExpo);
        }
        else
        {
            panel_left.transform.DOKill();
            panel_right.transform.DOKill();
            panel_downAll.transform.DOKill();

            panel_left.transform.DOLocalMoveX(panelLeftPosSave.x, 1).SetEase(Ease.OutExpo);
            panel_right.transform.DOLocalMoveX(panelRightPosSave.x, 1).SetEase(Ease.OutExpo);
            panel_downAll.transform.DOLocalMoveY(panelDownPosSave.y, 1).SetEase(Ease.OutExpo);
        }
    }
    /// <summary>
    /// UIAlignment must run before any press, because onVisible relies on the positions it saves.
    /// </summary>
    void Start()
    {
        setCurrentGO();
        UIAlignment();
        // "color" carries a colour and the pen number 1 or 2. "colorType", "pic", "bg" and "kuang"
        // set the tool, the stamp, the background and the frame.
        Messenger.AddListener<Color, int>("color", onChangeColor);
        Messenger.AddListener<int>("colorType", onChangePaintType);
        Messenger.AddListener<string>("pic", onChangePic);
        Messenger.AddListener<string>("bg", onChangeBG);
        Messenger.AddListener<string>("kuang", onChangeKuang);

        initNew();
        // Allows the rest prompt, shows the top banner and subscribes onPanelRestShow. onMenu's
        // quit branch and onQuit unsubscribe it.
        ADControl.getInstance().IsCanShowRest = true;
        ADControl.getInstance().showBanner(ADALIGN.TOP);
        ADControl.getInstance().PanelRestShowCallBack += onPanelRestShow;
    }

    /// <summary>
    /// Hides the banner, blocks further rest prompts, and opens the exit dialog with the "xiuxi"
    /// key. Only a "quit" reply restores the banner and the prompt and destroys the dialog; any
    /// other reply just clears IsShow.
    /// </summary>
    void onPanelRestShow()
    {
        ADControl.getInstance().hideBanner(true);
        ADControl.getInstance().IsCanShowRest = false;
        ADControl.getInstance().IsShow = true;
        GameObject panelExit = Instantiate(panelExitInstantiate);
        panelExit.GetComponent<PanelExit>().initDelegate("xiuxi",
            (paras) =>
            {
                ADControl.getInstance().IsShow = false;
                if (paras.Equals("quit"))
                {
                    ADControl.getInstance().showBanner(ADALIGN.TOP);
                    ADControl.getInstance().IsCanShowRest = true;
                    Destroy(panelExit);
                }
            });
    }

    /// <summary>
    /// Both branches do the same work, except that when getXY's x is at least its y, panel_left is
    /// also scaled by t. For example, getOnly() 0.8 gives t = 1 - 0.2 / 2 = 0.9. Each anchor is
    /// forced to update and then disabled, so the manual tweens are not overridden. The panel
    /// positions are saved for onVisible, and each panel starts 2 units off screen and eases back
    /// in over one second.
    /// </summary>
    void UIAlignment()
    {
        if (UIadaptation.getXY().x >= UIadaptation.getXY().y)
        {
            float t = 1 - (1 - UIadaptation.getOnly()) / 2;
            panel_left.GetComponent<tk2dCameraAnchor>().ForceUpdateTransform();
            panel_left.GetComponent<tk2dCameraAnchor>().enabled = false;
            panel_left.transform.localScale = new Vector3(t, t, 1);
            panelLeftPosSave = panel_left.transform.localPosition;

            panel_left.transform.localPosition = panel_left.transform.localPosition - new Vector3(2, 0, 0);
            panel_left.transform.DOLocalMoveX(panelLeftPosSave.x, 1).SetEase(Ease.OutExpo);

            //right
            panel_right.GetComponent<tk2dCameraAnchor>().ForceUpdateTransform();
            panel_right.GetComponent<tk2dCameraAnchor>().enabled = false;
            panelRightPosSave = panel_right.transform.localPosition;

            panel_right.transform.localPosition = panel_right.transform.localPosition + new Vector3(2, 0, 0);
            // When the right panel's entrance ends, the screen is unlocked and the "Android"
            // object is told that the paint screen is showing.
            panel_right.transform.DOLocalMoveX(panelRightPosSave.x, 1).SetEase(Ease.OutExpo).OnComplete(() =>
            {
                LockScreen.getInstance().unlockAll();
                GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen", TableScreenEnum.PLAY_PAINT);
            });
            // The bottom sprite's anchored y is stored before its anchor is disabled. It then
            // starts one unit lower and eases back up.
            float bgSpriteDownY = bgSpriteDown.transform.localPosition.y;
            bgSpriteDown.GetComponent<tk2dCameraAnchor>().enabled = false;
            bgSpriteDown.transform.localPosition = bgSpriteDown.transform.localPosition - new Vector3(0, 1, 0);
            bgSpriteDown.transform.DOLocalMoveY(bgSpriteDownY, 1).SetEase(Ease.OutExpo);
        }
        else
        {
            panel_left.GetComponent<tk2dCameraAnchor>().ForceUpdateTransform();
            panel_left.GetComponent<tk2dCameraAnchor>().enabled = false;
            panelLeftPosSave = panel_left.transform.localPosition;

            panel_left.transform.localPosition = panel_left.transform.localPosition - new Vector3(2, 0, 0);
            panel_left.transform.DOLocalMoveX(panelLeftPosSave.x, 1).SetEase(Ease.OutExpo);

            //right
            panel_right.GetComponent<tk2dCameraAnchor>().ForceUpdateTransform();
            panel_right.GetComponent<tk2dCameraAnchor>().enabled = false;
            panelRightPosSave = panel_right.transform.localPosition;

            panel_right.transform.localPosition = panel_right.transform.localPosition + new Vector3(2, 0, 0);
            panel_right.transform.DOLocalMoveX(panelRightPosSave.x, 1).SetEase(Ease.OutExpo).OnComplete(() =>
            {
                LockScreen.getInstance().unlockAll();
                GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen", TableScreenEnum.PLAY_PAINT);
            });
            float bgSpriteDownY = bgSpriteDown.transform.localPosition.y;
            bgSpriteDown.GetComponent<tk2dCameraAnchor>().enabled = false;
            bgSpriteDown.transform.localPosition = bgSpriteDown.transform.localPosition - new Vector3(0, 1, 0);
            bgSpriteDown.transform.DOLocalMoveY(bgSpriteDownY, 1).SetEase(Ease.OutExpo);
        }
    }

    private void setCurrentGO()
    {
        // Makes this object keyMonitor's current receiver; onKeyCode handles the keys.
        keyMonitor.getInstance().CurrentReceiver = gameObject;
    }


    /// <summary>
    /// Escape calls onShare while isShowShare is set, and onMenu otherwise.
    /// </summary>
    private void onKeyCode(KeyCode kc)
    {
        if (kc == KeyCode.Escape)
        {
            if (isShowShare)
            {
                onShare();
            }
            else
            {
                onMenu();
            }
        }
    }

    public Vector2 panelLeftPosSave;

    private Vector2 panelRightPosSave;

    private Vector2 panelDownPosSave = new Vector2(0, 0);

    /// <summary>
    /// A press picks a mode from the collider hit by a ray from the pointer. Later frames then
    /// draw, move a slider, or do nothing until release. While paused, only the share panel tap and
    /// the flash animation are handled.
    /// </summary>
    void Update()
    {
        if (!isPause)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Counted on every press, even one that draws nothing. addUndoPress compares
                // against this count, so a whole stroke records at most one snapshot.
                undoPress++;
                touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Ray ray_ = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hitInfo;
                if (Physics.Raycast(ray_, out hitInfo))
                {
                    // Eraser slider handle: it starts a slider drag and stops any hand drawing.
                    if (hitInfo.collider.gameObject.name.Equals("buttonMoveEraser"))
                    {
                        isSliderEraser = true;
                        isSliderPen = false;
                        isHand = false;
                        touchStart = Vector2.zero;
                        v2ForPre = Vector2.zero;
                        eraserTX.SendMessage("play");
                        AudioManagerScript.getInstance().playEraserBar(true);
                    }
                    else if (hitInfo.collider.gameObject.name.Equals("buttonMovePen"))
                    {
                        isSliderPen = true;
                        isSliderEraser = false;
                        isHand = false;
                        touchStart = Vector2.zero;
                        v2ForPre = Vector2.zero;
                        AudioManagerScript.getInstance().playPenBar(true);
                    }
                    else if (hitInfo.collider.gameObject.name.Equals("base"))
                    {
                        isSliderPen = false;
                        isSliderEraser = false;
                        // Pen 1, and the eraser, which also runs as paintType 1. The second
                        // argument of playHand is 0 for the eraser and 1 for the pen.
                        if (paintType == 1)
                        {
                            touchTX.transform.position = touchPoint;
                            touchTX.SendMessage("play");
                            if (isEraser)
                            {
                                AudioManagerScript.getInstance().playHand(true, 0);
                            }
                            else
                            {
                                AudioManagerScript.getInstance().playHand(true, 1);
                            }
                            isHand = true;
                            touchStart = Vector2.zero;
                            v2ForPre = Vector2.zero;
                            // Panels slide away for the whole stroke and come back on release.
                            onVisible(true);
                        }
                        else if (paintType == 2)
                        {
                            touchTX.transform.position = touchPoint;
                            touchTX.SendMessage("play");
                            isHand = true;
                            touchStart = Vector2.zero;
                            v2ForPre = Vector2.zero;
                            onVisible(true);
                        }
                        else if (paintType == 3)
                        {
                            isHand = false;
                            touchStart = Vector2.zero;
                            if (viewR.Contains(touchPoint))
                            {
                                // World to texture pixels: offset from the canvas origin, times
                                // 100, divided by scale. For example, 1.0 world units right of r.x
                                // with scale.x 1.32 gives 100 / 1.32 = 75.76, rounded to 76.
                                // Unlike touchEnd, this value is not clamped.
                                touchStart = touchPoint - new Vector2(r.x, r.y);
                                touchStart *= 100;
                                touchStart.y = Mathf.RoundToInt(touchStart.y / scale.y);
                                touchStart.x = Mathf.RoundToInt(touchStart.x / scale.x);

                                // These stamps play an animation first and paste when it
                                // completes. The position is copied to a local, and a copy of
                                // pic2D is taken into tt, so the paste uses this press's values.
                                // picAnCount blocks tool switches and undo until it drops back.
                                if (picName.Equals("01") || picName.Equals("05") || picName.Equals("06"))
                                {
                                    AudioManagerScript.getInstance().playPicPaint(picName);
                                    Vector2 v2SavetouchStart = touchStart;
                                    picAnCount++;
                                    Texture2D tt = Instantiate(pic2D);
                                    GameObject go = Instantiate(picAnInstantiate1);
                                    go.transform.position = touchPoint;
                                    go.transform.localScale = new Vector3(1.32f, 1.32f, 1);
                                    go.GetComponent<tk2dSpriteAnimator>().Play(picName);
                                    go.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = (a, c) =>
                                    {
                                        Destroy(go);
                                        setPicTexture2D(v2SavetouchStart, tt, picName);
                                        Destroy(tt);
                                        tt = null;
                                        picAnCount--;
                                    };
                                }
                                else if (picName.Equals("03") || picName.Equals("10"))
                                {
                                    AudioManagerScript.getInstance().playPicPaint(picName);
                                    Vector2 v2SavetouchStart = touchStart;
                                    picAnCount++;
                                    Texture2D tt = Instantiate(pic2D);
                                    GameObject go = Instantiate(picAnInstantiate2);
                                    go.transform.position = touchPoint;
                                    go.transform.localScale = new Vector3(1.32f, 1.32f, 1);
                                    go.GetComponent<tk2dSpriteAnimator>().Play(picName);
                                    go.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = (a, c) =>
                                    {
                                        Destroy(go);
                                        setPicTexture2D(v2SavetouchStart, tt, picName);
                                        Destroy(tt);
                                        tt = null;
                                        picAnCount--;
                                    };
                                }
                                else
                                {
                                    // Other stamps are pasted at once. setPic records its own undo
                                    // step.
                                    setPic(touchStart);
                                }
                            }
                            else
                            {
                                return;
                            }

                        }
                        else
                        {
                            isHand = false;
                            touchStart = Vector2.zero;
                            v2ForPre = Vector2.zero;
                            return;
                        }
                    }
                    else
                    {
                        isSliderPen = false;
                        isSliderEraser = false;
                        isHand = false;
                        touchStart = Vector2.zero;
                        v2ForPre = Vector2.zero;
                    }
                }
                else
                {
                    touchStart = Vector2.zero;
                    v2ForPre = Vector2.zero;
                    isHand = false;
                    isSliderPen = false;
                    isSliderEraser = false;
                }
            }
            // On release, pen 2 only stops its effects and sounds. Every other release, including
            // the end of a slider drag, runs the eraser band wipe check, resets the slider and
            // stops the sounds.
            if (Input.GetMouseButtonUp(0))
            {
                if (isHand)
                {
                    onVisible(false);
                }
                // Pen 2 ends here and skips the eraser band logic below.
                if (isHand && paintType == 2)
                {
                    penRSave = 0f;
                    touchTX.SendMessage("stop");
                    eraserTX.SendMessage("stop");
                    isLineEnd = true;
                    AudioManagerScript.getInstance().playHand(false, 0);
                    AudioManagerScript.getInstance().playPaintFreePen2(false);
                    v2ForPre = Vector2.zero;
                    isSliderPen = false;
                    isSliderEraser = false;
                    touchStart = Vector2.zero;
                    isHand = false;
                }
                else
                {
                    // The white eraser cover returns to the top, 6.3, which is its position for
                    // fraction 0.
                    eraserWhite.transform.localPosition = new Vector3(0, 6.3f, 0);
                    // If the slider was released deeper than any band already wiped, that band is
                    // wiped now. For a plain pen stroke penRSave is 0, so nothing is wiped.
                    if (penRSave > penRSaveMax)
                    {
                        addUndoPress(undoPress);
                        // The band spans x 80 to 999 and ends near row 676 (44 + 632). A deeper
                        // slider makes it taller and moves its start lower. For penRSave 0.5: y =
                        // 360, h = 317. For penRSave 1: y = 44, h = 633.
                        int y = (int)(44 + 632 * (1 - penRSave));
                        int h = (int)(632 * penRSave) + 1;
                        int pix = 920 * h;
                        Color[] dd = new Color[pix];
                        for (int i = 0; i < dd.Length; i++)
                        {
                            dd[i] = Color.white;
                            dd[i].a = 0f;
                        }

                        baseDraw.SetPixels(80, y, 920, h, dd);
                        baseDraw.Apply();
                        dd = null;
                    }
                    else
                    {
                    }
                    penRSaveMax = 0f;
                    penRSave = 0f;

                    touchTX.SendMessage("stop");
                    eraserTX.SendMessage("stop");
                    touchStart = Vector2.zero;
                    v2ForPre = Vector2.zero;
                    isSliderPen = false;
                    isSliderEraser = false;
                    isHand = false;
                    // The eraser handle moves back up to sliderTop at 4 world units per second.
                    // updateSliderEraser kills this tween when the handle is grabbed again.
                    sliderEraser.transform.DOMoveY(sliderTop.transform.position.y, 4).SetSpeedBased();

                    AudioManagerScript.getInstance().playHand(false, 0);
                    AudioManagerScript.getInstance().playEraserBar(false);
                    AudioManagerScript.getInstance().playPenBar(false);
                }
            }
            // Hand drawing: the pointer is turned into a clamped texture pixel each frame. Pen 1
            // draws a segment from the last point, and pen 2 drops spaced blots.
            if (isHand)
            {
                // touchTX is placed at last frame's point before touchPoint is refreshed, so it
                // trails the finger by one frame.
                touchTX.transform.position = touchPoint;
                touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                touchEnd = touchPoint - new Vector2(r.x, r.y);
                // Clamping to the canvas size before scaling keeps touchEnd inside the canvas. An
                // offset beyond r.width becomes r.width * 100 / scale.x.
                touchEnd.x = Mathf.Clamp(touchEnd.x, 0, r.width);
                touchEnd.y = Mathf.Clamp(touchEnd.y, 0, r.height);
                touchEnd *= 100;
                touchEnd.y = Mathf.RoundToInt(touchEnd.y / scale.y);
                touchEnd.x = Mathf.RoundToInt(touchEnd.x / scale.x);
                // First drag frame after a press: it only stores the start point, and pen 2 drops
                // its first blot here. A pointer that maps to pixel (0,0) also reads as "no
                // previous point".
                if (touchStart == Vector2.zero)
                {
                    touchStart = touchEnd;
                    if (paintType == 2)
                    {
                        AudioManagerScript.getInstance().playPaintFreePen2(true);
                        setColorHand2(touchEnd, touchStart);
                    }
                    return;
                }
                // The pointer has not moved, so nothing is drawn and the pen-2 sound pauses.
                if (touchStart.Equals(touchEnd))
                {
                    if (paintType == 2)
                    {
                        AudioManagerScript.getInstance().playPaintFreePen2(false);
                    }
                    return;
                }
                if (paintType == 1)
                {
                    // Draws from the new point back to the previous one, then moves the start
                    // forward so the next frame continues the line.
                    setColorHand(touchEnd, touchStart);
                    touchStart = touchEnd;
                }
                else
                {
                    // Pen 2 spaces its blots: the next one lands only after moving 30 + 35 *
                    // (penScale - 15) / 20 pixels. That is 30 at penScale 15, 47.5 at 25 and 65 at
                    // 35. The start only moves when a blot lands.
                    if (Vector2.Distance(touchEnd, touchStart) < ((30f + 35f * ((penScale - 15f) / 20f))))
                    {
                        AudioManagerScript.getInstance().playPaintFreePen2(false);
                    }
                    else
                    {
                        AudioManagerScript.getInstance().playPaintFreePen2(true);
                        setColorHand2(touchEnd, touchStart);
                        touchStart = touchEnd;
                    }
                }
            }
            // A grabbed slider follows the pointer every frame until release.
            if (isSliderEraser)
            {
                updateSliderEraser();
            }
            if (isSliderPen)
            {
                updateSliderPen();
            }
        }
        else
        {
            if (isShowShare)
            {
                // While the share panel shows, a tap on panel_share calls onShare.
                if (Input.GetMouseButtonDown(0))
                {
                    Ray ray_ = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hitInfo;
                    if (Physics.Raycast(ray_, out hitInfo))
                    {
                        if (hitInfo.collider.gameObject.name.Equals("panel_share"))
                        {
                            onShare();
                        }
                    }
                }
            }
            else if (isFlash)
            {
                // The alpha rises by 0.2 per frame and, after reaching 1.01, falls again. Starting
                // at 0.01, it ends after about 11 frames at -0.19. Then the flash hides and the
                // "Android" object is asked for a directory, passing this object.
                flashTime += flashTimeAdd;


                flash.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, flashTime);
                if (flashTime >= 1)
                {//光淡出
                    flashTimeAdd = -flashTimeAdd;
                }
                if (flashTime <= 0)
                {
                    isFlash = false;
                    flashTime = 0.01f;
                    flashTimeAdd = 0.2f;
                    flash.SetActive(false);
                    GameObject.FindGameObjectWithTag("Android").SendMessage("UTAGetDir", gameObject);
                }
            }
        }
    }

    private void inCome()
    {

    }

    /// <summary>
    /// Restores the canvas from the Texture2D copies in Exchange and builds the background and
    /// frame sprites from fixed rects. Otherwise it does what initNew does, except that scale has
    /// no 1.32 factor.
    /// </summary>
    private void init()
    {
        string path = string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.streamingAssetsPath + "/PaintFreePen.assetbundle";
        }
        else
        {
            path = "file://" + Application.streamingAssetsPath + "/PaintFreePen.assetbundle";
        }

        // Runs asynchronously, so pen2T2d is still null for the first frames after this call.
        StartCoroutine(LoadGameObject(path));
        pic2D = (Texture2D)Resources.Load("stamp/" + picName);

        // Works on the sprite's own texture, so drawing changes what the draw sprite shows.
        baseDraw = draw.GetComponent<SpriteRenderer>().sprite.texture;
        baseDraw.filterMode = FilterMode.Bilinear;
        Texture2D paintFreeSaveNew = Exchange.paintFreeSave;
        // The saved pixels are written over the full size of baseDraw, so the saved texture needs
        // at least that many pixels.
        if (paintFreeSaveNew != null)
        {
            Color[] dd = paintFreeSaveNew.GetPixels();
            baseDraw.SetPixels(0, 0, baseDraw.width, baseDraw.height, dd);
            dd = null;
        }
        else
        {
            // With nothing saved, the canvas starts fully transparent.
            Color[] dd = baseDraw.GetPixels();
            for (int i = 0; i <= dd.Length - 1; i++)
            {
                dd[i] = Color.white;
                dd[i].a = 0f;
            }
            baseDraw.SetPixels(0, 0, baseDraw.width, baseDraw.height, dd);
            dd = null;
        }
        baseDraw.Apply();

        Sprite sp;
        string searchPaintFreeBG = PlayerPrefs.GetString("paintFreeBG", "00");
        bgName = searchPaintFreeBG;
        Texture2D paintFreeSaveBGNew = Exchange.paintFreeSaveBG;
        // Exchange.paintFreeSaveBG must be at least 910x622 for this rect.
        sp = Sprite.Create(paintFreeSaveBGNew, new Rect(0, 0, 910, 622), new Vector2(0.5f, 0.5f));
        drawBG.GetComponent<SpriteRenderer>().sprite = sp;

        string searchPaintFreeKuang = PlayerPrefs.GetString("paintFreeKuang", "00");
        kuangName = searchPaintFreeKuang;
        // "00" means no frame, and the drawKuang sprite is left as it is.
        if (searchPaintFreeKuang.Equals("00"))
        {

        }
        else
        {
            Texture2D paintFreeSaveKuangNew = Exchange.paintFreeSaveKuang;
            sp = null;
            sp = Sprite.Create(paintFreeSaveKuangNew, new Rect(0, 0, 1070, 820), new Vector2(0.5f, 0.5f));
            drawKuang.GetComponent<SpriteRenderer>().sprite = sp;
        }
        // r and viewR are read from world positions here, so the marker objects must already be
        // placed when this runs.
        scale.x = transform.localScale.x;
        scale.y = transform.localScale.y;
        r.x = p3.transform.position.x;
        r.y = p3.transform.position.y;
        r.width = p4.transform.position.x - p3.transform.position.x;
        r.height = p1.transform.position.y - p3.transform.position.y;

        viewR.x = viewP3.transform.position.x;
        viewR.y = viewP3.transform.position.y;
        viewR.width = viewP4.transform.position.x - viewP3.transform.position.x;
        viewR.height = viewP1.transform.position.y - viewP3.transform.position.y;

        // The active tool's button rocks from -10 to 10 degrees and back forever, 0.7 s each way.
        // Pen 1 is marked active at start.
        buttonPen1.transform.localEulerAngles = new Vector3(0, 0, -10);
        buttonPen1.transform.DORotate(new Vector3(0, 0, 10), 0.7f).SetLoops(-1, LoopType.Yoyo);
        AudioManagerScript.getInstance().playHaha();
    }
    /// <summary>
    /// Called from Start. It starts loading the pen-2 blots, then fills baseDraw from
    /// Exchange.paintFreeSaveSP (set by savePng when the screen was left) or clears it. It then
    /// applies the saved background and frame sprites and sets up scale, r and viewR.
    /// </summary>
    private void initNew()
    {
        string path = string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.streamingAssetsPath + "/PaintFreePen.assetbundle";
        }
        else
        {
            path = "file://" + Application.streamingAssetsPath + "/PaintFreePen.assetbundle";
        }

        StartCoroutine(LoadGameObject(path));
        pic2D = (Texture2D)Resources.Load("stamp/" + picName);

        baseDraw = draw.GetComponent<SpriteRenderer>().sprite.texture;
        baseDraw.filterMode = FilterMode.Bilinear;
        // Copies the pixels of the saved sprite's texture over the whole canvas. That texture
        // needs at least as many pixels as baseDraw.
        if (Exchange.paintFreeSaveSP != null)
        {
            Color[] dd = Exchange.paintFreeSaveSP.texture.GetPixels();
            baseDraw.SetPixels(0, 0, baseDraw.width, baseDraw.height, dd);
            dd = null;
        }
        else
        {
            Color[] dd = baseDraw.GetPixels();
            for (int i = 0; i <= dd.Length - 1; i++)
            {
                dd[i] = Color.white;
                dd[i].a = 0f;
            }
            baseDraw.SetPixels(0, 0, baseDraw.width, baseDraw.height, dd);
            dd = null;
        }
        baseDraw.Apply();

        string searchPaintFreeBG = PlayerPrefs.GetString("paintFreeBG", "00");
        bgName = searchPaintFreeBG;
        // The background sprite stored by onMenu or onQuit is reused as is.
        drawBG.GetComponent<SpriteRenderer>().sprite = Exchange.paintFreeSaveBGSP;

        string searchPaintFreeKuang = PlayerPrefs.GetString("paintFreeKuang", "00");
        kuangName = searchPaintFreeKuang;
        if (searchPaintFreeKuang.Equals("00"))
        {

        }
        else
        {
            drawKuang.GetComponent<SpriteRenderer>().sprite = Exchange.paintFreeSaveKuangSP;
        }
        // The 1.32 factor matches the 1.32 scale given to the stamp animations. For example, a
        // transform scale of 1 maps 1 world unit to 100 / 1.32, about 76 pixels.
        scale.x = transform.localScale.x * 1.32f;
        scale.y = transform.localScale.y * 1.32f;
        r.x = p3.transform.position.x;
        r.y = p3.transform.position.y;
        r.width = p4.transform.position.x - p3.transform.position.x;
        r.height = p1.transform.position.y - p3.transform.position.y;

        viewR.x = viewP3.transform.position.x;
        viewR.y = viewP3.transform.position.y;
        viewR.width = viewP4.transform.position.x - viewP3.transform.position.x;
        viewR.height = viewP1.transform.position.y - viewP3.transform.position.y;

        buttonPen1.transform.localEulerAngles = new Vector3(0, 0, -10);
        buttonPen1.transform.DORotate(new Vector3(0, 0, 10), 0.7f).SetLoops(-1, LoopType.Yoyo);
        AudioManagerScript.getInstance().playHaha();
    }

    /// <summary>
    /// Draws a soft line from from to to. The box around both ends is grown by radius + 1 and
    /// clamped to the texture, and its pixels are read once. Each pixel within radius + 1 of the
    /// segment is blended toward the pen colour, or toward transparent for the eraser, by a
    /// Gaussian weight. The box is then written back.
    /// </summary>
    private void setColorHand(Vector2 from, Vector2 to)
    {
        float penSize = penScale / 2;
        float blurstep = penSize * 2;

        float dist = 0f;
        Color penColor = new Color(1f, 1f, 1f, 0f);
        float penSizePlus = penSize + 1;
        // Records the pre-stroke canvas only on this press's first segment; later segments of the
        // same press record nothing.
        addUndoPress(undoPress);
        // Example: penScale 22 gives a radius of 11, grown to 12. From (100,50) to (110,60), the
        // box is x 88 to 122 and y 38 to 72, so 34 by 34 pixels.
        int yMin = (int)Mathf.Clamp(Mathf.Min(from.y, to.y) - penSizePlus, 0, baseDraw.height);
        int xMin = (int)Mathf.Clamp(Mathf.Min(from.x, to.x) - penSizePlus, 0, baseDraw.width);
        int yMax = (int)Mathf.Clamp(Mathf.Max(from.y, to.y) + penSizePlus, 0, baseDraw.height);
        int xMax = (int)Mathf.Clamp(Mathf.Max(from.x, to.x) + penSizePlus, 0, baseDraw.width);

        int blockW = xMax - xMin;
        int blockH = yMax - yMin;

        float penRadSq = penSize * penSize;
        float blurRadSq = (penSize + 1) * (penSize + 1);

        // GetPixels returns rows from the bottom up, so a pixel at box offset (xx, yy) is at index
        // yy * blockW + xx.
        Color[] dd = baseDraw.GetPixels(xMin, yMin, blockW, blockH, 0);
        Vector2 startP = new Vector2(xMin, yMin);
        for (int yy = 0; yy < blockH; yy++)
        {
            for (int xx = 0; xx < blockW; xx++)
            {
                Vector2 v = new Vector2(xx, yy) + startP;
                // Distances are measured from the pixel centre to the point that
                // Mathfx.NearestPointStrict returns for the segment.
                Vector2 p = v + new Vector2(0.5f, 0.5f);
                Vector2 projectedP = Mathfx.NearestPointStrict(from, to, p);
                dist = Vector2.Distance(p, projectedP);
                float distXY = (p - projectedP).sqrMagnitude;

                // Compares squared distances, so no square root is taken for pixels outside radius
                // + 1.
                if (distXY < blurRadSq)
                {
                    if (isEraser)
                    {
                        // distXY is reused as the blend weight, the falloff times 100. Color.Lerp
                        // clamps it to 1, so pixels near the line take the full colour and only
                        // the edge blends.
                        distXY = Mathfx.GaussFalloff(dist, penSize) * 100;
                        if (distXY > 0F)

                            dd[yy * blockW + xx] = Color.Lerp(dd[yy * blockW + xx], colorEnd, distXY);
                    }
                    else
                    {
                        if (paintType == 1)
                        {
                            distXY = Mathfx.GaussFalloff(dist, penSize) * 100;

                            if (distXY > 0F)

                                dd[yy * blockW + xx] = Color.Lerp(dd[yy * blockW + xx], currentColorPen1, distXY);
                        }
                        else if (paintType == 2)
                        {
                            // With a factor of 20, the weight reaches full colour only closer to
                            // the line, so this pen-2 branch gives a softer edge.
                            distXY = Mathfx.GaussFalloff(dist, penSize) * 20;
                            if (distXY > 0F)

                                dd[yy * blockW + xx] = Color.Lerp(dd[yy * blockW + xx], currentColorPen2, distXY);
                        }

                    }
                }
            }
        }

        baseDraw.SetPixels((int)startP.x, (int)startP.y, blockW, blockH, dd, 0);
        baseDraw.Apply();
        dd = null;

        // v2ForPre keeps the segment's end; every new press clears it.
        v2ForPre = to;
    }

    /// <summary>
    /// Drops one pen-2 blot. It plays one of six animations (Random.Range with int bounds returns 1
    /// to 6) at touchPoint, tinted with the pen colour. When the animation ends, the matching blot
    /// texture is scaled and composited into baseDraw, centred on from.
    /// </summary>
    private void setColorHand2(Vector2 from, Vector2 to)
    {
        // blotScale scales a pen2 blot from 1x at penScale 15 to 2x at penScale 35. For example,
        // penScale 25 gives 1.5x.
        float blotScale = 1 + ((penScale - 15) / 20) * (2 - 1);
        int temp = UnityEngine.Random.Range(1, 7);
        // The press number is captured now, so the undo step belongs to the press that started the
        // blot even if the animation ends during a later press.
        int press = undoPress;
        GameObject go = Instantiate(pen2AnimationInstantiate);
        // The on-screen animation is also multiplied by UIadaptation.getOnly(); the pasted pixels
        // use blotScale alone.
        go.transform.localScale = new Vector3(blotScale * UIadaptation.getOnly(), blotScale * UIadaptation.getOnly(), 1);
        go.transform.position = touchPoint;
        go.GetComponent<tk2dSprite>().color = currentColorPen2;
        go.GetComponent<tk2dSpriteAnimator>().Play(temp+"");
        go.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = (animator, clip) =>
        {
            Destroy(go);
            Color[] t;
            // The blot is pasted only after its animation finishes. It uses from as it was when
            // the call was made, and the penScale-derived blotScale captured at call time.
            int blotW = (int)(pen2T2d[temp - 1].width * blotScale);
            int blotH = (int)(pen2T2d[temp - 1].height * blotScale);
            // The returned pixels are matched index by index against a pw by ph block read from
            // baseDraw, so the array must hold blotW * blotH pixels.
            t = TextureScale.BilinearGetPixels(pen2T2d[temp - 1], blotW, blotH);

            int pw = blotW;
            int ph = blotH;

            int x = (int)from.x;
            int y = (int)from.y;

            // A blot past the left or bottom edge is shifted inside. One that reaches the right or
            // top edge is skipped entirely, and no undo step is recorded.
            int startX = x - (pw / 2);
            if (startX < 0)
            {
                startX = 0;
            }
            int startY = y - (ph / 2);
            if (startY < 0)
            {
                startY = 0;
            }
            if ((startX + pw) >= baseDraw.width)
            {
                return;
            }
            if ((startY + ph) >= baseDraw.height)
            {
                return;
            }

            // The undo step is recorded only once the blot is certain to be pasted.
            addUndoPress(press);
            Color[] a2 = t;
            Color[] resul = baseDraw.GetPixels(startX, startY, pw, ph);

            // These r, g, b and a are locals inside the callback and do not touch the canvas rect
            // field r.
            float r = 0;
            float g = 0;
            float b = 0;
            float a = 0;
            for (int i = 0; i <= a2.Length - 1; i++)
            {
                // The blot's alpha works as a mask. Where it is 0 the canvas is kept, where it is
                // 1 the pen colour replaces it, and elsewhere the pen colour is laid over the
                // canvas.
                if (a2[i].a.Equals(0))
                {
                }
                else if (a2[i].a.Equals(1))
                {
                    resul[i] = currentColorPen2;
                }
                else
                {
                    // a is at least the blot's alpha, which is above 0 here, so the division below
                    // never divides by zero. Example: a transparent canvas under a blot alpha of
                    // 0.5 gives a = 0.5 and rgb = pen * 0.5 / 0.5, the pen colour. On opaque white
                    // with a red pen: a = 1, r = 1, g = b = 0.5.
                    a = 1f - ((1 - resul[i].a) * (1 - a2[i].a));
                    r = ((resul[i].r * (1 - a2[i].a) * resul[i].a) + (currentColorPen2.r * a2[i].a)) / a;
                    g = ((resul[i].g * (1 - a2[i].a) * resul[i].a) + (currentColorPen2.g * a2[i].a)) / a;
                    b = ((resul[i].b * (1 - a2[i].a) * resul[i].a) + (currentColorPen2.b * a2[i].a)) / a;
                    resul[i].r = r;
                    resul[i].g = g;
                    resul[i].b = b;
                    resul[i].a = a;
                }

            }
            baseDraw.SetPixels(startX, startY, pw, ph, resul);
            baseDraw.Apply();
            a2 = null;
            resul = null;
        };
    }

    /// <summary>
    /// Pastes the current stamp centred on from, keeping the stamp's own colours. It uses the same
    /// edge rules and blend as setColorHand2, and each stamp records its own undo step through
    /// addUndo.
    /// </summary>
    private void setPic(Vector2 from)
    {
        AudioManagerScript.getInstance().playPicPaint(picName);
        int pw = pic2D.width;
        int ph = pic2D.height;

        int x = (int)from.x;
        int y = (int)from.y;

        int startX = x - (pw / 2);
        if (startX < 0)
        {
            startX = 0;
        }
        int startY = y - (ph / 2);
        if (startY < 0)
        {
            startY = 0;
        }
        // A stamp that reaches the right or top edge is not placed, and no undo step is recorded.
        if ((startX + pw) >= baseDraw.width)
        {
            return;
        }
        if ((startY + ph) >= baseDraw.height)
        {
            return;
        }
        addUndo();
        Color[] t = pic2D.GetPixels();
        Color[] a = t;
        Color[] result = baseDraw.GetPixels(startX, startY, pw, ph);

        float r = 0;
        float g = 0;
        float b = 0;
        float a1 = 0;
        for (int i = 0; i <= a.Length - 1; i++)
        {
            if (a[i].a.Equals(0))
            {
            }
            else if (a[i].a.Equals(1))
            {
                // Opaque stamp pixels are copied as they are, colour included.
                result[i] = a[i];
            }
            else
            {
                a1 = 1f - ((1 - result[i].a) * (1 - a[i].a));
                r = ((result[i].r * (1 - a[i].a) * result[i].a) + (a[i].r * a[i].a)) / a1;
                g = ((result[i].g * (1 - a[i].a) * result[i].a) + (a[i].g * a[i].a)) / a1;
                b = ((result[i].b * (1 - a[i].a) * result[i].a) + (a[i].b * a[i].a)) / a1;
                result[i].r = r;
                result[i].g = g;
                result[i].b = b;
                result[i].a = a1;
            }

        }
        baseDraw.SetPixels(startX, startY, pw, ph, result);
        baseDraw.Apply();
        t = null;
        a = null;
        result = null;
    }

    /// <summary>
    /// Pastes the given texture centred on from with setPic's edge rules and blend. Update's
    /// delayed stamp callbacks pass the copy they made at press time. The pic2D parameter hides the
    /// field of the same name.
    /// </summary>
    private void setPicTexture2D(Vector2 from, Texture2D pic2D, string n)
    {
        int pw = pic2D.width;
        int ph = pic2D.height;

        int x = (int)from.x;
        int y = (int)from.y;

        int startX = x - (pw / 2);
        if (startX < 0)
        {
            startX = 0;
        }
        int startY = y - (ph / 2);
        if (startY < 0)
        {
            startY = 0;
        }
        if ((startX + pw) >= baseDraw.width)
        {
            return;
        }
        if ((startY + ph) >= baseDraw.height)
        {
            return;
        }
        addUndo();
        Color[] t = pic2D.GetPixels();
        Color[] a = t;
        Color[] result = baseDraw.GetPixels(startX, startY, pw, ph);

        float r = 0;
        float g = 0;
        float b = 0;
        float a1 = 0;
        for (int i = 0; i <= a.Length - 1; i++)
        {
            if (a[i].a.Equals(0))
            {
            }
            else if (a[i].a.Equals(1))
            {
                result[i] = a[i];
            }
            else
            {
                a1 = 1f - ((1 - result[i].a) * (1 - a[i].a));
                r = ((result[i].r * (1 - a[i].a) * result[i].a) + (a[i].r * a[i].a)) / a1;
                g = ((result[i].g * (1 - a[i].a) * result[i].a) + (a[i].g * a[i].a)) / a1;
                b = ((result[i].b * (1 - a[i].a) * result[i].a) + (a[i].b * a[i].a)) / a1;
                result[i].r = r;
                result[i].g = g;
                result[i].b = b;
                result[i].a = a1;
            }

        }
        baseDraw.SetPixels(startX, startY, pw, ph, result);
        baseDraw.Apply();
        t = null;
        a = null;
        result = null;
    }

    /// <summary>
    /// Moves the eraser handle to the pointer's y, clamped between sliderDown and sliderTop, and
    /// moves eraserTX and eraserWhite with it. A band is wiped as the handle moves back up. DOKill
    /// stops the return tween that a release starts.
    /// </summary>
    private void updateSliderEraser()
    {
        sliderEraser.transform.DOKill();
        Vector2 v2Eraser2 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (v2Eraser.Equals(v2Eraser2))
        {
            return;
        }
        v2Eraser = v2Eraser2;
        v2Eraser2.x = 0;
        if (v2Eraser2.y < (sliderDown.transform.position.y))
        {
            v2Eraser2.y = sliderDown.transform.position.y;
        }
        if (v2Eraser2.y > (sliderTop.transform.position.y))
        {
            v2Eraser2.y = sliderTop.transform.position.y;
        }
        sliderEraser.transform.position = new Vector3(sliderEraser.transform.position.x, v2Eraser2.y, sliderEraser.transform.position.z);
        // persent is 0 with the slider at sliderTop and 1 at sliderDown. For example, at the midpoint
        // persent = 0.5.
        float persent = (sliderTop.transform.position.y - v2Eraser2.y) / (sliderTop.transform.position.y - sliderDown.transform.position.y);
        // Example: at persent 0.5, eraserTX sits at local y 2.88 - 3.15 = -0.27 and eraserWhite at
        // 3.15.
        eraserTX.transform.localPosition = new Vector3(0, 2.88f - (persent * 6.3f), -2f);
        eraserWhite.transform.localPosition = new Vector3(0, (1 - persent) * 6.3f, 0);
        // The band is cleared only when the slider moves back up (persent < penRSave) and the previous
        // position was deeper than any band already cleared. This wipes the drawing once, at the
        // deepest point reached, and not on every frame.
        if (persent < penRSave)
        {
            if (penRSave > penRSaveMax)
            {
                // Uses the band formula of the release handler; in both places the band is taken
                // from the previous frame's fraction.
                addUndoPress(undoPress);
                int y = (int)(44 + 632 * (1 - penRSave));
                int h = (int)(632 * penRSave) + 1;
                int pix = 920 * h;
                Color[] dd = new Color[pix];
                for (int i = 0; i < dd.Length; i++)
                {
                    dd[i] = Color.white;
                    dd[i].a = 0f;
                }

                baseDraw.SetPixels(80, y, 920, h, dd);
                baseDraw.Apply();
                dd = null;
                // Marks this depth as wiped, so shallower positions in the same drag wipe nothing
                // more.
                penRSaveMax = penRSave;
            }
            else
            {
            }
        }
        else
        {
        }
        // Stored for the next frame's comparison and for the wipe check on release.
        penRSave = persent;
    }

    /// <summary>
    /// Moves the pen handle to the pointer's y, clamped to the slider track, and sets penScale from
    /// its depth. Top gives 15, bottom 35 and the midpoint 25. This size drives both pens and the
    /// pen-2 blot scale.
    /// </summary>
    private void updateSliderPen()
    {
        sliderPen.transform.DOKill();
        Vector3 v2Pen = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        v2Pen.z = 0;
        v2Pen.x = 0;
        if (v2Pen.y < (sliderDown.transform.position.y))
        {
            v2Pen.y = sliderDown.transform.position.y;
        }
        if (v2Pen.y > (sliderTop.transform.position.y))
        {
            v2Pen.y = sliderTop.transform.position.y;
        }
        sliderPen.transform.position = new Vector3(sliderPen.transform.position.x, v2Pen.y, sliderPen.transform.position.z);
        float persent = (sliderTop.transform.position.y - v2Pen.y) / (sliderTop.transform.position.y - sliderDown.transform.position.y);

        //切换笔刷 15-35 height
        penScale = 15 + (35 - 15) * persent;
    }

    /// <summary>
    /// Stores the colour for pen t (1 or 2). If the eraser is on, picking a colour also leaves
    /// eraser mode, switches to pen t and rocks that pen's button; otherwise paintType stays
    /// unchanged.
    /// </summary>
    private void onChangeColor(Color c, int t)
    {
        if (t == 1)
        {
            currentColorPen1 = c;

        }
        else if (t == 2)
        {

            currentColorPen2 = c;
        }
        if (isEraser)
        {
            paintType = t;
            isEraser = false;
            buttonEraser.transform.DOKill();
            buttonEraser.transform.localEulerAngles = new Vector3(0, 0, 0);
            if (t == 1)
            {
                buttonPen1.transform.DOKill();
                buttonPen1.transform.localEulerAngles = new Vector3(0, 0, -10);
                buttonPen1.transform.DORotate(new Vector3(0, 0, 10), 0.7f).SetLoops(-1, LoopType.Yoyo);
            }
            else if (t == 2)
            {
                buttonPen2.transform.DOKill();
                buttonPen2.transform.localEulerAngles = new Vector3(0, 0, -10);
                buttonPen2.transform.DORotate(new Vector3(0, 0, 10), 0.7f).SetLoops(-1, LoopType.Yoyo);
            }
        }
    }

    /// <summary>
    /// Sets the tool directly, without the button and panel updates that onPen1 and the other
    /// handlers do.
    /// </summary>
    private void onChangePaintType(int t)
    {
        paintType = t;

    }

    /// <summary>
    /// Reloads the stamp only when the name changes; picking the same stamp keeps the texture
    /// already loaded.
    /// </summary>
    private void onChangePic(string _name)
    {
        if (picName.Equals(_name))
        {

        }
        else
        {

            picName = _name;
            pic2D = null;
            pic2D = (Texture2D)Resources.Load("stamp/" + picName);
        }
    }

    /// <summary>
    /// Loads Resources path Exchange.paintGamePicPath + "bg/" + name + "d". The texture must be at
    /// least 910x622 for the sprite rect. The same name does nothing.
    /// </summary>
    private void onChangeBG(string _name)
    {
        if (bgName.Equals(_name))
        {

        }
        else
        {

            bgName = _name;
            Texture2D pic2D_ = (Texture2D)Resources.Load(Exchange.paintGamePicPath + "bg/" + bgName + "d");
            Sprite sp = Sprite.Create(pic2D_, new Rect(0, 0, 910, 622), new Vector2(0.5f, 0.5f));
            drawBG.GetComponent<SpriteRenderer>().sprite = sp;
            pic2D_ = null;
        }
    }

    /// <summary>
    /// "00" removes the frame sprite. Any other name loads the "kuang/" texture with a "d" suffix,
    /// which must be at least 1070x820.
    /// </summary>
    private void onChangeKuang(string _name)
    {
        if (kuangName.Equals(_name))
        {

        }
        else
        {

            kuangName = _name;
            if (kuangName.Equals("00"))
            {
                drawKuang.GetComponent<SpriteRenderer>().sprite = null;
            }
            else
            {
                Texture2D pic2D_ = (Texture2D)Resources.Load(Exchange.paintGamePicPath + "kuang/" + kuangName + "d");
                Sprite sp = Sprite.Create(pic2D_, new Rect(0, 0, 1070, 820), new Vector2(0.5f, 0.5f));
                drawKuang.GetComponent<SpriteRenderer>().sprite = sp;
                pic2D_ = null;
            }
        }
    }

    /// <summary>
    /// Switches to pen 1 and is refused while stamp animations run. Its button starts rocking only
    /// if pen 1 was not already active, so the running tween is not restarted. The other buttons
    /// are stopped and levelled, the pen-1 panel is raised (activated first if needed), and every
    /// other active panel is told "onDown".
    /// </summary>
    private void onPen1()
    {
        if (picAnCount > 0)
        {
            return;
        }
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(18);
        AudioManagerScript.getInstance().playButton();
        if (paintType != 1)
        {
            buttonPen1.transform.DOKill();
            buttonPen1.transform.localEulerAngles = new Vector3(0, 0, -10);
            buttonPen1.transform.DORotate(new Vector3(0, 0, 10), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }
        buttonPen2.transform.DOKill();
        buttonPen2.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonPic.transform.DOKill();
        buttonPic.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonEraser.transform.DOKill();
        buttonEraser.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonBG.transform.DOKill();
        buttonBG.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonKuang.transform.DOKill();
        buttonKuang.transform.localEulerAngles = new Vector3(0, 0, 0);
        paintType = 1;
        isEraser = false;
        if (!panel_downPen1.activeSelf)
        {
            panel_downPen1.SetActive(true);
            panel_downPen1.SendMessage("onUp");
        }
        else
        {
            panel_downPen1.SendMessage("onUp");
        }
        if (panel_downPen2.activeSelf)
        {
            panel_downPen2.SendMessage("onDown");
        }
        if (panel_downPic.activeSelf)
        {
            panel_downPic.SendMessage("onDown");
        }
        if (panel_downBG.activeSelf)
        {
            panel_downBG.SendMessage("onDown");
        }
        if (panel_downKuang.activeSelf)
        {
            panel_downKuang.SendMessage("onDown");
        }
    }

    /// <summary>
    /// Pen-2 counterpart of onPen1: paintType becomes 2 and panel_downPen2 is raised, with the same
    /// animation-count guard.
    /// </summary>
    private void onPen2()
    {
        if (picAnCount > 0)
        {
            return;
        }
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(17);
        AudioManagerScript.getInstance().playButton();
        if (paintType != 2)
        {
            buttonPen2.transform.DOKill();
            buttonPen2.transform.localEulerAngles = new Vector3(0, 0, -10);
            buttonPen2.transform.DORotate(new Vector3(0, 0, 10), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }
        buttonPen1.transform.DOKill();
        buttonPen1.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonPic.transform.DOKill();
        buttonPic.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonEraser.transform.DOKill();
        buttonEraser.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonBG.transform.DOKill();
        buttonBG.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonKuang.transform.DOKill();
        buttonKuang.transform.localEulerAngles = new Vector3(0, 0, 0);
        paintType = 2;
        isEraser = false;
        if (!panel_downPen2.activeSelf)
        {
            panel_downPen2.SetActive(true);
            panel_downPen2.SendMessage("onUp");
        }
        else
        {

            panel_downPen2.SendMessage("onUp");
        }
        if (panel_downPen1.activeSelf)
        {
            panel_downPen1.SendMessage("onDown");
        }
        if (panel_downPic.activeSelf)
        {
            panel_downPic.SendMessage("onDown");
        }
        if (panel_downBG.activeSelf)
        {
            panel_downBG.SendMessage("onDown");
        }
        if (panel_downKuang.activeSelf)
        {
            panel_downKuang.SendMessage("onDown");
        }
    }

    /// <summary>
    /// Switches to stamp mode (3) and raises panel_downPic. This handler has no picAnCount check,
    /// unlike the pen handlers.
    /// </summary>
    private void onPic()
    {
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(23);
        AudioManagerScript.getInstance().playButton();
        if (paintType != 3)
        {
            buttonPic.transform.DOKill();
            buttonPic.transform.localEulerAngles = new Vector3(0, 0, -10);
            buttonPic.transform.DORotate(new Vector3(0, 0, 10), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }
        buttonPen1.transform.DOKill();
        buttonPen1.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonPen2.transform.DOKill();
        buttonPen2.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonEraser.transform.DOKill();
        buttonEraser.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonBG.transform.DOKill();
        buttonBG.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonKuang.transform.DOKill();
        buttonKuang.transform.localEulerAngles = new Vector3(0, 0, 0);
        paintType = 3;
        isEraser = false;
        if (!panel_downPic.activeSelf)
        {
            panel_downPic.SetActive(true);
            panel_downPic.SendMessage("onUp");
        }
        else
        {

            panel_downPic.SendMessage("onUp");
        }
        if (panel_downPen2.activeSelf)
        {
            panel_downPen2.SendMessage("onDown");
        }
        if (panel_downPen1.activeSelf)
        {
            panel_downPen1.SendMessage("onDown");
        }
        if (panel_downBG.activeSelf)
        {
            panel_downBG.SendMessage("onDown");
        }
        if (panel_downKuang.activeSelf)
        {
            panel_downKuang.SendMessage("onDown");
        }
    }

    /// <summary>
    /// Switches to the frame picker (paintType 5) and raises panel_downKuang, with the same button
    /// and panel handling as the others.
    /// </summary>
    private void onKuang()
    {
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(16);
        AudioManagerScript.getInstance().playButton();
        if (paintType != 5)
        {
            buttonKuang.transform.DOKill();
            buttonKuang.transform.localEulerAngles = new Vector3(0, 0, -10);
            buttonKuang.transform.DORotate(new Vector3(0, 0, 10), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }
        buttonPen1.transform.DOKill();
        buttonPen1.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonPen2.transform.DOKill();
        buttonPen2.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonEraser.transform.DOKill();
        buttonEraser.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonBG.transform.DOKill();
        buttonBG.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonPic.transform.DOKill();
        buttonPic.transform.localEulerAngles = new Vector3(0, 0, 0);
        paintType = 5;
        isEraser = false;
        if (!panel_downKuang.activeSelf)
        {
            panel_downKuang.SetActive(true);
            panel_downKuang.SendMessage("onUp");
        }
        else
        {

            panel_downKuang.SendMessage("onUp");
        }
        if (panel_downPen2.activeSelf)
        {
            panel_downPen2.SendMessage("onDown");
        }
        if (panel_downPen1.activeSelf)
        {
            panel_downPen1.SendMessage("onDown");
        }
        if (panel_downBG.activeSelf)
        {
            panel_downBG.SendMessage("onDown");
        }
        if (panel_downPic.activeSelf)
        {
            panel_downPic.SendMessage("onDown");
        }
    }

    /// <summary>
    /// Switches to the background picker (paintType 4) and raises panel_downBG.
    /// </summary>
    private void onBG()
    {
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(15);
        AudioManagerScript.getInstance().playButton();
        if (paintType != 4)
        {
            buttonBG.transform.DOKill();
            buttonBG.transform.localEulerAngles = new Vector3(0, 0, -10);
            buttonBG.transform.DORotate(new Vector3(0, 0, 10), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }
        buttonPen1.transform.DOKill();
        buttonPen1.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonPen2.transform.DOKill();
        buttonPen2.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonEraser.transform.DOKill();
        buttonEraser.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonKuang.transform.DOKill();
        buttonKuang.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonPic.transform.DOKill();
        buttonPic.transform.localEulerAngles = new Vector3(0, 0, 0);

        paintType = 4;
        isEraser = false;
        if (!panel_downBG.activeSelf)
        {
            panel_downBG.SetActive(true);
            panel_downBG.SendMessage("onUp");
        }
        else
        {
            panel_downBG.SendMessage("onUp");
        }
        if (panel_downPen2.activeSelf)
        {
            panel_downPen2.SendMessage("onDown");
        }
        if (panel_downPen1.activeSelf)
        {
            panel_downPen1.SendMessage("onDown");
        }
        if (panel_downKuang.activeSelf)
        {
            panel_downKuang.SendMessage("onDown");
        }
        if (panel_downPic.activeSelf)
        {
            panel_downPic.SendMessage("onDown");
        }
    }

    /// <summary>
    /// The eraser runs as pen 1 with isEraser set, so setColorHand erases with the same size and
    /// falloff. The previous paintType decides which pen panel is raised: pen 2's if it was 2,
    /// otherwise pen 1's. Pressing it twice stores 1 the second time. The pen panels are not
    /// lowered.
    /// </summary>
    private void onEraser()
    {
        if (picAnCount > 0)
        {
            return;
        }
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(13);
        AudioManagerScript.getInstance().playButton();
        buttonPen1.transform.DOKill();
        buttonPen1.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonPic.transform.DOKill();
        buttonPic.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonPen2.transform.DOKill();
        buttonPen2.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonBG.transform.DOKill();
        buttonBG.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonKuang.transform.DOKill();
        buttonKuang.transform.localEulerAngles = new Vector3(0, 0, 0);
        if (!isEraser)
        {
            buttonEraser.transform.DOKill();
            buttonEraser.transform.localEulerAngles = new Vector3(0, 0, -10);
            buttonEraser.transform.DORotate(new Vector3(0, 0, 10), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }
        pressEraserSave = paintType;
        isEraser = true;
        paintType = 1;
        if (pressEraserSave == 1)
        {
            if (!panel_downPen1.activeSelf)
            {
                panel_downPen1.SetActive(true);
                panel_downPen1.SendMessage("onUp");
            }
            else
            {

                panel_downPen1.SendMessage("onUp");
            }
        }
        else if (pressEraserSave == 2)
        {
            if (!panel_downPen2.activeSelf)
            {
                panel_downPen2.SetActive(true);
                panel_downPen2.SendMessage("onUp");
            }
            else
            {

                panel_downPen2.SendMessage("onUp");
            }
        }
        else
        {
            if (!panel_downPen1.activeSelf)
            {
                panel_downPen1.SetActive(true);
                panel_downPen1.SendMessage("onUp");
            }
            else
            {

                panel_downPen1.SendMessage("onUp");
            }
        }

        if (panel_downPic.activeSelf)
        {
            panel_downPic.SendMessage("onDown");
        }
        if (panel_downBG.activeSelf)
        {
            panel_downBG.SendMessage("onDown");
        }
        if (panel_downKuang.activeSelf)
        {
            panel_downKuang.SendMessage("onDown");
        }
    }

    /// <summary>
    /// Records one undo step, a snapshot of baseDraw (code 1), before a change to it. Once maxUndo
    /// steps are kept, the oldest is dropped.
    /// </summary>
    void addUndo()
    {
        // Each snapshot is a full GetPixels of baseDraw, so up to maxUndo (4) complete copies of
        // the canvas are held.
        if (undoInt.Count >= maxUndo)
        {
            undoDraw.RemoveAt(0);
            undoInt.RemoveAt(0);
        }
        undoInt.Add(1);
        undoDraw.Add(baseDraw.GetPixels());
    }
    /// <summary>
    /// Records the step of press once, before its first change; a press older than the last one
    /// recorded records none.
    /// </summary>
    void addUndoPress(int press)
    {
        // Undo does not lower undoPressDone, so a press whose step was undone records no new step
        // during the same press.
        if (press <= undoPressDone) return;
        undoPressDone = press;
        addUndo();
    }
    /// <summary>
    /// Restores the last snapshot that addUndo recorded into a fixed 1080x720 area.
    /// </summary>
    private void onUndo()
    {
        if (picAnCount > 0)
        {
            return;
        }
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(14);
        AudioManagerScript.getInstance().playButton();
        // Pops the last code and its snapshot together, writing the snapshot back. The code read
        // here is not used to choose what is restored.
        if (undoInt.Count > 0)
        {
            int i = undoInt[undoInt.Count - 1];
            undoInt.RemoveAt(undoInt.Count - 1);

            if (undoDraw.Count > 0)
            {
                baseDraw.SetPixels(0, 0, 1080, 720, undoDraw[undoDraw.Count - 1]);
                baseDraw.Apply();

                // The entry is set to null before removal and GC.Collect runs afterwards, so the
                // large pixel array can be freed at once.
                undoDraw[undoDraw.Count - 1] = null;
                undoDraw.RemoveAt(undoDraw.Count - 1);
            }
        }
        else
        {
            // With no codes left, any remaining snapshots are dropped so both lists stay in step.
            undoDraw.Clear();
        }
        GC.Collect();
    }

    private void onShare()
    {
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(12);
        AudioManagerScript.getInstance().playButton();
        // Sharing from here is a local save: onOnlySaveScreen sets shareType 4.
        onOnlySaveScreen();
    }
    /// <summary>
    /// The button sound plays even when a running stamp animation blocks the menu. The dialog's
    /// "close" reply brings the banner back. "quit" saves the canvas to disk and to Exchange,
    /// stores the background and frame, then loads "selectPaint", where initNew restores them on
    /// the next visit.
    /// </summary>
    void onMenu()
    {
        AudioManagerScript.getInstance().playButton();

        if (picAnCount > 0)
        {
            return;
        }
        ADControl.getInstance().hideBanner(true);
        ADControl.getInstance().IsCanShowRest = false;
        ADControl.getInstance().IsShow = true;
        GameObject panelExit = Instantiate(panelExitInstantiate);
        panelExit.GetComponent<PanelExit>().initDelegate("fanhui",
            (paras) =>
            {
                ADControl.getInstance().IsShow = false;
                if (paras.Equals("close"))
                {
                    ADControl.getInstance().showBanner(ADALIGN.TOP);
                    ADControl.getInstance().IsCanShowRest = true;
                    Destroy(panelExit);
                }
                else if (paras.Equals("quit"))
                {
                    ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
                    AudioManagerScript.getInstance().stopHaha();
                    savePng();
                    PlayerPrefs.SetString("paintFreeBG", bgName);
                    PlayerPrefs.SetString("paintFreeKuang", kuangName);
                    // initNew reads these sprites back, so they must be stored before the scene
                    // changes.
                    Exchange.paintFreeSaveBGSP = drawBG.GetComponent<SpriteRenderer>().sprite;
                    if (kuangName.Equals("00"))
                    {
                        Exchange.paintFreeSaveKuangSP = null;
                    }
                    else
                    {
                        Exchange.paintFreeSaveKuangSP = drawKuang.GetComponent<SpriteRenderer>().sprite;
                    }
                    Application.LoadLevel("selectPaint");
                }
            });
    }

    /// <summary>
    /// Slides the UI out, then stores the background and frame and loads "selectPaint" once the
    /// right panel finishes its 0.5 s move. Unlike onMenu's quit, it does not call savePng. Active
    /// bottom panels get "onDownPhoto".
    /// </summary>
    private void onQuit()
    {
        ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
        LockScreen.getInstance().lockAll();
        bgSpriteDown.GetComponent<tk2dCameraAnchor>().enabled = false;
        bgSpriteDown.transform.DOLocalMoveY(-1.0f, 0.4f).SetRelative();
        panel_left.transform.DOLocalMoveX(-2.0f, 0.5f).SetRelative();
        panel_right.transform.DOLocalMoveX(2.0f, 0.5f).SetRelative().OnComplete(() =>
        {

            PlayerPrefs.SetString("paintFreeBG", bgName);
            PlayerPrefs.SetString("paintFreeKuang", kuangName);
            Exchange.paintFreeSaveBGSP = drawBG.GetComponent<SpriteRenderer>().sprite;
            if (kuangName.Equals("00"))
            {
                Exchange.paintFreeSaveKuangSP = null;
            }
            else
            {
                Exchange.paintFreeSaveKuangSP = drawKuang.GetComponent<SpriteRenderer>().sprite;
            }
            Application.LoadLevel("selectPaint");

        });

        if (panel_downPic.activeSelf)
        {
            panel_downPic.SendMessage("onDownPhoto");
        }
        if (panel_downPen1.activeSelf)
        {
            panel_downPen1.SendMessage("onDownPhoto");
        }
        if (panel_downPen2.activeSelf)
        {
            panel_downPen2.SendMessage("onDownPhoto");
        }
        if (panel_downKuang.activeSelf)
        {
            panel_downKuang.SendMessage("onDownPhoto");
        }
        if (panel_downBG.activeSelf)
        {
            panel_downBG.SendMessage("onDownPhoto");
        }
    }

    /// <summary>
    /// shareType is set after onShare, because onShare's save path sets it to 4. CaptureScreenshot
    /// then forwards 2 to the "Android" object.
    /// </summary>
    private void onWeChat()
    {
        onShare();
        shareType = 2;
        isPause = true;
        LockScreen.getInstance().lockAll();
        panel_downAll.transform.DOLocalMoveY(-1.3f, 0.5f).SetRelative();
        panel_left.transform.DOLocalMoveX(-2.0f, 0.5f).SetRelative();
        panel_right.transform.DOLocalMoveX(2.0f, 0.55f).SetRelative().OnComplete(() =>
        {
            AudioManagerScript.getInstance().playCamera();
            flash.SetActive(true);
            isFlash = true;
        });
        if (!kuangName.Equals("00"))
        {
            baseGO.transform.DOLocalMoveY(-0.58f, 0.4f).SetRelative();
            bgSpriteDown.GetComponent<tk2dCameraAnchor>().enabled = false;
            bgSpriteDown.transform.DOLocalMoveY(-1.0f, 0.4f).SetRelative();
        }
    }

    /// <summary>
    /// Same as onWeChat with shareType 1.
    /// </summary>
    private void onQQ()
    {
        onShare();
        shareType = 1;
        isPause = true;
        LockScreen.getInstance().lockAll();
        panel_downAll.transform.DOLocalMoveY(-1.3f, 0.5f).SetRelative();
        panel_left.transform.DOLocalMoveX(-2.0f, 0.5f).SetRelative();
        panel_right.transform.DOLocalMoveX(2.0f, 0.55f).SetRelative().OnComplete(() =>
        {
            AudioManagerScript.getInstance().playCamera();
            flash.SetActive(true);
            isFlash = true;
        });
        if (!kuangName.Equals("00"))
        {
            baseGO.transform.DOLocalMoveY(-0.58f, 0.4f).SetRelative();
            bgSpriteDown.GetComponent<tk2dCameraAnchor>().enabled = false;
            bgSpriteDown.transform.DOLocalMoveY(-1.0f, 0.4f).SetRelative();
        }
    }

    /// <summary>
    /// Same as onWeChat with shareType 3.
    /// </summary>
    private void onFriend()
    {
        onShare();
        shareType = 3;
        isPause = true;
        LockScreen.getInstance().lockAll();
        panel_downAll.transform.DOLocalMoveY(-1.3f, 0.5f).SetRelative();
        panel_left.transform.DOLocalMoveX(-2.0f, 0.5f).SetRelative();
        panel_right.transform.DOLocalMoveX(2.0f, 0.55f).SetRelative().OnComplete(() =>
        {
            AudioManagerScript.getInstance().playCamera();
            flash.SetActive(true);
            isFlash = true;
        });
        if (!kuangName.Equals("00"))
        {
            baseGO.transform.DOLocalMoveY(-0.58f, 0.4f).SetRelative();
            bgSpriteDown.GetComponent<tk2dCameraAnchor>().enabled = false;
            bgSpriteDown.transform.DOLocalMoveY(-1.0f, 0.4f).SetRelative();
        }
    }


    /// <summary>
    /// shareType 4 is also what onShare sets, so this share only saves the capture.
    /// </summary>
    private void onFaceBook()
    {
        shareType = 4;
        onShare();
        isPause = true;
        LockScreen.getInstance().lockAll();
        panel_downAll.transform.DOLocalMoveY(-1.3f, 0.5f).SetRelative();
        panel_left.transform.DOLocalMoveX(-2.0f, 0.5f).SetRelative();
        panel_right.transform.DOLocalMoveX(2.0f, 0.55f).SetRelative().OnComplete(() =>
        {
            AudioManagerScript.getInstance().playCamera();
            flash.SetActive(true);
            isFlash = true;
        });
        if (!kuangName.Equals("00"))
        {
            baseGO.transform.DOLocalMoveY(-0.58f, 0.4f).SetRelative();
            bgSpriteDown.GetComponent<tk2dCameraAnchor>().enabled = false;
            bgSpriteDown.transform.DOLocalMoveY(-1.0f, 0.4f).SetRelative();
        }
    }

    /// <summary>
    /// Slides the UI out of the way (with a frame, the picture and the bottom bar too, as the on*
    /// share methods do), then fires the flash. The capture itself is chained from Update when the
    /// flash ends.
    /// </summary>
    private void onOnlySaveScreen()
    {
        // 4 tells CaptureScreenshot to restore the UI without forwarding the file.
        shareType = 4;
        // Pausing stops drawing and lets Update run the flash that leads to the capture.
        isPause = true;
        LockScreen.getInstance().lockAll();
        panel_downAll.transform.DOLocalMoveY(-1.3f, 0.5f).SetRelative();
        panel_left.transform.DOLocalMoveX(-2.0f, 0.5f).SetRelative();
        // The right panel moves for 0.55 s, longer than the 0.5 s moves, so the flash starts after
        // the whole UI is gone.
        panel_right.transform.DOLocalMoveX(2.0f, 0.55f).SetRelative().OnComplete(() =>
        {
            AudioManagerScript.getInstance().playCamera();
            flash.SetActive(true);
            isFlash = true;
        });
        if (!kuangName.Equals("00"))
        {
            // With a frame, the picture drops 0.58 and the bottom sprite 1.0; CaptureScreenshot
            // moves both back by the same amounts.
            baseGO.transform.DOLocalMoveY(-0.58f, 0.4f).SetRelative();
            bgSpriteDown.transform.DOLocalMoveY(-1.0f, 0.4f).SetRelative();
        }
    }

    void OnDestroy()
    {
        // Clears the six blot references and the array, then asks Unity to unload unreferenced
        // assets and collect garbage.
        pen2T2d[0] = null;
        pen2T2d[1] = null;
        pen2T2d[2] = null;
        pen2T2d[3] = null;
        pen2T2d[4] = null;
        pen2T2d[5] = null;
        pen2T2d = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Loads save.png through WWW and spins on the calling thread until it is done. It returns null
    /// on a load error. On platforms other than iOS and Android the path stays empty.
    /// </summary>
    Texture2D getSavePng()
    {
        string savePngPath = string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            savePngPath = "file://" + Application.persistentDataPath + "/" + Exchange.paintGamePicPath + "save.png";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            savePngPath = "file:///" + Application.persistentDataPath + "/" + Exchange.paintGamePicPath + "save.png";
        }

        WWW www = new WWW(savePngPath);
        while (!www.isDone)
        {

        }
        if (www.error != null)
        {
            return null;
        }
        return www.texture;
    }

    /// <summary>
    /// Writes the canvas as PNG to persistentDataPath + paintGamePicPath + "save.png", creating the
    /// folder first. It also keeps the draw sprite in Exchange for initNew.
    /// </summary>
    void savePng()
    {
        string savePngPath = Application.persistentDataPath + "/" + Exchange.paintGamePicPath + "save.png";
        Directory.CreateDirectory(Application.persistentDataPath + "/" + Exchange.paintGamePicPath);
        byte[] bytes = baseDraw.EncodeToPNG();
        File.WriteAllBytes(savePngPath, bytes);
        Exchange.paintFreeSaveSP = draw.GetComponent<SpriteRenderer>().sprite;
        bytes = null;
    }

    /// <summary>
    /// Receives the target directory and starts the capture into it.
    /// </summary>
    public void getDir(string dir)
    {
        screenShot(dir);

    }

    /// <summary>
    /// With no frame, the capture is the viewR area from viewP3 to viewP2, inset by 2 pixels on
    /// each side. For example, screen points (100,50) and (900,650) give (102, 52, 796, 596). With
    /// a frame, it is the columns from p3 to p2 at full screen height.
    /// </summary>
    private void screenShot(string dir)
    {
        Vector3 point1 = Vector3.zero, point2 = Vector3.zero;
        if (kuangName.Equals("00"))
        {
            point1 = Camera.main.WorldToScreenPoint(viewP3.transform.position);
            point2 = Camera.main.WorldToScreenPoint(viewP2.transform.position);
            StartCoroutine(CaptureScreenshot(dir, new Rect(point1.x + 2, point1.y + 2, (point2.x - point1.x) - 4, (point2.y - point1.y) - 4)));
        }
        else
        {
            point1 = Camera.main.WorldToScreenPoint(p3.transform.position);
            point2 = Camera.main.WorldToScreenPoint(p2.transform.position);

            StartCoroutine(CaptureScreenshot(dir, new Rect(point1.x, 0, point2.x - point1.x, Screen.height)));
        }
    }
    IEnumerator CaptureScreenshot(string dir, Rect rect)
    {
        // Waiting for the end of the frame lets ReadPixels read the finished frame.
        yield return new WaitForEndOfFrame();

        // RGB24 drops alpha, so the PNG is opaque.
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);

        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();

        string strTime = System.DateTime.Now.ToString("yyyyMMddHHmmss");
        byte[] bytes = screenShot.EncodeToPNG();
        // The name has one-second resolution; a second capture within the same second writes over
        // the first.
        string filename = dir + "/" + strTime + ".png";
        Debug.Log(filename);
        System.IO.File.WriteAllBytes(filename, bytes);
        // Both branches slide the UI back with the moves onOnlySaveScreen made, reversed, and
        // unpause and unlock when the right panel arrives. Only the sharing branch also sends
        // "shareType,AndroidAndUnity,filename" to the "Android" object.
        if (shareType == 4)
        {
            panel_downAll.transform.DOLocalMoveY(1.3f, 0.5f).SetRelative().SetEase(Ease.OutExpo);
            panel_left.transform.DOLocalMoveX(2.0f, 0.5f).SetRelative().SetEase(Ease.OutExpo);
            panel_right.transform.DOLocalMoveX(-2.0f, 0.55f).SetRelative().SetEase(Ease.OutExpo).OnComplete(() =>
            {
                isPause = false;
                LockScreen.getInstance().unlockAll();
            });
            if (kuangName.Equals("00"))
            {
            }
            else
            {
                baseGO.transform.DOLocalMoveY(0.58f, 0.4f).SetRelative();
                bgSpriteDown.transform.DOLocalMoveY(1.0f, 0.4f).SetRelative();
            }
            bytes = null;

            Destroy(screenShot);
            screenShot = null;
        }
        else
        {
            GameObject.FindGameObjectWithTag("Android").SendMessage("UTAopenSharePoint", shareType + ",AndroidAndUnity," + filename);

            panel_downAll.transform.DOLocalMoveY(1.3f, 0.5f).SetRelative().SetEase(Ease.OutExpo);
            panel_left.transform.DOLocalMoveX(2.0f, 0.5f).SetRelative().SetEase(Ease.OutExpo);
            panel_right.transform.DOLocalMoveX(-2.0f, 0.55f).SetRelative().SetEase(Ease.OutExpo).OnComplete(() =>
            {
                isPause = false;
                LockScreen.getInstance().unlockAll();
            });
            if (kuangName.Equals("00"))
            {
            }
            else
            {
                baseGO.transform.DOLocalMoveY(0.58f, 0.4f).SetRelative();
                bgSpriteDown.transform.DOLocalMoveY(1.0f, 0.4f).SetRelative();
            }
            bytes = null;
            Destroy(screenShot);
            screenShot = null;
        }
    }

    /// <summary>
    /// Builds a texture ceil(width * scaleFactor) by ceil(height * scaleFactor). Each new pixel
    /// blends the four source pixels around (x / scaleFactor, y / scaleFactor), with indexes
    /// clamped at the last row and column. For example, factor 2 at x = 3 samples 1.5, mixing
    /// columns 1 and 2 half and half. The pixels are set with SetPixel and not uploaded with Apply
    /// here.
    /// </summary>
    private Texture2D ScaleTextureBilinear(Texture2D originalTexture, float scaleFactor)
    {
        Texture2D newTexture = new Texture2D(Mathf.CeilToInt(originalTexture.width * scaleFactor), Mathf.CeilToInt(originalTexture.height * scaleFactor));
        float texelWidth = 1f / scaleFactor;
        int maxX = originalTexture.width - 1;
        int maxY = originalTexture.height - 1;
        for (int y = 0; y < newTexture.height; ++y)
        {
            for (int x = 0; x < newTexture.width; ++x)
            {
                // Take a bilinear sample from the original texture.
                float inputX = (float)x * texelWidth; float inputY = (float)y * texelWidth;
                // Calculate coordinates.
                int x1 = Mathf.Min(maxX, Mathf.FloorToInt(inputX));
                int y1 = Mathf.Min(maxY, Mathf.FloorToInt(inputY));
                int x2 = Mathf.Min(maxX, x1 + 1);
                int y2 = Mathf.Min(maxY, y1 + 1);
                float xLerp = inputX - x1;
                float yLerp = inputY - y1;
                float weightA1 = 1f * (1f - xLerp) * (1f - yLerp);
                float weightA2 = 1f * (xLerp) * (1f - yLerp);
                float weightA3 = 1f * (1f - xLerp) * (yLerp);
                float weightA4 = 1f * (xLerp) * (yLerp);
                Color interpolatedColorA1 = originalTexture.GetPixel(x1, y1);
                Color interpolatedColorA2 = originalTexture.GetPixel(x2, y1);
                Color interpolatedColorA3 = originalTexture.GetPixel(x1, y2);
                Color interpolatedColorA4 = originalTexture.GetPixel(x2, y2);
                Color lerpcolor = new Color(Mathf.Clamp01(interpolatedColorA1.r * (weightA1) + interpolatedColorA2.r * (weightA2) + interpolatedColorA3.r * (weightA3) + interpolatedColorA4.r * (weightA4)),
                                                   Mathf.Clamp01(interpolatedColorA1.g * (weightA1) + interpolatedColorA2.g * (weightA2) + interpolatedColorA3.g * (weightA3) + interpolatedColorA4.g * (weightA4)),
                                                  Mathf.Clamp01(interpolatedColorA1.b * (weightA1) + interpolatedColorA2.b * (weightA2) + interpolatedColorA3.b * (weightA3) + interpolatedColorA4.b * (weightA4)),
                                                    Mathf.Clamp01(interpolatedColorA1.a * (weightA1) + interpolatedColorA2.a * (weightA2) + interpolatedColorA3.a * (weightA3) + interpolatedColorA4.a * (weightA4))
                                                    );
                newTexture.SetPixel(x, y, lerpcolor);
            }
        }
        return newTexture;
    }

    /// <summary>
    /// Waits for the bundle, then loads "paintFreePen_1" to "paintFreePen_6" into slots 0 to 5. An
    /// asset that is missing or is not a Texture2D leaves its slot null. Unload(false) frees the
    /// bundle but keeps the textures already loaded.
    /// </summary>
    IEnumerator LoadGameObject(string path)
    {
        WWW bundle = new WWW(path);
        while (!bundle.isDone)
        {
            yield return bundle;

        }

        pen2T2d = new Texture2D[6];
        for (int i = 1; i <= 6; i++)
        {
            pen2T2d[i - 1] = bundle.assetBundle.LoadAsset("paintFreePen_" + i) as Texture2D;
        }

        bundle.assetBundle.Unload(false);
        Resources.UnloadUnusedAssets();
    }
}
