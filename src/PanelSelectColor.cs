/*
 * Shows a scrollable grid of page buttons with animated pens, and fills in each button's thumbnail
 * one page at a time. Start adapts the layout, takes the asset bundle from Exchange and calls
 * init, which queues every page number in loadOrder. getSavePngYY loads the page at the head of
 * that queue and starts the next one when it ends, unless onStopLoad has set isStop. Update turns
 * a short click on a colorButton into onPress, which stores the chosen page in Exchange and loads
 * the colorGame scene behind a loading panel. isRun blocks taps while the panel slides or a page
 * is opening.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using System;

public class PanelSelectColor : MonoBehaviour
{

    public GameObject panelLoadingInstantiate;
    public GameObject panelExitInstantiate;			//退出场景的预制件
    public GameObject panel_selectColorNew;
    public GameObject bg;
    public GameObject hand;
    public GameObject[] pen;
    public GameObject[] button;
    public GameObject tx;
    /// <summary>
    /// Indexed by page number minus one. The values set here are 0 (waiting, also after deletePng),
    /// 1 (bundle sprite shown) and 2 (saved thumbnail shown).
    /// </summary>
    public int[] loadDone;	//每个物体的加载状态
    public GameObject basePos;
    public GameObject panel_bg;
    /// <summary>
    /// Counts thumbnails loaded from saved images. It is raised in getSavePngYY, can be overwritten
    /// by receiveCurrentPngNum, and is stepped back whenever it reaches 25.
    /// </summary>
    int currentPngNum;
    GameObject currentButton;

    /// <summary>
    /// 休息界面显示
    /// </summary>
    public void onPanelRestShow()
    {
        // This handler is added in showDone and removed in onPress and onHome, so it is hooked up
        // only while the picker is shown and idle.
        ADControl.getInstance().hideBanner(true);				//开启插屏广告前关闭Banner广告
        ADControl.getInstance().IsCanShowRest = false;
        ADControl.getInstance().IsShow = true;
        GameObject panelExit = Instantiate(panelExitInstantiate);
        panelExit.GetComponent<PanelExit>().initDelegate("xiuxi", (paras) =>
        {
            ADControl.getInstance().IsShow = false;
            // IsShow is cleared on any reply from the exit panel, but only "quit" brings the top
            // banner back, allows rests again and destroys the panel.
            if (paras.Equals("quit"))
            {
                ADControl.getInstance().showBanner(ADALIGN.TOP);				//关闭插屏广告
                ADControl.getInstance().IsCanShowRest = true;
                Destroy(panelExit);
            }
        });
    }
    // Use this for initialization
    void Start()
    {
        UIAlignment();
        // allBundle must be set before init, because init starts loading at once when the picker
        // is entered from colorGameTrad, and a page with no saved image reads its sprite from this
        // bundle.
        allBundle = Exchange.allBundle24;
        init();
    }
    void setCurrentGO()
    {
        // Makes this object the receiver in keyMonitor.
        keyMonitor.getInstance().CurrentReceiver = this.gameObject;
    }
    void onKeyCode(KeyCode kc)			//相应onKeyUp
    {
        // Escape leaves the picker the same way the back button does.
        if (kc == KeyCode.Escape)
        {
            onHome();
        }
    }

    /// <summary>
    /// UI shipei
    /// </summary>
    void UIAlignment()
    {
        // When the screen is at least as wide as it is tall, the visible scroll length is scaled
        // by UIadaptation.getOnly(). In both cases the content starts at
        // Exchange.selectContentPosY, and init later replaces that position with
        // Exchange.selectColorContentY1.
        if (UIadaptation.getXY().x >= UIadaptation.getXY().y)
        {
            transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength * UIadaptation.getOnly();
            this.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition = new Vector3(0, Exchange.selectContentPosY, 0);
        }
        else
        {
            this.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition = new Vector3(0, Exchange.selectContentPosY, 0);
        }
    }

    Vector2 v2;
    bool isScroll = true;

    // Update is called once per frame
    void Update()
    {
        if (!isRun)
        {
            // A press only starts a tap when the ray's first hit is the object named
            // panel_selectColor; v2 keeps the screen point where the press began.
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.gameObject.name.Equals("panel_selectColor"))
                    {
                        isScroll = false;
                        v2 = Input.mousePosition;
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                Vector3 ms = Input.mousePosition;
                // A release counts as a tap when it is within 10 pixels of the press. For example,
                // a press at (100,200) and a release at (106,208) are exactly 10 apart, so the tap
                // goes through; anything farther is treated as a scroll.
                if (Vector3.Distance(v2, ms) <= 10)
                {
                    isScroll = false;
                    Ray ray = Camera.main.ScreenPointToRay(ms);
                    // RaycastAll finds a colorButton even when other colliders lie in front of it.
                    // The first hit with that tag, in the order the array returns, is the one that
                    // is pressed.
                    RaycastHit[] hit = Physics.RaycastAll(ray);
                    foreach (RaycastHit ht in hit)
                    {
                        if (ht.transform.gameObject.tag.Equals("colorButton"))
                        {
                            onPress(ht.transform.gameObject);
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
    }

    bool isRun = false;
    bool isStop;
    void init()
    {
        // With the camera anchor off, localPosition stays under this script's control for the
        // shifts below and the slides in onHome.
        this.GetComponent<tk2dCameraAnchor>().enabled = false;
        // Entry from home or colorGameSim starts the panel shifted by +9.6 on x. Entry from
        // colorGameTrad leaves it in place and makes it the key receiver right away. Any other
        // value changes nothing here.
        if (Exchange.selectColorTorSfromWhere.Equals("home"))				//说明Home过来的
        {
            this.transform.localPosition = this.transform.localPosition + new Vector3(9.6f, 0, 0);
        }
        else if (Exchange.selectColorTorSfromWhere.Equals("colorGameTrad"))	//说明ColorGame过来的
        {
            setCurrentGO();
            LockScreen.getInstance().unlockAll();
        }
        else if (Exchange.selectColorTorSfromWhere.Equals("colorGameSim"))
        {
            this.transform.localPosition = this.transform.localPosition + new Vector3(9.6f, 0, 0);
            LockScreen.getInstance().unlockAll();
        }
        for (int i = 0; i <= pen.Length - 1; i++)
        {
            // Range with int arguments excludes the upper bound, so each pen's animation starts at
            // a random frame from 1 to 30.
            pen[i].transform.FindChild("mouse").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(UnityEngine.Random.Range(1, 31));
        }

        // i is the 1-based page number. A button named "paper05" gets sprite "05", and loadOrder
        // ends up holding 1..N in button order.
        for (int i = 1; i <= button.Length; i++)
        {
            button[i - 1].GetComponent<tk2dSprite>().SetSprite((button[i - 1].name.Replace("paper", string.Empty)));
            loadOrder.Add(i);
        }
        // This restores the scroll position that onPress saved before it opened a page.
        transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition = new Vector3(0f, Exchange.selectColorContentY1, 0f);
        // The pages load in turn at once when this picker is open on entry; otherwise from showDone.
        onStopLoad(!Exchange.selectColorTorSfromWhere.Equals("colorGameTrad"));
    }

    AssetBundle allBundle;
    private List<int> loadOrder = new List<int>();
    bool isCanTouchPen = true;

    /// <summary>
    /// Loads the thumbnail for page i (1-based) into that button's "line" child, records the result
    /// in loadDone and chains to the next queued page.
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

        // Page 7 becomes "07" and page 12 stays "12", matching the folder names under colorGame.
        if (i <= 9)
        {
            num = "0" + i.ToString();
        }
        else
        {
            num = i.ToString();
        }
        int pngType = 1;
        if (Application.platform == RuntimePlatform.Android)
        {
            filePathPic = "file://" + (Application.persistentDataPath + "/colorGame/" + num + "/savePic.png");
            filePathPicCheck = (Application.persistentDataPath + "/colorGame/" + num + "/savePic.png");

            filePath = "file://" + (Application.persistentDataPath + "/colorGame/" + num + "/save.png");
            filePathCheck = (Application.persistentDataPath + "/colorGame/" + num + "/save.png");

            filePathSaveSmall = "file://" + (Application.persistentDataPath + "/colorGame/" + num + "/saveSmall.png");
            filePathSaveSmallCheck = (Application.persistentDataPath + "/colorGame/" + num + "/saveSmall.png");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            filePathPic = "file:///" + (Application.persistentDataPath + "/colorGame/" + num + "/savePic.png");
            filePathPicCheck = (Application.persistentDataPath + "/colorGame/" + num + "/savePic.png");

            filePath = "file:///" + (Application.persistentDataPath + "/colorGame/" + num + "/save.png");
            filePathCheck = (Application.persistentDataPath + "/colorGame/" + num + "/save.png");

            filePathSaveSmall = "file:///" + (Application.persistentDataPath + "/colorGame/" + num + "/saveSmall.png");
            filePathSaveSmallCheck = (Application.persistentDataPath + "/colorGame/" + num + "/saveSmall.png");
        }
        // In this branch the small saved image is read without checking that the file exists, and
        // pngType becomes 2 only if it loads without an error.
        if (isFirstLoadDone)	//说明是第一个加载完成的 加载save小图
        {
            WWW wwwMode = new WWW(filePathSaveSmall);
            while (!wwwMode.isDone)
            {
                if (!isFirstLoadDone)
                {
                    yield return 0;
                }
            }
            if (wwwMode.error == null)
            {
                Sprite spT2Pic = Sprite.Create(wwwMode.texture, new Rect(0, 0, wwwMode.texture.width, wwwMode.texture.height), new Vector2(0.5f, 0.5f));
                GameObject go = button[i - 1].transform.FindChild("line").gameObject;
                go.GetComponent<SpriteRenderer>().sprite = spT2Pic;
                // The scale is 195.65001 divided by the texture width on both axes, so the shown
                // width is the same for any image and the aspect ratio is kept. A 391.3-pixel-wide
                // image, for example, gets a scale of 0.5.
                go.transform.localScale = new Vector3(195.65001f / wwwMode.texture.width, 195.65001f / wwwMode.texture.width, 1);

                spT2Pic = null;
                wwwMode.Dispose();
                wwwMode = null;
                go = null;

                pngType = 2;
            }
        }
        else
        {
            //确定文件是否存在
            FileInfo tPic = new FileInfo(filePathSaveSmallCheck);
            // With no saved thumbnail, the old "line" child is replaced by the bundle prefab
            // "spriteNN". The clone is renamed "line" so that later FindChild("line") calls here
            // and in deletePng still reach it.
            if (!tPic.Exists)
            {
                Destroy(button[i - 1].transform.FindChild("line").gameObject);
                string tempStr = string.Empty;
                if (i <= 9)
                {
                    tempStr = "0" + i.ToString();
                }
                else
                {
                    tempStr = i.ToString();
                }
                GameObject clone = (GameObject)Instantiate(allBundle.LoadAsset("sprite" + tempStr));
                clone.gameObject.name = "line";
                clone.transform.parent = button[i - 1].transform;
                clone.transform.localPosition = new Vector3(0.042f, 0.025f, 0);
                clone.transform.localEulerAngles = new Vector3(0, 0, 1.31f);
                clone.transform.localScale = new Vector3(0.2689379f, 0.2689379f, 1);
                pngType = 1;
            }
            else
            {
                // A saved thumbnail is read through WWW, waiting a frame at a time. If it fails,
                // pngType stays 1.
                WWW wwwMode = new WWW(filePathSaveSmall);
                while (!wwwMode.isDone)
                {
                    yield return 0;
                }
                if (wwwMode.error == null)
                {
                    Sprite spT2Pic = Sprite.Create(wwwMode.texture, new Rect(0, 0, wwwMode.texture.width, wwwMode.texture.height), new Vector2(0.5f, 0.5f));
                    GameObject go = button[i - 1].transform.FindChild("line").gameObject;
                    go.GetComponent<SpriteRenderer>().sprite = spT2Pic;
                    go.transform.localScale = new Vector3(195.65001f / wwwMode.texture.width, 195.65001f / wwwMode.texture.width, 1);

                    spT2Pic = null;
                    go = null;
                    wwwMode.Dispose();
                    wwwMode = null;

                    pngType = 2;
                }
            }
        }
        // The wait marker is hidden whatever the outcome, and one frame passes before the result
        // is recorded.
        button[i - 1].transform.FindChild("wait").gameObject.SetActive(false);
        yield return 0;
        // Only one load runs at a time, and the finished page is removed here before the next one
        // is started. It is removed by its number: deletePng may have put a freed page before it.
        loadDone[i - 1] = pngType;
        loadOrder.Remove(i);
        Resources.UnloadUnusedAssets();
        if (pngType == 2)
        {
            currentPngNum++;
            panel_selectColorNew.SendMessage("receiveCurrentPngNum", currentPngNum);
            // The message carries the raised count, e.g. 25, before it is stepped back to 24 here.
            if (currentPngNum == 25)
            {
                currentPngNum--;
            }
        }
        if (loadOrder.Count > 0)
        {
            // While isStop is set, the queue keeps its pages, and onStopLoad(false) picks them up
            // again from the head.
            if (!isStop)
            {
                StartCoroutine(getSavePngYY(loadOrder[0], false));
            }
        }
        else
        {
            // Only this field's reference is dropped when the queue is empty; the bundle itself is
            // not unloaded here.
            allBundle = null;
        }
    }

    void onPress(GameObject button)
    {
        // Characters 5 and 6 of the name are the page number: "paper12" gives "12" and then 12.
        // int.Parse throws if those characters are not digits.
        string temp = button.name.Substring(5, 2);
        int tempInt = int.Parse(temp);
        // Every value this class stores (0, 1 and 2) passes this check, so a page opens even while
        // its thumbnail is still waiting.
        if (loadDone[tempInt - 1] >= 0)
        {
            // Taps are blocked from here on, so a second tap cannot open the page twice.
            isRun = true;
            // The button grows and shrinks back over two 0.1-second loops, so the rest runs about
            // 0.2 seconds after the tap.
            button.transform.DOScale(new Vector3(1.265f, 1.265f, 1), 0.1f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
               {
                   // The scroll position is saved so that init can restore it when the picker is
                   // shown again.
                   Exchange.selectColorContentY1 = transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition.y;
                   AudioManagerScript.getInstance().playButton();
                   Exchange.colorGamePicPath = "colorGame/" + temp + "/";
                   Exchange.colorGameNum = temp;
                   Exchange.isFromColorGame = tempInt;

                   ADControl.getInstance().hideBanner(true);
                   // The rest handler is removed before leaving, so the rest panel cannot open
                   // over the loading panel.
                   ADControl.getInstance().PanelRestShowCallBack -= new ADControl.panelRestShow(onPanelRestShow);
                   ADControl.getInstance().IsCanShowRest = false;
                   GameObject loading = Instantiate(this.panelLoadingInstantiate);
                   loading.GetComponent<PanelLoading>().initDelegate((paras) =>
				   {
					   if (paras.Equals("close"))
					   {
						   // The scene changes only when the loading panel reports "close".
						   Application.LoadLevel("colorGame");
					   }
				   });
			   });
        }
    }
    /// <summary>
    /// 点击笔载入颜色池
    /// </summary>
    void onPen()
    {
        // isCanTouchPen ignores taps until the last pen's tween completes. x is 1, 2 or 3: a
        // staggered lift of the pens with the hand waving, a tilt of +15 degrees, or a tilt of -15
        // degrees, each yoyoed back.
        if (isCanTouchPen)
        {
            AudioManagerScript.getInstance().playSelectColorPen();
            isCanTouchPen = false;
            int x = UnityEngine.Random.Range(1, 4);
            if (x == 1)
            {
                for (int i = 0; i <= pen.Length - 1; i++)
                {
                    if (i == pen.Length - 1)
                    {
                        hand.SetActive(true);
                        hand.transform.DORotate(new Vector3(0, 0, 0), 0.3f).SetLoops(4, LoopType.Yoyo).OnComplete(() =>
                        {
                            hand.SetActive(false);
                        });
                        // The last pen has the longest delay, so its completion marks the end of
                        // the wave. With 5 pens, the last one starts at 0.4 seconds and ends at
                        // 1.0 second; the hand runs four 0.3-second loops, 1.2 seconds in all.
                        pen[i].transform.DOLocalMoveY(0.5f, 0.3f).SetRelative()
							.SetDelay(i * 0.1f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
                        {
                            isCanTouchPen = true;
                        });
                    }
                    else
                    {
                        pen[i].transform.DOLocalMoveY(0.5f, 0.3f).SetRelative()
							.SetDelay(i * 0.1f).SetLoops(2, LoopType.Yoyo);
                    }
                }
            }
            else if (x == 2)
            {
                for (int i = 0; i <= pen.Length - 1; i++)
                {
                    if (i == pen.Length - 1)
                    {
                        pen[i].transform.DORotate(new Vector3(0, 0, 15f), 0.3f).SetRelative().SetLoops(2, LoopType.Yoyo).OnComplete(() =>
                        {
                            isCanTouchPen = true;
                        });
                    }
                    else
                    {
                        pen[i].transform.DORotate(new Vector3(0, 0, 15f), 0.3f).SetRelative().SetLoops(2, LoopType.Yoyo);
                    }
                }
            }
            else
            {
                for (int i = 0; i <= pen.Length - 1; i++)
                {
                    if (i == pen.Length - 1)
                    {
                        pen[i].transform.DORotate(new Vector3(0, 0, -15), 0.3f).SetRelative().SetLoops(2, LoopType.Yoyo).OnComplete(() =>
                        {
                            isCanTouchPen = true;
                        });
                    }
                    else
                    {
                        pen[i].transform.DORotate(new Vector3(0, 0, -15), 0.3f).SetRelative().SetLoops(2, LoopType.Yoyo);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 返回
    /// </summary>
    void onHome()
    {
        // Rests are turned off and taps blocked first. Rests come back only when the 2-second
        // slide ends, and that happens only for the two colorGame sources; entry from home slides
        // nothing here.
        ADControl.getInstance().IsCanShowRest = false;
        ADControl.getInstance().PanelRestShowCallBack -= new ADControl.panelRestShow(onPanelRestShow);
        AudioManagerScript.getInstance().playEffect(6);
        AudioManagerScript.getInstance().playButton();
        AudioManagerScript.getInstance().playSelectColorPaper();
        isRun = true;
        LockScreen.getInstance().lockAll();
        panel_bg.SendMessage("colorGameCheck");
        if (Exchange.selectColorTorSfromWhere.Equals("colorGameTrad"))
        {
            panel_bg.SendMessage("colorGameTradRole");
            this.transform.DOLocalMoveX(9.6f, 2f).OnComplete(() =>
            {
                ADControl.getInstance().IsCanShowRest = true;
            });
        }
        else if (Exchange.selectColorTorSfromWhere.Equals("colorGameSim"))
        {
            panel_bg.SendMessage("colorGameSimRole");
            this.transform.DOLocalMoveX(-9.6f, 2f).OnComplete(() =>
            {
                ADControl.getInstance().IsCanShowRest = true;
            });
        }
        // Pausing keeps any load already running going, but no further page is started from the
        // queue until showDone.
        onStopLoad(true);
    }

    /// <summary>
    /// 显示完毕
    /// </summary>
    void showDone()
    {
        // Reverses what onHome and onPress turn off: it allows rests, hooks up the rest handler,
        // reopens taps, takes key input and resumes loading from the head of the queue.
        ADControl.getInstance().IsCanShowRest = true;
        ADControl.getInstance().PanelRestShowCallBack += new ADControl.panelRestShow(onPanelRestShow);
        isRun = false;
        setCurrentGO();
        onStopLoad(false);
    }

    void OnDestroy()
    {
        if (allBundle != null)
        {
            allBundle = null;
        }
    }

    void onStopLoad(bool stop)
    {
        // Pausing only stops the chaining at the end of getSavePngYY. Passing false with pages
        // queued starts a load of the page at the head.
        isStop = stop;
        if (loadOrder.Count > 0 && !isStop)
        {
            StartCoroutine(getSavePngYY(loadOrder[0], false));
        }
    }

    /// <summary>
    /// 删除缓存
    /// </summary>
    /// <param name="num"></param>
    void deletePng(int num)
    {
        // Clears up to num pages that show a saved thumbnail (state 2), lowest page numbers first.
        // Each cleared page goes back to state 0 with its wait marker shown and is put at the
        // front of loadOrder. Because every insert goes to index 0, clearing pages 3 and 8 leaves
        // the queue starting 8, 3. A num of zero or less still clears one page. This method does
        // not start a load itself.
        int tempNum = num;
        for (int i = 1; i <= 24; i++)
        {
            if (loadDone[i - 1] == 2)
            {
                loadDone[i - 1] = 0;
                button[i - 1].transform.FindChild("wait").gameObject.SetActive(true);
                GameObject go = button[i - 1].transform.FindChild("line").gameObject;
                go.GetComponent<SpriteRenderer>().sprite = null;
                if (loadOrder.Count < 0)
                {
                    loadOrder.Add(i);
                }
                else
                {
                    loadOrder.Insert(0, i);
                }
                tempNum--;
                if (tempNum <= 0)
                {
                    break;
                }
            }
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Takes the count from elsewhere. For example, receiving 25 steps it back to 24 and clears the
    /// lowest-numbered page in state 2 through deletePng(1).
    /// </summary>
    void receiveCurrentPngNum(int n)
    {
        currentPngNum = n;
        if (currentPngNum == 25)
        {
            currentPngNum--;
            deletePng(1);
        }
    }
}
