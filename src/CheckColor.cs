/*
 * Builds, for each colour-key PNG in a numbered series, a JSON fragment giving each opaque
 * colour's pixel bounding box, and logs it. Start launches LoadGameObject at min; each run loads
 * one image, fills the shared dc map, appends its fragment to strJson and starts the run for the
 * next number, until max is done and the collected text is logged. A half-transparent pixel logs
 * its position and ends the chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CheckColor : MonoBehaviour {
	public int max = 7;
	public int min = 6;
	/// <summary>
	/// Colour to bounds map shared by both scanners; it is cleared before each image so colours
	/// from different images never merge.
	/// </summary>
	Dictionary<Color32,MinMaxPoint> dc = new Dictionary<Color32, MinMaxPoint>();
	
	//result {"r":10,"g":110,"b":12,"sx":123,"sy":56,"ex":89,"ey":66}
	string strJson = string.Empty;
	// Use this for initialization
	void Start () {
		checkNew ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	//识别颜色坐标方法
	//选取框框范围内像素
	private void check(){
		// Loop covers image 1 only, and numbers up to 9 get a leading zero, so the folder is "01".
		for(int i = 1; i <= 1; i++){
			dc.Clear();
			string numStr = i.ToString();
			if(i<=9){
				numStr = "0"+numStr;
			}
			Debug.Log("colorGame/"+numStr+"/check");
			Texture2D pic = Resources.Load("colorGame/"+numStr+"/check") as Texture2D;
			//1080*1920
			Color32[] cc = pic.GetPixels32(0);
			// x and y come from the index assuming rows 1080 pixels wide: j=2165 gives x=5, y=2.
			// startY is set only on a colour's first pixel, because j only grows, so that pixel
			// already lies in the colour's smallest row.
			for(int j = 0; j <= cc.Length-1;j++){
				MinMaxPoint MM;
				if(dc.ContainsKey(cc[j])){
					MM = dc[cc[j]];
					if(j%1080>MM.endX){
						MM.endX = j%1080;
					}
					if(j/1080>MM.endY){
						MM.endY = j/1080;
					}
					if(j%1080<MM.startX){
						MM.startX = j%1080;
					}
					dc[cc[j]] = MM;
				}else{
					// Only unseen colours reach this test; the key includes alpha, so every stored
					// colour has alpha 255, and transparent pixels are never recorded.
					if(cc[j].a.Equals((byte)0)){
						continue;
					}else if(cc[j].a.Equals((byte)255)){
						MM = new MinMaxPoint();
						MM.startX = j%1080;
						MM.startY = j/1080;
						MM.endX = j%1080;
						MM.endY = j/1080;
						dc.Add(cc[j],MM);
					}else{
						Debug.Log("error:"+numStr);
						Debug.Log("error:"+(j%1080)+" "+(j/1080));
						Debug.Log(cc[j]);
						return;
					}
				}
			}
			string entry = "\"check"+numStr+"\":[";
			foreach(KeyValuePair<Color32,MinMaxPoint> kv in dc){
				entry+="{\"r\":" + kv.Key.r.ToString() + ",\"g\":" + kv.Key.g.ToString() + ",\"b\":" + kv.Key.b.ToString() + ",";
				entry+="\"sx\":" + kv.Value.startX.ToString() + ",\"sy\":" + kv.Value.startY.ToString() + ",\"ex\":" + kv.Value.endX.ToString() + ",\"ey\":" + kv.Value.endY.ToString() + "},";
			}
			if(entry.EndsWith(",")){
				entry = entry.Remove(entry.Length-1,1);
			}
			entry += "],";
			Debug.Log(entry);
		}
	}
	
	private void checkNew(){
		StartCoroutine(LoadGameObject(min));
	}
	IEnumerator LoadGameObject (int n){
		bool isError = false;
		dc.Clear();
		string numStr;
		// Pads single digits so the folder name has two characters: n=6 gives "06", n=12 stays
		// "12".
		if(n<=9){
			numStr = "0"+n.ToString();
		}else{
			numStr = n.ToString();
		}
		string path = "file://" + Application.dataPath + "/_Textures/colorGameNormal/colorGame/" + numStr + "/check.png";
		WWW bundle = new WWW (path);
		// Yields the request each frame until the file has loaded.
		while (!bundle.isDone) {
			yield return bundle;
		}
		
		Texture2D pic = bundle.texture;
		
		Color32[] cc = pic.GetPixels32();
		Destroy(pic);
		bundle.Dispose();
		// Same bounds pass as check. Unity lists pixels from the bottom row upward, so y counts
		// rows from the texture's bottom edge.
		for(int j = 0; j <= cc.Length-1;j++){
			MinMaxPoint MM;
			
			if(dc.ContainsKey(cc[j])){
				MM = dc[cc[j]];
				if(j%1080>MM.endX){
					MM.endX = j%1080;
				}
				if(j/1080>MM.endY){
					MM.endY = j/1080;
				}
				if(j%1080<MM.startX){
					MM.startX = j%1080;
				}
				dc[cc[j]] = MM;
			}else{
				if(cc[j].a.Equals((byte)0)){
					continue;
				}else if(cc[j].a.Equals((byte)255)){
					MM = new MinMaxPoint();
					MM.startX = j%1080;
					MM.startY = j/1080;
					MM.endX = j%1080;
					MM.endY = j/1080;
					dc.Add(cc[j],MM);
				}else{
					Debug.Log("error:"+n);
					Debug.Log("error:"+(j%1080)+" "+(j/1080));
					Debug.Log(cc[j]);
					isError = true;
					break;
				}
			}
		}
		// After an error nothing is appended and no further image is started.
		if (!isError) {
			string entry = "\"check" + numStr + "\":[";
			foreach (KeyValuePair<Color32,MinMaxPoint> kv in dc) {
				entry += "{\"r\":" + kv.Key.r.ToString () + ",\"g\":" + kv.Key.g.ToString () + ",\"b\":" + kv.Key.b.ToString () + ",";
				entry += "\"sx\":" + kv.Value.startX.ToString () + ",\"sy\":" + kv.Value.startY.ToString () + ",\"ex\":" + kv.Value.endX.ToString () + ",\"ey\":" + kv.Value.endY.ToString () + "},";
			}
			dc.Clear();
			// Cuts the trailing comma after the last object; with no opaque colours there is none.
			entry = entry.TrimEnd (',') + "]";
			strJson += entry + ",";
			// The chain stops only when n equals max; otherwise this coroutine starts the next
			// image's run.
			if(n==max){
				Debug.Log(numStr+" : Done");
				Debug.Log(strJson);
			}else{
				Debug.Log(numStr+" : Done");
				StartCoroutine(LoadGameObject(n+1));
			}
		}
	}
}
