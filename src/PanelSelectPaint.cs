/*
 * Runs a painting-selection screen: it scales and positions the panel for the screen shape,
 * restores saved painting sprites from Exchange static fields, and keeps background props moving
 * with DOTween and tk2d animators. Start does the layout, makes this object keyMonitor's receiver,
 * starts the animations and restores the sprites, then shows a top banner and subscribes to
 * ADControl's rest callback. The onBee, onTree and onRole handlers play a sound and a short tween
 * or clip on one prop. Every way out (onHome, onButton1, onButton2) stops looping effect 7 and
 * removes the rest-callback subscription before a new scene loads.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class PanelSelectPaint : MonoBehaviour {
    public GameObject panelLoadingInstantiate;
    public GameObject panelExitInstantiate;
    public GameObject panelSelectMenu;
    public GameObject rope1;
    public GameObject rope2;
    public GameObject panel_color;
    public GameObject sprite;
    public GameObject spriteBG;
    public GameObject spriteKuang;
    public GameObject spriteWhite;
    public GameObject spriteLine;

    public GameObject spriteNormal;
    public GameObject spriteNormalLine;
    public GameObject spriteWW;
    public GameObject butterflyInstantiate;
    public GameObject tree1Pos;
    public GameObject tree2Pos;

    public GameObject bg;
    public GameObject beeKe;
    public GameObject bee;
    public GameObject bee2;
    public GameObject button1;
    public GameObject button2;
    public GameObject role1;
    public GameObject role2;
    private int saveRole1 = 1;
    private int saveRole2 = 1;
    /// <summary>
    /// Holds 1 or 2 for bee2's side. onBee2 picks the move direction from it and flips it only when
    /// that move completes.
    /// </summary>
    private int bee2State = 1;
    /// <summary>
    /// initNew sets this to false when saved line sprites were restored, and to true otherwise.
    /// </summary>
    private bool isShowWhite = true;

    private Color colorStart = new Color(0.34509805f, 0.44705883f, 0.5803922f);
    /// <summary>
    /// Holds panel_color's y after scaling. A "home" entry then places the panel at 3.5 times this
    /// value.
    /// </summary>
    private float savePosY;
    // Use this for initialization
    void Start() {
        UIAlignment();
        setCurrentGO();
        initNew();
        ADControl.getInstance().IsCanShowRest = true;
        ADControl.getInstance().showBanner(ADALIGN.TOP);
        // This subscription must be undone with -= before any scene change, as onHome and both
        // button handlers do, so the handler does not outlive this screen.
        ADControl.getInstance().PanelRestShowCallBack += onPanelRestShow;
    }
    /// <summary>
    /// Hides the banner and blocks further rest panels while the exit panel is up. IsShow stays
    /// true until the panel replies.
    /// </summary>
    public void onPanelRestShow() {
        ADControl.getInstance().hideBanner(true);
        ADControl.getInstance().IsCanShowRest = false;
        ADControl.getInstance().IsShow = true;
        GameObject panelExit = Instantiate(panelExitInstantiate);
        // Any reply clears IsShow. Only "quit" brings back the banner, allows rest panels again
        // and destroys the panel; any other reply leaves the panel in place.
        panelExit.GetComponent<PanelExit>().initDelegate("xiuxi", delegate (string paras) {
            ADControl.getInstance().IsShow = false;
            if (paras.Equals("quit")) {
                ADControl.getInstance().showBanner(ADALIGN.TOP);
                ADControl.getInstance().IsCanShowRest = true;
                Destroy(panelExit);
            }
        });
    }
    // Update is called once per frame
    void Update() {
    }
    void setCurrentGO() {
        keyMonitor.getInstance().CurrentReceiver = this.gameObject;
    }

    void onKeyCode(KeyCode kc) {
        if (kc == KeyCode.Escape) {
            onHome();
        }
    }
    /// <summary>
    /// Both branches scale the root and panel_color by getOnly(), then give bg the inverse of
    /// panel_color's x scale on both axes. For example, an x scale of 1 becomes 1.5, so bg gets
    /// about 0.667. The portrait branch also scales panel_color's y before saving it: with y = -1
    /// and getOnly() = 1.2 it saves -1.2, and a "home" entry moves the panel to -4.2. In the
    /// landscape branch the same "home" entry gives -3.5.
    /// </summary>
    void UIAlignment() {
        if (UIadaptation.getXY().x >= UIadaptation.getXY().y) {
            this.gameObject.transform.localScale = new Vector3(UIadaptation.getOnly() * this.gameObject.transform.localScale.x, UIadaptation.getOnly() * this.gameObject.transform.localScale.y, 1);
            panel_color.transform.localScale = new Vector3(UIadaptation.getOnly() * panel_color.transform.localScale.x, UIadaptation.getOnly() * panel_color.transform.localScale.y, 1);
            bg.transform.localScale = new Vector3(1 / panel_color.transform.localScale.x, 1 / panel_color.transform.localScale.x, 1);
            // The anchor is turned off so it does not override the position set by hand below.
            panel_color.GetComponent<tk2dCameraAnchor>().enabled = false;
            savePosY = this.panel_color.transform.localPosition.y;
            if (Exchange.selectPaintFromWhere.Equals("home")) {
                // This also zeroes x and z, not just y.
                this.panel_color.transform.localPosition = new Vector3(0, 3.5f * savePosY, 0);
            }
        }
        else {
            this.gameObject.transform.localScale = new Vector3(UIadaptation.getOnly() * this.gameObject.transform.localScale.x, UIadaptation.getOnly() * this.gameObject.transform.localScale.y, 1);
            panel_color.transform.localScale = new Vector3(UIadaptation.getOnly() * panel_color.transform.localScale.x, UIadaptation.getOnly() * panel_color.transform.localScale.y, 1);
            bg.transform.localScale = new Vector3(1 / panel_color.transform.localScale.x, 1 / panel_color.transform.localScale.x, 1);
            panel_color.GetComponent<tk2dCameraAnchor>().enabled = false;
            panel_color.transform.localPosition = new Vector3(0, panel_color.transform.localPosition.y * UIadaptation.getOnly(), 0);
            savePosY = this.panel_color.transform.localPosition.y;
            if (Exchange.selectPaintFromWhere.Equals("home")) {
                this.panel_color.transform.localPosition = new Vector3(0, 3.5f * savePosY, 0);
            }
        }
    }

    void initNew() {
        // These are relative, endlessly yoyoing bob tweens. bee goes 0.6 down and back, taking 0.7
        // s each way.
        bee.transform.DOLocalMoveY(-0.6f, 0.7f).SetEase(Ease.InOutQuad).SetRelative().SetLoops(-1, LoopType.Yoyo);
        bee2.transform.DOLocalMoveY(-0.15f, 0.8f).SetEase(Ease.InOutQuad).SetRelative().SetLoops(-1, LoopType.Yoyo);
        // moveRight and moveLeft call each other on completion, so beeKe ping-pongs for the rest
        // of the scene.
        moveRight();
        donghua();
        if (Exchange.paintFreeSaveSP != null) {
            sprite.GetComponent<SpriteRenderer>().sprite = Exchange.paintFreeSaveSP;
            string bg = PlayerPrefs.GetString("paintFreeBG", "00");
            spriteBG.GetComponent<SpriteRenderer>().sprite = Exchange.paintFreeSaveBGSP;
            string kuang = PlayerPrefs.GetString("paintFreeKuang", "00");
            // The saved frame sprite is applied only when the stored key is not the default "00".
            if (!kuang.Equals("00")) {
                spriteKuang.GetComponent<SpriteRenderer>().sprite = Exchange.paintFreeSaveKuangSP;
            }
        }
        // The white, line and normal sprites are restored together, keyed only on the white sprite
        // being non-null.
        if (Exchange.paintLineSaveWhiteSP != null) {
            spriteWhite.GetComponent<SpriteRenderer>().sprite = Exchange.paintLineSaveWhiteSP;
            spriteLine.GetComponent<SpriteRenderer>().sprite = Exchange.paintLineSaveSP;
            spriteNormal.GetComponent<SpriteRenderer>().sprite = Exchange.paintLineSaveNormalSP;
            isShowWhite = false;
        } else {
            isShowWhite = true;
        }
        if (Exchange.paintGameLineShowLine) {
            spriteNormalLine.GetComponent<SpriteRenderer>().sprite = Exchange.paintLineSaveNormalLineSP;
        }
        LockScreen.getInstance().unlockAll();
        // Effect 7 loops while on this screen. Every exit path stops it.
        AudioManagerScript.getInstance().playEffect(7);
        GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen", TableScreenEnum.SELECT_PAINT_FROM_HOME);
    }

    /// <summary>
    /// Each button plays its default clip while its role plays "draw". Completing the button clip
    /// calls onCompleteButton, which plays both again, so the pair loops until onRole1 or onRole2
    /// breaks the loop.
    /// </summary>
    void donghua() {
        button1.GetComponent<tk2dSpriteAnimator>().Play();
        role1.GetComponent<tk2dSpriteAnimator>().Play("draw");
        button1.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = onCompleteButton;
        button2.GetComponent<tk2dSpriteAnimator>().Play();
        role2.GetComponent<tk2dSpriteAnimator>().Play("draw");
        button2.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = onCompleteButton;
    }
    void onCompleteButton(tk2dSpriteAnimator s, tk2dSpriteAnimationClip c) {
        // Chosen by GameObject name. Any animator not named "button1" is treated as button2.
        if (s.gameObject.name.Equals("button1")) {
            button1.GetComponent<tk2dSpriteAnimator>().Play();
            role1.GetComponent<tk2dSpriteAnimator>().Play("draw");
        }
        else {
            button2.GetComponent<tk2dSpriteAnimator>().Play();
            role2.GetComponent<tk2dSpriteAnimator>().Play("draw");
        }
    }
    /// <summary>
    /// Runs once after a "smile" clip. It clears its own hook, restarts the button from frame 1,
    /// puts back the button loop and returns the role to "draw".
    /// </summary>
    void onCompleteRole(tk2dSpriteAnimator s, tk2dSpriteAnimationClip c) {
        if (s.gameObject.name.Equals("role1")) {
            role1.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = null;
            button1.GetComponent<tk2dSpriteAnimator>().PlayFromFrame(1);
            button1.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = onCompleteButton;
            role1.GetComponent<tk2dSpriteAnimator>().Play("draw");
        }
        else {
            role2.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = null;
            button2.GetComponent<tk2dSpriteAnimator>().PlayFromFrame(1);
            button2.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = onCompleteButton;
            role2.GetComponent<tk2dSpriteAnimator>().Play("draw");
        }
    }
    /// <summary>
    /// The button hook is detached first because onCompleteButton would otherwise play "draw" and
    /// cut the smile short.
    /// </summary>
    void onRole2() {
        AudioManagerScript.getInstance().playRoleSmile(2);
        button2.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = null;
        role2.GetComponent<tk2dSpriteAnimator>().Play("smile");
        role2.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = onCompleteRole;
    }
    void onRole1() {
        AudioManagerScript.getInstance().playRoleSmile(1);
        button1.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = null;
        role1.GetComponent<tk2dSpriteAnimator>().Play("smile");
        role1.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = onCompleteRole;
    }
    /// <summary>
    /// Raises the bee to sorting order 6 and disables its button so it can't be tapped again. Its
    /// bob tween and the beeKe ping-pong are paused, it is flipped vertically and it falls to y
    /// -3.69 in 0.5 s. After a 1 s delay it swings to -30 degrees and back with 4 yoyo loops. It is
    /// then flipped back and returned to its old y in 0.8 s, and finally the paused tweens, the
    /// button and the old sorting order are all restored.
    /// </summary>
    void onBee1() {
        AudioManagerScript.getInstance().playBee2();
        int saveSortingOrder = bee.GetComponent<tk2dSprite>().SortingOrder;
        bee.GetComponent<tk2dSprite>().SortingOrder = 6;
        bee.GetComponent<tk2dButton>().enabled = false;
        bee.transform.DOPause();
        beeKe.transform.DOPause();
        bee.transform.localScale = new Vector3(bee.transform.localScale.x, -bee.transform.localScale.y, 1);
        // Capturing y before the fall lets the paused bob tween resume from the same spot.
        float savePosY = bee.transform.localPosition.y;
        bee.transform.DOLocalMoveY(-3.69f, 0.5f).SetEase(Ease.InQuad).OnComplete(delegate () {
            AudioManagerScript.getInstance().playBeeDown();
            bee.transform.DORotate(new Vector3(0, 0, -30), 0.2f).SetDelay(1).SetLoops(4, LoopType.Yoyo).OnComplete(delegate () {
                bee.transform.localScale = new Vector3(bee.transform.localScale.x, -bee.transform.localScale.y, 1);
                bee.transform.DOLocalMoveY(savePosY, 0.8f).OnComplete(delegate () {
                    bee.transform.DOPlay();
                    beeKe.transform.DOPlay();
                    bee.GetComponent<tk2dButton>().enabled = true;
                    bee.GetComponent<tk2dSprite>().SortingOrder = saveSortingOrder;
                });
            });
        });
    }
    /// <summary>
    /// The button stays disabled for the 0.6 s move. State 1 moves +0.95 and faces with x scale
    /// -0.5. State 2 moves -0.95 and restores x scale 0.5.
    /// </summary>
    void onBee2() {
        AudioManagerScript.getInstance().playBee1();
        bee2.GetComponent<tk2dButton>().enabled = false;
        if (bee2State == 1) {
            bee2.transform.DOLocalMoveX(0.95f, 0.6f).SetRelative().OnComplete(delegate () {
                bee2.GetComponent<tk2dButton>().enabled = true;
                bee2State = 2;
                bee2.transform.localScale = new Vector3(-0.5f, 0.5f, 1);
            });
        }
        else {
            bee2.transform.DOLocalMoveX(-0.95f, 0.6f).SetRelative().OnComplete(delegate () {
                bee2.GetComponent<tk2dButton>().enabled = true;
                bee2State = 1;
                bee2.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            });
        }
    }
    /// <summary>
    /// Shakes the tree and spawns a butterfly at the tree's world position plus a random x offset
    /// of up to ±0.5. The clone has no parent, so its localPosition is world space. It drifts 1.5
    /// to 2 up and up to ±1.5 sideways over 1.5 to 2 s.
    /// </summary>
    void onTree1() {
        AudioManagerScript.getInstance().playTree();
        tree1Pos.transform.DOShakeRotation(0.2f, new Vector3(0, 0, 10), 10, 90);
        GameObject go = Instantiate(butterflyInstantiate);
        go.transform.localPosition = tree1Pos.transform.position + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), 0, 0);
        go.transform.DOLocalMove(new Vector3(go.transform.position.x + UnityEngine.Random.Range(-1.5f, 1.5f), go.transform.position.y + UnityEngine.Random.Range(1.5f, 2.0f), 0), UnityEngine.Random.Range(1.5f, 2.0f));
        GameObject butterflyB = go.transform.FindChild("butterfly").gameObject;
        // The scale tween acts as a timer. Each update takes 0.03 off the child's alpha, so 30
        // updates remove 0.9, and on completion the whole clone is destroyed.
        butterflyB.transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetDelay(1).OnUpdate(delegate () {
            butterflyB.GetComponent<tk2dSprite>().color -= new Color(0, 0, 0, 0.03f);
        }).OnComplete(delegate () {
            Destroy(go);
        });
    }
    /// <summary>
    /// Same as onTree1, using tree2Pos.
    /// </summary>
    void onTree2() {
        AudioManagerScript.getInstance().playTree();
        tree2Pos.transform.DOShakeRotation(0.2f, new Vector3(0, 0, 10), 10, 90);
        GameObject go = Instantiate(butterflyInstantiate);
        go.transform.localPosition = tree2Pos.transform.position + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), 0, 0);
        go.transform.DOLocalMove(new Vector3(go.transform.position.x + UnityEngine.Random.Range(-1.5f, 1.5f), go.transform.position.y + UnityEngine.Random.Range(1.5f, 2.0f), 0), UnityEngine.Random.Range(1.5f, 2.0f));
        GameObject butterflyB = go.transform.FindChild("butterfly").gameObject;
        butterflyB.transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetDelay(1).OnUpdate(delegate () {
            butterflyB.GetComponent<tk2dSprite>().color -= new Color(0, 0, 0, 0.03f);
        }).OnComplete(delegate () {
            Destroy(go);
        });
    }
    private static PanelLoading.panelClose kp;

    void onHome() {
        ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
        AudioManagerScript.getInstance().stopEffect(7);
        AudioManagerScript.getInstance().playButton();
        Application.LoadLevel("home");
    }

    /// <summary>
    /// Builds a file URL under persistentDataPath plus Exchange.paintGamePicPath. Only Android and
    /// the Windows editor get a URL, and the scheme differs between them. The method returns null
    /// when WWW reports an error.
    /// </summary>
    Texture2D getSavePng() {
        string path = string.Empty;
        if (Application.platform == RuntimePlatform.Android) {
            path = "file://" + Application.persistentDataPath + "/" + Exchange.paintGamePicPath + "save.png";
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor) {
            path = "file:///" + Application.persistentDataPath + "/" + Exchange.paintGamePicPath + "save.png";
        }

        WWW w = new WWW(path);
        while (!w.isDone) { //等待加载完成，图片越大，加载消耗时间越长
        }
        if (w.error != null) { //加载图片出错
            return null;
        }
        return w.texture;
    }
    /// <summary>
    /// Same as getSavePng, but reads saveLineWhite.png from the folder named by
    /// Exchange.paintGameNum.
    /// </summary>
    Texture2D getSavePngWhite() {
        string path = string.Empty;
        if (Application.platform == RuntimePlatform.Android) {
            path = "file://" + Application.persistentDataPath + "/" + Exchange.paintGamePicPath + Exchange.paintGameNum + "/saveLineWhite.png";
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor) {
            path = "file:///" + Application.persistentDataPath + "/" + Exchange.paintGamePicPath + Exchange.paintGameNum + "/saveLineWhite.png";
        }

        WWW w = new WWW(path);
        while (!w.isDone) { //等待加载完成，图片越大，加载消耗时间越长
        }
        if (w.error != null) { //加载图片出错
            return null;
        }
        return w.texture;
    }
    /// <summary>
    /// Same as getSavePngWhite, but reads saveLine.png.
    /// </summary>
    Texture2D getSavePngLine() {
        string path = string.Empty;
        if (Application.platform == RuntimePlatform.Android) {
            path = "file://" + Application.persistentDataPath + "/" + Exchange.paintGamePicPath + Exchange.paintGameNum + "/saveLine.png";
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor) {
            path = "file:///" + Application.persistentDataPath + "/" + Exchange.paintGamePicPath + Exchange.paintGameNum + "/saveLine.png";
        }

        WWW w = new WWW(path);
        while (!w.isDone) { //等待加载完成，图片越大，加载消耗时间越长
        }
        if (w.error != null) { //加载图片出错
            return null;
        }
        return w.texture;
    }

    /// <summary>
    /// Each leg starts the bee at sorting order -15 and flips the tk2d x scale to face the travel
    /// direction. It drops to -18, drawn further back, once beeKe's world x passes 0 in the travel
    /// direction. beeKe reaches x 3.41 in 6 s, then moveLeft takes it to -3.26.
    /// </summary>
    void moveRight() {
        bee.GetComponent<tk2dSprite>().SortingOrder = -15;
        bee.GetComponent<tk2dSprite>().scale = new Vector3(-1, 1, 1);
        beeKe.transform.DOLocalMoveX(3.41f, 6f).OnUpdate(delegate () {
            if (beeKe.transform.position.x > 0) {
                bee.GetComponent<tk2dSprite>().SortingOrder = -18;
            }
        }).OnComplete(delegate () {
            moveLeft();
        }).SetEase(Ease.InOutQuad);
    }
    void moveLeft() {
        bee.GetComponent<tk2dSprite>().SortingOrder = -15;
        bee.GetComponent<tk2dSprite>().scale = new Vector3(1, 1, 1);
        beeKe.transform.DOLocalMoveX(-3.26f, 6f).OnUpdate(delegate () {
            if (beeKe.transform.position.x < 0) {
                bee.GetComponent<tk2dSprite>().SortingOrder = -18;
            }
        }).OnComplete(delegate () {
            moveRight();
        }).SetEase(Ease.InOutQuad);
    }
    /// <summary>
    /// Switches the shown sprites to the frame, background and main sprite, hides the line sprites
    /// and records "left" as the origin. It also hides the banner, unsubscribes and blocks rest
    /// panels. "paintGameFree" loads only after the loading panel replies "close".
    /// </summary>
    void onButton1() {
        AudioManagerScript.getInstance().playButton();
        AudioManagerScript.getInstance().stopEffect(7);
        AudioManagerScript.getInstance().playEffect(8);
        spriteKuang.SetActive(true);
        spriteBG.GetComponent<SpriteRenderer>().enabled = true;
        sprite.SetActive(true);
        spriteLine.SetActive(false);
        spriteNormalLine.SetActive(false);
        spriteNormal.SetActive(false);
        spriteWhite.SetActive(false);
        spriteWW.SetActive(false);
        Exchange.selectPaintFromWhere = "left";
        ADControl.getInstance().hideBanner(true);
        ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
        ADControl.getInstance().IsCanShowRest = false;
        GameObject panelLoading = Instantiate(panelLoadingInstantiate);
        panelLoading.GetComponent<PanelLoading>().initDelegate(delegate (string paras) {
            if (paras.Equals("close")) {
                Application.LoadLevel("paintGameFree");
            }
        });
    }
    /// <summary>
    /// Goes straight to "selectPaintMap" without a loading panel.
    /// </summary>
    void onButton2() {
        AudioManagerScript.getInstance().playButton();
        AudioManagerScript.getInstance().stopEffect(7);
        AudioManagerScript.getInstance().playEffect(9);
        ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
        Application.LoadLevel("selectPaintMap");
    }
}
