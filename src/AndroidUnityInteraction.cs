/*
 * Sets up the app at startup and bridges Unity to the Android activity. Start caps the frame rate,
 * keeps this object across scene loads, copies settings into the static Exchange and PanelExit
 * fields, then loads saved drawings, a JSON check table, two line bundles and a sound bundle. Each
 * .sytatra file is downloaded with WWW, XOR-decoded with the key in Exchange.all2ToB, opened with
 * AssetBundle.LoadFromMemoryAsync, and its contents are stored in Exchange statics. When the sound
 * bundle finishes, the game is reported ready to ADControl, and the "home" scene loads once the ad
 * fails or closes. UTAGetDir and getBmPath share callBackGO as a one-shot reply target.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;

public class AndroidUnityInteraction : MonoBehaviour{

	public GameObject go;
	public bool isSDK;

	private GameObject callBackGO;
	/// <summary>
	/// Incremented once the sound bundle finishes; nothing here reads it.
	/// </summary>
	private int loadIsDone;

	void Start () {
		Application.targetFrameRate=60;
		DontDestroyOnLoad(this);
		// The Exchange key must be assigned before any Decryption call, and every bundle load
		// below depends on it.
		PanelExit.isSDK = isSDK;
		// The tag of the assigned object becomes the XOR key for every bundle; changing that tag
		// makes all .sytatra files decode to garbage.
		Exchange.all2ToB = go.tag;
		loadTexture ();
		loadJson ();
		loadMiniLine ();
		loadSound ();
	}
	void Update () {

	}

	public void UTAshowTableScreen(TableScreenEnum e){
	}

	/// <summary>
	/// Each bridge method fetches UnityPlayer.currentActivity and calls a Java method on it by
	/// name. The using declarations release the JNI references when the method returns.
	/// </summary>
	public void UTAshowToast(string str){
		using AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		using AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		jo.Call ("showToast",str);
	}

	public void UTAshowExitAD(string name){
	}

	public void UTAopenSharePoint(string str){
		// Unlike showToast and showProgress, this call and the other isSDK-gated calls do nothing
		// when isSDK is false.
		if (!isSDK) {
			return;
		}
		using AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		using AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		jo.Call ("openSharePoint",str);
	}
	public void UTAshowIconList(){
		if (!isSDK) {
			return;
		}
		using AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		using AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		jo.Call ("showIconList",string.Empty);
	}
	public void UTAshowIcon(){
		if (!isSDK) {
			return;
		}
		using AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		using AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		jo.Call ("showIcon","AndroidAndUnity");
	}
	public void UTAshowAll(string name){
	}

	//显示进度条 text为null时隐藏
	public void UTAshowProgress(string content){
		using AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		using AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		jo.Call ("showProgress",content);
	}
	public void UTAGetDir(GameObject go){
		if (!isSDK) {
			return;
		}
		// Remembers who asked, so that getBmPath can route the reply. A second request before the
		// reply overwrites the first target.
		callBackGO = go;
		using AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		using AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		jo.Call ("createBmPath","AndroidAndUnity");

	}
	public void getBmPath(string dir){
		// Forwards the directory to the requester's getDir method, then clears the target so each
		// request is answered at most once.
		if (callBackGO != null) {
			callBackGO.SendMessage ("getDir", dir);
		}
		callBackGO = null;
	}
	public void getIconResult(string rs){
		// Only the exact string "1" turns the product icon on; any other value turns it off. A
		// null rs would throw here.
		if (rs.Equals ("1")) {

			Exchange.isShowProductIcon = true;
		} else {

			Exchange.isShowProductIcon = false;
		}
	}

	//重绘LayOut
	public void getYindao(){
		// If panel_home is not in the current scene, nothing happens.
		GameObject go = GameObject.Find ("panel_home");
		if (go != null) {
			go.SendMessage ("ResizeLayOut");
		}
	}

	//	thumbnailPreviewMinLine  thumbnailPreviewMinLine48
	public void loadMiniLine(){
		string path=string.Empty;
		if(Application.platform==RuntimePlatform.Android){
			path= Application.streamingAssetsPath+"/sytatraFiles/ALL24B.sytatra";
			StartCoroutine (LoadALLBytes24 (path));
			path= Application.streamingAssetsPath+"/sytatraFiles/ALL48B.sytatra";
			StartCoroutine (LoadALLBytes48 (path));
		}else{
			path= "file://" + Application.streamingAssetsPath+"/sytatraFiles/ALL24B.sytatra";
			StartCoroutine (LoadALLBytes24 (path));
			path= "file://" + Application.streamingAssetsPath+"/sytatraFiles/ALL48B.sytatra";
			StartCoroutine (LoadALLBytes48 (path));
		}
	}
	private Texture2D getSavePng(){
		string path=string.Empty;
		if(Application.platform==RuntimePlatform.Android){
			path= "file://" + Application.persistentDataPath +"/"+Exchange.paintGamePicPath+"save.png";

		}else if(Application.platform==RuntimePlatform.IPhonePlayer){
			path= "file:///" + Application.persistentDataPath +"/"+Exchange.paintGamePicPath+"save.png";
		}
		WWW www = new WWW (path);
		while (!www.isDone) { 
		};
		if (www.error != null) {
			return null;
		} else {
			return www.texture;
		}
	}

	public void loadTexture(){
		Texture2D t2d = getSavePng ();
		if (t2d != null) {
			// Each sprite uses a fixed rect centred on its pivot, so the loaded texture must be at
			// least that size. A null texture leaves the matching Exchange sprite unchanged.
			Exchange.paintFreeSaveSP = Sprite.Create (t2d,new Rect(0,0,1080,720), new Vector2(0.5f,0.5f));
		}
		t2d = getSavePngBG ();
		if (t2d != null) {
			Exchange.paintFreeSaveBGSP = Sprite.Create (t2d,new Rect(0,0,910,622), new Vector2(0.5f,0.5f));
		}
		t2d = getSavePngKuang ();
		if (t2d != null) {
			Exchange.paintFreeSaveKuangSP = Sprite.Create (t2d,new Rect(0,0,1070,820), new Vector2(0.5f,0.5f));
		}
		t2d = getSavePngLine ();
		if (t2d != null) {
			Exchange.paintLineSaveSP = Sprite.Create (t2d,new Rect(0,0,1080,720), new Vector2(0.5f,0.5f));
		}
		t2d = getSavePngWhite ();
		if (t2d != null) {
			Exchange.paintLineSaveWhiteSP = Sprite.Create (t2d,new Rect(0,0,1080,720), new Vector2(0.5f,0.5f));
		}

		// The saved menu choice wins; the current Exchange.paintGameNum is used only when nothing
		// was saved. The bundle name is built from it, for example "05" gives
		// colorGame05B.sytatra.
		string paintGameIndex = PlayerPrefs.GetString ("paintLineMenu", Exchange.paintGameNum);

		string path = string.Empty;
		Debug.Log(paintGameIndex);
		if (Application.platform == RuntimePlatform.Android) {
			path = Application.streamingAssetsPath+"/sytatraFiles" + "/colorGame" + paintGameIndex+"B.sytatra";
		}else{
			path = "file://" + Application.streamingAssetsPath+"/sytatraFiles" + "/colorGame" + paintGameIndex+"B.sytatra";
		}
		StartCoroutine (LoadGameBytes (path));
	}
	public void loadSound(){
		string path = string.Empty;
		// Any of the three Chinese system languages selects soundB; every other language selects
		// soundENB.
		if (Application.systemLanguage.Equals (SystemLanguage.ChineseSimplified)||Application.systemLanguage.Equals (SystemLanguage.ChineseTraditional)||Application.systemLanguage.Equals (SystemLanguage.Chinese)) {
			if (Application.platform == RuntimePlatform.Android) {
				path = Application.streamingAssetsPath+"/sytatraFiles" + "/soundB.sytatra";
			} else {
				path = "file://" + Application.streamingAssetsPath+"/sytatraFiles" + "/soundB.sytatra";
			}
		} else {
			if (Application.platform == RuntimePlatform.Android) {
				path = Application.streamingAssetsPath+"/sytatraFiles" + "/soundENB.sytatra";
			} else {
				path = "file://" + Application.streamingAssetsPath+"/sytatraFiles" + "/soundENB.sytatra";
			}

		}
		StartCoroutine (LoadSoundBytes (path));
	}
	private Texture2D getSavePngBG(){
		// Unlike the frame lookup, the default "00" still loads a background resource, named
		// "00d".
		string bgName = PlayerPrefs.GetString ("paintFreeBG", "00");
		Texture2D sp = (Texture2D)Resources.Load (Exchange.paintGamePicPath+"bg/"+bgName+"d");
		return sp;
	}
	private Texture2D getSavePngKuang(){
		string kuangName = PlayerPrefs.GetString ("paintFreeKuang", "00");
		// "00" means no frame is chosen, so no frame sprite is created.
		if (kuangName.Equals ("00")) {
			return null;
		}
		Texture2D sp = (Texture2D)Resources.Load (Exchange.paintGamePicPath+"kuang/"+kuangName+"d");
		return sp;
	}
	private Texture2D getSavePngWhite(){
		string path = string.Empty;
		string paintGameIndex = PlayerPrefs.GetString ("paintLineMenu", Exchange.paintGameNum);
		// Writes the resolved choice back, so later code sees the saved selection rather than the
		// default.
		Exchange.paintGameNum = paintGameIndex;
		if (Application.platform == RuntimePlatform.Android) {
			path = "file://" + Application.persistentDataPath+"/"+Exchange.paintGamePicPath + paintGameIndex+"/saveLineWhite.png";
		}else if(Application.platform==RuntimePlatform.IPhonePlayer){
			path = "file:///" + Application.persistentDataPath+"/"+Exchange.paintGamePicPath + paintGameIndex+"/saveLineWhite.png";
		}
		WWW www = new WWW (path);
		while (!www.isDone) { 
		};
		if (www.error != null) {
			return null;
		} else {
			return www.texture;
		}
	}
	private Texture2D getSavePngLine(){
		string path = string.Empty;
		string paintGameIndex = PlayerPrefs.GetString ("paintLineMenu", Exchange.paintGameNum);
		Exchange.paintGameNum = paintGameIndex;
		if (Application.platform == RuntimePlatform.Android) {
			path = "file://" + Application.persistentDataPath+"/"+Exchange.paintGamePicPath + paintGameIndex+"/saveLine.png";
		}else if(Application.platform==RuntimePlatform.IPhonePlayer){
			path = "file:///" + Application.persistentDataPath+"/"+Exchange.paintGamePicPath + paintGameIndex+"/saveLine.png";
		}
		WWW www = new WWW (path);
		while (!www.isDone) { 
		};
		if (www.error != null) {
			return null;
		} else {
			return www.texture;
		}
	}
	private Texture2D getSavePngNormal(){
		string paintGameIndex = PlayerPrefs.GetString ("paintLineMenu", Exchange.paintGameNum);
		Exchange.paintGameNum = paintGameIndex;

		Texture2D sp = (Texture2D)Resources.Load ("colorGame/"+paintGameIndex+"/normal");
		return sp;
	}
	private Texture2D getSavePngNormalLine(){
		string paintGameIndex = PlayerPrefs.GetString ("paintLineMenu", Exchange.paintGameNum);
		Exchange.paintGameNum = paintGameIndex;

		Texture2D sp = (Texture2D)Resources.Load ("colorGame/"+paintGameIndex+"/line");
		return sp;
	}
	public void loadJson(){
		// Keys run from "check01" to "check48": for i = 5, numStr is "05", and jsonData["check05"]
		// is stored at index 4.
		Exchange.check = new JsonData[48];
		TextAsset binAsset = (TextAsset)Resources.Load("colorGame/json");
		string jsonString = binAsset.text ;
		JsonData jsonData;
		jsonData = JsonMapper.ToObject (jsonString);
		for (int i = 1; i <=48; i++) {
			string numStr = string.Empty;
			if (i <= 9) {
				numStr = "0" + i.ToString ();
			} else {
				numStr = i.ToString ();
			}
			Exchange.check [i - 1] = jsonData ["check" + numStr];
		}
	}
	IEnumerator LoadALLGameObject24(string path){
		WWW bundle = new WWW(path);
		while (!bundle.isDone) {
			yield return bundle;
		}
		Exchange.allBundle24 = bundle.assetBundle;

	}
	IEnumerator LoadALLGameObject48(string path){
		WWW bundle = new WWW(path);
		while (!bundle.isDone) {
			yield return bundle;
		}
		Exchange.allBundle48 = bundle.assetBundle;
	}
	//	audio
	IEnumerator LoadSoundBytes (string path){
		WWW bundle = new WWW(path);
		while (!bundle.isDone) {
			yield return bundle;
		}
		byte[] data = bundle.bytes;
		// Decryption works on a copy, so the downloaded array can be dropped right after.
		byte[] decryptedData = Decryption(data);
		data = null;
		StartCoroutine(LoadSoundAsset(decryptedData));
	}
	IEnumerator LoadSoundAsset(byte[] decryptedData){
		AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
		yield return acr;
		AssetBundle bundle = acr.assetBundle;
		// Clips named "1" to "24" fill p1. Clips named "100" to "111" fill p2: i = 1 gives "100"
		// and i = 12 gives "111".
		AudioClip[] p1 = new AudioClip[24];
		for (int i = 1; i <= 24; i++) {
			p1 [i-1] = bundle.LoadAsset (i.ToString ()) as AudioClip;
		}
		AudioClip[] p2 = new AudioClip[12];
		for (int i = 1; i <= 12; i++) {
			p2 [i-1] = bundle.LoadAsset ((i-1+100).ToString ()) as AudioClip;
		}
		AudioManagerScript.getInstance().setEffect(p1,p2);
		// Unload(false) frees the bundle but keeps the clips already loaded and handed to the
		// audio manager.
		bundle.Unload (false);
		loadIsDone++;
		// A shown ad changes nothing here. A failed or closed ad moves to the home scene.
		ADControl.getInstance().setGameReady(new ADControl.splashDelegate(delegate(ADSTATE ads){
			if (ads==ADSTATE.SHOW) {
				
			} else if (ads==ADSTATE.FAILED) {
				Application.LoadLevel("home");
			} else if (ads==ADSTATE.CLOSE) {
				Application.LoadLevel("home");
			}
		}));
	}
	IEnumerator LoadALLBytes24 (string path){
		WWW bundle = new WWW(path);
		while (!bundle.isDone) {
			yield return bundle;
		}
		byte[] data = bundle.bytes;
		byte[] decryptedData = Decryption(data);
		data = null;
		StartCoroutine(LoadGameAssetXX(decryptedData,24));
	}
	IEnumerator LoadALLBytes48 (string path){
		WWW bundle = new WWW(path);
		while (!bundle.isDone) {
			yield return bundle;
		}
		byte[] data = bundle.bytes;
		byte[] decryptedData = Decryption(data);
		data = null;
		StartCoroutine(LoadGameAssetXX(decryptedData,48));
	}
	IEnumerator LoadGameAssetXX(byte[] decryptedData,int i){
		AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
		yield return acr;
		// A value of 24 fills allBundle24 and any other value fills allBundle48. These bundles are
		// kept loaded, not unloaded, so later code can read assets from them.
		if (i == 24) {
			Exchange.allBundle24 = acr.assetBundle;
		} else {
			Exchange.allBundle48 = acr.assetBundle;
		}
	}

	//	end
	IEnumerator LoadGameObject(string path){
		WWW bundle = new WWW(path);
		while (!bundle.isDone) {
			yield return bundle;
		}

		GameObject line=null;
		line = Instantiate(bundle.assetBundle.LoadAsset("lineGO"))as GameObject;
		GameObject normal=null;
		normal = Instantiate(bundle.assetBundle.LoadAsset("normalGO"))as GameObject;
		Exchange.paintLineSaveNormalSP=normal.GetComponent<SpriteRenderer>().sprite ;
		Exchange.paintLineSaveNormalLineSP=line.GetComponent<SpriteRenderer>().sprite;
		Destroy (normal);
		Destroy (line);

		bundle.assetBundle.Unload(false);
	}

	IEnumerator LoadGameBytes (string path){
		WWW bundle = new WWW(path);
		while (!bundle.isDone) {
			yield return bundle;
		}
		byte[] data = bundle.bytes;
		byte[] decryptedData = Decryption(data);
		data = null;
		StartCoroutine(LoadGameAsset(decryptedData));
	}

	IEnumerator LoadGameAsset(byte[] decryptedData){

		AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
		yield return acr;
		AssetBundle bundle = acr.assetBundle;

		GameObject line=null;
			// The prefabs are instantiated only to read their SpriteRenderer sprites. The
			// instances are destroyed, and Unload(false) keeps the sprites alive.
			line = Instantiate(bundle.LoadAsset("lineGO"))as GameObject;
		GameObject normal=null;
			normal = Instantiate(bundle.LoadAsset<GameObject>("normalGO"));
		Exchange.paintLineSaveNormalSP=normal.GetComponent<SpriteRenderer>().sprite ;
		Exchange.paintLineSaveNormalLineSP=line.GetComponent<SpriteRenderer>().sprite;
		Destroy (normal);
		Destroy (line);

		bundle.Unload(false);
	}
	//	key
	private byte[] Decryption(byte[] data){
		// Copies the input, so the caller's array is not modified.
		byte[] newData = new byte[data.Length];
		for (int i = 0; i < data.Length; i++) {
			newData [i] = data [i];
		}
		string name = Exchange.all2ToB;
		packXor(newData,newData.Length,name);
		return newData;
	}

	private void packXor(byte[] _data, int _len,string _pstr){
		int len = _len;
		int loop = 0;
		for (int j = 0; j < len; ++j)
		{
			// The key repeats over the data. With a 3-character key and 7 bytes, the key indices
			// run 0,1,2,0,1,2,0. Because XOR undoes itself, applying the same key again restores
			// the input.
			if(loop >= _pstr.Length)
			{
				loop = 0;
			}
			_data[j] ^= (byte)_pstr[loop++];
		}
	}
}
