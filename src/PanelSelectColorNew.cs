/*
 * Shows a scrollable page of coloring-page buttons, fills each button's thumbnail one page at a
 * time, and opens the chosen page in the "colorGame" scene. Start aligns the scroll area, takes
 * the shared asset bundle and runs init, which queues page numbers from 25 upward in loadOrder.
 * onStopLoad starts the getSavePngYY coroutine, which shows the saved small PNG or falls back to a
 * bundle prefab, records the result in loadDone and starts the next queued page unless isStop is
 * set. Update turns a short press and release into onPress, while isRun blocks taps when the panel
 * is leaving or a page is opening. onHome pauses loading and sends the panel away, showDone
 * re-enables taps, the rest handler and loading, and receiveCurrentPngNum with deletePng caps the
 * count of PNG thumbnails.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class PanelSelectColorNew : MonoBehaviour
{

	public GameObject panelLoadingInstantiate;
    public GameObject panelExitInstantiate;
	/// <summary>
	/// Is sent "receiveCurrentPngNum" with the running count after each PNG thumbnail loads.
	/// </summary>
	public GameObject panel_selectColor;
	public GameObject bg;
	public GameObject hand;
	/// <summary>
	/// Each pen has a "mouse" child whose animation init starts at a random frame; onPen wiggles
	/// all of them.
	/// </summary>
	public GameObject[] pen;
	/// <summary>
	/// Buttons are named "paper" plus two digits, and button[k-1] shows page k+24, so page 25 is
	/// button[0]. Each button needs "line" and "wait" children.
	/// </summary>
	public GameObject[] button;
    public GameObject tx;
    /// <summary>
    /// Per button: 1 after a bundle prefab was used or a PNG failed, 2 after a saved PNG thumbnail
    /// was shown, and 0 after deletePng cleared it. onPress opens a page only when its entry is not
    /// negative.
    /// </summary>
    public int[] loadDone;

    public GameObject basePos;
	/// <summary>
	/// Receives the "colorGameCheck" and role messages that onHome sends.
	/// </summary>
	public GameObject panel_bg;

    GameObject currentButton;

    /// <summary>
    /// showDone adds this handler to ADControl.PanelRestShowCallBack, and onPress and onHome remove
    /// it. It hides the banner and blocks further rest prompts while the exit panel in "xiuxi" mode
    /// is open. Any reply clears IsShow, but only "quit" restores the top banner, re-allows rest
    /// prompts and destroys the panel.
    /// </summary>
    public void onPanelRestShow()
    {
        ADControl.getInstance().hideBanner(true);
        ADControl.getInstance().IsCanShowRest = false;
        ADControl.getInstance().IsShow = true;

        GameObject panelExit = Instantiate(panelExitInstantiate);
        panelExit.GetComponent<PanelExit>().initDelegate("xiuxi", delegate(string paras)
        {
            ADControl.getInstance().IsShow = false;
            if (paras.Equals("quit"))
            {
                ADControl.getInstance().showBanner(ADALIGN.TOP);
                ADControl.getInstance().IsCanShowRest = true;
                Destroy(panelExit);
            }
        }
        );
    }

	bool isScroll = true;	//触摸的区分
	/// <summary>
	/// Screen position of the last press that landed on this panel; Update measures the release
	/// against it.
	/// </summary>
	Vector2 v2;

	/// <summary>
	/// Page numbers still waiting for a thumbnail. Each load started by onStopLoad or by the chain
	/// takes loadOrder[0] and removes that page when it finishes.
	/// </summary>
	List<int> loadOrder = new List<int>();
	/// <summary>
	/// Cleared while an onPen animation runs and set again when the last pen's tween ends, so taps
	/// made meanwhile are ignored.
	/// </summary>
	bool isCanTouchPen = true;

	/// <summary>
	/// UIAlignment runs before init so that init's content position from
	/// Exchange.selectColorContentY2 replaces the one UIAlignment sets.
	/// </summary>
	void Start () 
    {
        UIAlignment();

		// The bundle supplies the "sprite"+number prefabs for pages without a saved thumbnail. The
		// reference is dropped once loadOrder is empty.
		allBundle = Exchange.allBundle48;

		init ();
	}

	void setCurrentGO()
	{
		keyMonitor.getInstance().CurrentReceiver = gameObject;
	}
	
	void onKeyCode(KeyCode kc)
	{
		if(kc == KeyCode.Escape)
		{
            onHome();
		}
	}

	/// <summary>
	/// Only in landscape (width at least height) are the visible scroll length and basePos's parent
	/// scale multiplied by UIadaptation.getOnly(). In both cases the content starts at
	/// Exchange.selectContentPosYNew.
	/// </summary>
	void UIAlignment()
	{

        if (UIadaptation.getXY().x >= UIadaptation.getXY().y)
        {
            transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength *= UIadaptation.getOnly();

            basePos.transform.parent.transform.localScale = new Vector3(UIadaptation.getOnly() * basePos.transform.parent.transform.localScale.x, UIadaptation.getOnly() * basePos.transform.parent.transform.localScale.y, 1);

            GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition = new Vector3(0, Exchange.selectContentPosYNew, 0);
        }
        else
        {
            GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition = new Vector3(0, Exchange.selectContentPosYNew, 0);
        }
	}

	void Update()
	{
		#region 触摸控制
		// isRun blocks all taps while the panel slides out or a page is opening; showDone clears
		// it.
		if(!isRun)
		{
			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				
				// A press records a start point only when the first thing its ray hits is this
				// panel's collider.
				if (Physics.Raycast(ray, out hit))		//点击到了任意区域
				{
					if(hit.transform.gameObject.name.Equals("panel_selectColorNew"))
					{
						isScroll = false;
						v2 = Input.mousePosition;
					}
				}
			}
			else if(Input.GetMouseButtonUp(0))
			{
				Vector3 end = Input.mousePosition;
				// A release within 10 pixels of the press counts as a tap, and a longer move is a
				// scroll drag that opens nothing. For example, a press at (100,200) and a release
				// at (106,208) are 10 apart and still tap.
				if(Vector3.Distance(v2, end) <= 10)
				{
					isScroll = false;

					Ray ray2 = Camera.main.ScreenPointToRay(end);
					RaycastHit[] hit2;

					// RaycastAll passes through the panel's own collider to reach the buttons
					// beneath it. The first hit tagged "colorButton", in the returned order, is
					// pressed.
					hit2 = Physics.RaycastAll(ray2);

					foreach(RaycastHit hit in hit2)
					{
						if(hit.transform.gameObject.tag.Equals("colorButton"))
						{
							onPress(hit.transform.gameObject);
							break;
						}
					}

				}
				else
				{
					isScroll = true;
				}
			}
		}
		#endregion
	}

	void init()
	{
		// Disabled first, before the panel is shifted and its content positioned below.
		GetComponent<tk2dCameraAnchor>().enabled = false;

		// From "home" and "colorGameTrad" the panel starts 9.6 units to the left. From
		// "colorGameSim" it stays in place, takes key input at once and starts loading at once.
		if(Exchange.selectColorTorSfromWhere.Equals("home"))
		{
			transform.localPosition -= new Vector3(9.6f, 0, 0);
		}
		else if(Exchange.selectColorTorSfromWhere.Equals("colorGameTrad"))
		{
			transform.localPosition -= new Vector3(9.6f, 0, 0);
			LockScreen.getInstance().unlockAll();
		}
		else if(Exchange.selectColorTorSfromWhere.Equals("colorGameSim"))
		{
			setCurrentGO();
			LockScreen.getInstance().unlockAll();
		}

		for(int k = 0; k <= pen.Length - 1; k ++)
		{
			// Random.Range with ints excludes the upper bound, so each pen starts on a frame from
			// 1 to 30 and the pens don't move in step.
			pen[k].transform.FindChild("mouse").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(Random.Range(1, 31));
		}

		for(int k = 1; k <= button.Length; k ++)
		{
			// The sprite name is the button name without "paper", so "paper27" shows sprite "27".
			button[k-1].GetComponent<tk2dSprite>().SetSprite(button[k-1].gameObject.name.Replace("paper", string.Empty));
			loadOrder.Add(k + 24);
		}

		// Restores the scroll position that onPress saved before leaving for a page.
		transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition = new Vector3(0, Exchange.selectColorContentY2, 0);
		// The pages load in turn at once when this picker is open on entry; otherwise from showDone.
		onStopLoad(!Exchange.selectColorTorSfromWhere.Equals("colorGameSim"));
	}

    /// <summary>
    /// Loads page i's thumbnail into button[i-25], then chains to the next queued page. Numbers
    /// below 10 are zero-padded, so 7 becomes "07". Paths are built only on Android and in the
    /// Windows editor; on other platforms they stay empty.
    /// </summary>
    IEnumerator getSavePngYY(int i, bool isFirstLoadDone = false)
    {
        string filePath = string.Empty;
        string filePathPic = string.Empty;

        string filePathCheck = string.Empty;
        string filePathPicCheck = string.Empty;

        string filePathSaveSmall = string.Empty;
        string filePathSaveSmallCheck = string.Empty;

        string num = string.Empty;
        if (i <= 9)
        {
            num = "0" + i.ToString();
        }
        else
        {
            num = i.ToString();
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            filePathPic = "file://" + Application.persistentDataPath + "/colorGame/" + num + "/savePic.png";
            filePathPicCheck = Application.persistentDataPath + "/colorGame/" + num + "/savePic.png";

            filePath = "file://" + Application.persistentDataPath + "/colorGame/" + num + "/save.png";
            filePathCheck = Application.persistentDataPath + "/colorGame/" + num + "/save.png";

            filePathSaveSmall = "file://" + Application.persistentDataPath + "/colorGame/" + num + "/saveSmall.png";
            filePathSaveSmallCheck = Application.persistentDataPath + "/colorGame/" + num + "/saveSmall.png";
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            filePathPic = "file:///" + Application.persistentDataPath + "/colorGame/" + num + "/savePic.png";
            filePathPicCheck = Application.persistentDataPath + "/colorGame/" + num + "/savePic.png";

            filePath = "file:///" + Application.persistentDataPath + "/colorGame/" + num + "/save.png";
            filePathCheck = Application.persistentDataPath + "/colorGame/" + num + "/save.png";

            filePathSaveSmall = "file:///" + Application.persistentDataPath + "/colorGame/" + num + "/saveSmall.png";
            filePathSaveSmallCheck = Application.persistentDataPath + "/colorGame/" + num + "/saveSmall.png";
        }

        int pngType = 1;

        // With isFirstLoadDone the saved PNG is requested without checking that the file exists;
        // no call shown here passes true.
        if (isFirstLoadDone)
        {
            WWW wwwMode = new WWW(filePathSaveSmall);
            while (!wwwMode.isDone)
            {
                if (isFirstLoadDone)
                {

                }
                else
                {
                    yield return 0;
                }
            }
            if (wwwMode.error == null)
            {
                Sprite spT2Pic = Sprite.Create(wwwMode.texture, new Rect(0, 0, wwwMode.texture.width, wwwMode.texture.height), new Vector2(0.5f, 0.5f));
                GameObject go = button[i - 1 - 24].transform.FindChild("line").gameObject;
                go.GetComponent<SpriteRenderer>().sprite = spT2Pic;

                // Both axes are scaled by the width, which keeps the aspect ratio and gives every
                // image the same width on screen. For example, a 391.3-pixel-wide image gets a
                // scale of 0.5.
                go.transform.localScale = new Vector3(195.65f / wwwMode.texture.width, 195.65f / wwwMode.texture.width, 1);

                spT2Pic = null;
                wwwMode.Dispose();
                wwwMode = null;
                go = null;

                pngType = 2;
            }
        }
        else
        {
            System.IO.FileInfo tPic = new System.IO.FileInfo(filePathSaveSmallCheck);
            // With no saved thumbnail, the button's "line" child is replaced by the page's prefab
            // from the bundle, placed and scaled to fit the button.
            if (!tPic.Exists)
            {
                Destroy(button[i - 1 - 24].transform.FindChild("line").gameObject);
                GameObject clone = Instantiate(allBundle.LoadAsset("sprite"+i.ToString())) as GameObject;
                clone.gameObject.name = "line";
                clone.transform.parent = button[i - 1 - 24].transform;
                clone.transform.localPosition = new Vector3(0.042f, 0.025f, 0);
                clone.transform.localEulerAngles = new Vector3(0, 0, 1.31f);
                clone.transform.localScale = new Vector3(0.2689379f, 0.2689379f, 1);
                pngType = 1;
            }
            else
            {
                WWW wwwMode = new WWW(filePathSaveSmall);
                // Yields one frame at a time until the file read finishes. On an error pngType
                // stays 1 and the existing line sprite is kept.
                while (!wwwMode.isDone)
                {
                    yield return 0;
                }
                if (wwwMode.error == null)
                {
                    Sprite spT2Pic = Sprite.Create(wwwMode.texture, new Rect(0, 0, wwwMode.texture.width, wwwMode.texture.height), new Vector2(0.5f, 0.5f));
                    GameObject go = button[i - 1 - 24].transform.FindChild("line").gameObject;
                    go.GetComponent<SpriteRenderer>().sprite = spT2Pic;

                    go.transform.localScale = new Vector3(195.65f / wwwMode.texture.width, 195.65f / wwwMode.texture.width, 1);

                    spT2Pic = null;
                    go = null;
                    wwwMode.Dispose();
                    wwwMode = null;

                    pngType = 2;
                }
            }
        }


        // Hides the waiting marker whether the thumbnail came from a PNG, came from the bundle, or
        // failed to load.
        button[i - 1 - 24].transform.FindChild("wait").gameObject.SetActive(false);

        yield return 0;

        // The finished page is removed from loadOrder only now, so pages load one at a time. It is
        // removed by its number: deletePng may have put a freed page before it meanwhile.
        loadDone[i - 1 - 24] = pngType;
        loadOrder.Remove(i);

        Resources.UnloadUnusedAssets();

        // Only PNG thumbnails count toward currentPngNum. The count is sent to panel_selectColor
        // before the check below, and here a count of 25 is brought back to 24.
        if (pngType == 2)
        {
            currentPngNum++;

            panel_selectColor.SendMessage("receiveCurrentPngNum", currentPngNum);

            if (currentPngNum == 25)
            {
                currentPngNum--;
            }

        }

        // The next page starts only if loading is not paused; onStopLoad(false) restarts the chain
        // later from loadOrder[0].
        if (loadOrder.Count > 0)
        {
            if (!isStop)
            {
                StartCoroutine(getSavePngYY(loadOrder[0]));
            }
        }
        else
        {
            allBundle = null;
        }
    }

	void onPress(GameObject button)
	{
        // Characters 5 and 6 of the name are the page number: "paper27" gives "27", which is page
        // 27 and loadDone index 2.
        string temp = button.name.Substring(5, 2);
        int tempInt = int.Parse(temp);
        
        if (loadDone[tempInt - 1 - 24] >= 0)
        {
            // Taps are blocked from here on, so a second tap cannot open the page twice.
            isRun = true;

            // The button swells to 1.265 and back over two 0.1 s loops, and the page opens only
            // after that.
            button.transform.DOScale(new Vector3(1.265f, 1.265f, 1), 0.1f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
            {
                // Saved so that init can restore this scroll position on return.
                Exchange.selectColorContentY2 = transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition.y;

                AudioManagerScript.getInstance().playButton();

                Exchange.colorGamePicPath = "colorGame/" + temp + "/";
                Exchange.colorGameNum = temp;

                Exchange.isFromColorGame = tempInt;

                ADControl.getInstance().hideBanner(true);
                // Unhooked so that no rest prompt opens during the scene change.
                ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
                ADControl.getInstance().IsCanShowRest = false;


                GameObject panleLoading = Instantiate(panelLoadingInstantiate);
                panleLoading.GetComponent<PanelLoading>().initDelegate( delegate(string paras) 
                {
                    if (paras.Equals("close"))
                    {
                        // The scene changes only after the loading panel reports "close".
                        Application.LoadLevel("colorGame");
                    }
                });

            });
        }
	}
	
	/// <summary>
	/// Picks one of three animations with equal odds through Random.Range(1, 4): a hop with a
	/// rotating hand, a tilt of +15 degrees, or a tilt of -15 degrees, each going out and back.
	/// </summary>
	void onPen()
	{
		if(isCanTouchPen)
		{
            AudioManagerScript.getInstance().playSelectColorPen();

			isCanTouchPen = false;
			int num = Random.Range(1, 4);

			if(num == 1)
			{
				for(int k = 0; k <= pen.Length - 1; k ++)
				{
					if(k == pen.Length - 1)
					{
						hand.SetActive(true);
						hand.transform.DORotate(new Vector3(0, 0, 0), 0.3f).SetLoops(4, LoopType.Yoyo).OnComplete(delegate{
							hand.SetActive(false);
						});


						// Pens start 0.1 s apart, so the fourth starts at 0.3 s. All tweens share
						// one duration, so the last pen's tween ends last and is the one that
						// re-enables isCanTouchPen.
						pen[k].transform.DOLocalMoveY(0.5f, 0.3f).SetLoops(2, LoopType.Yoyo).SetDelay(k * 0.1f).SetRelative().OnComplete(delegate {
							isCanTouchPen = true;
						});
					}
					else
					{
						pen[k].transform.DOLocalMoveY(0.5f, 0.3f).SetLoops(2, LoopType.Yoyo).SetDelay(k * 0.1f).SetRelative();
					}
				}
			}
			else if(num == 2)
			{
				for(int k = 0; k <= pen.Length - 1; k ++)
				{
					if(k == pen.Length - 1)
					{
						pen[k].transform.DORotate(new Vector3(0, 0, 15), 0.3f).SetLoops(2, LoopType.Yoyo).SetRelative().OnComplete(delegate {
							isCanTouchPen = true;
						});
					}
					else
					{
						pen[k].transform.DORotate(new Vector3(0, 0, 15), 0.3f).SetLoops(2, LoopType.Yoyo).SetRelative();
					}
				}
			}
			else
			{
				for(int k = 0; k <= pen.Length - 1; k ++)
				{
					if(k == pen.Length - 1)
					{
						pen[k].transform.DORotate(new Vector3(0, 0, - 15), 0.3f).SetLoops(2, LoopType.Yoyo).SetRelative().OnComplete(delegate {
							isCanTouchPen = true;
						});
					}
					else
					{
						pen[k].transform.DORotate(new Vector3(0, 0, -15), 0.3f).SetLoops(2, LoopType.Yoyo).SetRelative();
					}
				}
			}
		}
	}

    /// <summary>
    /// Reached from the Escape key through onKeyCode. It blocks taps and screen input, tells
    /// panel_bg which role to show, slides the panel away and pauses thumbnail loading. When the
    /// panel was opened from "home" it does not move.
    /// </summary>
    void onHome()
	{
        ADControl.getInstance().IsCanShowRest = false;
        ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;

        AudioManagerScript.getInstance().playEffect(6);
        AudioManagerScript.getInstance().playButton();
        AudioManagerScript.getInstance().playSelectColorPaper();

		isRun = true;

		LockScreen.getInstance().lockAll();

		panel_bg.SendMessage("colorGameCheck");
		
		if(Exchange.selectColorTorSfromWhere.Equals("colorGameTrad"))
		{
			panel_bg.SendMessage("colorGameTradRole");
			transform.DOLocalMoveX(9.6f, 2).OnComplete(delegate{

			});
		}
		else if(Exchange.selectColorTorSfromWhere.Equals("colorGameSim"))
		{
			panel_bg.SendMessage("colorGameSimRole");
			// Only the "colorGameSim" route re-allows rest prompts, once the 2 s slide ends.
			transform.DOLocalMoveX(-9.6f, 2).OnComplete(delegate{
				ADControl.getInstance().IsCanShowRest = true;
			});
		}

		onStopLoad(true);
	}

    /// <summary>
    /// Undoes onHome: it re-allows rest prompts, hooks the rest handler, re-enables taps, takes key
    /// input and resumes loading.
    /// </summary>
    void showDone()
	{
        ADControl.getInstance().IsCanShowRest = true;
        ADControl.getInstance().PanelRestShowCallBack += onPanelRestShow;

		isRun = false;

		setCurrentGO();

		onStopLoad(false);
	}

    AssetBundle allBundle;
	void OnDestroy()
	{
        if (allBundle != null)
        {
            allBundle = null;
        }
	}


    //删除一定数量的PNG
    int currentPngNum;
    /// <summary>
    /// Frees up to num PNG thumbnails, scanning buttons 1 to 24 in order. Each one with loadDone 2
    /// is reset to 0, shows its waiting marker, loses its sprite and goes to the front of
    /// loadOrder, so the running chain reloads it next. For example, with pages 25 and 27 loaded
    /// and num 1, only page 25 is freed. currentPngNum is left unchanged here.
    /// </summary>
    void deletePng(int num)
    {
        int tempInt = num;
        for (int k = 1; k <= 24; k++)
        {
            if (loadDone[k - 1] == 2)
            {
                loadDone[k - 1] = 0;

                button[k - 1].transform.FindChild("wait").gameObject.SetActive(true);

                GameObject go = button[k - 1].transform.FindChild("line").gameObject;
                go.GetComponent<SpriteRenderer>().sprite = null;

                if (loadOrder.Count < 0)
                {
                    loadOrder.Add(k + 24);
                }
                else
                {
                    loadOrder.Insert(0, k + 24);
                }

                tempInt = tempInt - 1;

                if (tempInt <= 0)
                {
                    break;
                }
            }
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Called through SendMessage after a PNG load. At 25 the count drops to 24 and one thumbnail
    /// is freed, which keeps the count at 24 or below.
    /// </summary>
    void receiveCurrentPngNum(int n)
    {
        currentPngNum = n;

        if(currentPngNum == 25)
        {
            currentPngNum--;
            deletePng(1);
        }
    }


    bool isStop = false;
	/// <summary>
	/// Passing true pauses the chain after the current page finishes. Passing false starts loading
	/// loadOrder[0] when pages remain.
	/// </summary>
	void onStopLoad(bool stop)
	{
		isStop = stop;
		
		if(loadOrder.Count > 0 && !isStop)
		{
			StartCoroutine(getSavePngYY(loadOrder[0]));
		}
	}

	/// <summary>
	/// Starts false, so taps work before any showDone; onPress and onHome set it to true.
	/// </summary>
	bool isRun;
}
