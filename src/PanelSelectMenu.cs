/*
 * A selection menu in which each button opens one numbered line-painting level. On start it scales
 * the scroll area, takes key focus and wires the buttons. It also restores the saved scroll
 * offset, shows a top banner and subscribes to a rest-panel callback. A click records the chosen
 * number in Exchange and PlayerPrefs, loads two saved PNGs into sprites, then reads and
 * XOR-decodes a bundle from streaming assets. It keeps that bundle's two sprites and opens a
 * loading panel that switches scene when it reports "close". The rest-panel callback is removed on
 * both exits, back and level load, because the subscription lives on the ADControl instance.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;

public class PanelSelectMenu : MonoBehaviour
{
    #region variable
    /// <summary>
    /// Prefab opened once the bundle's sprites are stored; its delegate loads the paint scene on
    /// "close".
    /// </summary>
    public GameObject panelLoadingInstantiate;
    /// <summary>
    /// Prefab shown by onPanelRestShow.
    /// </summary>
    public GameObject panelExitInstantiate;
    public GameObject content;//内容
    public GameObject[] buttons;
    /// <summary>
    /// Key receiver that held focus before this menu took it in setCurrentGO.
    /// </summary>
    private GameObject caller;

    #endregion
    #region unity function
    // Use this for initialization
    void Start()
    {
        UIAlignment();
        setCurrentGO();
        init();

        // Rest panels are allowed while the menu is open; onPanelRestShow turns this off while its
        // own panel is up.
        ADControl.getInstance().IsCanShowRest = true;
        ADControl.getInstance().showBanner(ADALIGN.TOP);
        ADControl.getInstance().PanelRestShowCallBack += onPanelRestShow;

    }
    /// <summary>
    /// Hides the banner and blocks further rest panels while this one is open. Only a "quit" result
    /// restores the banner and rest flag and destroys the panel; any other string just clears
    /// IsShow.
    /// </summary>
    private void onPanelRestShow()
    {
        ADControl.getInstance().hideBanner(true);
        ADControl.getInstance().IsCanShowRest = false;
        ADControl.getInstance().IsShow = true;
        GameObject panelExit = Instantiate(panelExitInstantiate);
        panelExit.GetComponent<PanelExit>().initDelegate("xiuxi" , delegate(string paras)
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
    void init()
    {
        // a runs 1..Length, so a-1 visits every element once.
        for (int a = 1; a <= buttons.Length; a++)
        {
            buttons[a - 1].GetComponent<tk2dUIItem>().OnClickUIItem += this.onButtonItem;
            // The sprite name is the button name without "paper", e.g. "paper12" gives "12".
            buttons[a - 1].GetComponent<tk2dSprite>().SetSprite(buttons[a - 1].name.Replace("paper", string.Empty));
        }
        // Restores the offset that onButtonItem or onBack stored before leaving.
        transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition = new Vector3(0, Exchange.selectPaintMapContentY, 0);
    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion

    #region key input call
    void setCurrentGO()
    {
        // Saves the previous receiver, then makes this object receive key input.
        caller = keyMonitor.getInstance().CurrentReceiver;
        keyMonitor.getInstance().CurrentReceiver = this.gameObject;
    }
    void onKeyCode(KeyCode kc)
    {
        // Escape takes the same path as a back press.
        if (kc == KeyCode.Escape)
        {
            onBack();
        }
    }
    #endregion

    void UIAlignment()
    {
        // When width is smaller than height the length is left as is; otherwise it is multiplied
        // by UIadaptation.getOnly().
        if (UIadaptation.getXY().x < UIadaptation.getXY().y)
        {

        }
        else
        {
            transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength * UIadaptation.getOnly();

        }
    }

    /// <summary>
    /// The number is stored in PlayerPrefs before the PNG loads because getSavePngLine and
    /// getSavePngWhite read it back from there.
    /// </summary>
    void onButtonItem(tk2dUIItem item)
    {
        Exchange.selectPaintMapContentY = transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition.y;
        AudioManagerScript.getInstance().playButton();
        Exchange.selectPaintFromWhere = "right";
        Exchange.paintGameNum = item.gameObject.name.Replace("paper", string.Empty);
        PlayerPrefs.SetString("paintLineMenu", Exchange.paintGameNum);


        Texture2D texture = getSavePngLine();
        if (texture != null)
        {
            Exchange.paintLineSaveSP = null;
            // The rect expects saved images of 1080 by 720, pivoted at the centre.
            Exchange.paintLineSaveSP = Sprite.Create(texture, new Rect(0, 0, 1080, 720), new Vector2(0.5f, 0.5f));

        }
        else
        {
            Exchange.paintLineSaveSP = null;
        }
        texture = getSavePngWhite();
        if (texture != null)
        {
            Exchange.paintLineSaveWhiteSP = null;
            Exchange.paintLineSaveWhiteSP = Sprite.Create(texture, new Rect(0, 0, 1080, 720), new Vector2(0.5f, 0.5f));
        }
        else
        {
            Exchange.paintLineSaveWhiteSP = null;
        }
        String url = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            url = Application.streamingAssetsPath + "/sytatraFiles/colorGame" + Exchange.paintGameNum + "B.sytatra";
        }
        else
        {
            url = "file://" + Application.streamingAssetsPath + "/sytatraFiles/colorGame" + Exchange.paintGameNum + "B.sytatra";

        }
        StartCoroutine(LoadGameBytes(url, true));
    }
    void onBack()
    {
        // Saves the scroll offset so init can restore it when this menu loads again.
        Exchange.selectPaintMapContentY = transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition.y;
        AudioManagerScript.getInstance().playButton();
        ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;

        Application.LoadLevel("selectPaint");
    }

    private Texture2D getSavePngWhite()
    {
        string path = string.Empty;
        // Falls back to the current Exchange number and writes the result back. On platforms other
        // than Android and iPhone the path stays empty.
        String paintGameNum = PlayerPrefs.GetString("paintLineMenu", Exchange.paintGameNum);
        Exchange.paintGameNum = paintGameNum;
        if (Application.platform == RuntimePlatform.Android)
        {
            path = "file://" + Application.persistentDataPath + "/" + Exchange.paintGamePicPath + paintGameNum+ "/saveLineWhite.png";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = "file:///" + Application.persistentDataPath + "/" + Exchange.paintGamePicPath + paintGameNum + "/saveLineWhite.png";
        }
        // Waits for the load to finish; any error returns null, which makes onButtonItem clear the
        // white sprite.
        WWW www = new WWW(path);
        while (!www.isDone)
        {
            //等待加载结束
        }
        if (www.error != null)
        {
            return null;
            //加载出错
        }
        return www.texture;
    }
    

    /// <summary>
    /// Same lookup as getSavePngWhite, but for saveLine.png, which feeds paintLineSaveSP.
    /// </summary>
    private Texture2D getSavePngLine()
    {
        string path = string.Empty;
        String paintGameNum = PlayerPrefs.GetString("paintLineMenu", Exchange.paintGameNum);
        Exchange.paintGameNum = paintGameNum;
        if (Application.platform == RuntimePlatform.Android)
        {
            path = "file://" + Application.persistentDataPath + "/" + Exchange.paintGamePicPath + paintGameNum + "/saveLine.png";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = "file:///" + Application.persistentDataPath + "/"+Exchange.paintGamePicPath + paintGameNum + "/saveLine.png";
        }
        WWW www = new WWW(path);
        while (!www.isDone)
        {
            //等待加载结束
        }
        if (www.error != null)
        {
            return null;
            //加载出错
        }
        return www.texture;
    }
    /// <summary>
    /// 加载doding文件，解密后加载其中的资源，path必须已经确定为正确的地址。
    /// </summary>
    /// <param name="path">已经确定正确的asset地址</param>
    private IEnumerator LoadGameBytes(string path, bool isSendMessage = false)
    {
        WWW bundle = new WWW(path);
        while (!bundle.isDone)
        {
            // Yields until the request reports done, then reads its bytes.
            yield return bundle;
        }
       
        byte[] data = bundle.bytes;
        // The encoded array is dropped and unused assets are unloaded before decoding continues in
        // LoadGameAsset.
        byte[] decryptedData = Decryption(data);
        data = null;
        Resources.UnloadUnusedAssets();
       
        StartCoroutine(LoadGameAsset(decryptedData, isSendMessage));
    }
    private IEnumerator LoadGameAsset(byte[] decryptedData, bool isSendMessage = false)
    {
        AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptedData);

        yield return acr;
        AssetBundle bundle = acr.assetBundle;
        GameObject line = null;
        
        // The bundle must hold "lineGO" and "normalGO", each with a SpriteRenderer, since their
        // sprites are read right after.
        line = (GameObject)Instantiate(bundle.LoadAsset("lineGO"));
        line.transform.localScale = new Vector3(1, 1, 1);
        GameObject normal = null;
        
        normal= (GameObject)Instantiate(bundle.LoadAsset("normalGO"));
        normal.transform.localScale = new Vector3(1, 1, 1);
        Exchange.paintLineSaveNormalLineSP = null;
        Exchange.paintLineSaveNormalLineSP = line.GetComponent<SpriteRenderer>().sprite;
        Exchange.paintLineSaveNormalSP = null;
        Exchange.paintLineSaveNormalSP = normal.GetComponent<SpriteRenderer>().sprite;
        // Unload(false) keeps the instantiated objects, so the sprites stored in Exchange stay
        // usable.
        bundle.Unload(false);
        Resources.UnloadUnusedAssets();


        // The callback is removed and rest panels are disabled before the loading panel, so none
        // opens during the scene change.
        ADControl.getInstance().hideBanner(true);
        ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
        ADControl.getInstance().IsCanShowRest = false;
        GameObject panelLoading = Instantiate(panelLoadingInstantiate);

        panelLoading.GetComponent<PanelLoading>().initDelegate(delegate(string paras)
        {
            if (paras.Equals("close"))
            {
                Application.LoadLevel("paintGameLine");
            }

        });
    }
    /// <summary>
    /// 对字节数组进行解密
    /// </summary>
    /// <param name="data">原始字节数组</param>
    /// <returns>解密后的字节数组</returns>
    byte[] Decryption(byte[] data)
    {
        // Works on a copy, so the caller's array is not changed by packXor.
        byte[] result = new byte[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            result[i] = data[i];
        }
        string key = Exchange.all2ToB;
        packXor(result, result.Length, key);//进行解密
        return result;
    }

    /// <summary>
    /// 异或解密算法
    /// </summary>
    /// <param name="_data">数据</param>
    /// <param name="_len">数据长度</param>
    /// <param name="_pstr">密钥</param>
    private void packXor(byte[] _data, int _len, string _pstr)
    {
        // XORs each byte with a key char, cycling through the key. With a 3-char key, byte 3
        // reuses key[0]. The cast keeps only the low 8 bits of the result. Applying it twice with
        // the same key gives back the input.
        int len = _len;
        int strIndex = 0;
        for (int i = 0; i < len; i++)
        {
            if (strIndex >= _pstr.Length)
            {
                strIndex = 0;
            }
            _data[i] = (byte)(_data[i] ^ _pstr[strIndex++]);
        }
    }
}
