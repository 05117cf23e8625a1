/*
 * Panel that shows a scrolling row of randomly chosen picture thumbnails beside a banner ad, and
 * reports how it was left. Start takes keyboard focus from keyMonitor while remembering the
 * previous receiver. initDelegate must then be called: it fills the images with distinct picture
 * numbers, sizes the scroll area, starts the back-and-forth auto-scroll and places the banner. The
 * close button, Escape, quit and an image tap each hand focus back, detach the banner callback and
 * pass "close", "quit" or "image" plus the sprite name to the stored callback, then clear it.
 */
using UnityEngine;
using System;
using DG.Tweening;
using System.Collections.Generic;

public class PanelPush : MonoBehaviour {

	public GameObject bannerTop;

    public GameObject up;
    public GameObject down;

    // 主体区域
    public GameObject bg;
    // 关闭按钮
    public GameObject buttonClose;
    // 3图
    public GameObject[] images;
    // content容器
    public GameObject content;  

    public string type;
    public string type2;

    public delegate void panelClose(string para);
    public event panelClose PanelCloseCallBack;
    // 第3个横图对应的画布编号
    private string canvasNum;

    private GameObject previousReceiver;
    private int maxPushCollectionData = 2;

    void Start() {
        setCurrentGO();
    }

    /// <summary>
    /// The old receiver is read before being overwritten so the exit handlers can restore it.
    /// </summary>
    void setCurrentGO() {
        previousReceiver = keyMonitor.getInstance().CurrentReceiver;
        keyMonitor.getInstance().CurrentReceiver = this.gameObject;
    }

    void onKeyCode(KeyCode kc) {
        if (kc == KeyCode.Escape) {
            onButtonClose();
        }
    }

    /// <summary>
    /// True after a drag; while set, image taps are ignored.
    /// </summary>
    private bool isScroll;
    /// <summary>
    /// How far content moves left: content length minus the visible length.
    /// </summary>
    private float length;
    /// <summary>
    /// With "paint" the candidates are 25–48 and with "color" they are 1–24 or 25–48, depending on
    /// which half holds the current number; the current number is always left out. For example,
    /// color 7 gives 1–24 without 7, which is 23 candidates. Any other t2 leaves the list empty,
    /// and the first lookup throws. The list needs at least images.Length entries.
    /// </summary>
    public void initDelegate(string t, string t2, panelClose cb) {
        type = t;
        type2 = t2;
        List<int> list = new List<int>();
        if (t2.Equals("paint")) {
            int num = int.Parse(Exchange.paintGameNum);
            for (int i = 25; i <= 48; i++) {
                if (num == i) continue;
                list.Add(i);
            }
        } else if (t2.Equals("color")) {
            int num = int.Parse(Exchange.colorGameNum);
            Debug.Log(num);
            if (num >= 25) {
                for (int i = 25; i <= 48; i++) {
                    if (num == i) continue;
                    list.Add(i);
                }
            } else {
                for (int i = 1; i <= 24; i++) {
                    if (num == i) continue;
                    list.Add(i);
                }
            }
        }
        
        // Each pick is removed from the list, so no picture repeats. Numbers below 10 are
        // zero-padded (7 becomes "07"). Image i sits at x = −0.68 + 5.35 × (i − 1), so the first
        // three sit at −0.68, 4.67 and 10.02.
        for (int i = 1; i <= images.Length; i++) {
            int random = UnityEngine.Random.Range(1, list.Count + 1);
            if (list[random - 1] <= 9) {
                images[i - 1].GetComponent<tk2dSprite>().SetSprite("0" + list[random - 1].ToString());
            } else {
                images[i - 1].GetComponent<tk2dSprite>().SetSprite(list[random - 1].ToString());
            }
            images[i - 1].GetComponent<MeshRenderer>().enabled = true;
            list.RemoveAt(random - 1);
            images[i - 1].transform.localPosition = new Vector3(-0.68f + 5.3500004f * (i - 1), 0, 0);
            images[i - 1].GetComponent<tk2dUIItem>().OnClickUIItem += onButtonImage;
        }
        list.Clear();
        list = null;

        GetComponent<tk2dUIScrollableArea>().OnScrollStop += onScrollStop;
        // Image widths of 4.55 plus gaps of 0.8: three images give 13.65 + 1.6 = 15.25.
        GetComponent<tk2dUIScrollableArea>().ContentLength = (images.Length - 1) * 0.8f + 4.55f * images.Length;
        length = GetComponent<tk2dUIScrollableArea>().ContentLength - GetComponent<tk2dUIScrollableArea>().VisibleAreaLength;
        autoScroll();
        // The unshifted positions are saved so onCallBack can offset from them or restore them.
        upPos = up.transform.localPosition;
        downPos = down.transform.localPosition;
        if (ADControl.getInstance().hasBanner()) {
            // "fanhui" puts the banner at the top, offset by the pixel distance from the screen
            // top down to bannerTop. "push" puts it at the bottom, offset by bannerTop's pixel
            // height above the screen bottom.
            if (t.Equals("fanhui")) {
                float height = ADControl.getInstance().bannerRealHeight();
                up.transform.localPosition = new Vector3(upPos.x, upPos.y + height / 2.0f, upPos.z);
                int h = Screen.height - (int)Camera.main.WorldToScreenPoint(bannerTop.transform.position).y;
                ADControl.getInstance().showBannerDelegate(ADALIGN.CUSTOM_TOP, h, onCallBack, true);
            } else if (t.Equals("push")) {
                int h = (int)Camera.main.WorldToScreenPoint(bannerTop.transform.position).y;
                ADControl.getInstance().showBannerDelegate(ADALIGN.CUSTOM_BOTTOM, h, onCallBack, true);
            }
        }

        // This is plain assignment, so any earlier subscriber is replaced.
        PanelCloseCallBack = cb;
    }

    /// <summary>
    /// Offsets are taken from the saved positions, so repeated SHOW calls do not add up. up rises
    /// by half the banner height, and down drops by half plus 0.1.
    /// </summary>
    void onCallBack(ADSTATE ads, float height) {
        if (type.Equals("fanhui")) {
            if (ads == ADSTATE.SHOW) {
                up.transform.localPosition = new Vector3(upPos.x, upPos.y + height / 2.0f, upPos.z);
                down.transform.localPosition = new Vector3(downPos.x, downPos.y - height / 2.0f - 0.1f, downPos.z);
            } else if (ads == ADSTATE.FAILED || ads == ADSTATE.CLOSE) {
                up.transform.localPosition = upPos;
                down.transform.localPosition = downPos;
            }
        } else if (type.Equals("push")) {
            if (ads == ADSTATE.SHOW) {

            } else if (ads == ADSTATE.FAILED || ads == ADSTATE.CLOSE) {
            }
        }
    }
    /// <summary>
    /// 1 means the content is heading to −length; any other value means it is heading back to 0.
    /// </summary>
    private int direction = 1;
    void onScrollStop() {
        autoScroll();       
    }

    void onScroll() {
        isScroll = true;
    }

    /// <summary>
    /// DOKill stops the running tween without firing its OnComplete, so the ping-pong halts until
    /// onScrollStop restarts it.
    /// </summary>
    void onDown() {
        isScroll = false;
        content.transform.DOKill();
    }

    /// <summary>
    /// SetSpeedBased makes 1.5 a speed in units per second rather than a duration. With a length of
    /// 10, each leg takes about 6.7 s after its 2 s delay. OnComplete flips direction and recurses,
    /// so the movement repeats until it is killed.
    /// </summary>
    void autoScroll() {
        if (direction == 1)
        {
            content.transform.DOLocalMoveX(-length, 1.5f).SetSpeedBased(true).SetDelay(2f).OnComplete(() => {
                direction = 2;
                autoScroll();
            });
        }
        else {
            content.transform.DOLocalMoveX(0f, 1.5f).SetSpeedBased(true).SetDelay(2f).OnComplete(() => {
                direction = 1;
                autoScroll();
            });
        }
    }

    Vector3 upPos;
    Vector3 downPos;

    /// <summary>
    /// The callback is nulled after it is invoked, so it fires at most once.
    /// </summary>
    void onButtonClose() {
        AudioManagerScript.getInstance().playButton();
        keyMonitor.getInstance().CurrentReceiver = previousReceiver;
        ADControl.getInstance().closeBannerDelegate(onCallBack);
        if (PanelCloseCallBack != null)
            PanelCloseCallBack("close");
        PanelCloseCallBack = null;
    }

	void onButtonQuit(){
		AudioManagerScript.getInstance().playButton();
		keyMonitor.getInstance().CurrentReceiver = previousReceiver;
		ADControl.getInstance().closeBannerDelegate(onCallBack);
		if(PanelCloseCallBack != null)
			PanelCloseCallBack("quit");
		PanelCloseCallBack = null;
	}

    /// <summary>
    /// Taps during a drag are dropped. Otherwise the name of the tapped sprite, such as "07", is
    /// reported as "image07".
    /// </summary>
    void onButtonImage(tk2dUIItem item) {
        if (isScroll) return;
        AudioManagerScript.getInstance().playButton();
        keyMonitor.getInstance().CurrentReceiver = previousReceiver;
        canvasNum = item.GetComponent<tk2dSprite>().CurrentSprite.name;
        ADControl.getInstance().closeBannerDelegate(onCallBack);
        if (PanelCloseCallBack != null)
            PanelCloseCallBack("image" + canvasNum);
        PanelCloseCallBack = null;
    }
}
