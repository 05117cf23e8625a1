/*
 * Runs one picture of a coloring screen on two 1080x720 paint layers. baseDraw holds the paint and
 * baseDrawPic holds stamps drawn over it; both are loaded from PNGs in the persistent data folder
 * and saved back when the screen is left. Update routes each press by the name of the collider it
 * hits and by paintType, which the toolbar handlers set. A press then does a region fill, a
 * Gaussian brush stroke, a stamp, or a drag of the slider that wipes horizontal bands. Region fill
 * reads region colors from a check texture taken from an XOR-encoded asset bundle, together with
 * dc, a table from region color to bounding box built from Exchange.check. Undo keeps up to
 * maxUndo whole-layer snapshots, and sharing pauses input, plays a flash, then captures the view
 * area.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using DG.Tweening;

public class PanelColorControl : MonoBehaviour
{

    /// <summary>
    /// Outline overlay; LoadGameAsset replaces it with an instance from the picture's bundle,
    /// parented to baseGO, and onLine shows or hides it.
    /// </summary>
    public GameObject line;
    public GameObject normal;
    /// <summary>
    /// Its sprite's texture becomes baseDraw and is edited in place, so paint shows on this sprite
    /// as soon as Apply runs.
    /// </summary>
    public GameObject draw;
    /// <summary>
    /// Its sprite's texture becomes baseDrawPic, the stamp layer.
    /// </summary>
    public GameObject drawPic;
    /// <summary>
    /// Parent of line and normal; onQuit rotates, scales and moves it back toward the selection
    /// button before leaving.
    /// </summary>
    public GameObject baseGO;
    public GameObject panel_right;
    public GameObject panel_left;
    public GameObject panel_down;
    public GameObject panel_downPic;
    /// <summary>
    /// Slid down 2 units by onVisible(true) and 1.3 units by the share path, and moved back by the
    /// matching calls.
    /// </summary>
    public GameObject panel_downAll;
    public GameObject panel_share;
    public GameObject bgSprite;
    public GameObject bgSpriteDown;
    /// <summary>
    /// Knob of the wipe slider, held between the world y of sliderDown and sliderTop by
    /// updateSlider; on release it tweens back up to sliderTop.
    /// </summary>
    public GameObject slider;
    public GameObject sliderTop;
    public GameObject sliderDown;
    public GameObject buttonHand, buttonLine, buttonEraser, buttonColor, buttonPic;

    /// <summary>
    /// baseColor is the check texture from the bundle, whose pixel colors mark the regions that
    /// region fill paints.
    /// </summary>
    Texture2D baseDraw, baseDrawPic, baseDrawSave, baseColor; //涂色画
    /// <summary>
    /// Pixels of baseColor, row-major with a stride of 1080, so pixel (x, y) sits at y * 1080 + x;
    /// a zero alpha marks a point that lies in no region.
    /// </summary>
    Color32[] colorPng;

    /// <summary>
    /// Name of the current stamp, loaded from Resources as "stamp/" + picName. Stamps "01", "05",
    /// "06", "03" and "10" play an animation before they land.
    /// </summary>
    string picName = "01";
    /// <summary>
    /// Divides a world-space offset times 100 into texture pixels. With a localScale.x of 1,
    /// scale.x is 0.95, so a point 1.9 units right of r.x maps to 190 / 0.95 = column 200.
    /// </summary>
    Vector2 scale;

    public GameObject picAnInstantiate1, picAnInstantiate2;

    int paintType = 2; //1--颜色 2--手指 3--印章
    bool isLine = true;

    public GameObject eraserWhite;
    public GameObject touch3;
    public GameObject eraserTX;
    public GameObject touchTX;

    /// <summary>
    /// World position of the pointer; each stroke frame reads it again to extend the segment.
    /// </summary>
    Vector2 touchPoint = Vector2.zero;
    Vector2 touchPointSave = Vector2.zero;

    int maxPiece;

    /// <summary>
    /// Texture pixel coordinates of the previous and the current stroke point. Vector2.zero doubles
    /// as "no previous point", so a sample that clamps to exactly (0, 0) starts a new segment.
    /// </summary>
    Vector2 touchStart = Vector2.zero;
    Vector2 touchEnd = Vector2.zero;

    /// <summary>
    /// While true, Update ignores painting and only handles a tap on the share panel or the flash
    /// animation.
    /// </summary>
    bool isPause = false;

    /// <summary>
    /// r spans the texture in world space, from p3 at its lower-left to p4 on the right and p1 at
    /// the top. viewR is the visible area, and taps for region fill or stamps are accepted only
    /// inside it.
    /// </summary>
    Rect r;
    Rect viewR;
    public GameObject p1, p2, p3, p4;
    public GameObject viewP1, viewP2, viewP3, viewP4;

    public GameObject flash;

    public Color currentColor;


    int yy;
    int xx;

    /// <summary>
    /// Snapshots go on and come off these lists in step with undoInt. Code 1 adds to undoDraw only,
    /// code 2 to undoDrawPic only and code 3 to both, so the top of each list always belongs to the
    /// latest step that touched that layer.
    /// </summary>
    List<Color[]> undoDraw = new List<Color[]>();
    List<Color[]> undoDrawPic = new List<Color[]>();
    public List<int> undoInt = new List<int>(); //1--draw 2-drawpic 3--draw and drawpic

    /// <summary>
    /// Each step can hold two full 777600-color arrays, the layer size of 1080 x 720, so this cap
    /// bounds memory.
    /// </summary>
    int maxUndo = 4;
    /// <summary>
    /// The undo code of the current press on the picture or the eraser slider, recorded by its first
    /// change; 0 once recorded.
    /// </summary>
    int undoPress;

    bool isEraser;
    /// <summary>
    /// When true, the brush and region fill paint transparent white instead of currentColor, so the
    /// layer's own color shows again. onNormalColor sets it and onChangeColor clears it.
    /// </summary>
    bool isNormalColor;

    /// <summary>
    /// When true, Escape and a tap on the "panel_share" collider both call onShare.
    /// </summary>
    bool isShowShare;
    Color colorEnd = new Color(1, 1, 1, 0);
    Color colorStart = new Color(1, 1, 1, 1);
    /// <summary>
    /// Flash alpha rises by 0.2 each paused frame until it reaches 1 or more, then falls. Starting
    /// at 0.01 it climbs to 1.01 over 5 frames and takes 6 more frames to fall to -0.19, which ends
    /// the flash and restores both values.
    /// </summary>
    float flashTime = 0.01f;
    float flashTimeAdd = 0.2f;

    //slider
    bool isSlider;
    /// <summary>
    /// True while a finger or eraser stroke is in progress. isSlider, declared just above, is true
    /// while the wipe slider is dragged, and both are cleared on release.
    /// </summary>
    bool isHand;
    /// <summary>
    /// Last pointer position seen by updateSlider; when the pointer has not moved, that frame does
    /// nothing.
    /// </summary>
    Vector2 v2Eraser = Vector2.zero;

    GameObject[] piece;

    /// <summary>
    /// Stamp texture for picName; an animated stamp copies it first, so changing the stamp
    /// mid-animation does not change what lands.
    /// </summary>
    Texture2D pic2D;

    /// <summary>
    /// 1 to 3 hand the captured file to the native side in CaptureScreenshot, and 4 only saves it.
    /// </summary>
    int shareType;
    bool isFlash;

    /// <summary>
    /// Fraction of the slider's travel below the top seen on the previous updateSlider frame, from
    /// 0 at the top to 1 at the bottom. penRSaveMax is the deepest band already wiped during the
    /// current drag.
    /// </summary>
    float penRSave;

    /// <summary>
    /// Full copies of both layers, refreshed at load, after each region fill, when switching to the
    /// fill tool and by undo while that tool is active.
    /// </summary>
    Color[] save1;
    Color[] save2;

    Vector2[] bezierArray = { Vector2.zero, Vector2.zero, Vector2.zero };
    int bezierNum;

    /// <summary>
    /// Maps each region color, with alpha 255 to match opaque colorPng pixels, to its bounding box.
    /// setColorCoroutine indexes it with the tapped color, so every opaque color in colorPng needs
    /// an entry.
    /// </summary>
    Dictionary<Color32, MinMaxPoint> dc = new Dictionary<Color32, MinMaxPoint>();

    //loadCount
    int loadCount;

    /// <summary>
    /// Deepest slider fraction whose band has been wiped in this drag, so a deeper move wipes again
    /// and a shallower one does not; reset to 0 on release.
    /// </summary>
    float penRSaveMax;

    /// <summary>
    /// Y at which panel_downAll rests; onVisible moves the panel 2 units below it or back to it.
    /// </summary>
    Vector2 panelDownPosSave = new Vector2(0, 0);

    /// <summary>
    /// Y that UIAlignmentAfter2 tweens bgSpriteDown to.
    /// </summary>
    float saveYBgSpriteDown;

    /// <summary>
    /// Number of stamp animations still playing. The fill, hand, eraser, undo and menu handlers
    /// return early while it is above 0, because each animation stamps and records an undo step
    /// only when it ends.
    /// </summary>
    int picAnCount;

    public GameObject panelExitInstantiate, panelPushInstantiate, panelPushInstantiate2;

    public Vector2 panelLeftPosSave;
    Vector2 panelRightPosSave;

    bool isHideFlag;

    /// <summary>
    /// Kills any running tween first so a pending hide or show does not fight the new one. Hiding
    /// takes 1 s and showing takes 0.5 s, both with an OutBack ease.
    /// </summary>
    void onVisible(bool isHide)
    {
        if (isHide)
        {
            isHideFlag = true;
            panel_downAll.transform.DOKill();
            panel_downAll.transform.DOLocalMoveY(panelDownPosSave.y - 2, 1).SetEase(Ease.OutBack);
        }
        else
        {
            isHideFlag = false;
            panel_downAll.transform.DOKill();
            panel_downAll.transform.DOLocalMoveY(panelDownPosSave.y, 0.5f).SetEase(Ease.OutBack);
        }

    }
    /// <summary>
    /// Opens the push panel with the ad flags IsShow set and IsCanShowRest cleared while it is up.
    /// "close" restores the banner and destroys the panel; "image" followed by a number switches to
    /// that picture through onChangeMenu.
    /// </summary>
    void onButtonPush()
    {
        AudioManagerScript.getInstance().playButton();
        ADControl.getInstance().IsCanShowRest = false;
        ADControl.getInstance().IsShow = true;
        GameObject panelPush = Instantiate(panelPushInstantiate2);
        panelPush.GetComponent<PanelPush>().initDelegate("push", "color",
            delegate (string paras) {
                ADControl.getInstance().IsShow = false;
                if (paras.Equals("close"))
                {
                    ADControl.getInstance().IsCanShowRest = true;
                    ADControl.getInstance().showBanner(ADALIGN.TOP);
                    Destroy(panelPush);

                }
                else if (paras.StartsWith("image"))
                {
                    ADControl.getInstance().IsCanShowRest = true;
                    onChangeMenu(paras.Replace("image", string.Empty));
                }
            });
    }
    /// <summary>
    /// Saves the current picture and reloads the scene for another one. savePng and saveSmall must
    /// run before Exchange.colorGamePicPath changes, because both build their paths from it. The
    /// large arrays are dropped and GC.Collect is called so their memory can be freed before the
    /// next load.
    /// </summary>
    void onChangeMenu(string temp)
    {
        ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
        AudioManagerScript.getInstance().stopHaha();
        LockScreen.getInstance().lockAll();
        savePng();
        saveSmall();
        dc.Clear();
        dc = null;
        colorPng = null;
        save1 = null;
        save2 = null;
        if (undoDraw.Count > 0)
        {
            for (int i = 0; i < undoDraw.Count; i++)
            {
                undoDraw[i] = null;
            }
        }
        undoDraw.Clear();
        undoDraw = null;
        if (undoDrawPic.Count > 0)
        {
            for (int i = 0; i < undoDrawPic.Count; i++)
            {
                undoDrawPic[i] = null;
            }
        }
        undoDrawPic.Clear();
        undoDrawPic = null;
        GC.Collect();
        // temp is expected as two digits, such as "03", which gives 3 here. getPiNew later reads
        // the two characters before the last '/' of the path, so a one-digit temp would break that
        // parse.
        Exchange.isFromColorGame = int.Parse(temp);
        LockScreen.getInstance().lockAll();
        Exchange.colorGamePicPath = "colorGame/" + temp + "/";
        Exchange.colorGameNum = temp;
        LockScreen.getInstance().unlockAll();

        // Reloading "colorGame" creates a fresh instance whose init reads the Exchange values set
        // above.
        Application.LoadLevel("colorGame");
    }

    /// <summary>
    /// The order matters: the key receiver and layout come first, then the Messenger subscriptions.
    /// init starts the asynchronous loaders, and getPiNew fills dc synchronously so region taps
    /// find it once colorPng arrives.
    /// </summary>
    void Start()
    {
        setCurrentGO();
        UIAlignment();
        Messenger.AddListener("normalColor", onNormalColor);
        Messenger.AddListener<Color>("color", onChangeColor);
        Messenger.AddListener<int>("colorType", onChangePaintType);
        Messenger.AddListener<string>("pic", onChangePic);
        init();
        getPiNew();
        ADControl.getInstance().showBanner(ADALIGN.TOP);
        ADControl.getInstance().IsCanShowRest = true;
        ADControl.getInstance().PanelRestShowCallBack += onPanelRestShow;
    }
    /// <summary>
    /// Handler for ADControl's rest callback. It hides the banner and shows the rest panel, and
    /// "quit" from that panel restores the banner and the rest prompt.
    /// </summary>
    void onPanelRestShow()
    {
        ADControl.getInstance().hideBanner(true);
        ADControl.getInstance().IsCanShowRest = false;
        ADControl.getInstance().IsShow = true;
        GameObject panelExit = Instantiate(panelExitInstantiate);
        panelExit.GetComponent<PanelExit>().initDelegate("xiuxi",
            delegate (string paras) {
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
    /// Wide screens (x &gt;= y) scale this object by a half-strength factor i = 1 - (1 - getOnly())
    /// / 2; with getOnly() at 0.8, i is 0.9. Other screens scale by getOnly() directly. Both side
    /// panels start 2 units off-screen, slide in after 0.2 s, and the screen unlocks when the right
    /// panel lands.
    /// </summary>
    void UIAlignment()
    {
		if(UIadaptation.getXY().x >= UIadaptation.getXY().y)
        {
			float i = 1f - (1f - UIadaptation.getOnly())/2;
			gameObject.transform.localScale = new Vector3 (i * gameObject.transform.localScale.x, i * gameObject.transform.localScale.y, 1f);
            panel_left.transform.localPosition -= new Vector3(2f, 0, 0);
            // The target x is the midpoint between viewP1's local x and a point 4.8 units beyond
            // it, divided by the new scale to stay in local units.
            panel_left.transform.DOLocalMoveX((viewP1.transform.localPosition.x - 4.8f / transform.localScale.x)/2, 1).SetDelay(0.2f).SetEase(Ease.OutBack);
            panel_right.transform.localPosition += new Vector3(2f, 0, 0);
            panel_right.transform.DOLocalMoveX((viewP2.transform.localPosition.x + 4.8f / transform.localScale.x)/2, 1).SetDelay(0.2f).SetEase(Ease.OutBack).
                OnComplete(()=>{
                    LockScreen.getInstance().unlockAll();
                    GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen", TableScreenEnum.PLAY_COLOR);
                });
        }
		else
        {
			gameObject.transform.localScale = new Vector3(UIadaptation.getOnly()*gameObject.transform.localScale.x, UIadaptation.getOnly()*gameObject.transform.localScale.y,1f);
            panel_left.transform.localPosition -= new Vector3(2f, 0, 0);
			panel_left.transform.DOLocalMoveX((viewP1.transform.localPosition.x - 4.8f*UIadaptation.getOnly() / transform.localScale.x)/2, 1).SetDelay(0.2f).SetEase(Ease.OutBack);
            panel_right.transform.localPosition += new Vector3(2f, 0, 0);
			panel_right.transform.DOLocalMoveX((viewP2.transform.localPosition.x + 4.8f*UIadaptation.getOnly() / transform.localScale.x)/2, 1).SetDelay(0.2f).SetEase(Ease.OutBack).
				OnComplete (() => {
					LockScreen.getInstance ().unlockAll ();
					GameObject.FindGameObjectWithTag ("Android").SendMessage ("UTAshowTableScreen", TableScreenEnum.PLAY_COLOR);
				});
			//防止出现在iphone3gs上面左右移动弹出WebSocket receive error的bug
			gameObject.GetComponent<tk2dCameraAnchor>().enabled = false;
			// Only y is kept, scaled by getOnly(); x and z are reset to 0, since the anchor above
			// no longer positions this object.
			gameObject.transform.localPosition = new Vector3 (0, gameObject.transform.localPosition.y*UIadaptation.getOnly(), 0);
        }
    }

	/// <summary>
	/// Repeats the side-panel slide of UIAlignment without the delay and also lowers bgSpriteDown.
	/// The 0.02 tolerance makes screens that are just short of square take the wide branch here,
	/// though not in UIAlignment.
	/// </summary>
	void UIAlignmentAfter2(){
		if(UIadaptation.getXY().x >= UIadaptation.getXY().y - 0.02f)
		{
			panel_left.transform.DOLocalMoveX((viewP1.transform.localPosition.x - 4.8f / transform.localScale.x)/2, 1).SetEase(Ease.OutBack);
			panel_right.transform.DOLocalMoveX((viewP2.transform.localPosition.x + 4.8f / transform.localScale.x)/2, 1).SetEase(Ease.OutBack).
			OnComplete(()=>{
				GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen", TableScreenEnum.PLAY_COLOR);
				LockScreen.getInstance().unlockAll();
			});
			bgSpriteDown.transform.DOLocalMoveY(saveYBgSpriteDown, 1).SetEase(Ease.OutBack);
		}
		else
		{
			panel_left.transform.DOLocalMoveX((viewP1.transform.localPosition.x - 4.8f*UIadaptation.getOnly() / transform.localScale.x)/2, 1).SetEase(Ease.OutBack);
			panel_right.transform.DOLocalMoveX((viewP2.transform.localPosition.x + 4.8f*UIadaptation.getOnly() / transform.localScale.x)/2, 1).SetEase(Ease.OutBack).
			OnComplete (() => {
				GameObject.FindGameObjectWithTag ("Android").SendMessage ("UTAshowTableScreen", TableScreenEnum.PLAY_COLOR);
				LockScreen.getInstance ().unlockAll ();
			});
			bgSpriteDown.transform.DOLocalMoveY(saveYBgSpriteDown, 1).SetEase(Ease.OutBack);
		}
	}
	
	/// <summary>
	/// Registers this object with keyMonitor as the receiver; onKeyCode handles Escape from it.
	/// </summary>
	void setCurrentGO()
	{
		keyMonitor.getInstance ().CurrentReceiver = gameObject;
	}
	/// <summary>
	/// Escape closes the share view through onShare when it is showing, and otherwise opens the
	/// back dialog.
	/// </summary>
	void onKeyCode(KeyCode kc)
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

    /// <summary>
    /// While paused, a frame handles only the share-panel tap or one step of the flash. Otherwise
    /// press, release and drag are handled in that order, so a press released in the same frame
    /// never reaches the stroke code.
    /// </summary>
    void Update()
    {
        if (isPause)
        {
            if (isShowShare)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit))
                    {
                        if (hit.collider.gameObject.name.Equals("panel_share"))
                        {
                            onShare();
                        }
                    }
                }
            }
            else if (isFlash)
            {
                flashTime += flashTimeAdd;
                flash.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, flashTime);
                if (flashTime >= 1)
                {
                    flashTimeAdd = -flashTimeAdd;
                }
                if (flashTime <= 0)
                {
                    isFlash = false;
                    flashTime = 0.01f;
                    flashTimeAdd = 0.2f;
                    flash.SetActive(false);

                    // When the flash ends, a directory is requested from the Android-tagged
                    // object; getDir is the entry that takes a folder and starts the capture.
                    GameObject.FindGameObjectWithTag("Android").SendMessage("UTAGetDir", this.gameObject);
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Ray raySave = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hitSave;
                if (Physics.Raycast(raySave, out hitSave))
                {
                    // Grabbing the slider handle starts a wipe drag, and undoPress 3 makes its
                    // first wipe record both layers.
                    if (hitSave.collider.gameObject.name.Equals("buttonMove"))
                    {
                        isSlider = true;
                        isHand = false;
                        undoPress = 3;
                        touchStart = Vector2.zero;
                        eraserTX.SendMessage("play");
                        AudioManagerScript.getInstance().playEraserBar(true);
                    }
                    else if (hitSave.collider.gameObject.name.Equals("base"))
                    {
                        isSlider = false;



                        if (paintType == 1)
                        {
                            isHand = false;
                            touchStart = Vector2.zero;



                            // Tap to pixel: the offset from the lower-left of r, times 100, is
                            // divided by scale and rounded, then indexed into colorPng with a 1080
                            // stride.
                            if (viewR.Contains(touchPoint))
                            {
                                touchStart = touchPoint - new Vector2(r.x, r.y);
                                touchStart *= 100;
                                long yy = Mathf.RoundToInt(touchStart.y / scale.y);
                                long xx = Mathf.RoundToInt(touchStart.x / scale.x);
                                // A zero alpha means the tap fell on no region, so nothing is
                                // filled and no undo step is recorded.
                                if (!colorPng[yy * 1080 + xx].a.Equals(0))
                                {
                                    AudioManagerScript.getInstance().playTouch(1);
                                    // Recorded before the fill starts, because setColorCoroutine
                                    // changes both layers.
                                    addUndo(3);
                                    StartCoroutine(setColorCoroutine(colorPng[yy * 1080 + xx]));
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                        else if (paintType == 2)
                        {
							// The lower panel hides while the finger paints, and the release
							// handler shows it again.
							onVisible (true);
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
                            // The snapshot waits until setColorHandNew first paints, through
                            // addUndoPress. A press released before any painting frame adds no
                            // undo step.
                            undoPress = 3;
                        }
                        else if (paintType == 3)
                        {
                            isHand = false;
                            touchStart = Vector2.zero;


                            if (viewR.Contains(touchPoint))
                            {
                                touchStart = touchPoint - new Vector2(r.x, r.y);
                                touchStart *= 100;
                                // For stamps, touchStart becomes the pixel center of the stamp.
                                touchStart.y = Mathf.RoundToInt(touchStart.y / scale.y);
                                touchStart.x = Mathf.RoundToInt(touchStart.x / scale.x);


                                // These stamps play an animation from picAnInstantiate1 and land
                                // afterwards at 1.32x size. Stamps without an animation go
                                // straight to setPic at 1.5x.
                                if (picName.Equals("01") || picName.Equals("05") || picName.Equals("06"))
                                {
                                    AudioManagerScript.getInstance().playPicPaint(picName);
                                    // The pixel position and a copy of pic2D are captured for the
                                    // completion callback, so a later tap or stamp change does not
                                    // alter this stamp.
                                    Vector2 v2SavetouchStart = touchStart;
                                    picAnCount++;
                                    Texture2D tt = Instantiate(pic2D);
                                    GameObject go = Instantiate(picAnInstantiate1);
                                    go.transform.position = touchPoint;
									if(UIadaptation.getXY().x >= UIadaptation.getXY().y)
									{
										float i = 1f - (1f - UIadaptation.getOnly())/2;
										// The animation uses the same half-strength scale rule as
										// UIAlignment, applied to a base factor of 1.254.
										go.transform.localScale = new Vector3(1.254f * i,1.254f * i,1);
									}
									else{
                                    	go.transform.localScale = new Vector3(1.254f * UIadaptation.getOnly(),1.254f * UIadaptation.getOnly(),1);
									}
                                    go.GetComponent<tk2dSpriteAnimator>().Play(picName);
                                    // When the clip ends, the animation object goes away, the
                                    // stamp is blended into baseDrawPic, the texture copy is
                                    // destroyed and picAnCount drops, which unblocks the tool
                                    // handlers.
                                    go.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip c)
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
									if(UIadaptation.getXY().x >= UIadaptation.getXY().y)
									{
										float i = 1f - (1f - UIadaptation.getOnly())/2;
										go.transform.localScale = new Vector3(1.254f * i,1.254f * i,1);
									}
									else{
                                    go.transform.localScale = new Vector3(1.254f * UIadaptation.getOnly(),1.254f * UIadaptation.getOnly(),1);
									}
                                    go.GetComponent<tk2dSpriteAnimator>().Play(picName);
                                    go.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip c)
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
                                    setPic(touchStart);
                                }


                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        isSlider = false;
                        isHand = false;
                        touchStart = Vector2.zero;
                    }
                }
                else
                {
                    touchStart = Vector2.zero;
                    isHand = false;
                    isSlider = false;
                }
            }
            // On release, a slider drag that went deeper than the last wipe has its final band
            // wiped. Then all stroke and slider state is reset and the knob returns to the top at
            // 4 units per second (speed-based tween).
            if (Input.GetMouseButtonUp(0))
            {
				if (isHand && paintType==2)
				{
					onVisible(false);
				}
                // The white wipe bar returns to 6.3, its top position, matching a slider fraction
                // of 0 in updateSlider.
                eraserWhite.transform.localPosition = new Vector3(0, 6.3f, 0);
                if (penRSave > penRSaveMax)
                {
                    addUndoPress();
                    // The band covers columns 80 to 999 and rows savePixelY upward, which makes
                    // its top row 676 whatever the fraction. For a fraction of 0.5, savePixelY is
                    // 44 + 316 = 360 and pieceCount is 317, so rows 360 to 676 are wiped.
                    int savePixelY = (int)(44 + 632 * (1 - penRSave));
                    int pieceCount = (int)(632 * penRSave) + 1;
                    int pieceA = 920 * pieceCount;
                    Color[] cc = new Color[pieceA];
				Color[] cSave = new Color[pieceA];
                    for (int i = 0; i < cc.Length; i++)
                    {
                        cc[i] = Color.white;
					cSave[i] = Color.white;
					cSave[i].a = 0;
                    }
					// The paint layer becomes opaque white and the stamp layer transparent white
					// over the same band.
					baseDraw.SetPixels(80, savePixelY, 920, pieceCount, cc);
					baseDraw.Apply();
					baseDrawPic.SetPixels(80, savePixelY, 920, pieceCount, cSave);
					baseDrawPic.Apply();
                    cc = null;
				cSave = null;
                }
                else
                {
                }
                penRSaveMax = 0;
                bezierNum = 0;
                penRSave = 0;
                touchTX.SendMessage("stop");
                eraserTX.SendMessage("stop");
                AudioManagerScript.getInstance().playHand(false, 0);
                AudioManagerScript.getInstance().playEraserBar(false);
                touchStart = Vector2.zero;
                isSlider = false;
                isHand = false;
				slider.transform.DOMoveY(sliderTop.transform.position.y, 4).SetSpeedBased(true);
            }
            // Each frame of a stroke paints the segment from the previous pixel point to the
            // current one. The first frame only records the start point.
            if (isHand)
            {
                touchTX.transform.position = touchPoint;
                touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                touchEnd = touchPoint - new Vector2(r.x, r.y);
                // Clamping to r keeps the pixel point on the texture even when the finger moves
                // off the picture.
                touchEnd.x = Mathf.Clamp(touchEnd.x, 0, r.width);
                touchEnd.y = Mathf.Clamp(touchEnd.y, 0, r.height);
                touchEnd *= 100;
                touchEnd.y = Mathf.RoundToInt(touchEnd.y / scale.y);
                touchEnd.x = Mathf.RoundToInt(touchEnd.x / scale.x);
                if (touchStart == Vector2.zero)
                {
                    touchStart = touchEnd;
                    return;
                }
                setColorHandNew(touchEnd, touchStart);
                touchStart = touchEnd;

            }

            if (isSlider)
            {
                updateSlider();
            }
        }
    }
    void inCome()
    {

    }
    /// <summary>
    /// Builds the bundle path from isFromColorGame padded to two digits (7 gives "07", 12 stays
    /// "12"). It starts the bundle and the two saved-layer loaders, loads the stamp, and measures r
    /// and viewR while the loaders run.
    /// </summary>
    void init()
    {
        string path = string.Empty;
		string colorGameNum = string.Empty;
		if (Exchange.isFromColorGame <= 9) {
			colorGameNum = "0" + Exchange.isFromColorGame.ToString ();
		} else {
			colorGameNum = Exchange.isFromColorGame.ToString();
		}



		if (Application.platform == RuntimePlatform.Android) {
			path = Application.streamingAssetsPath + "/sytatraFiles/colorGame"+colorGameNum+"B.sytatra";
		} else {
			path = "file://" + Application.streamingAssetsPath + "/sytatraFiles/colorGame"+colorGameNum+"B.sytatra";
		}
		StartCoroutine(LoadGameBytes( path));

		pic2D = (Texture2D)Resources.Load("stamp/"+picName);

		StartCoroutine(getSavePngIEnumerator());
		StartCoroutine(getSavePngPicIEnumerator());

        scale.x = transform.localScale.x * 0.95f;
        scale.y = transform.localScale.y * 0.95f;



        // These corners fix the texture-space origin used by every tap and stroke, so moving p3,
        // p4 or p1 changes where paint lands.
        r.x = p3.transform.position.x;
        r.y = p3.transform.position.y;
        r.width = (p4.transform.position.x - p3.transform.position.x);
        r.height = (p1.transform.position.y - p3.transform.position.y);
        viewR.x = viewP3.transform.position.x;
        viewR.y = viewP3.transform.position.y;
        viewR.width = (viewP4.transform.position.x - viewP3.transform.position.x);
        viewR.height = (viewP1.transform.position.y - viewP3.transform.position.y);



        buttonHand.transform.localEulerAngles = new Vector3(0, 0, -10);
        // A continuous ±10° yoyo wiggle marks the active tool button; each tool handler stops it
        // on the other buttons.
        buttonHand.transform.DORotate(new Vector3(0, 0, 10), 0.7f).SetLoops(-1, LoopType.Yoyo);

        AudioManagerScript.getInstance().playHaha();
    }

    /// <summary>
    /// Fills the tapped region inside its bounding box from dc. Each baseColor pixel equal to the
    /// region color is set to currentColor in baseDraw (transparent in normal mode) and cleared in
    /// baseDrawPic. Width is endX - startX, so column endX and row endY are not scanned.
    /// </summary>
    IEnumerator setColorCoroutine(Color32 c32)
    {


        Color regionColor = new Color(c32.r / 255f, c32.g / 255f, c32.b / 255f);
        Color cTran = new Color(0, 0, 0, 0);
        int startX = dc[c32].startX;
        int startY = dc[c32].startY;
        int blockW = dc[c32].endX - dc[c32].startX;
        int blockH = dc[c32].endY - dc[c32].startY;
        Color[] cc = baseColor.GetPixels(startX, startY, blockW, blockH);

        for (int i = 0; i <= cc.Length - 1; i++)
        {
            if (isNormalColor)
            {
                if (cc[i].Equals(regionColor))
                {

                    // Block index i maps to pixel (startX + i % blockW, startY + i / blockW). With
                    // blockW 50, i = 120 lands at startX + 20 on row startY + 2.
                    baseDraw.SetPixel(startX + i % blockW, startY + i / blockW, cTran);

                    baseDrawPic.SetPixel(startX + i % blockW, startY + i / blockW, cTran);

                }
            }
            else
            {
                if (cc[i].Equals(regionColor))
                {
                    baseDraw.SetPixel(startX + i % blockW, startY + i / blockW, currentColor);
                    baseDrawPic.SetPixel(startX + i % blockW, startY + i / blockW, cTran);
                }
            }
        }
        cc = null;

        // SetPixel only changes the CPU copy; one Apply per layer uploads the whole fill at once.
        baseDraw.Apply();
        baseDrawPic.Apply();
        // The snapshots are taken one tenth of a second after the fill.
        yield return new WaitForSeconds(0.1f);
        save1 = null;
        save2 = null;
        save1 = new Color[777600];
        save1 = baseDraw.GetPixels();
        save2 = new Color[777600];
        save2 = baseDrawPic.GetPixels();
    }

    /// <summary>
    /// Region fill over the whole check image. Every colorPng pixel equal to c is repainted, and
    /// colorPng index i is written to pixel (i % 1080, i / 1080 + 1), so i = 1081 lands at (1, 2).
    /// </summary>
    void setColorNew(Color c)
    {
        Color cTran = new Color(0, 0, 0, 0);
        bool drawFlag = false;
        bool drawPicFlag = false;
        bool normalFlag = false;
        for (int i = 0; i <= colorPng.Length - 1; i++)
        {

            if (colorPng[i].Equals(c))
            {
                if (isNormalColor)
                {

                    if (!drawFlag)
                    {
                        Color drawColor = baseDraw.GetPixel(i % 1080, i / 1080 + 1);
                        if (!drawColor.a.Equals(0))
                        {
                            drawFlag = true;
                        }

                    }




                    if (!drawPicFlag)
                    {
                        Color drawPicColor = baseDrawPic.GetPixel(i % 1080, i / 1080 + 1);
                        if (!drawPicColor.a.Equals(0))
                        {
                            drawPicFlag = true;
                        }
                    }
                    baseDraw.SetPixel(i % 1080, i / 1080 + 1, cTran);

                    baseDrawPic.SetPixel(i % 1080, i / 1080 + 1, cTran);
                }
                else
                {
                    if (!drawFlag)
                    {
                        Color drawColor = baseDraw.GetPixel(i % 1080, i / 1080 + 1);
                        if (!drawColor.Equals(currentColor))
                        {
                            drawFlag = true;
                        }

                    }
                    if (!drawPicFlag)
                    {
                        Color drawPicColor = baseDrawPic.GetPixel(i % 1080, i / 1080 + 1);
                        if (!drawPicColor.a.Equals(0))
                        {
                            drawPicFlag = true;
                        }
                    }
                    baseDraw.SetPixel(i % 1080, i / 1080 + 1, currentColor);
                    baseDrawPic.SetPixel(i % 1080, i / 1080 + 1, cTran);
                }
            }
        }
        baseDraw.Apply();
        baseDrawPic.Apply();
    }

    /// <summary>
    /// Same brush as setColorHandNew, but it records no undo step and never calls Apply. Its
    /// changes stay in the CPU copy of the textures until something else applies them.
    /// </summary>
    void setColorHand(Vector2 from, Vector2 to)
    {
        bool drawPicFlag = false;



        float distance = 0; //线段到点的距离
        float brushsize = 13f; //画笔尺寸
        float nDouble = brushsize * 2;
        float distanceSqr = 0f;
        float brushSizePlus = brushsize + 1;


        // Bounding box of the segment padded by the brush radius plus one, and clamped to the
        // texture. blockW and blockH are its width and height, and can be 0 at the edge.
        int yMin = (int)Mathf.Clamp(Mathf.Min(from.y, to.y) - brushSizePlus, 0, baseDraw.height);
        int xMin = (int)Mathf.Clamp(Mathf.Min(from.x, to.x) - brushSizePlus, 0, baseDraw.width);
        int yMax = (int)Mathf.Clamp(Mathf.Max(from.y, to.y) + brushSizePlus, 0, baseDraw.height);
        int xMax = (int)Mathf.Clamp(Mathf.Max(from.x, to.x) + brushSizePlus, 0, baseDraw.width);
        int blockW = xMax - xMin;
        int blockH = yMax - yMin;

        //        下面是遍历计算坐标处并设置像素颜色值
        float GaussFalloff;  //距离因子
        float brushFrequency = 100; //画笔频率
        float brushsizePow = brushsize * brushsize;
        float brushsizePow2 = brushSizePlus * brushSizePlus;
        Vector2 sampleLocation;
        Vector2 n_sampleLocation;
        Vector2 nearest;
        Vector2 pixLen;

        Color cTran = new Color(1, 1, 1, 0);
        Color[] drawPixels = baseDraw.GetPixels(xMin, yMin, blockW, blockH, 0);
        Color[] drawPicPixels = baseDrawPic.GetPixels(xMin, yMin, blockW, blockH, 0);
        Vector2 startP = new Vector2(xMin, yMin);


        for (int j = 0; j < blockH; j++)    //遍历修改对应坐标处的色值
        {
            for (int i = 0; i < blockW; i++)
            {
                sampleLocation = new Vector2(i, j) + startP; //递增横坐标

                //判断是否在brushsize距离内
                n_sampleLocation = sampleLocation + new Vector2(0.5f, 0.5f); //坐标平移
                nearest = Mathfx.NearestPointStrict(from, to, n_sampleLocation);
                distance = Vector2.Distance(n_sampleLocation, nearest);    //距离获取函数

                pixLen = n_sampleLocation - nearest;
                distanceSqr = pixLen.sqrMagnitude;    //子域函数，查看向量长度的平方
                if (distanceSqr < brushsizePow2)  //画笔半径内
                {
                    if (isEraser)    //擦除
                    {
                        {
                            GaussFalloff = Mathfx.GaussFalloff(distance, brushsize) * brushFrequency;
                            if (GaussFalloff > 0)        //像素颜色值
                            {
                                if (drawPicPixels[j * blockW + i].a.Equals(0))
                                {
                                    drawPixels[j * blockW + i] = Color.Lerp(drawPixels[j * blockW + i], Color.white, GaussFalloff);
                                }
                                else
                                {
                                    drawPicFlag = true;
                                    drawPixels[j * blockW + i] = Color.Lerp(drawPicPixels[j * blockW + i], Color.white, GaussFalloff);
                                    drawPicPixels[j * blockW + i] = Color.Lerp(drawPicPixels[j * blockW + i], cTran, GaussFalloff);
                                }
                            }
                            else
                            {

                            }
                        }
                    }
                    else if (isNormalColor)
                    {
                        {
                            GaussFalloff = Mathfx.GaussFalloff(distance, brushsize) * brushFrequency;
                            if (GaussFalloff > 0)
                            {
                                if (drawPicPixels[j * blockW + i].a.Equals(0))
                                {
                                    drawPixels[j * blockW + i] = Color.Lerp(drawPixels[j * blockW + i], cTran, GaussFalloff);
                                }
                                else
                                {
                                    drawPicFlag = true;
                                    drawPixels[j * blockW + i] = Color.Lerp(drawPicPixels[j * blockW + i], cTran, GaussFalloff);
                                    drawPicPixels[j * blockW + i] = Color.Lerp(drawPicPixels[j * blockW + i], cTran, GaussFalloff);
                                }

                            }
                            else
                            {

                            }
                        }
                    }
                    else    //上色
                    {
                        {
                            GaussFalloff = Mathfx.GaussFalloff(distance, brushsize) * brushFrequency;
                            if (GaussFalloff > 0)
                            {
                                if (drawPicPixels[j * blockW + i].a.Equals(0))
                                {
                                    drawPixels[j * blockW + i] = Color.Lerp(drawPixels[j * blockW + i], currentColor, GaussFalloff);
                                }
                                else
                                {
                                    drawPicFlag = true;
                                    drawPixels[j * blockW + i] = Color.Lerp(drawPicPixels[j * blockW + i], currentColor, GaussFalloff);
                                    drawPicPixels[j * blockW + i] = Color.Lerp(drawPicPixels[j * blockW + i], cTran, GaussFalloff);
                                }
                            }
                            else
                            {

                            }
                        }
                    }
                }
            }
        }




        if (drawPicFlag)
        {
            baseDrawPic.SetPixels((int)startP.x, (int)startP.y, blockW, blockH, drawPicPixels, 0);
        }

        baseDraw.SetPixels((int)startP.x, (int)startP.y, blockW, blockH, drawPixels, 0);
        drawPixels = null;
        drawPicPixels = null;
    }
    /// <summary>
    /// Paints one stroke segment with a soft round brush, 13 px in radius plus a 1 px margin.
    /// addUndoPress runs first so the snapshot is taken before the first change of the press.
    /// </summary>
    void setColorHandNew(Vector2 from, Vector2 to)
    {
        addUndoPress();
        bool drawPicFlag = false;



        float distance = 0; //线段到点的距离
        float brushsize = 13f; //画笔尺寸
        float nDouble = brushsize * 2;
        float distanceSqr = 0f;
        float brushSizePlus = brushsize + 1;


        // For a segment from (100, 200) to (130, 210), the padded box runs x 86 to 144 and y 186
        // to 224, giving blockW 58 and blockH 38.
        int yMin = (int)Mathf.Clamp(Mathf.Min(from.y, to.y) - brushSizePlus, 0, baseDraw.height);
        int xMin = (int)Mathf.Clamp(Mathf.Min(from.x, to.x) - brushSizePlus, 0, baseDraw.width);
        int yMax = (int)Mathf.Clamp(Mathf.Max(from.y, to.y) + brushSizePlus, 0, baseDraw.height);
        int xMax = (int)Mathf.Clamp(Mathf.Max(from.x, to.x) + brushSizePlus, 0, baseDraw.width);
        int blockW = xMax - xMin;
        int blockH = yMax - yMin;

//        下面是遍历计算坐标处并设置像素颜色值
        float GaussFalloff;  //距离因子
        float brushFrequency = 100; //画笔频率
        float brushsizePow = brushsize * brushsize;
        float brushsizePow2 = brushSizePlus * brushSizePlus;
        Vector2 sampleLocation;
        Vector2 n_sampleLocation;
        Vector2 nearest;
        Vector2 pixLen;

        Color cTran = new Color(1, 1, 1, 0);
        // Both blocks are read row-major from the bottom row, so pixel (i, j) of the box is entry
        // j * blockW + i.
        Color[] drawPixels = baseDraw.GetPixels(xMin, yMin, blockW, blockH, 0);
        Color[] drawPicPixels = baseDrawPic.GetPixels(xMin, yMin, blockW, blockH, 0);
        Vector2 startP = new Vector2(xMin, yMin);
        

        for (int j = 0; j < blockH; j++)    //遍历修改对应坐标处的色值
        {
            for (int i = 0; i < blockW; i++)
            {
                sampleLocation = new Vector2(i, j) + startP; //递增横坐标

                //判断是否在brushsize距离内
                n_sampleLocation = sampleLocation + new Vector2(0.5f,0.5f); //坐标平移
                // Distances are measured from the pixel's center (offset 0.5) to the nearest point
                // on the segment, so a zero-length segment paints a round dot.
                nearest = Mathfx.NearestPointStrict(from, to, n_sampleLocation);
                distance = Vector2.Distance(n_sampleLocation, nearest);    //距离获取函数

                pixLen = n_sampleLocation - nearest;
                distanceSqr = pixLen.sqrMagnitude;    //子域函数，查看向量长度的平方
                // Pixels within 14 px of the segment are considered; the squared distance is
                // compared to 196 to avoid a square root.
                if (distanceSqr < brushsizePow2)  //画笔半径内
                {
                    if (isEraser)    //擦除
                    {
                        {
                            // The falloff is scaled by 100 and used as the Lerp weight. Color.Lerp
                            // clamps t to 1, so every pixel with a falloff of 0.01 or more takes
                            // the target color outright, and only the outer edge blends.
                            GaussFalloff = Mathfx.GaussFalloff(distance, brushsize) * brushFrequency;
                            if (GaussFalloff > 0)        //像素颜色值
                            {
                                // Where the stamp layer has a pixel, the paint layer starts from
                                // the stamp's color and the stamp fades out. Painting or erasing
                                // over a stamp therefore folds it into baseDraw.
                                if (drawPicPixels[j * blockW + i].a.Equals(0))
                                {
                                    drawPixels[j * blockW + i] = Color.Lerp(drawPixels[j * blockW + i], Color.white, GaussFalloff);
                                }
                                else
                                {
                                    drawPicFlag = true;
                                    drawPixels[j * blockW + i] = Color.Lerp(drawPicPixels[j * blockW + i], Color.white, GaussFalloff);
                                    drawPicPixels[j * blockW + i] = Color.Lerp(drawPicPixels[j * blockW + i], cTran, GaussFalloff);
                                }
                            }
                            else
                            {

                            }
                        }
                    }
                    else if (isNormalColor)
                    {
                        {
                            GaussFalloff = Mathfx.GaussFalloff(distance, brushsize) * brushFrequency;
                            if (GaussFalloff > 0)
                            {
                                if (drawPicPixels[j * blockW + i].a.Equals(0))
                                {
                                    drawPixels[j * blockW + i] = Color.Lerp(drawPixels[j * blockW + i], cTran, GaussFalloff);
                                }
                                else
                                {
                                    drawPicFlag = true;
                                    drawPixels[j * blockW + i] = Color.Lerp(drawPicPixels[j * blockW + i], cTran, GaussFalloff);
                                    drawPicPixels[j * blockW + i] = Color.Lerp(drawPicPixels[j * blockW + i], cTran, GaussFalloff);
                                }

                            }
                            else
                            {

                            }
                        }
                    }
                    else    //上色
                    {
                        {
                            GaussFalloff = Mathfx.GaussFalloff(distance, brushsize) * brushFrequency;
                            if (GaussFalloff > 0)
                            {
                                if (drawPicPixels[j * blockW + i].a.Equals(0))
                                {
                                    drawPixels[j * blockW + i] = Color.Lerp(drawPixels[j * blockW + i], currentColor, GaussFalloff);
                                }
                                else
                                {
                                    drawPicFlag = true;
                                    drawPixels[j * blockW + i] = Color.Lerp(drawPicPixels[j * blockW + i], currentColor, GaussFalloff);
                                    drawPicPixels[j * blockW + i] = Color.Lerp(drawPicPixels[j * blockW + i], cTran, GaussFalloff);
                                }
                            }
                            else
                            {

                            }
                        }
                    }
                }
            }
        }
        

     

        // The stamp layer is written back and uploaded only when the brush touched a stamped
        // pixel, which saves an upload on most frames.
        if (drawPicFlag)
        {
            baseDrawPic.SetPixels((int)startP.x, (int)startP.y, blockW, blockH, drawPicPixels, 0);
            baseDrawPic.Apply();
        }

        baseDraw.SetPixels((int)startP.x, (int)startP.y, blockW, blockH, drawPixels, 0);
        baseDraw.Apply();
        drawPixels = null;
        drawPicPixels = null;
    }
    /// <summary>
    /// Blends a stamp at 1.32x size centered on from. The low side is clamped to 0, but a stamp
    /// that would reach the right or top edge is dropped with no undo step. A 100x80 stamp becomes
    /// 132x105; at (500, 300) it lands at (434, 248).
    /// </summary>
    void setPicTexture2D(Vector2 from, Texture2D pic2D, string n)
    {

        int picW = (int)(pic2D.width * 1.32f);
        int picH = (int)(pic2D.height * 1.32f);


        int xx = (int)from.x;
        int yy = (int)from.y;


        int picX = xx - picW / 2;
        if (picX < 0)
        {
            picX = 0;
        }
        int picY = yy - picH / 2;
        if (picY < 0)
        {
            picY = 0;
        }


        if (picX + picW >= baseDraw.width)
        {
            return;
        }
        if (picY + picH >= baseDraw.height)
        {
            return;
        }



        addUndo(2);
        // BilinearGetPixels returns picW * picH colors row-major, so index i lines up with the
        // block read from baseDrawPic.
        Color[] cc = TextureScale.BilinearGetPixels(pic2D, picW, picH);
        Color[] drawPicPixels = baseDrawPic.GetPixels(picX, picY, picW, picH);

        float r = 0;
        float g = 0;
        float b = 0;
        float a = 0;

        for (int i = 0; i <= cc.Length - 1; i++)
        {
            // Fully transparent stamp pixels leave the layer as it is, and fully opaque ones
            // replace it.
            if (cc[i].a.Equals(0))
            {
                continue;
            }
            else if (cc[i].a.Equals(1))
            {
                drawPicPixels[i] = cc[i];
            }
            else
            {
                // Source-over blend: a = 1 - (1 - da)(1 - sa), and each channel is (dst * (1 - sa)
                // * da + src * sa) / a. Over an opaque pixel with sa 0.5, a is 1 and the result is
                // the average of both colors. a is above 0 here because sa is.
                a = 1f - (1f - drawPicPixels[i].a) * (1f - cc[i].a);
                r = (drawPicPixels[i].r * (1f - cc[i].a) * drawPicPixels[i].a + cc[i].r * cc[i].a) / a;
                g = (drawPicPixels[i].g * (1f - cc[i].a) * drawPicPixels[i].a + cc[i].g * cc[i].a) / a;
                b = (drawPicPixels[i].b * (1f - cc[i].a) * drawPicPixels[i].a + cc[i].b * cc[i].a) / a;

                drawPicPixels[i].r = r;
                drawPicPixels[i].g = g;
                drawPicPixels[i].b = b;
                drawPicPixels[i].a = a;
            }
        }


        baseDrawPic.SetPixels(picX, picY, picW, picH, drawPicPixels);
        baseDrawPic.Apply();
        cc = null;
        drawPicPixels = null;
    }
    /// <summary>
    /// Same as setPicTexture2D, for stamps without an animation. It uses pic2D directly at 1.5x
    /// size and plays the stamp sound even when an edge drops the stamp.
    /// </summary>
    void setPic(Vector2 from)
    {


        AudioManagerScript.getInstance().playPicPaint(picName);
        int picW = (int)(pic2D.width * 1.5f);
        int picH = (int)(pic2D.height * 1.5f);


        int xx = (int)from.x;
        int yy = (int)from.y;


        int picX = xx - picW / 2;
        if (picX < 0)
        {
            picX = 0;
        }
        int picY = yy - picH / 2;
        if (picY < 0)
        {
            picY = 0;
        }


        if (picX + picW >= baseDraw.width)
        {
            return;
        }
        if (picY + picH >= baseDraw.height)
        {
            return;
        }

        addUndo(2);
        Color[] cc = TextureScale.BilinearGetPixels(pic2D, picW, picH);
        Color[] drawPicPixels = baseDrawPic.GetPixels(picX, picY, picW, picH);


        float r = 0;
        float g = 0;
        float b = 0;
        float a = 0;

        for (int i = 0; i <= cc.Length - 1; i++)
        {
            if (cc[i].a.Equals(0))
            {
                continue;
            }
            else if (cc[i].a.Equals(1))
            {
                drawPicPixels[i] = cc[i];
            }
            else
            {
                a = 1f - (1f - drawPicPixels[i].a) * (1f - cc[i].a);
                r = (drawPicPixels[i].r * (1f - cc[i].a) * drawPicPixels[i].a + cc[i].r * cc[i].a) / a;
                g = (drawPicPixels[i].g * (1f - cc[i].a) * drawPicPixels[i].a + cc[i].g * cc[i].a) / a;
                b = (drawPicPixels[i].b * (1f - cc[i].a) * drawPicPixels[i].a + cc[i].b * cc[i].a) / a;

                drawPicPixels[i].r = r;
                drawPicPixels[i].g = g;
                drawPicPixels[i].b = b;
                drawPicPixels[i].a = a;
            }
        }


        baseDrawPic.SetPixels(picX, picY, picW, picH, drawPicPixels);
        baseDrawPic.Apply();
        cc = null;
        drawPicPixels = null;
    }
    /// <summary>
    /// Moves the slider knob with the pointer. Clearing happens only as the knob goes back up: the
    /// deepest fraction reached is wiped once, and penRSaveMax remembers it so a later, shallower
    /// upstroke wipes nothing.
    /// </summary>
    void updateSlider()
    {
        // Stops the return-to-top tween that the last release started, so the drag takes over the
        // knob.
        slider.transform.DOKill();
        Vector2 pointerPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (v2Eraser.Equals(pointerPos))
        {
            return;
        }
        v2Eraser = pointerPos;
        pointerPos.x = 0;
        if (pointerPos.y < sliderDown.transform.position.y)
        {
            pointerPos.y = sliderDown.transform.position.y;
        }
        if (pointerPos.y > sliderTop.transform.position.y)
        {
            pointerPos.y = sliderTop.transform.position.y;
        }

        slider.transform.position = new Vector3(slider.transform.position.x, pointerPos.y, slider.transform.position.z);
        // Fraction of the travel below the top. With the top at y 3 and the bottom at -1, a
        // pointer at 1 gives (3 - 1) / 4 = 0.5.
        float persent = (sliderTop.transform.position.y - pointerPos.y) / (sliderTop.transform.position.y - sliderDown.transform.position.y);
        eraserTX.transform.localPosition = new Vector3(0, 2.88f - persent * 6.3f, -2);
        eraserWhite.transform.localPosition = new Vector3(0, (1 - persent) * 6.3f, 0);

        // A smaller fraction than the previous frame means the knob moved up; if the previous
        // depth beats the deepest band already wiped, that band is wiped now.
        if (persent < penRSave)
        {
            if (penRSave > penRSaveMax)
            {
                addUndoPress();
                // Uses the same band formula as the release handler: top row 676, growing downward
                // by 632 * penRSave rows.
                int savePixelY = (int)(44 + 632 * (1 - penRSave));
                int pieceCount = (int)(632 * penRSave) + 1;
                int pieceA = 920 * pieceCount;
                Color[] cc = new Color[pieceA];

			Color[] cSave = new Color[pieceA];
                for (int i = 0; i < cc.Length; i++)
                {
                    cc[i] = Color.white;
				    cSave[i] = Color.white;
				    cSave[i].a = 0;
                }

				baseDrawPic.SetPixels(80, savePixelY, 920, pieceCount, cSave);
				baseDrawPic.Apply();
				baseDraw.SetPixels(80, savePixelY, 920, pieceCount, cc);
				baseDraw.Apply();
                cc = null;
				cSave = null;
                penRSaveMax = penRSave;
            }
            else
            {

            }
        }
        else
        {

        }

        penRSave = persent;
    }
    /// <summary>
    /// Choosing a color leaves normal mode. If the eraser was on, this also returns to the finger
    /// tool and moves the wiggle to the hand button; any other tool stays as it was.
    /// </summary>
    void onChangeColor(Color c)
    {
        currentColor = c;
        isNormalColor = false;
        if (isEraser)
        {
            paintType = 2;
            isEraser = false;
            buttonEraser.transform.DOKill();
            buttonEraser.transform.localEulerAngles = new Vector3(0, 0, 0);
            buttonHand.transform.DOKill();
            buttonHand.transform.localEulerAngles = new Vector3(0, 0, -10);
            buttonHand.transform.DORotate(new Vector3(0, 0, 10), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }
    }
    void onChangePaintType(int t)
    {
        paintType = t;
    }
    /// <summary>
    /// The stamp texture is reloaded only when the name actually changes.
    /// </summary>
    void onChangePic(string _name)
    {
        if (picName.Equals(_name))
        {
            return;
        }
        picName = _name;
        pic2D = null;
        pic2D = (Texture2D)Resources.Load("stamp/" + picName);
    }
    /// <summary>
    /// Normal mode paints transparent, and the lower panel is hidden while it is active.
    /// </summary>
    void onNormalColor()
    {
        isNormalColor = true;
        onVisible(true);
    }



    /// <summary>
    /// Switches to region fill unless a stamp animation is playing. Coming from another tool, it
    /// snapshots both layers into save1 and save2 and starts the color button's wiggle. If the
    /// stamp panel is active, the color panel comes back up and the stamp panel goes down.
    /// </summary>
    void onColor()
    {
        if (picAnCount > 0)
        {
            return;
        }
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(20);
        AudioManagerScript.getInstance().playButton();
        if (paintType != 1)
        {
            save1 = null;
            save2 = null;
            save1 = new Color[777600];
            save1 = baseDraw.GetPixels();
            save2 = new Color[777600];
            save2 = baseDrawPic.GetPixels();


            buttonColor.transform.DOKill();
            buttonColor.transform.localEulerAngles = new Vector3(0, 0, -10);
            buttonColor.transform.DORotate(new Vector3(0, 0, 10), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }
        buttonHand.transform.DOKill();
        buttonHand.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonPic.transform.DOKill();
        buttonPic.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonEraser.transform.DOKill();
        buttonEraser.transform.localEulerAngles = new Vector3(0, 0, 0);
        paintType = 1;
        isEraser = false;
        if (panel_downPic.activeSelf)
        {
            panel_down.SendMessage("onUp");
            panel_downPic.SendMessage("onDown");
        }
    }
    /// <summary>
    /// Switches to the finger brush, restarting the hand wiggle when coming from another tool or
    /// from the eraser, and swaps the stamp panel back out.
    /// </summary>
    void onHand()
    {
        if (picAnCount > 0)
        {
            return;
        }
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(21);
        AudioManagerScript.getInstance().playButton();
        if (paintType != 2 || isEraser)
        {
            buttonHand.transform.DOKill();
            buttonHand.transform.localEulerAngles = new Vector3(0, 0, -10);
            buttonHand.transform.DORotate(new Vector3(0, 0, 10), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }

        buttonColor.transform.DOKill();
        buttonColor.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonPic.transform.DOKill();
        buttonPic.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonEraser.transform.DOKill();
        buttonEraser.transform.localEulerAngles = new Vector3(0, 0, 0);
        paintType = 2;
        isEraser = false;
        if (panel_downPic.activeSelf)
        {
            panel_down.SendMessage("onUp");
            panel_downPic.SendMessage("onDown");
        }
    }
    /// <summary>
    /// Switches to stamps without checking picAnCount, shows the lower panel, and brings the stamp
    /// panel up in place of the color panel when it is inactive.
    /// </summary>
    void onPic()
    {
		onVisible (false);
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(23);
        AudioManagerScript.getInstance().playButton();
        if (paintType != 3)
        {
            buttonPic.transform.DOKill();
            buttonPic.transform.localEulerAngles = new Vector3(0, 0, -10);
            buttonPic.transform.DORotate(new Vector3(0, 0, 10), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }

        buttonColor.transform.DOKill();
        buttonColor.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonHand.transform.DOKill();
        buttonHand.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonEraser.transform.DOKill();
        buttonEraser.transform.localEulerAngles = new Vector3(0, 0, 0);
        paintType = 3;
        isEraser = false;
        if (!panel_downPic.activeSelf)
        {
            panel_downPic.SetActive(true);
            panel_downPic.SendMessage("onUp");
            panel_down.SendMessage("onDown");
        }
    }
    /// <summary>
    /// The eraser is the finger tool with isEraser set, which makes the brush paint white. The
    /// color panel is raised and the stamp panel lowered.
    /// </summary>
    void onEraser()
    {
        if (picAnCount > 0)
        {
            return;
        }
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(13);
        AudioManagerScript.getInstance().playButton();
        buttonPic.transform.DOKill();
        buttonPic.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonColor.transform.DOKill();
        buttonColor.transform.localEulerAngles = new Vector3(0, 0, 0);
        buttonHand.transform.DOKill();
        buttonHand.transform.localEulerAngles = new Vector3(0, 0, 0);
        if (!isEraser)
        {
            buttonEraser.transform.DOKill();
            buttonEraser.transform.localEulerAngles = new Vector3(0, 0, -10);
            buttonEraser.transform.DORotate(new Vector3(0, 0, 10), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }
        isEraser = true;
        paintType = 2;
        if (panel_down.activeSelf)
        {
            panel_down.SendMessage("onUp");
        }
        if (panel_downPic.activeSelf)
        {
            panel_downPic.SendMessage("onDown");
        }
    }
    /// <summary>
    /// Toggles the outline overlay; the wiggling line button means the outline is hidden.
    /// </summary>
    void onLine()
    {
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playButton();
        if (isLine)
        {
            AudioManagerScript.getInstance().playEffect(19);
            buttonLine.transform.DOKill();
            buttonLine.transform.localEulerAngles = new Vector3(0, 0, -10);
            buttonLine.transform.DORotate(new Vector3(0, 0, 10), 0.7f).SetLoops(-1, LoopType.Yoyo);
            line.SetActive(false);
            isLine = false;
        }
        else
        {
            buttonLine.transform.DOKill();
            buttonLine.transform.localEulerAngles = new Vector3(0, 0, 0);
            line.SetActive(true);
            isLine = true;
        }
    }
    /// <summary>
    /// Records one undo step before a change to the layers: code 1 snapshots baseDraw, 2
    /// baseDrawPic, 3 both. Once maxUndo steps are kept, the oldest is dropped.
    /// </summary>
    void addUndo(int undoNum)
    {
        if (undoInt.Count >= maxUndo)
        {
            if (undoInt[0] != 2) undoDraw.RemoveAt(0);
            if (undoInt[0] != 1) undoDrawPic.RemoveAt(0);
            undoInt.RemoveAt(0);
        }
        undoInt.Add(undoNum);
        if (undoNum != 2) undoDraw.Add(baseDraw.GetPixels());
        if (undoNum != 1) undoDrawPic.Add(baseDrawPic.GetPixels());
    }
    /// <summary>
    /// Records the step of the current press, once, before its first change.
    /// </summary>
    void addUndoPress()
    {
        if (undoPress != 0) addUndo(undoPress);
        undoPress = 0;
    }
    /// <summary>
    /// Undoes the latest step from undoInt, restoring each layer it touched from the top snapshot
    /// on that layer's list. In fill mode save1 and save2 are pointed at the restored arrays. With
    /// no steps left, the snapshot lists are cleared.
    /// </summary>
    void onUndo()
    {
        if (picAnCount > 0)
        {
            return;
        }
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(14);
        AudioManagerScript.getInstance().playButton();
        if (undoInt.Count > 0)
        {
            int undoNum = undoInt[undoInt.Count - 1];
            undoInt.RemoveAt(undoInt.Count - 1);
            if (undoNum == 1)
            {
                if (undoDraw.Count > 0)
                {
                    if (paintType == 1)
                    {
                        save1 = null;
                        save1 = new Color[777600];
                        save1 = undoDraw[undoDraw.Count - 1];
                    }

                    // Restores the full 1080x720 layer, which assumes the snapshot and the texture
                    // share that size.
                    baseDraw.SetPixels(0, 0, 1080, 720, undoDraw[undoDraw.Count - 1]);
                    baseDraw.Apply();

                    undoDraw[undoDraw.Count - 1] = null;
                    undoDraw.RemoveAt(undoDraw.Count - 1);
                }
            }
            else if (undoNum == 2)
            {
                if (undoDrawPic.Count > 0)
                {
                    if (paintType == 1)
                    {
                        save2 = null;
                        save2 = new Color[777600];
                        save2 = undoDrawPic[undoDrawPic.Count - 1];
                    }

                    baseDrawPic.SetPixels(0, 0, 1080, 720, undoDrawPic[undoDrawPic.Count - 1]);
                    baseDrawPic.Apply();

                    undoDrawPic[undoDrawPic.Count - 1] = null;
                    undoDrawPic.RemoveAt(undoDrawPic.Count - 1);
                }
            }
            else
            {
                if (undoDraw.Count > 0)
                {
                    if (paintType == 1)
                    {
                        save1 = null;
                        save1 = new Color[777600];
                        save1 = undoDraw[undoDraw.Count - 1];
                    }
                    baseDraw.SetPixels(0, 0, 1080, 720, undoDraw[undoDraw.Count - 1]);
                    baseDraw.Apply();

                    undoDraw[undoDraw.Count - 1] = null;
                    undoDraw.RemoveAt(undoDraw.Count - 1);
                }
                if (undoDrawPic.Count > 0)
                {
                    if (paintType == 1)
                    {
                        save2 = null;
                        save2 = new Color[777600];
                        save2 = undoDrawPic[undoDrawPic.Count - 1];
                    }
                    baseDrawPic.SetPixels(0, 0, 1080, 720, undoDrawPic[undoDrawPic.Count - 1]);
                    baseDrawPic.Apply();

                    undoDrawPic[undoDrawPic.Count - 1] = null;
                    undoDrawPic.RemoveAt(undoDrawPic.Count - 1);
                }
            }
        }
        else
        {
            undoDraw.Clear();
            undoDrawPic.Clear();
        }
        GC.Collect();
    }
    /// <summary>
    /// Always ends in the save-only capture, because onOnlySaveScreen sets shareType to 4.
    /// </summary>
    void onShare()
    {
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(12);
        AudioManagerScript.getInstance().playPhoto();
		onOnlySaveScreen ();
    }
    /// <summary>
    /// Opens the back dialog unless a stamp animation is playing. "close" restores the banner.
    /// "quit" saves both layers without a thumbnail, frees the large arrays and loads
    /// "selectColor2". "image" followed by a number switches pictures through onChangeMenu.
    /// </summary>
    void onMenu()
    {
        if (picAnCount > 0)
        {
            return;
        }
        AudioManagerScript.getInstance().playButton();
        ADControl.getInstance().IsCanShowRest = false;
        ADControl.getInstance().IsShow = true;
        GameObject panelPush = Instantiate(panelPushInstantiate);
        panelPush.GetComponent<PanelPush>().initDelegate("fanhui", "color",
            delegate (string paras) {
                ADControl.getInstance().IsShow = false;
                if (paras.Equals("close"))
                {
                    ADControl.getInstance().IsCanShowRest = true;
                    ADControl.getInstance().showBanner(ADALIGN.TOP);
                    Destroy(panelPush);

                }
                else if (paras.Equals("quit"))
                {
                    LockScreen.getInstance().lockAll();
                    ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
                    AudioManagerScript.getInstance().stopHaha();
                    savePng();
                    line.SetActive(true);
                    dc.Clear();
                    dc = null;
                    colorPng = null;
                    save1 = null;
                    save2 = null;
                    GC.Collect();
                    eraserWhite.SetActive(false);
				LockScreen.getInstance().unlockAll();
                    Application.LoadLevel("selectColor2");
                }
                else if (paras.StartsWith("image"))
                {
                    ADControl.getInstance().IsCanShowRest = true;
                    onChangeMenu(paras.Replace("image", string.Empty));
                }
            });
    }
    /// <summary>
    /// Frees the layer data, then plays the exit animation. The panels slide out, the background
    /// fades, and baseGO shrinks and moves back to the selection button's stored spot. The scene
    /// changes when baseGO's 1.1 s rotation ends, after the 1 s moves.
    /// </summary>
    void onQuit()
    {
        ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
        dc.Clear();
        dc = null;
        colorPng = null;
        save1 = null;
        save2 = null;
        if (undoDraw.Count > 0)
        {
            for (int i = 0; i < undoDraw.Count; i++)
            {
                undoDraw[i] = null;
            }
        }
        undoDraw.Clear();
        undoDraw = null;
        if (undoDrawPic.Count > 0)
        {
            for (int i = 0; i < undoDrawPic.Count; i++)
            {
                undoDrawPic[i] = null;
            }
        }
        undoDrawPic.Clear();
        undoDrawPic = null;
        GC.Collect();
        eraserWhite.SetActive(false);
        LockScreen.getInstance().lockAll();
        {
            panel_left.transform.DOLocalMoveX(panel_left.transform.localPosition.x - 2f, 1);
            panel_right.transform.DOLocalMoveX(panel_right.transform.localPosition.x + 2f, 1);
            //防止出现在iphone3gs上面左右移动弹出WebSocket receive error的bug
            panel_down.transform.GetComponent<tk2dCameraAnchor>().enabled = false;
            panel_down.transform.DOLocalMoveY(panel_down.transform.localPosition.y - 2f, 1);
            panel_downPic.transform.GetComponent<tk2dCameraAnchor>().enabled = false;
            panel_downPic.transform.DOLocalMoveY(panel_downPic.transform.localPosition.y - 2f, 1);
            bgSpriteDown.gameObject.SetActive(false);
            bgSprite.transform.DOScaleX(1, 1).OnUpdate(() => {
                // The fade lowers alpha by 0.015 per tween update, and the completion callback
                // forces it to exactly 0.
                bgSprite.GetComponent<tk2dSprite>().color -= new Color(0, 0, 0, 0.015f);
            }).OnComplete(() => {
                bgSprite.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
            });
            baseGO.transform.DOLocalRotate(new Vector3(0, 0, Exchange.selectColorButtonRatate + 1.31f), 1.1f).OnComplete(() =>
            {
                Application.LoadLevel("selectColor2");
            });
            baseGO.transform.DOScale(new Vector3(0.26875f / UIadaptation.getOnly(), 0.26875f / UIadaptation.getOnly(), 1), 1);
            baseGO.transform.DOMove(Exchange.selectColorButtonPos, 1).OnComplete(() =>
            {
            });
        }
        AudioManagerScript.getInstance().playSelectColorPaperSelect();
    }

    /// <summary>
    /// Share variants: shareType 1 to 3 are handed to the native side after capture, and 4 only
    /// saves. onShare sets 4, so the type is set after it. All of them pause input, slide the
    /// panels out, and start the flash after 0.55 s.
    /// </summary>
    void onWeChat()
    {
        // onShare has already started the pause, the panel slide and the flash; the lines after it
        // set the share type and start the same steps again.
        onShare();
        shareType = 2;
        isPause = true;
        LockScreen.getInstance().lockAll();
        panel_downAll.transform.DOLocalMoveY(-1.3f, 0.5f).SetRelative(true);
        panel_left.transform.DOLocalMoveX(-2, 0.5f).SetRelative(true);
        panel_right.transform.DOLocalMoveX(2, 0.55f).SetRelative(true).OnComplete(delegate ()
        {
            AudioManagerScript.getInstance().playCamera();
            flash.SetActive(true);
            isFlash = true;
        });
    }
    /// <summary>
    /// Same sequence as the variant above, with share type 1.
    /// </summary>
    void onQQ()
    {
        onShare();
        shareType = 1;
        isPause = true;
        LockScreen.getInstance().lockAll();
        panel_downAll.transform.DOLocalMoveY(-1.3f, 0.5f).SetRelative(true);
        panel_left.transform.DOLocalMoveX(-2, 0.5f).SetRelative(true);
        panel_right.transform.DOLocalMoveX(2, 0.55f).SetRelative(true).OnComplete(delegate ()
        {
            AudioManagerScript.getInstance().playCamera();
            flash.SetActive(true);
            isFlash = true;
        });
    }
    /// <summary>
    /// Same sequence as the variant above, with share type 3.
    /// </summary>
    void onFriend()
    {
        onShare();
        shareType = 3;
        isPause = true;
        LockScreen.getInstance().lockAll();
        panel_downAll.transform.DOLocalMoveY(-1.3f, 0.5f).SetRelative(true);
        panel_left.transform.DOLocalMoveX(-2, 0.5f).SetRelative(true);
        panel_right.transform.DOLocalMoveX(2, 0.55f).SetRelative(true).OnComplete(delegate ()
        {
            AudioManagerScript.getInstance().playCamera();
            flash.SetActive(true);
            isFlash = true;
        });
    }
    /// <summary>
    /// shareType is set before onShare, which sets 4 in any case, so this path only saves.
    /// </summary>
    void onFaceBook()
    {
        shareType = 4;
        onShare();
        isPause = true;
        LockScreen.getInstance().lockAll();
        panel_downAll.transform.DOLocalMoveY(-1.3f, 0.5f).SetRelative(true);
        panel_left.transform.DOLocalMoveX(-2, 0.5f).SetRelative(true);
        panel_right.transform.DOLocalMoveX(2, 0.55f).SetRelative(true).OnComplete(delegate ()
        {
            AudioManagerScript.getInstance().playCamera();
            flash.SetActive(true);
            isFlash = true;
        });
    }

	//only save screen,and do nothing with sharing
	void onOnlySaveScreen()
	{
		// The panels move by relative amounts (-1.3, -2, +2) that CaptureScreenshot later
		// reverses. The flash itself runs in Update, which leads to the capture.
		shareType = 4;
		isPause = true;
		LockScreen.getInstance().lockAll();
		panel_downAll.transform.DOLocalMoveY(-1.3f, 0.5f).SetRelative(true);
		panel_left.transform.DOLocalMoveX(-2, 0.5f).SetRelative(true);
		panel_right.transform.DOLocalMoveX(2, 0.55f).SetRelative(true).OnComplete(delegate ()
			{
				AudioManagerScript.getInstance().playCamera();
				flash.SetActive(true);
				isFlash = true;
			});
	}

    /// <summary>
    /// Scene changes leave the large textures and arrays unreferenced, so they are unloaded and
    /// collected here.
    /// </summary>
    void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
    IEnumerator getSavePngIEnumerator()
    {
        string filePath = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            filePath = "file://" + Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "save.png";
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            filePath = "file:///" + Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "save.png";
        }
        WWW wwwMode = new WWW(filePath);
        while (!wwwMode.isDone)
        {
            yield return wwwMode;
        }
        baseDraw = draw.GetComponent<SpriteRenderer>().sprite.texture;
        baseDraw.filterMode = FilterMode.Bilinear;
        // An error, as when no save exists yet, gives a fresh opaque white layer.
        if (wwwMode.error != null)
        {
            save1 = baseDraw.GetPixels();
            int i = 0;
            while (i <= save1.Length - 1)
            {
                save1[i].a = 1f;
                save1[i] = Color.white;
                i++;
            }
            baseDraw.SetPixels(0, 0, baseDraw.width, baseDraw.height, save1);
        }
        else
        {
            save1 = wwwMode.texture.GetPixels();
            baseDraw.SetPixels(0, 0, baseDraw.width, baseDraw.height, save1);
        }
        baseDraw.Apply();
        wwwMode.Dispose();
        // The third of the three loaders to finish destroys the selection button carried over in
        // Exchange and lets panel_down lay itself out.
        loadCount++;
        if (loadCount >= 3)
        {
            Destroy(Exchange.selectColorButton);
            Exchange.selectColorButton = null;
            panel_down.SendMessage("UIAlignmentAfter");
        }
    }
    /// <summary>
    /// Same as the paint-layer loader for savePic.png; with no save, the stamp layer starts as
    /// transparent white.
    /// </summary>
    IEnumerator getSavePngPicIEnumerator()
    {
        string filePath = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            filePath = "file://" + Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "savePic.png";
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            filePath = "file:///" + Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "savePic.png";
        }
        WWW wwwMode = new WWW(filePath);
        while (!wwwMode.isDone)
        {
            yield return wwwMode;
        }
        baseDrawPic = drawPic.GetComponent<SpriteRenderer>().sprite.texture;
        baseDrawPic.filterMode = FilterMode.Bilinear;
        if (wwwMode.error != null)
        {
            save2 = baseDrawPic.GetPixels();
            int i = 0;
            while (i <= save2.Length - 1)
            {
                save2[i] = Color.white;
                save2[i].a = 0f;
                i++;
            }
            baseDrawPic.SetPixels(0, 0, baseDrawPic.width, baseDrawPic.height, save2);
        }
        else
        {
            save2 = wwwMode.texture.GetPixels();
            baseDrawPic.SetPixels(0, 0, baseDrawPic.width, baseDrawPic.height, save2);
        }
        baseDrawPic.Apply();
        wwwMode.Dispose();
        loadCount++;
        if (loadCount >= 3)
        {
            Destroy(Exchange.selectColorButton);
            Exchange.selectColorButton = null;
            panel_down.SendMessage("UIAlignmentAfter");
        }
    }
    /// <summary>
    /// Loads the saved paint layer by waiting in a loop until the request completes; returns null
    /// when it fails.
    /// </summary>
    Texture2D getSavePng()
    {
        string filePath = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            filePath = "file://" + Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "save.png";
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            filePath = "file:///" + Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "save.png";
        }
        WWW wwwMode = new WWW(filePath);
        while (!wwwMode.isDone) { }
        if (wwwMode.error != null)
        {
            return null;
        }
        else
        {
            return wwwMode.texture;
        }
    }
    /// <summary>
    /// Same as getSavePng for the stamp layer.
    /// </summary>
    Texture2D getSavePngPic()
    {
        string filePath = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            filePath = "file://" + Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "savePic.png";
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            filePath = "file:///" + Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "savePic.png";
        }
        WWW wwwMode = new WWW(filePath);
        while (!wwwMode.isDone) { }
        if (wwwMode.error != null)
        {
            return null;
        }
        else
        {
            return wwwMode.texture;
        }
    }

    /// <summary>
    /// Hides the touch and eraser effects, then captures the view area, from viewP3 at the
    /// lower-left to viewP2 at the upper-right in screen pixels, as the picture's thumbnail.
    /// </summary>
    void saveSmall()
    {
        eraserTX.SetActive(false);
        touchTX.SetActive(false);
        Vector3 v3LeftDown = Camera.main.WorldToScreenPoint(viewP3.transform.position);
        Vector3 v3RightUp = Camera.main.WorldToScreenPoint(viewP2.transform.position);
        StartCoroutine(SaveSmall(new Rect(v3LeftDown.x + 2, v3LeftDown.y + 1, v3RightUp.x - v3LeftDown.x, v3RightUp.y - v3LeftDown.y)));
    }

    /// <summary>
    /// Writes both layers as PNGs into the picture's folder, creating the folder first. The loaders
    /// read these same files on the next visit.
    /// </summary>
    void savePng()
    {
        string path = Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "save.png";
        Directory.CreateDirectory(Application.persistentDataPath + "/" + Exchange.colorGamePicPath);
        byte[] bytes = baseDraw.EncodeToPNG();
        File.WriteAllBytes(path, bytes);


        path = Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "savePic.png";
        byte[] bytes1 = baseDrawPic.EncodeToPNG();
        File.WriteAllBytes(path, bytes1);
        bytes = null;
        bytes1 = null;
    }

    /// <summary>
    /// Public entry that receives a folder and captures the view into it.
    /// </summary>
    public void getDir(string dir)
    {
        screenShot(dir);
    }

    void screenShot(string dir)
    {
        Vector3 v3LeftDown = Camera.main.WorldToScreenPoint(viewP3.transform.position);
        Vector3 v3RightUp = Camera.main.WorldToScreenPoint(viewP2.transform.position);
        // The capture rectangle is inset by 2 px on every side, hence the width and height minus
        // 4.
        StartCoroutine(CaptureScreenshot(dir, new Rect(v3LeftDown.x + 2, v3LeftDown.y + 2, v3RightUp.x - v3LeftDown.x - 4, v3RightUp.y - v3LeftDown.y - 4)));
    }
    IEnumerator CaptureScreenshot(string dir, Rect rect)
    {
        // Waiting for the end of the frame lets ReadPixels read a fully rendered frame.
        yield return new WaitForEndOfFrame();
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();

        // The file name is the local time to the second, so two captures within the same second
        // write the same file.
        string strTime = DateTime.Now.ToString("yyyyMMddHHmmss");
        byte[] bytes = screenShot.EncodeToPNG();
        string filename = dir + "/" + strTime + ".png";
              Debug.Log (filename);

        File.WriteAllBytes(filename, bytes);

        // A save-only capture just slides the panels back. Other types first pass
        // "type,AndroidAndUnity,path" to the native side. Either way input resumes when the right
        // panel lands.
        if(shareType==4)
        {
            panel_downAll.transform.DOLocalMoveY(1.3f, 0.5f).SetRelative(true).SetEase(Ease.OutBack);
            panel_left.transform.DOLocalMoveX(2, 0.5f).SetRelative(true).SetEase(Ease.OutBack);
            panel_right.transform.DOLocalMoveX(-2, 0.55f).SetRelative(true).SetEase(Ease.OutBack).OnComplete(delegate ()
            {
                isPause = false;
                LockScreen.getInstance().unlockAll();
            });
            bytes = null;
            Destroy(screenShot);
            screenShot = null;
        }else{
        GameObject.FindGameObjectWithTag ("Android").SendMessage ("UTAopenSharePoint", shareType.ToString() + ",AndroidAndUnity,"+filename);
			panel_downAll.transform.DOLocalMoveY(1.3f, 0.5f).SetRelative(true).SetEase(Ease.OutBack);
			panel_left.transform.DOLocalMoveX(2, 0.5f).SetRelative(true).SetEase(Ease.OutBack);
			panel_right.transform.DOLocalMoveX(-2, 0.55f).SetRelative(true).SetEase(Ease.OutBack).OnComplete(delegate ()
        {
            isPause = false;
            LockScreen.getInstance().unlockAll();
        });
        bytes = null;
        Destroy(screenShot);
        screenShot = null;
    }
    }
    //save screen shot
    IEnumerator SaveSmall(Rect rect)
    {
        // The folder is taken before the wait: onChangeMenu points Exchange at the next picture
        // meanwhile.
        string dirSmall = Application.persistentDataPath + "/" + Exchange.colorGamePicPath;
        yield return new WaitForEndOfFrame();
        // RGB24 drops alpha; the rectangle's float size is truncated to whole pixels.
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();

        string filenameSmall = dirSmall + "saveSmall.png";
        Directory.CreateDirectory(dirSmall);
        byte[] bytSmall = screenShot.EncodeToPNG();
        File.WriteAllBytes(filenameSmall, bytSmall);
        bytSmall = null;
        Destroy(screenShot);
        screenShot = null;
    }

    /// <summary>
    /// Builds dc from the picture's entry in Exchange.check. For "colorGame/03/" the last '/' is at
    /// index 12, so the substring at 10 is "03" and entry 2 is read. Each item gives r, g, b and
    /// the box sx, sy, ex, ey. A repeated color makes Dictionary.Add throw.
    /// </summary>
    void getPiNew()
    {
        int jj = Exchange.colorGamePicPath.LastIndexOf("/");
        string picNum = Exchange.colorGamePicPath.Substring(jj - 2, 2);
        LitJson.JsonData temp = Exchange.check[int.Parse(picNum) - 1];

        for (int i = 0; i < temp.Count; i++)
        {
            Color32 bb = new Color32((byte)(int)temp[i]["r"], (byte)(int)temp[i]["g"], (byte)(int)temp[i]["b"], 255);
            MinMaxPoint mmp;
            mmp.startX = (int)temp[i]["sx"];
            mmp.startY = (int)temp[i]["sy"];
            mmp.endX = (int)temp[i]["ex"];
            mmp.endY = (int)temp[i]["ey"];
            dc.Add(bb, mmp);
        }
        temp = null;
    }
	/// <summary>
	/// Loads the picture's bundle straight from a URL and sets up line, normal, baseColor and
	/// colorPng as LoadGameAsset does, then counts as one of the loaders.
	/// </summary>
	IEnumerator LoadGameObject(string path)
    {
        WWW bundle = new WWW(path);
        while (!bundle.isDone)
        {
            yield return bundle;
        }
        line = (GameObject)Instantiate(bundle.assetBundle.LoadAsset("lineGO"));
        line.name = "line";
        line.transform.parent = baseGO.transform;
        line.transform.localPosition = new Vector3(0, 0, -0.5f);
        line.transform.localScale = new Vector3(1, 1, 1);

        normal = (GameObject)Instantiate(bundle.assetBundle.LoadAsset("normalGO"));
        normal.name = "normal";
        normal.transform.parent = baseGO.transform;
        normal.transform.localPosition = Vector3.zero;
        normal.transform.localScale = new Vector3(1, 1, 1);
        baseColor = bundle.assetBundle.LoadAsset("check") as Texture2D;
        colorPng = baseColor.GetPixels32();
        bundle.assetBundle.Unload(false);
        Resources.UnloadUnusedAssets();
        loadCount++;
        if (loadCount >= 3)
        {
            Destroy(Exchange.selectColorButton);
            Exchange.selectColorButton = null;
            panel_down.SendMessage("UIAlignmentAfter");
        }
    }

	/// <summary>
	/// Reads the encoded bundle file as bytes, restores them with Decryption, and hands them to
	/// LoadGameAsset.
	/// </summary>
	IEnumerator LoadGameBytes(string path)
	{
		WWW bundle = new WWW(path);
		while(!bundle.isDone)
		{
			yield return bundle;
		}
		byte[] data = bundle.bytes;
		bundle.Dispose();
		byte[] decryptedData = Decryption(data);
		data = null;
		Resources.UnloadUnusedAssets();
		StartCoroutine (LoadGameAsset (decryptedData));
	}

	/// <summary>
	/// Loads the bundle from memory, then puts the outline in front of the picture at z -0.5 and
	/// the normal layer under baseGO. It reads the check texture into colorPng, which needs the
	/// texture to be readable. Unload(false) frees the bundle but keeps the loaded objects.
	/// </summary>
	IEnumerator LoadGameAsset(byte[] decryptedData)
	{



		AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
		yield return acr;
		AssetBundle bundle = acr.assetBundle;
		line = (GameObject)Instantiate(bundle.LoadAsset("lineGO"));
		line.name = "line";
		line.transform.parent = baseGO.transform;
		line.transform.localPosition = new Vector3(0, 0, -0.5f);
		line.transform.localScale = new Vector3(1, 1, 1);

		normal = (GameObject)Instantiate(bundle.LoadAsset("normalGO"));
		normal.name = "normal";
		normal.transform.parent = baseGO.transform;
		normal.transform.localPosition = Vector3.zero;
		normal.transform.localScale = new Vector3(1, 1, 1);
		baseColor = bundle.LoadAsset("check") as Texture2D;
		colorPng = baseColor.GetPixels32();
		bundle.Unload(false);
		Resources.UnloadUnusedAssets();
		loadCount++;
		if (loadCount >= 3)
		{
			Destroy(Exchange.selectColorButton);
			Exchange.selectColorButton = null;
			panel_down.SendMessage("UIAlignmentAfter");
		}
	}
    /// <summary>
    /// Copies the bytes so the input array stays unchanged, then XORs the copy with the key string
    /// from Exchange.all2ToB.
    /// </summary>
    byte[] Decryption(byte[] data)
    {
        byte[] aTempByte = new byte[data.Length];
		for(int i = 0;i<data.Length;i++)
		{
			aTempByte[i] = data[i];
		}
        string pstr = Exchange.all2ToB;
        packXor(aTempByte, aTempByte.Length, pstr);
        return aTempByte;
    }
    /// <summary>
    /// XORs each byte with the low 8 bits of the key's characters in turn, wrapping at the key's
    /// end; with a 3-character key, bytes 0, 3 and 6 share key[0]. XOR is its own inverse, so the
    /// same call encodes and decodes.
    /// </summary>
    void packXor(byte[] _data, int _len, string _pstr)
    {
        int a = _len;
        int b = 0;
        for (int i = 0; i < a; ++i)
        {
            if (b >= _pstr.Length)
            	{
                b = 0;
            }
            _data[i] ^= (byte)_pstr[b++];
        }
    }
}
