/*
 * Runs a colouring screen in which a brush paints into a transparent draw texture, while an
 * eraser, a hand tool and an eraser slider act on a second texture, the white layer, that starts
 * opaque white. Update reads the mouse each frame and raycasts the press to decide which drag it
 * serves: the canvas, the eraser slider or the pen slider. It then routes the drag to
 * setColorHand, setColorHand2, updateSliderEraser or updateSliderPen. Before a press makes its
 * first change, addUndoPress snapshots the affected textures into a capped undo stack, and onUndo
 * pops that stack. Tool buttons switch paintType and isEraser, and the share paths set isPause so
 * that Update fades a flash sprite instead of painting. Changing pictures loads an XOR-encoded
 * asset bundle from streaming assets and restores both layers from their saved PNGs.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using LitJson;
using DG.Tweening;

/// <summary>
/// isHand, isSliderEraser and isSliderPen choose which drag Update serves. A press sets at most one
/// of them, and a release clears all three.
/// </summary>
public class PanelPaintLineControl : MonoBehaviour{
	/** 画橡皮args*/
	public GameObject	eraserWhite;
	/// <summary>
	/// Receives play and stop messages around an eraser-slider drag. updateSliderEraser puts it at
	/// local y 2.88 - persent*6.3, which is 2.88 at the top of the slider and -3.42 at the bottom.
	/// </summary>
	public GameObject   eraserTX;
	/// <summary>
	/// Follows the pointer while it drags on the canvas. It is started on the press and stopped on
	/// the release.
	/// </summary>
	public GameObject   touchTX;
	/// <summary>
	/// Read only by setColor, where entry i maps to texture column i%1080 and row i/1080+1.
	/// </summary>
	private Color[]		colorPng;

	/** 游戏显示数据*/
	public GameObject   draw;
	public GameObject   line;
	public GameObject	normal;
	public GameObject	white;
	public GameObject   baseGO;
	public GameObject	panel_right;
	public GameObject   panel_left;
    public GameObject panel_downPen1;
	public GameObject   panel_downMenu;
	public GameObject	panel_downAll;
	public GameObject	panel_share;
 	public GameObject bgSprite;
	public GameObject bgSpriteDown;
	public GameObject	sliderPen;
	public GameObject	sliderEraser;
	public GameObject	sliderTop;
	public GameObject	sliderDown;
	public GameObject   buttonPen;
	public GameObject   buttonHand;
	public GameObject   buttonEraser;
	public GameObject   buttonLine;
	public GameObject   buttonMenu;
	/// <summary>
	/// The draw sprite's own texture, edited in place so that changes show after Apply. A pixel
	/// with alpha 0 counts as unpainted in both stroke methods. savePng writes it to saveLine.png.
	/// </summary>
	private Texture2D	baseDraw;
	/// <summary>
	/// The white sprite's texture, which is filled opaque white when nothing is saved. The eraser
	/// and the slider wipe write white into it, and the hand tool blends it toward the draw layer
	/// or toward transparent. savePng writes it to saveLineWhite.png.
	/// </summary>
	private Texture2D	baseDrawWhite;
	private Texture2D	baseDrawSave;
	/// <summary>
	/// When set, Update skips every painting branch and only handles the share tap or the flash
	/// fade. The share methods set it, and the end tween of CaptureScreenshot clears it.
	/// </summary>
	private bool 		isPause = false;
	/** 画笔笔屏大小*/
	private float		penScale = 8;
	private string		picName = "01";

	private string		bgName = "00";
	private string		kuangName = "00"; 

	/// <summary>
	/// p3 is the lower-left corner of the canvas. p4 gives its right edge and p1 its top edge;
	/// initNew turns them into r.
	/// </summary>
	public GameObject 	p1;
	public GameObject	p2;
	public GameObject	p3;
	public GameObject	p4;
	
	/// <summary>
	/// viewP3 and viewP2 are the screenshot corners in screenShot. The x positions of viewP1 and
	/// viewP2 set the side-panel targets in UIAlignment.
	/// </summary>
	public GameObject 	viewP1;
	public GameObject	viewP2;
	public GameObject	viewP3;
	public GameObject	viewP4;
	public GameObject	viewKuangP1;
	public GameObject 	viewKuangP2;
	public GameObject	viewKuangP3;
	public GameObject	viewKuangP4;
	/// <summary>
	/// The canvas in world space: origin at p3, width up to p4.x, height up to p1.y. Update clamps
	/// the pointer into it before converting to pixels.
	/// </summary>
	private Rect	r = new Rect();
	private Rect	viewR = new Rect();
	/// <summary>
	/// The object scale times 0.95, taken in initNew after UIAlignment has rescaled the object.
	/// Update multiplies a world offset by 100 and divides by this value. Example: with scale 0.95,
	/// the offset (2.0, 1.0) becomes pixel (211, 105).
	/// </summary>
	private Vector2	scale = new Vector2();
	/// <summary>
	/// Update paints only for 1 and 2, and a canvas press under 3 does nothing. The eraser runs as
	/// 1 with isEraser set.
	/// </summary>
	public int		paintType = 1;			//1pen 2hand 3menu
	/// <summary>
	/// Controls whether the line sprite is shown. onLine toggles it, a picture change resets it to
	/// true, and leaving the scene stores it in Exchange.
	/// </summary>
	private bool	isLine = true;
	private int 	yy;
	private int 	xx;
	public GameObject flash;
	/// <summary>
	/// World position of the pointer. It is set on the press and refreshed on every drag frame.
	/// </summary>
	private Vector2	touchPoint = Vector2.zero;
	private Vector2	touchPointSave = Vector2.zero;
	/// <summary>
	/// The previous drag point, in texture pixels. Vector2.zero means there is no previous point,
	/// so the next drag frame only records its position. A real point at pixel (0,0) is treated the
	/// same way.
	/// </summary>
	private Vector2	touchStart = Vector2.zero;
	private Vector2 touchEnd = Vector2.zero;
	/// <summary>
	/// Replaced by the "color" message and lerped into baseDraw by setColorHand when the eraser is
	/// off.
	/// </summary>
	public Color	currentColorPen1 = new Color();   //当前的笔刷颜色
	private bool	isEraser = false;					//是否在使用橡皮擦的状态
	private bool	isNormalColor = false;
	private bool	isShowShare = false;			//是否在截图状态

	/*黑板擦相关变量*/
	private bool	isSliderEraser = false;		//是否滑动黑板擦的滑动条的状态
	private bool	isSliderPen = false;		//是否滑动笔刷的滑动条的状态
	private bool	isHand = false;				//是否在使用手指的状态
	/******************/

	
	/*撤销资源和数量*/
	private List<Color[]> undoDraw=new List<Color[]>();
	/// <summary>
	/// Three parallel lists. undoInt holds one code per step. undoDraw holds one full-texture
	/// snapshot for each step coded 1 or 3, and undoDrawWhite one for each step coded 2 or 3.
	/// addUndo and onUndo keep them aligned from the end.
	/// </summary>
	private List<Color[]> undoDrawWhite=new List<Color[]>();
	private List<int> undoInt = new List<int>();
	/// <summary>
	/// Cap on kept steps. onUndo writes each snapshot back as a 1080 by 720 block, which is 777,600
	/// colours per snapshot.
	/// </summary>
	private int maxUndo = 4;
	// The undo code of the current press on the canvas or the eraser slider, recorded by its first
	// change; 0 once recorded.
	int undoPress;

	/*拍照相关*/
	private Texture2D pic2D;
	/// <summary>
	/// 1 to 3 send the screenshot on to the native share call; 4 only saves it. CaptureScreenshot
	/// reads this value after the capture.
	/// </summary>
	private int shareType = 0;
	/// <summary>
	/// Set when the side-panel tween of a share finishes. While isPause is also set, Update fades
	/// the flash sprite.
	/// </summary>
	private bool isFlash = false;

	/*橡皮擦笔刷自动上色路数2条*/
	private Color colorEnd = new Color(1,1,1,0);
	private Color colorStart = new Color(1,1,1,1);
	/// <summary>
	/// Alpha of the flash sprite. Each frame adds flashTimeAdd, whose sign flips once the alpha
	/// reaches 1. Example: 0.01 rises by 0.2 to 1.01 in five frames, falls back to about 0.01, and
	/// the next step drops to -0.19, which ends the fade.
	/// </summary>
	private float flashTime = 0.01f;
	private float flashTimeAdd = 0.2f;

	private int pressEraserSave = 1;

	/// <summary>
	/// Slider depth from the previous updateSliderEraser call, from 0 at the top to 1 at the
	/// bottom. It lags the current persent by one move.
	/// </summary>
	private float penRSave = 0.0f;				//动态增加橡皮擦白色背景
	/// <summary>
	/// Deepest depth already wiped during this drag. Release resets it to 0 together with penRSave.
	/// </summary>
	private float penRSaveMax = 0.0f;			//记录最大值

	/// <summary>
	/// Last pointer position seen by updateSliderEraser. An unchanged position makes that method
	/// return before doing anything.
	/// </summary>
	private Vector2 v2Eraser = Vector2.zero;


	/// <summary>
	/// Prefabs for the rest panel (onPanelRestShow), the return menu (onMenu) and the picture push
	/// panel (onButtonPush).
	/// </summary>
	public	GameObject			panelExitInstantiate;
	public	GameObject			panelPushInstantiate;
	public	GameObject			panelPushInstantiate2;
	/// <summary>
	/// Slides the bottom bar 2 units below panelDownPosSave.y over one second when a canvas press
	/// starts, and back over half a second on release. DOKill stops any running bar tween first, so
	/// the two moves never run at once.
	/// </summary>
	void		onVisible (bool isHide){
		if(isHide){
			isHideFlag = true;
			panel_downAll.transform.DOKill();
			panel_downAll.transform.DOLocalMoveY(panelDownPosSave.y-2.0f,1.0f).SetEase(Ease.OutBack);
		}else{
			isHideFlag = false;
			panel_downAll.transform.DOKill();
			panel_downAll.transform.DOLocalMoveY(panelDownPosSave.y,0.5f).SetEase(Ease.OutBack);
		}
	}
	private Vector2	panelDownPosSave = new Vector2(0,0);
	private	bool	isHideFlag = false;
	/// <summary>
	/// Opens the picture push panel and holds the ad flags while it is open. The callback result
	/// "close" only closes the panel. A result starting with "image" has that prefix removed and
	/// the rest passed to onChangeMenu as the picture id; for example "image05" loads "05".
	/// </summary>
	private void		onButtonPush(){
		AudioManagerScript.getInstance ().playButton ();
		ADControl.getInstance ().IsCanShowRest = false;
		ADControl.getInstance ().IsShow = true;
		GameObject panelPush = GameObject.Instantiate (panelPushInstantiate2);
		panelPush.GetComponent<PanelPush> ().initDelegate ("push", "paint", delegate(string paras) {
			ADControl.getInstance ().IsShow = false;
			if (paras.Equals ("close")) {
				ADControl.getInstance ().IsCanShowRest = true;
				ADControl.getInstance().showBanner(ADALIGN.TOP);
				GameObject.Destroy (panelPush);
			}else if(paras.StartsWith("image")){
				ADControl.getInstance ().IsCanShowRest = true;
				ADControl.getInstance().showBanner(ADALIGN.TOP);
				onChangeMenu(paras.Replace("image",string.Empty));
				GameObject.Destroy (panelPush);
			}
		});
	}
	//初始化程序
	void Start(){
		/*设置场景使用键盘找到当前场景的gameobject对象*/
		setCurrentGO (); 
		// Order matters here: initNew reads transform.localScale and the corner positions, so
		// UIAlignment must rescale the object first. The listeners are added before initNew, and
		// the ad banner is shown last.
		UIAlignment ();
		// Messenger callbacks: "color" carries a colour and a type, "colorType" a paint type, and
		// "menu" a picture id.
		Messenger.AddListener<Color,int>("color",onChangeColor);
 		Messenger.AddListener<int>("colorType",onChangePaintType);
		Messenger.AddListener<string>("menu",onChangeMenu);

		initNew ();
		ADControl.getInstance().showBanner(ADALIGN.TOP);
		ADControl.getInstance ().IsCanShowRest = true;
		// Removed again in onMenu's quit branch and in onQuit, before the scene changes.
		ADControl.getInstance().PanelRestShowCallBack += onPanelRestShow;
	}

	/// <summary>
	/// Shows the rest panel with the banner hidden and further rest panels blocked. Only the "quit"
	/// result restores the banner and closes the panel.
	/// </summary>
	private void onPanelRestShow(){
		ADControl.getInstance().hideBanner (true);
		ADControl.getInstance ().IsCanShowRest = false;
		ADControl.getInstance ().IsShow = true;
		GameObject panelExit = GameObject.Instantiate (panelExitInstantiate);
		panelExit.GetComponent<PanelExit> ().initDelegate ("xiuxi", delegate(string paras) {
			ADControl.getInstance ().IsShow = false;
			if (paras.Equals ("quit")) {
				ADControl.getInstance().showBanner(ADALIGN.TOP);
				ADControl.getInstance ().IsCanShowRest = true;
				GameObject.Destroy (panelExit);
			}
		});
	}


	private void UIAlignment(){
		// A screen at least as wide as it is tall takes the first branch. Any other shape scales
		// by the full factor, turns off the camera anchor and scales the local y position as well.
		if (UIadaptation.getXY ().x>=UIadaptation.getXY().y) {
			// Halfway between the factor and 1. Example: a factor of 0.8 gives 1-(0.2)/2 = 0.9.
			float so = 1-(1-UIadaptation.getOnly())/2;
			gameObject.transform.localScale = new Vector3(so*gameObject.transform.localScale.x,so*gameObject.transform.localScale.y,1);
			panel_left.transform.localPosition -= new Vector3(2,0,0);
			// Each side panel starts 2 units outside its final place and eases to the midpoint
			// between the view edge and a point 4.8 units further out, corrected for the object's
			// own scale.
			panel_left.transform.DOLocalMoveX((viewP1.transform.localPosition.x-4.8f/transform.localScale.x)/2,1)
				.SetEase (Ease.OutBack);
			panel_right.transform.localPosition += new Vector3(2,0,0);
			panel_right.transform.DOLocalMoveX((viewP2.transform.localPosition.x+4.8f/transform.localScale.x)/2,1)
				.SetEase (Ease.OutBack).OnComplete(delegate(){
					LockScreen.getInstance().unlockAll();
					GameObject.FindGameObjectWithTag ("Android").SendMessage ("UTAshowTableScreen",TableScreenEnum.PLAY_PAINT);
				});
		}else{
			gameObject.transform.localScale = new Vector3(UIadaptation.getOnly()*gameObject.transform.localScale.x,UIadaptation.getOnly()*gameObject.transform.localScale.y,1);
			panel_left.transform.localPosition -= new Vector3(2,0,0);
			panel_left.transform.DOLocalMoveX((viewP1.transform.localPosition.x-4.8f*UIadaptation.getOnly()/transform.localScale.x)/2,1)
				.SetEase (Ease.OutBack);
			panel_right.transform.localPosition += new Vector3(2,0,0);
			panel_right.transform.DOLocalMoveX((viewP2.transform.localPosition.x+4.8f*UIadaptation.getOnly()/transform.localScale.x)/2,1)
				.SetEase (Ease.OutBack).OnComplete(delegate(){
					LockScreen.getInstance().unlockAll();
					GameObject.FindGameObjectWithTag ("Android").SendMessage ("UTAshowTableScreen",TableScreenEnum.PLAY_PAINT);
				});
			gameObject.GetComponent<tk2dCameraAnchor>().enabled = false;
			gameObject.transform.localPosition = new Vector3(0,gameObject.transform.localPosition.y*UIadaptation.getOnly(),0);
		}
	}

	//设置将要获得键盘的gameobject
	private void setCurrentGO(){
		// Key events are routed to this object, where onKeyCode handles them.
		keyMonitor.getInstance().CurrentReceiver = gameObject;
	}

	//获得键盘事件
	private void onKeyCode(KeyCode kc)
	{
		// Escape returns from the share view when isShowShare is set; otherwise it opens the
		// return menu.
		if(kc == KeyCode.Escape){
			if(isShowShare){
				onShare();
			}else{
				onMenu();
			}
		}
	}
	//实时监听
	void Update(){

		// While not paused: a press picks the drag mode, a release ends it, and then the active
		// mode runs. While paused: the share tap or the flash fade runs instead.
		if(!isPause){


			//监听鼠标点击组件类
			if(Input.GetMouseButtonDown(0)){
 				// touchPoint is taken on the press so that touchTX can start at the pressed spot;
 				// the raycast then decides what was pressed by collider name.
 				touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);	
				RaycastHit hit;
				if(Physics.Raycast(ray,out hit)){
					// Eraser slider: the undo code is 3 because the wipe writes both layers.
					// touchStart is cleared so that no stroke joins to an old point.
					if(hit.collider.gameObject.name.Equals("buttonMoveEraser")){
						isSliderEraser = true;
						isSliderPen = false;
						isHand = false;
						touchStart = Vector2.zero;
						undoPress = 3;
						eraserTX.SendMessage("play");
						AudioManagerScript.getInstance().playEraserBar(true);
					}else if(hit.collider.gameObject.name.Equals("buttonMovePen")){
						// Pen slider: it changes only penScale, so no undo code is set.
						isSliderPen = true;
						isSliderEraser = false;
						isHand = false;
						touchStart = Vector2.zero;
						AudioManagerScript.getInstance().playPenBar(true);
					}else if(hit.collider.gameObject.name.Equals("base")){
						// Canvas: the pen records undo code 1 and the eraser code 3, since it can
						// change both layers. The hand records 2 because setColorHand2 writes only
						// the white layer.
						isSliderPen = false;
						isSliderEraser = false;
						if(paintType == 1){
							undoPress = isEraser ? 3 : 1;
							onVisible(true);
							touchTX.transform.position = touchPoint;
							touchTX.SendMessage("play");

							if(isEraser){
								AudioManagerScript.getInstance().playHand(true,0);
							}else{
								AudioManagerScript.getInstance().playHand(true,1);
							}
							isHand = true;
							touchStart = Vector2.zero;
						}else if(paintType == 2){
							undoPress = 2;
							onVisible(true);
							touchTX.transform.position = touchPoint;
							touchTX.SendMessage("play");
							AudioManagerScript.getInstance().playHand(true,1);
							isHand = true;
							touchStart = Vector2.zero;
						}else{
							isHand = false;
							touchStart = Vector2.zero;
							// Under paintType 3 the press ends this Update early, so no drag
							// starts.
							return;
						}
					}else {
						// Any other collider cancels every drag mode, so a later drag does nothing
						// until a new press.
						isSliderPen = false;
						isSliderEraser = false;
						isHand = false;
						touchStart = Vector2.zero;
					}

				}else{
					touchStart = Vector2.zero;
					isHand = false;
					isSliderPen = false;
					isSliderEraser = false;
				}
			}

			//监听鼠标抬起
			if(Input.GetMouseButtonUp(0)){
				// Release: the bar comes back only if a canvas drag was running.
				if(isHand){
					onVisible(false);
				}
				// Puts eraserWhite back at local y 6.3, which is its place for slider depth 0 in
				// updateSliderEraser.
				eraserWhite.transform.localPosition = new Vector3(0,6.3f,0);

				// Runs on release only when the slider reached a new, deeper point that
				// updateSliderEraser has not yet wiped. It wipes a 920-pixel-wide strip starting
				// at x=80, whose top row is always 44+632=676. Example: penRSave 0.5 gives start
				// 360 and pieceCount 317, so rows 360-676 and 920*317=291,640 pixels. The white layer is
				// set opaque white and the draw layer transparent.
				if(penRSave>penRSaveMax){  
					addUndoPress();
					int start = (int)(44+(632*(1-penRSave)));
					int pieceCount = (int)(632*penRSave)+1;
					int length = 920 * pieceCount;
					Color[] cWhite = new Color[length];
					Color[] cDraw = new Color[length];
					for(int i=0;i<cWhite.Length;i++){
						cWhite[i] = Color.white;
						cDraw[i] = Color.white;
						cDraw[i].a = 0;
					}
					baseDrawWhite.SetPixels(80,start,920,pieceCount,cWhite);
					baseDrawWhite.Apply();
					baseDraw.SetPixels(80,start,920,pieceCount,cDraw);
					baseDraw.Apply();
					cWhite = null;
					cDraw = null;
				}
 
				// Both depths are cleared so that the next slider drag starts with nothing wiped.
				penRSaveMax = 0;
				penRSave = 0;


				touchTX.SendMessage("stop");
				eraserTX.SendMessage("stop");
				touchStart = Vector2.zero;   
				 isSliderPen = false;
				 isSliderEraser = false;
				 isHand = false;
				 // SetSpeedBased turns the 4 into a speed of 4 units per second, so the handle
				 // glides back to the top at a rate that does not depend on its distance.
				 sliderEraser.transform.DOMoveY (sliderTop.transform.position.y, 4).SetSpeedBased();
				AudioManagerScript.getInstance().playHand(false,0);
				AudioManagerScript.getInstance().playEraserBar(false);
				AudioManagerScript.getInstance().playPenBar(false);
			}

//**************************************画笔专区2/4**************************************
			if(isHand){
				touchTX.transform.position = touchPoint;
				touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				// Converts the pointer to texture pixels: offset from the canvas origin, clamp
				// into r, multiply by 100, divide by scale and round. Example: a pointer 3.0 units
				// right of r.x with scale.x 0.95 gives x = 316.
				touchEnd = touchPoint-new Vector2(r.x,r.y);
				touchEnd.x = Mathf.Clamp(touchEnd.x,0,r.width);
				touchEnd.y = Mathf.Clamp(touchEnd.y,0,r.height);
				touchEnd *= 100;
				touchEnd.y = Mathf.RoundToInt(touchEnd.y / scale.y);
				touchEnd.x = Mathf.RoundToInt(touchEnd.x / scale.x);
				// On the first drag frame there is no earlier point, so the frame only records its
				// position and returns. A stroke therefore needs two frames to draw.
				if(touchStart==Vector2.zero){//如果内存中鼠标移动的轨迹点为空的话
						                      //第一帧触碰屏幕的时候记录用户按床屏幕的位置
					touchStart = touchEnd;	 //把当前的触碰位置保存到上一次动作的位置
					return;
				}

				// The hand tool uses setColorHand2; the pen and the eraser both use setColorHand.
				if(paintType == 1){
					setColorHand(touchEnd,touchStart);
				}else{
					setColorHand2(touchEnd,touchStart);
				}
				// Each frame draws the segment from the previous point to this one, so fast moves
				// still leave a continuous line.
				touchStart = touchEnd;		//把当前触碰屏幕的位置保存到上一次动作的位置
			}
//**************************************画笔专区end**************************************
			//滑动橡皮条的内容
			if(isSliderEraser){
				// Runs every frame while the eraser handle is held, even if the pointer has not
				// moved; updateSliderEraser returns early in that case.
				updateSliderEraser();
			}
			//滑动笔尖粗细条的内容
			if(isSliderPen){
				// Only penScale changes here; the canvas is not touched.
				updateSliderPen();
			}

		}else{
//**************************************拍照专区 1/2**************************************
			if(isShowShare){
				// In the share view, a press on the panel_share collider returns through onShare.
				if(Input.GetMouseButtonDown(0)){
					RaycastHit hit;
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);				
					if(Physics.Raycast(ray,out hit)){
						if(hit.collider.gameObject.name.Equals("panel_share")){
							onShare();
						}
					}
				}

//**************************************拍照专区end**************************************
			}else{
				// The flash fades in and out during the share, and the step sign flips at full
				// alpha. When the alpha reaches 0 or below, the values reset and the
				// "Android"-tagged object is sent UTAGetDir with this object; getDir then takes
				// the capture.
				if(isFlash){
					flashTime += flashTimeAdd;				
					flash.GetComponent<tk2dSprite>().color = new Color(1,1,1,flashTime);
					
					if(flashTime >= 1){
						flashTimeAdd = -flashTimeAdd;
					}
					if(flashTime <= 0){
						isFlash = false;
						flashTime = 0.01f;
						flashTimeAdd = 0.2f;
						flash.SetActive(false);
						GameObject.FindGameObjectWithTag ("Android").SendMessage ("UTAGetDir",gameObject);
					}
				}
			}

		}
	}


	//第一次进入内容
	void inCome(){
	}

	/// <summary>
	/// 初始化颜色
	/// </summary>
	void initNew(){
		// The textures are written in place, so the sprites show every SetPixels after Apply.
		baseDraw = draw.GetComponent<SpriteRenderer> ().sprite.texture;
		baseDraw.filterMode = FilterMode.Bilinear;
		// A layer kept in Exchange from an earlier visit is copied in. Otherwise the draw layer is
		// cleared to white with alpha 0, which counts as unpainted.
		if(Exchange.paintLineSaveSP != null){
			Color[] cAllSave = Exchange.paintLineSaveSP.texture.GetPixels();
			baseDraw.SetPixels(0,0,baseDraw.width,baseDraw.height,cAllSave);
			cAllSave = null;
		}else{
			Color[] cAll = baseDraw.GetPixels();
			for(int i=0;i<=cAll.Length-1;i++){
				cAll[i] = Color.white;
				cAll[i].a = 0;
			}
			baseDraw.SetPixels(0,0,baseDraw.width,baseDraw.height,cAll);
			cAll = null;
		}
 		baseDraw.Apply();

 		baseDrawWhite = white.GetComponent<SpriteRenderer> ().sprite.texture;
		baseDrawWhite.filterMode = FilterMode.Bilinear;
		if(Exchange.paintLineSaveWhiteSP != null){
			Color[] cAllSave = Exchange.paintLineSaveWhiteSP.texture.GetPixels();
			baseDrawWhite.SetPixels(0,0,baseDraw.width,baseDraw.height,cAllSave);
			cAllSave = null;
		}else{
			// With nothing saved, the white layer becomes fully opaque white.
			Color[] cAll = baseDrawWhite.GetPixels();
			for(int i=0;i<=cAll.Length-1;i++){
				cAll[i] = Color.white;
			}
			baseDrawWhite.SetPixels(0,0,baseDrawWhite.width,baseDrawWhite.height,cAll);
			cAll = null;
		}
 		baseDrawWhite.Apply();
		// Line and picture sprites kept in Exchange on an earlier exit are put back.
		line.GetComponent<SpriteRenderer>().sprite = Exchange.paintLineSaveNormalLineSP;
		normal.GetComponent<SpriteRenderer> ().sprite = Exchange.paintLineSaveNormalSP;
		scale.x = transform.localScale.x*0.95f;
		scale.y = transform.localScale.y*0.95f;
		r.x = p3.transform.position.x;
		r.y = p3.transform.position.y;
		r.width = p4.transform.position.x-p3.transform.position.x;
		r.height = p1.transform.position.y-p3.transform.position.y;

		viewR.x = viewP3.transform.position.x;
		viewR.y = viewP3.transform.position.y;
		viewR.width = viewP4.transform.position.x-viewP3.transform.position.x;
		viewR.height = viewP1.transform.position.y-viewP3.transform.position.y;
		buttonPen.transform.localEulerAngles = new Vector3(0,0,-10);
		// The active tool's button rocks between -10 and 10 degrees, taking 0.7 s each way, with
		// no end. Each tool handler kills the other buttons' rocking and sets them to 0.
		buttonPen.transform.DORotate (new Vector3 (0, 0, 10), 0.7f).SetLoops(-1,LoopType.Yoyo);
		AudioManagerScript.getInstance ().playHaha ();

	}
	/// <summary>
	/// 设置颜色区域
	/// </summary>
	/// <param name="c">颜色</param>
	private void setColor(Color c){

		// For every colorPng entry equal to c, the white-layer pixel at column i%1080 and row
		// i/1080+1 is made fully transparent. The layer is applied once after the loop.
		Color tempAlpha = new Color (0, 0, 0, 0);
 		bool isRed = false;
 		bool isOne = false;
 		bool isEraserOnlyWhite = false;
 		int onlyUndoCount = undoInt.Count;
 		for (int i=0; i<colorPng.Length; i++) {
			if (colorPng[i].Equals(c)) {
				
				if(!isOne){  //只取第一次最上层的颜色值来判断
					Color onlyWhiteTxAlpha = baseDrawWhite.GetPixel(i%1080,i/1080+1);
					if(!onlyWhiteTxAlpha.a.Equals(0)){
						isOne = true;
					}
				}
				baseDrawWhite.SetPixel(i%1080,i/1080+1,tempAlpha); 
 			}
		}
		baseDrawWhite.Apply();

	}

	/*画画笔画布设置颜色*/
	/**
	 * 玩家手指或鼠标控制的区域设置颜色
	 * from 上一次移动的轨迹点
	 * to 这次周依的轨迹点
	 */	
	private void setColorHand(Vector2 from,Vector2 to){//按照条状颜色进行设置
		// Recorded before the pixels are read, so the snapshot holds the state from before the
		// first segment of the press.
		addUndoPress();


		bool isChange = false;
		// The brush mask reaches one pixel past the radius. Example: penScale 8 gives radius 4,
		// margin s 5 and ss 25.
		float radius = penScale/2;
 		float d = 0;
		Color tColor = new Color (1, 1, 1, 0);
		float s = radius+1;
		// Bounding box of the segment plus the margin, clamped to the texture. Example: from
		// (100,200) to (110,205) with margin 5 gives x 95 to 115 and y 195 to 210, a 20 by 15
		// block.
		int yMin = (int)Mathf.Clamp(Mathf.Min(from.y,to.y) - s,0,baseDraw.height);
		int xMin = (int)Mathf.Clamp(Mathf.Min(from.x,to.x) - s,0,baseDraw.width);
		int yMax = (int)Mathf.Clamp(Mathf.Max(from.y,to.y) + s,0,baseDraw.height);
		int xMax = (int)Mathf.Clamp(Mathf.Max(from.x,to.x) + s,0,baseDraw.width);
		int xSize = xMax-xMin;
		int ySize = yMax-yMin;
		float radiusSqr = radius*radius;
		float ss = (radius+1)*(radius+1);
		// Only that block is read and written back. Pixel (x,y) of the block is at index
		// y*xSize+x.
		Color[] c = baseDraw.GetPixels(xMin,yMin,xSize,ySize,0);
		Color[] cWhite = null;
		if(isEraser){
			cWhite = baseDrawWhite.GetPixels(xMin,yMin,xSize,ySize,0);
		}
		Vector2 pa = new Vector2(xMin,yMin);
		for(int y = 0;y<ySize;++y){
			for (int x = 0; x <xSize; ++x) {
				Vector2 p = new Vector2(x,y);
				p = p+pa;
				// Distances are measured from the pixel centre to the point that
				// Mathfx.NearestPointStrict returns for the segment.
				Vector2 o = p + new Vector2(0.5f, 0.5f);
				Vector2 nearestPointStrict = Mathfx.NearestPointStrict(from,to,o);
 				d = Vector2.Distance(o, nearestPointStrict);		//上一个记录的轨迹点距离现在的轨迹点x,y两点的距离
				float r = (o-nearestPointStrict).sqrMagnitude;
				// Pixels whose centre is within radius+1 of the segment are candidates. The
				// falloff value then sets how strongly each one changes.
				if(r<ss){		//如果距离小于圆半径的值的话
					if(isEraser){//如果是橡皮擦的图层
						// The falloff is multiplied by 100. Color.Lerp clamps its factor to 0..1,
						// so any falloff of 0.01 or more replaces the pixel fully.
						r = Mathfx.GaussFalloff (d,radius) * 100;
						if(r>0){
							// Eraser on an unpainted pixel: only the white layer moves toward
							// white. Eraser on a painted pixel: the white layer takes the paint
							// colour lerped toward white, the draw pixel fades toward transparent,
							// and isChange is set.
							if(c[y * xSize+x].a.Equals(0)){
								cWhite[y * xSize+x] = Color.Lerp(cWhite[y * xSize+x],Color.white,r);
							}else{
								isChange = true;
								cWhite[y * xSize+x] = Color.Lerp(c[y * xSize+x],Color.white,r);
								c[y * xSize+x] = Color.Lerp(c[y * xSize+x],tColor,r);
							}
						}
					}else{//如果不是橡皮擦
						r = Mathfx.GaussFalloff (d,radius) * 100;
						if(r>0){
							// Pen on an unpainted pixel: it starts from transparent white rather
							// than from the stored colour.
							if(c[y * xSize+x].a.Equals(0)){
								c[y * xSize+x] = Color.Lerp(tColor,currentColorPen1,r);
							}else{
								c[y * xSize+x] = Color.Lerp(c[y * xSize+x],currentColorPen1,r);
							}
						}
					}
				}
			}
		}

		// The eraser writes the draw layer back only if some painted pixel changed; the white
		// layer is written in both cases.
		if(isEraser){
			if(isChange){
				baseDraw.SetPixels((int)pa.x,(int)pa.y, xSize,ySize, c, 0);
				baseDraw.Apply();
				baseDrawWhite.SetPixels((int)pa.x,(int)pa.y, xSize,ySize, cWhite, 0);
				baseDrawWhite.Apply();
			}else{
				baseDrawWhite.SetPixels((int)pa.x,(int)pa.y, xSize,ySize, cWhite, 0);
				baseDrawWhite.Apply();
			}
		}else{
			baseDraw.SetPixels((int)pa.x,(int)pa.y, xSize,ySize, c, 0);
			baseDraw.Apply();
		}
		c = null;
		cWhite = null;
	}

	/// <summary>
	/// Hand tool: it reads both layers but writes only the white layer, which matches the undo code
	/// 2 set on the press.
	/// </summary>
	private void setColorHand2(Vector2 from,Vector2 to){//按照条状颜色进行设置
		addUndoPress();
		float radius = penScale/2;
		float d = 0;
		Color tColor = new Color (1, 1, 1, 0);
		
		float s = radius+1;
		int yMin = (int)Mathf.Clamp(Mathf.Min(from.y,to.y) - s,0,baseDraw.height);
		int xMin = (int)Mathf.Clamp(Mathf.Min(from.x,to.x) - s,0,baseDraw.width);
		int yMax = (int)Mathf.Clamp(Mathf.Max(from.y,to.y) + s,0,baseDraw.height);
		int xMax = (int)Mathf.Clamp(Mathf.Max(from.x,to.x) + s,0,baseDraw.width);
		int xSize = xMax-xMin;
		int ySize = yMax-yMin;
		float radiusSqr = radius*radius;
		float ss = (radius+1)*(radius+1);
		Color[] c = baseDraw.GetPixels(xMin,yMin,xSize,ySize,0);
		Color[] cWhite = null;
		cWhite = baseDrawWhite.GetPixels(xMin,yMin,xSize,ySize,0);
		Vector2 pa = new Vector2(xMin,yMin);
		for(int y = 0;y<ySize;++y){
			for (int x = 0; x <xSize; ++x) {
				Vector2 p = new Vector2(x,y);
				p = p+pa;
				Vector2 o = p + new Vector2(0.5f, 0.5f);
				Vector2 nearestPointStrict = Mathfx.NearestPointStrict(from,to,o);
				d = Vector2.Distance(o, nearestPointStrict);		//上一个记录的轨迹点距离现在的轨迹点x,y两点的距离
				float r = (o-nearestPointStrict).sqrMagnitude;
				if(r<ss){		//如果距离小于圆半径的值的话
					r = Mathfx.GaussFalloff (d,radius) * 100;
					if(r>0){
						if(c[y * xSize+x].a.Equals(0)){
							// Where the draw layer is unpainted, the white layer fades toward
							// transparent; where it is painted, it blends toward that paint
							// colour.
							cWhite[y * xSize+x] = Color.Lerp(cWhite[y * xSize+x],tColor,r);
						}else{
							cWhite[y * xSize+x] = Color.Lerp(cWhite[y * xSize+x],c[y * xSize+x],r);
						}
					}
				}
			}
		}
			baseDrawWhite.SetPixels((int)pa.x,(int)pa.y, xSize,ySize, cWhite, 0);
			baseDrawWhite.Apply();
		c = null;
		cWhite = null;
	}

 
	//滑动橡皮擦的滑动条相关
	private void updateSliderEraser(){
  		// Stops the return tween started on release so that the handle follows the pointer.
  		sliderEraser.transform.DOKill ();
		Vector2 touchPoint2 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// An unchanged pointer returns before penRSave is updated, so one held position never
		// triggers a second wipe.
		if (v2Eraser.Equals (touchPoint2)) {
			return;
		}
 		v2Eraser = touchPoint2;

		touchPoint2.x = 0;
		if(touchPoint2.y < sliderDown.transform.position.y)	{
			touchPoint2.y = sliderDown.transform.position.y;
		}
		if(touchPoint2.y > sliderTop.transform.position.y){
			touchPoint2.y = sliderTop.transform.position.y;
		}
		sliderEraser.transform.position = new Vector3(sliderEraser.transform.position.x,
								touchPoint2.y,sliderEraser.transform.position.z);
		// Depth of the handle, from 0 at the top to 1 at the bottom. Example: top at y 2, bottom
		// at y -2 and the pointer at 0 give 0.5.
		float persent = (sliderTop.transform.position.y - touchPoint2.y) / (sliderTop.transform.position.y-sliderDown.transform.position.y);
		// eraserTX and eraserWhite both move down 6.3 units across the full slider travel.
		eraserTX.transform.localPosition = new Vector3(0,2.88f-persent*6.3f,-2);
		eraserWhite.transform.localPosition = new Vector3(0,(1-persent)*6.3f,0);



		// Wipes only while the slider moves back up from a point deeper than any already cleared,
		// so each depth is written at most once per drag. penRSaveMax records that depth and is
		// reset on mouse up.
		if(persent < penRSave){
			if(penRSave>penRSaveMax){
				
				addUndoPress();
				int start = (int)(44+(632*(1-penRSave)));
				int pieceCount = (int)(632*penRSave)+1;
				int length = 920 * pieceCount;
				Color[] cWhite = new Color[length];
				Color[] cDraw = new Color[length];
				for(int i=0;i<cWhite.Length;i++){
					cWhite[i] = Color.white;
					cDraw[i] = Color.white;
					cDraw[i].a = 0;
				}
				baseDrawWhite.SetPixels(80,start,920,pieceCount,cWhite);
				baseDrawWhite.Apply();
				baseDraw.SetPixels(80,start,920,pieceCount,cDraw);
				baseDraw.Apply();
				cWhite = null;
				cDraw = null;
				penRSaveMax = penRSave;
			}
		}
		// Stored after the check, so the next call compares its new depth against this one.
		penRSave = persent;

	}
	//滑动画笔的滑条相关
	private void updateSliderPen(){
		// Stops the handle's tween so that it tracks the pointer.
		sliderPen.transform.DOKill ();
		Vector3 touchPoint2 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		touchPoint2.z = 0;
		touchPoint2.x = 0;
		if(touchPoint2.y < sliderDown.transform.position.y)	{
			touchPoint2.y = sliderDown.transform.position.y;
		}
		if(touchPoint2.y > sliderTop.transform.position.y){
			touchPoint2.y = sliderTop.transform.position.y;
		}
		sliderPen.transform.position = new Vector3 (sliderPen.transform.position.x,
		                                            touchPoint2.y, sliderPen.transform.position.z);
		float persent = (sliderTop.transform.position.y - touchPoint2.y) / (sliderTop.transform.position.y - sliderDown.transform.position.y);
		// Brush diameter goes from 8 at the top to 28 at the bottom. Example: depth 0.25 gives 13.
		penScale = 8+20*persent;
		
	}
	//菜单栏和draw相关

	//设置当前颜色和笔刷的颜色
	/*颜色改变应用志啊这里*/
	private void onChangeColor(Color c,int t){
		// Types 1 and 2 both set the pen colour; any other type leaves it as it was.
		if (t == 1) {
			currentColorPen1 = c;
		} else if (t == 2) {
			currentColorPen1 = c;
		}
		// Picking a colour while the eraser or the hand is active returns to the pen with diameter
		// 8 and moves the rocking back to the pen button.
		if(isEraser){
			penScale = 8f;
			paintType = 1;
			isEraser = false;
			buttonEraser.transform.DOKill ();
			buttonEraser.transform.localEulerAngles = new Vector3(0,0,0);
			buttonPen.transform.DOKill ();
			buttonPen.transform.localEulerAngles = new Vector3(0,0,-10);
			buttonPen.transform.DORotate (new Vector3 (0, 0, 10), 0.7f).SetLoops(-1,LoopType.Yoyo);
		}
        if (paintType == 2)
        {
            penScale = 8f;
            paintType = 1;
            buttonHand.transform.DOKill();
            buttonHand.transform.localEulerAngles = new Vector3(0, 0, 0);
            buttonPen.transform.DOKill();
            buttonPen.transform.localEulerAngles = new Vector3(0, 0, -10);
            buttonPen.transform.DORotate(new Vector3(0, 0, 10), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }
	}
	//设置画笔类型
	private void onChangePaintType(int t){
		paintType = t;
	}
	//菜单返回
	private void onChangeMenu(string str){
		// Reloading the picture already shown is skipped. Otherwise the screen stays locked until
		// LoadGameAsset unlocks it.
		if (str.Equals (Exchange.paintGameNum)) {
						return;
		}
		LockScreen.getInstance().lockAll();
		Exchange.paintGameNum = str;
		// Undo steps belong to the picture shown so far.
		undoInt.Clear(); undoDraw.Clear(); undoDrawWhite.Clear();
		isLine = true;
		buttonLine.transform.DOKill();
		buttonLine.transform.localEulerAngles = new Vector3(0,0,0);
		string path = string.Empty;
		if(Application.platform == RuntimePlatform.Android){
			path = Application.streamingAssetsPath+"/sytatraFiles/colorGame"+Exchange.paintGameNum+"B.sytatra";
		}else{
			path = "file://"+Application.streamingAssetsPath+"/sytatraFiles/colorGame"+Exchange.paintGameNum+"B.sytatra";
		}

		// Loading runs as coroutines, so this method returns before the picture has changed.
		StartCoroutine(LoadGameBytes(path,true));
	}
	//画笔类型统熟
	private void onPen(){
 		// The pen resets to diameter 8. The button starts rocking only when paintType was not
 		// already 1.
 		penScale = 8f;
		AudioManagerScript.getInstance().muteHaha();
		AudioManagerScript.getInstance().playEffect(18);
		AudioManagerScript.getInstance().playButton();
		if(paintType != 1){
			buttonPen.transform.DOKill ();
			buttonPen.transform.localEulerAngles = new Vector3(0,0,-10);
			buttonPen.transform.DORotate (new Vector3 (0, 0, 10), 0.7f).SetLoops(-1,LoopType.Yoyo);
		}

		buttonEraser.transform.DOKill ();
		buttonEraser.transform.localEulerAngles = new Vector3(0,0,0);
		buttonMenu.transform.DOKill ();
		buttonMenu.transform.localEulerAngles = new Vector3(0,0,0);
		buttonHand.transform.DOKill ();
		buttonHand.transform.localEulerAngles = new Vector3(0,0,0);
		paintType = 1;

		isEraser = false;


		// Raises the pen colour panel, activating it if needed, and lowers the menu panel if it is
		// showing.
		if(!panel_downPen1.activeSelf){
			panel_downPen1.SetActive(true);
            panel_downPen1.SendMessage("onUp");
		}else{
            panel_downPen1.SendMessage("onUp");
		}
		if(panel_downMenu.activeSelf){
			panel_downMenu.SendMessage("onDown");
		}
	}

	//橡皮擦统熟
	private void onEraser(){

		// The eraser draws with a 35-pixel diameter and runs as paint type 1 with isEraser set.
		penScale = 35f;
		AudioManagerScript.getInstance().muteHaha();
		AudioManagerScript.getInstance().playEffect(13);
		AudioManagerScript.getInstance().playButton();
		buttonPen.transform.DOKill ();
		buttonPen.transform.localEulerAngles = new Vector3(0,0,0);

		buttonMenu.transform.DOKill ();
		buttonMenu.transform.localEulerAngles = new Vector3(0,0,0);
		buttonHand.transform.DOKill ();
		buttonHand.transform.localEulerAngles = new Vector3(0,0,0);
		if(!isEraser){
			buttonEraser.transform.DOKill ();
			buttonEraser.transform.localEulerAngles = new Vector3(0,0,-10);
			buttonEraser.transform.DORotate(new Vector3(0,0,10),0.7f).SetLoops(-1,LoopType.Yoyo);
		}
		pressEraserSave = paintType;
		isEraser = true;
		paintType = 1;
	}
	//菜单统熟
	private void onButtonMenu(){
		// Menu mode is paint type 3, so canvas presses do nothing while it is active.
		AudioManagerScript.getInstance().muteHaha();
		AudioManagerScript.getInstance().playEffect(24);
		AudioManagerScript.getInstance().playButton();
		if(paintType != 3){
			buttonMenu.transform.DOKill ();
			buttonMenu.transform.localEulerAngles = new Vector3(0,0,-10);
			buttonMenu.transform.DORotate (new Vector3 (0, 0, 10), 0.7f).SetLoops(-1,LoopType.Yoyo);
		}
		buttonEraser.transform.DOKill ();
		buttonEraser.transform.localEulerAngles = new Vector3(0,0,0);
		buttonHand.transform.DOKill ();
		buttonHand.transform.localEulerAngles = new Vector3(0,0,0);
		buttonPen.transform.DOKill ();
		buttonPen.transform.localEulerAngles = new Vector3(0,0,0);
		paintType = 3;

		isEraser = false;


		if(!panel_downMenu.activeSelf){
			panel_downMenu.SetActive(true);
			panel_downMenu.SendMessage("onUp");
		}else{
			panel_downMenu.SendMessage("onUp");
		}
		if(panel_downPen1.activeSelf){
            panel_downPen1.SendMessage("onDown");
		}
	}
	//草里线韩统熟
	private void onLine(){
		// Each press flips isLine and the line sprite's visibility. The button rocks while the
		// line is hidden.
		AudioManagerScript.getInstance().muteHaha();
		AudioManagerScript.getInstance().playButton();
		if(isLine){
		AudioManagerScript.getInstance().playEffect(19);
			buttonLine.transform.DOKill ();
			buttonLine.transform.localEulerAngles = new Vector3(0,0,-10);
			buttonLine.transform.DORotate (new Vector3 (0, 0, 10), 0.7f).SetLoops(-1,LoopType.Yoyo);
			line.SetActive(false);
			isLine = false;
		}else{
			buttonLine.transform.localEulerAngles = new Vector3(0,0,0);
			buttonLine.transform.DOKill();
			line.SetActive(true);
			isLine = true;
		}
	}

	//手指统熟
	private void onHand(){
 		// The hand also uses diameter 35 and is paint type 2. It only raises the pen panel when
 		// that panel is inactive.
 		penScale = 35f;
		AudioManagerScript.getInstance().muteHaha();
		AudioManagerScript.getInstance().playEffect(22);
		AudioManagerScript.getInstance().playButton();
		if(paintType != 2){
			buttonHand.transform.DOKill ();
			buttonHand.transform.localEulerAngles = new Vector3(0,0,-10);
			buttonHand.transform.DORotate (new Vector3 (0, 0, 10), 0.7f).SetLoops(-1,LoopType.Yoyo);
		}
		buttonEraser.transform.DOKill ();
		buttonEraser.transform.localEulerAngles = new Vector3(0,0,0);
		buttonMenu.transform.DOKill ();
		buttonMenu.transform.localEulerAngles = new Vector3(0,0,0);
		buttonPen.transform.DOKill ();
		buttonPen.transform.localEulerAngles = new Vector3(0,0,0);
		paintType = 2;

		isEraser = false;


		if(!panel_downPen1.activeSelf){
			panel_downPen1.SetActive(true);
            panel_downPen1.SendMessage("onUp");
		}
		if(panel_downMenu.activeSelf){
			panel_downMenu.SendMessage("onDown");
		}
	}

	/// <summary>
	/// Records one undo step before a change to the layers: code 1 snapshots baseDraw, 2
	/// baseDrawWhite, 3 both. Once maxUndo steps are kept, the oldest is dropped.
	/// </summary>
	void addUndo(int undoNum){
		// At the cap, the oldest step and its snapshots are dropped. Example: with codes
		// [3,1,2,1], code 3 drops the first entry of both snapshot lists, leaving [1,2,1].
		if(undoInt.Count >= maxUndo){
			if(undoInt[0] != 2) undoDraw.RemoveAt(0);
			if(undoInt[0] != 1) undoDrawWhite.RemoveAt(0);
			undoInt.RemoveAt(0);
		}
		undoInt.Add(undoNum);
		if(undoNum != 2) undoDraw.Add(baseDraw.GetPixels());
		if(undoNum != 1) undoDrawWhite.Add(baseDrawWhite.GetPixels());
	}
	// Records the step of the current press, once, before its first change.
	void addUndoPress(){
		// addUndo runs on the first call of a press only; later calls in the same press see 0 and
		// do nothing.
		if(undoPress != 0) addUndo(undoPress);
		undoPress = 0;
	}
	//撤销统熟
	private void onUndo(){
		// Pops the newest code and restores the newest snapshot of each layer that code covers.
		// Code 3 restores both.
		AudioManagerScript.getInstance().muteHaha();
		AudioManagerScript.getInstance().playEffect(14);
		AudioManagerScript.getInstance().playButton();
		if(undoInt.Count>0){
			int type = undoInt[undoInt.Count-1];
			undoInt.RemoveAt(undoInt.Count-1);
			if(type == 1){
				if(undoDraw.Count>0){
					baseDraw.SetPixels(0,0,1080,720,undoDraw[undoDraw.Count-1]);
					baseDraw.Apply();
					undoDraw[undoDraw.Count-1] = null;
					undoDraw.RemoveAt(undoDraw.Count-1);
				}
			}else if(type == 2){
				if(undoDrawWhite.Count>0){
					baseDrawWhite.SetPixels(0,0,1080,720,undoDrawWhite[undoDrawWhite.Count-1]);
					baseDrawWhite.Apply();
					undoDrawWhite[undoDrawWhite.Count-1] = null;
					undoDrawWhite.RemoveAt(undoDrawWhite.Count-1);
				}
			}else{
				if(undoDraw.Count>0){
					baseDraw.SetPixels(0,0,1080,720,undoDraw[undoDraw.Count-1]);
					baseDraw.Apply();
					undoDraw[undoDraw.Count-1] = null;
					undoDraw.RemoveAt(undoDraw.Count-1);
				}
				if(undoDrawWhite.Count>0){
					baseDrawWhite.SetPixels(0,0,1080,720,undoDrawWhite[undoDrawWhite.Count-1]);
					baseDrawWhite.Apply();
					undoDrawWhite[undoDrawWhite.Count-1] = null;
					undoDrawWhite.RemoveAt(undoDrawWhite.Count-1);
				}
			}
		}else{
			// With no steps recorded, both snapshot lists are cleared so that nothing is left
			// over.
			undoDraw.Clear();
			undoDrawWhite.Clear();
		}
		// A snapshot can hold hundreds of thousands of colours, so a collection is forced after
		// each undo.
		System.GC.Collect ();
	}

	//分享按钮
	private void onShare(){
        // Every share path enters through onOnlySaveScreen, which pauses painting and starts the
        // capture sequence.
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(12);
        AudioManagerScript.getInstance().playButton();
        onOnlySaveScreen();
	}
	//菜单统熟
	private void onMenu(){
		// The menu callback "quit" saves both layers and the display state into Exchange and then
		// loads the picker scene. "image" results switch the picture here, and "close" only closes
		// the panel.
		AudioManagerScript.getInstance().playButton();
		ADControl.getInstance ().IsCanShowRest = false;
		ADControl.getInstance ().IsShow = true;
		GameObject panelPush = GameObject.Instantiate (panelPushInstantiate);
		panelPush.GetComponent<PanelPush> ().initDelegate ("fanhui", "paint", delegate(string paras) {
			ADControl.getInstance ().IsShow = false;
			if (paras.Equals ("close")) {
				ADControl.getInstance ().IsCanShowRest = true;
				ADControl.getInstance().showBanner(ADALIGN.TOP);
				GameObject.Destroy (panelPush);
			}else if (paras.Equals ("quit")) {
				ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
				AudioManagerScript.getInstance().stopHaha();
				// savePng runs before the scene changes so that the layers are on disk and in
				// Exchange for the next visit.
				savePng();
				PlayerPrefs.SetString("paintLineMenu",Exchange.paintGameNum);
				Exchange.paintLineSaveNormalLineSP = line.GetComponent<SpriteRenderer>().sprite;
				Exchange.paintLineSaveNormalSP = normal.GetComponent<SpriteRenderer>().sprite;
				Exchange.paintGameLineShowLine = isLine;
				Application.LoadLevel ("selectPaintMap");
			}else if(paras.StartsWith("image")){
				ADControl.getInstance ().IsCanShowRest = true;
				ADControl.getInstance().showBanner(ADALIGN.TOP);
				onChangeMenu(paras.Replace("image",string.Empty));
				GameObject.Destroy (panelPush);
			}
		});
	}
	/// <summary>
	/// 直接退出
	/// </summary>
	private void onQuit(){
		// Leaves without saving the layers; only the picture id, the sprites and the line flag are
		// kept. The scene loads after the side panels finish sliding out.
		ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
		LockScreen.getInstance().lockAll();
		PlayerPrefs.SetString("paintLineMenu",Exchange.paintGameNum);
		Exchange.paintLineSaveNormalLineSP = line.GetComponent<SpriteRenderer>().sprite;
		Exchange.paintLineSaveNormalSP = normal.GetComponent<SpriteRenderer>().sprite;
		Exchange.paintGameLineShowLine = isLine;
		bgSpriteDown.GetComponent<tk2dCameraAnchor>().enabled = false;
		bgSpriteDown.transform.DOLocalMoveY (-1, 0.4f).SetRelative ();
		panel_left.transform.DOLocalMoveX (-2, 0.5f).SetRelative ();
		panel_right.transform.DOLocalMoveX (2, 0.5f).SetRelative ()
			.OnComplete (delegate() {
			// The picture picker does not unlock the screen itself.
			LockScreen.getInstance().unlockAll();
			Application.LoadLevel("selectPaintMap");
		});
		if(panel_downPen1.activeSelf){
			panel_downPen1.SendMessage("onDownPhoto");
		}
		if(panel_downMenu.activeSelf){
			panel_downMenu.SendMessage("onDownPhoto");
		}
	}

	//分享到微信统熟
	private void onWeChat(){
		// shareType is set after onShare because onOnlySaveScreen sets it to 4. The later value is
		// the one CaptureScreenshot reads.
		onShare();
		shareType = 2;
		 
		isPause = true;
		LockScreen.getInstance().lockAll();
		panel_downAll.transform.DOLocalMoveY (-1.3f, 0.5f).SetRelative ();
		panel_left.transform.DOLocalMoveX (-2, 0.5f).SetRelative ();
		panel_right.transform.DOLocalMoveX (2, 0.55f).SetRelative ()
			.OnComplete(delegate(){
				AudioManagerScript.getInstance().playCamera();
				flash.SetActive(true);
				isFlash = true;
				});

		
	}
	//分享到qq统熟
	private void onQQ(){
		onShare();
		shareType = 1;
		isPause = true;
		LockScreen.getInstance().lockAll();
		panel_downAll.transform.DOLocalMoveY (-1.3f, 0.5f).SetRelative ();
		panel_left.transform.DOLocalMoveX (-2, 0.5f).SetRelative ();
		panel_right.transform.DOLocalMoveX (2, 0.55f).SetRelative ()
			.OnComplete(delegate(){
			AudioManagerScript.getInstance().playCamera();
			flash.SetActive(true);
			isFlash = true;
		});
	}

	//分享到朋友圈统熟
	private void onFriend(){
		onShare();
		shareType = 3;
		isPause = true;
		LockScreen.getInstance().lockAll();
		panel_downAll.transform.DOLocalMoveY (-1.3f, 0.5f).SetRelative ();
		panel_left.transform.DOLocalMoveX (-2, 0.5f).SetRelative ();
		panel_right.transform.DOLocalMoveX (2, 0.55f).SetRelative ()
			.OnComplete(delegate(){
				AudioManagerScript.getInstance().playCamera();
				flash.SetActive(true);
				isFlash = true;
			});
	}
	/// <summary>
	/// Here shareType is set before onShare, so it ends as 4 and the capture is only saved.
	/// </summary>
	private void onFaceBook(){
		shareType = 4;
		onShare();
		isPause = true;
		LockScreen.getInstance().lockAll();
		panel_downAll.transform.DOLocalMoveY (-1.3f, 0.5f).SetRelative ();
		panel_left.transform.DOLocalMoveX (-2, 0.5f).SetRelative ();
		panel_right.transform.DOLocalMoveX (2, 0.55f).SetRelative ()
			.OnComplete(delegate(){
				AudioManagerScript.getInstance().playCamera();
				flash.SetActive(true);
				isFlash = true;
			});
	}
	/// <summary>
	/// Pauses painting, locks the screen and slides the panels off. When the right panel is done,
	/// the flash starts and Update carries on the sequence.
	/// </summary>
	private void onOnlySaveScreen(){
		shareType = 4;
		isPause = true;
		LockScreen.getInstance().lockAll();
		panel_downAll.transform.DOLocalMoveY (-1.3f, 0.5f).SetRelative ();
		panel_left.transform.DOLocalMoveX (-2, 0.5f).SetRelative ();
		panel_right.transform.DOLocalMoveX (2, 0.55f).SetRelative ()
			.OnComplete(delegate(){
				AudioManagerScript.getInstance().playCamera();
				flash.SetActive(true);
				isFlash = true;
			});
	}
	/************用户自动释放内存***************/
	void OnDestroy(){
 		// Frees assets and memory left over from the textures and bundles when this object goes
 		// away.
 		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
	}

	/// <summary>
	/// Only Android and the Windows editor get a path; on other platforms the empty path is
	/// requested. The loop blocks until WWW is done. An error returns null, and callers then start
	/// from a blank layer.
	/// </summary>
	private Texture2D getSavePng(){
		string path = string.Empty;
		if(Application.platform == RuntimePlatform.Android){
			path = "file://"+Application.persistentDataPath+"/"+Exchange.paintGamePicPath+Exchange.paintGameNum+"/saveLine.png";
		}else if(Application.platform == RuntimePlatform.WindowsEditor){
			path = "file:///"+Application.persistentDataPath+"/"+Exchange.paintGamePicPath+Exchange.paintGameNum+"/saveLine.png";
		}
		WWW www = new WWW(path);//www对象加载文件
		while (!www.isDone) {
		}//中途视为没下载好没进行下一步的话就是报错或者进行等待

		if (www.error != null) {//如果下载数据发生错误后处理的地方
			return null;
		} else {//如果下载完毕后存储或做游戏中的重用或者是处理都可以在这里进行.
			return www.texture;
		}
	}
	private Texture2D getSavePngWhite(){
		string path = string.Empty;
		if(Application.platform == RuntimePlatform.Android){
			path = "file://"+Application.persistentDataPath+"/"+Exchange.paintGamePicPath+Exchange.paintGameNum+"/saveLineWhite.png";
		}else if(Application.platform == RuntimePlatform.WindowsEditor){
			path = "file:///"+Application.persistentDataPath+"/"+Exchange.paintGamePicPath+Exchange.paintGameNum+"/saveLineWhite.png";
		}
		WWW www = new WWW(path);//www对象加载文件
		while (!www.isDone) {
		}//中途视为没下载好没进行下一步的话就是报错或者进行等待
		
		if (www.error != null) {//如果下载数据发生错误后处理的地方
			return null;
		} else {//如果下载完毕后存储或做游戏中的重用或者是处理都可以在这里进行.
			return www.texture;
		}
	}
	/// <summary>
	/// Both layers go into a folder named by the picture path and id, which is created if missing.
	/// The sprites are also kept in Exchange for initNew.
	/// </summary>
	private void savePng(){
		string path = Application.persistentDataPath+"/"+Exchange.paintGamePicPath+Exchange.paintGameNum+"/saveLine.png";
		Directory.CreateDirectory (Application.persistentDataPath+"/"+Exchange.paintGamePicPath+Exchange.paintGameNum+"/");
		byte[] bytes = baseDraw.EncodeToPNG ();
		File.WriteAllBytes (path, bytes);
		
		path = Application.persistentDataPath+"/"+Exchange.paintGamePicPath+Exchange.paintGameNum+"/saveLineWhite.png";
		bytes = baseDrawWhite.EncodeToPNG ();
		File.WriteAllBytes (path, bytes);
		
		Exchange.paintLineSaveSP = draw.GetComponent<SpriteRenderer> ().sprite;
		Exchange.paintLineSaveWhiteSP = white.GetComponent<SpriteRenderer> ().sprite;
		bytes = null;
	}

	#region 截图相关联

	/*截图*/
	public void getDir(string dir){
		// Entry point for the directory that the native side returns after UTAGetDir; the capture
		// is written there.
		screenShot (dir);
	}

	private void screenShot(string dir){
		Vector3 v3LeftDown = Vector3.zero;
		Vector3 v3RightUp = Vector3.zero;
		// The view corners become screen pixels, and the rectangle is shrunk by 2 pixels on each
		// side. Example: corners (100,50) and (900,650) give x 102, y 52, size 796 by 596.
		v3LeftDown = Camera.main.WorldToScreenPoint(viewP3.transform.position);
		v3RightUp = Camera.main.WorldToScreenPoint(viewP2.transform.position);
		StartCoroutine (CaptureScreenshot (dir,new Rect (v3LeftDown.x+2 ,v3LeftDown.y+2,v3RightUp.x - v3LeftDown.x-4,v3RightUp.y - v3LeftDown.y-4)));
	}



	private IEnumerator CaptureScreenshot(string dir,Rect rect){
		// ReadPixels copies from the frame being rendered, so it waits for the end of the frame
		// first.
		yield return new WaitForEndOfFrame ();

		
		Texture2D screenShot = new Texture2D((int)rect.width,(int)rect.height,TextureFormat.RGB24,false);
		screenShot.ReadPixels (rect,0,0);
		screenShot.Apply ();
		// The file name is the local time to the second, on the 24-hour clock.
		string strTime = System.DateTime.Now.ToString ("yyyyMMddHHmmss");
		byte[] bytes = screenShot.EncodeToPNG ();
		string filename = dir + "/" + strTime + ".png";
		Debug.Log (filename);
		File.WriteAllBytes (filename, bytes);
		// Both branches bring the panels back, unpause on completion and free the texture. Types
		// other than 4 first send the native side "type,AndroidAndUnity,file", for example
		// "2,AndroidAndUnity,dir/x.png".
		if (shareType == 4) {
			panel_downAll.transform.DOLocalMoveY (1.3f, 0.5f).SetRelative ().SetEase (Ease.OutBack);
			panel_left.transform.DOLocalMoveX (2, 0.5f).SetRelative ().SetEase (Ease.OutBack);
			panel_right.transform.DOLocalMoveX (-2, 0.55f).SetRelative ().SetEase (Ease.OutBack)
				.OnComplete(delegate(){isPause = false;
					LockScreen.getInstance().unlockAll();});
			bytes = null;
			Destroy(screenShot);
			screenShot = null;
		}else{
			GameObject.FindGameObjectWithTag ("Android").SendMessage ("UTAopenSharePoint",(shareType+",AndroidAndUnity,"+filename));
			panel_downAll.transform.DOLocalMoveY (1.3f, 0.5f).SetRelative ().SetEase (Ease.OutBack);
			panel_left.transform.DOLocalMoveX (2, 0.5f).SetRelative ().SetEase (Ease.OutBack);
			panel_right.transform.DOLocalMoveX (-2, 0.55f).SetRelative ().SetEase (Ease.OutBack)
				.OnComplete (delegate() {isPause = false;
					LockScreen.getInstance().unlockAll();});
			bytes = null;
			Destroy(screenShot);
			screenShot = null;
		}



	}
	#endregion
	IEnumerator LoadGameObject (string path ,bool isSendMessage = false){
		WWW bundle = new WWW (path);
		Exchange.paintLineSaveNormalLineSP = null;
		Exchange.paintLineSaveNormalSP = null;
		Exchange.paintLineSaveSP = null;
		Exchange.paintLineSaveWhiteSP = null;
		while (!bundle.isDone) {
			yield return bundle;
		}
			GameObject.DestroyImmediate (line);
			line = null;
			line = (GameObject)Instantiate (bundle.assetBundle.LoadAsset ("lineGO"));
			line.name = "drawLine";
			line.transform.parent = baseGO.transform;
			line.transform.localPosition = new Vector3 (0, 0, -0.5f);
			line.transform.localScale = new Vector3 (1, 1, 1);
			line.GetComponent<SpriteRenderer>().sortingOrder = -6;
			line.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0.11764706f);
			GameObject.DestroyImmediate (normal);
			normal = null;
			normal = (GameObject)Instantiate (bundle.assetBundle.LoadAsset ("normalGO"));
			normal.name = "drawNormal";
			normal.transform.parent = baseGO.transform;
			normal.transform.localPosition = Vector3.zero;
			normal.transform.localScale = new Vector3(1,1,1);
			normal.GetComponent<SpriteRenderer>().sortingOrder = -9;

		bundle.assetBundle.Unload (false);
		Resources.UnloadUnusedAssets ();

		Texture2D save = getSavePng();
		if(save!=null){
			Color[] cAllSave = save.GetPixels();
			baseDraw.SetPixels(0,0,baseDraw.width,baseDraw.height,cAllSave);
			cAllSave = null;
		}else{
			Color[] cAll = baseDraw.GetPixels();
			for(int i=0;i<=cAll.Length-1;i++){
				cAll[i] = Color.white;
				cAll[i].a = 0;
			}
			baseDraw.SetPixels(0,0,baseDraw.width,baseDraw.height,cAll);
			cAll = null;
		}
		save = null;
		baseDraw.Apply();



		Texture2D saveWhite = getSavePngWhite();
		if(saveWhite!=null){
			Color[] cAllSave = saveWhite.GetPixels();
			baseDrawWhite.SetPixels(0,0,baseDraw.width,baseDraw.height,cAllSave);
			cAllSave = null;
		}else{
			Color[] cAll = baseDrawWhite.GetPixels();
			for(int i=0;i<=cAll.Length-1;i++){
				cAll[i] = Color.white;
			}
			baseDrawWhite.SetPixels(0,0,baseDrawWhite.width,baseDrawWhite.height,cAll);
			cAll = null;
		}
		saveWhite = null;
		baseDrawWhite.Apply();
		LockScreen.getInstance().unlockAll();
		if(isSendMessage){
			panel_downMenu.SendMessage("changeMenuDone");
		}
		Resources.UnloadUnusedAssets ();
	}
	IEnumerator LoadGameBytes (string path ,bool isSendMessage = false){
		// Yields until the file has been read, then decodes it in memory and hands the bytes to
		// LoadGameAsset.
		WWW bundle = new WWW (path);
		while (!bundle.isDone) {
			yield return bundle;
		}
		byte[] data = bundle.bytes;
		byte[] decryptedData = Decryption(data);
		data = null;
		Resources.UnloadUnusedAssets ();
		StartCoroutine (LoadGameAsset (decryptedData,isSendMessage));
	}
	IEnumerator LoadGameAsset (byte[] decryptedData ,bool isSendMessage = false){

		// The bundle is built from the decoded bytes rather than from a file path.
		AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync (decryptedData);
		yield return acr;
 		AssetBundle bundle = acr.assetBundle;
		// The old line and picture objects are destroyed right away and replaced by new copies
		// parented to baseGO, at sort orders -6 and -9.
		GameObject.DestroyImmediate (line);
		line = null;
		line = (GameObject)Instantiate (bundle.LoadAsset ("lineGO"));
		line.name = "drawLine";
		line.transform.parent = baseGO.transform;
		line.transform.localPosition = new Vector3 (0, 0, -0.5f);
		line.transform.localScale = new Vector3 (1, 1, 1);
		line.GetComponent<SpriteRenderer>().sortingOrder = -6;
		line.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0.11764706f);
		GameObject.DestroyImmediate (normal);
		normal = null;
		normal = (GameObject)Instantiate (bundle.LoadAsset ("normalGO"));
		normal.name = "drawNormal";
		normal.transform.parent = baseGO.transform;
		normal.transform.localPosition = Vector3.zero;
		normal.transform.localScale = new Vector3(1,1,1);
		normal.GetComponent<SpriteRenderer>().sortingOrder = -9;
		// Unload(false) releases the bundle but keeps the objects already instantiated from it.
		bundle.Unload (false);
		Resources.UnloadUnusedAssets ();
		// The layers for the new picture come from its saved PNGs. A missing file gives a blank
		// draw layer and an opaque white layer.
		Texture2D save = getSavePng();
		if(save!=null){
			Color[] cAllSave = save.GetPixels();
			baseDraw.SetPixels(0,0,baseDraw.width,baseDraw.height,cAllSave);
			cAllSave = null;
		}else{
			Color[] cAll = baseDraw.GetPixels();
			for(int i=0;i<=cAll.Length-1;i++){
				cAll[i] = Color.white;
				cAll[i].a = 0;
			}
			baseDraw.SetPixels(0,0,baseDraw.width,baseDraw.height,cAll);
			cAll = null;
		}
		save = null;
		baseDraw.Apply();
		
		
		
		Texture2D saveWhite = getSavePngWhite();
		if(saveWhite!=null){
			Color[] cAllSave = saveWhite.GetPixels();
			baseDrawWhite.SetPixels(0,0,baseDraw.width,baseDraw.height,cAllSave);
			cAllSave = null;
		}else{
			Color[] cAll = baseDrawWhite.GetPixels();
			for(int i=0;i<=cAll.Length-1;i++){
				cAll[i] = Color.white;
			}
			baseDrawWhite.SetPixels(0,0,baseDrawWhite.width,baseDrawWhite.height,cAll);
			cAll = null;
		}
		saveWhite = null;
		baseDrawWhite.Apply();
		LockScreen.getInstance().unlockAll();
		// Tells the menu panel that the change has finished, once the screen is unlocked.
		if(isSendMessage) panel_downMenu.SendMessage("changeMenuDone");
		Resources.UnloadUnusedAssets ();
	}
	
	
	
	/// <summary>
	/// Works on a copy, so the bytes passed in are left untouched.
	/// </summary>
	private byte[] Decryption(byte[] data)
	{	
		
		byte[] decryptedData = new byte[data.Length];
		
		
		
		for(int i=0; i<data.Length; i++)
			
		{ 
			
			decryptedData[i] = data[i];
			
		}
		
		
		
		string APP_KEY = Exchange.all2ToB;
		
		
		
		// The key comes from Exchange.all2ToB, and the copy is decoded in place.
		packXor (decryptedData, decryptedData.Length, APP_KEY);
		
		
		
		return decryptedData;
		
	}
	
	
	
	/// <summary>
	/// XORs each byte with the key's characters in turn, starting again from the first character
	/// after the last. Example: five bytes with a two-character key use characters 0, 1, 0, 1, 0.
	/// Applying it twice with the same key gives back the input.
	/// </summary>
	private void packXor (byte[] _data, int _len, string _pstr)	{
		
		
		
		int len = _len;
		
		
		
		int idx = 0;
		
		
		
		for (int i = 0; i < len; ++i)
			
		{	
			
			if(idx >= _pstr.Length) idx=0;
			
			
			
			// The cast keeps the low 8 bits of each character.
			_data [i] ^= (byte)_pstr [idx++];
			
		}
		
		
		
	}
}
