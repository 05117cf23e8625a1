/*
 * Receives string messages from the native side, turns them into ADControl state, downloads the
 * native ad images, and runs the idle timer that raises the rest panel. The timer uses Invoke on
 * onShowExit after TouchTime seconds. Touch release, the Escape or A keys, and splash fail or
 * close restart it; a touch press and pausing cancel it. Awake registers this object with the
 * singleton and keeps it alive across scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System;
using System.Text;

public class ADControlInterface : MonoBehaviour {

	public GameObject panelExitInstantiate;
	public string debugNativeJson = string.Empty;

	/// <summary>
	/// Awake runs before the Start methods of objects loaded with it, so ADControl has its receiver
	/// before game scripts call setGameReady.
	/// </summary>
	void Awake()
	{
		ADControl.getInstance().init(gameObject);
		DontDestroyOnLoad(this);
	}

	void Start()
	{
		//不允许后台运行
		Application.runInBackground = false;
	}

	private IEnumerator test()
	{
		WWW www = new WWW("http://ads.example/AD/webp.webp");
		while(!www.isDone)
		{
			yield return www;
		}

		if(www.error != null || www.texture == null)
		{
			Debug.Log(www.error);
			yield break;
		}

		Texture2D t2d = null;
		if(www.texture.width == 8 && www.texture.height == 8)
		{
			Debug.Log("www.texture.width == 8");
			try{
				WebP.Error error; 
				t2d = WebP.Texture2DExt.CreateTexture2DFromWebP(www.bytes,
				                                                lMipmaps: false, 
				                                                lLinear: true, 
				                                                lError: out error,lScale: WebP.Texture2DExt.ScaleBy(1f));
				
				Debug.Log(error.ToString());
			}
			catch
			{
				t2d = null;
				Debug.Log("catch");
			}
		}
		else
		{
			t2d = www.texture;
		}

		if(t2d == null)
		{
			Debug.Log("t2d is null");
			yield break;
		}
	}
	
	/// <summary>
	/// Only "fail" and "close" restart the idle timer. "show" leaves it untouched, and any other
	/// string is ignored.
	/// </summary>
	public void onChangeSplashState(string state)
	{
		if(state.Equals("show"))
		{
			ADControl.getInstance().setSplashState(ADSTATE.SHOW);
		}
		else if(state.Equals("fail"))
		{
			ADControl.getInstance().setSplashState(ADSTATE.FAILED);
            stopTimer();
            startTimer();
        }
        else if (state.Equals("close"))
        {
            ADControl.getInstance().setSplashState(ADSTATE.CLOSE);
            stopTimer();
            startTimer();
        }
	}

	/// <summary>
	/// The string must be an integer, or int.Parse throws. A height equal to the stored one is
	/// ignored, so subscribers are not told the same state twice.
	/// </summary>
	public void onChangeBannerState(string str)
	{
		int height = int.Parse (str);
		if(height == ADControl.getInstance().BannerHeight)
		{
			return;
		}
		
		ADControl.getInstance().BannerHeight = height;

		if(height == -1 || height == -2) 
		{
			ADControl.getInstance().setBannerState(ADSTATE.FAILED,-1);
		} 
		else if(height == 0)
		{
			ADControl.getInstance().setBannerState(ADSTATE.CLOSE,0);
		}
		else 
		{
			Vector3 p = Camera.main.WorldToScreenPoint (new Vector3 (0, 0, 0));
			Vector3 wp = Camera.main.ScreenToWorldPoint(new Vector3(p.x, p.y + height, 0));
			ADControl.getInstance().setBannerState(ADSTATE.SHOW,wp.y);
		}
	}
		
	/// <summary>
	/// The payload is expected to be an object whose "exit" array holds items with an "imageUrl".
	/// NativeCount is set to the number of items, and each download decrements it. The string
	/// "error", a parse failure or a missing key all end in setNativeReady(false).
	/// </summary>
	public void onChangeNativeState(string json)
	{
		ADControl.getInstance().clearNatives();
		if(!json.Equals("error"))
		{
			try
			{
				MyJson.JsonNode_Object jsonData = MyJson.Parse(json) as MyJson.JsonNode_Object;

				IList<MyJson.IJsonNode> ilNats = jsonData["exit"].AsList();
				
				ADControl.getInstance().NativeCount = ilNats.Count;
				// An empty list starts no download, so nothing would ever settle the state.
				if (ilNats.Count == 0)
				{
					ADControl.getInstance().setNativeReady(false);
				}
				// The JSON position i-1 is stored as the block's index. Natives fills in the order
				// the downloads finish, so the report calls match blocks by this index rather than
				// by list position.
				for (int i = 1; i <= ilNats.Count; ++i)
				{
					string imageUrl = ilNats[i-1].asDict()["imageUrl"].ToString();
					StartCoroutine(getNativeImage(imageUrl, i - 1));
				}	
			}
			catch(Exception)
			{
				ADControl.getInstance().setNativeReady(false);
			}
		}
		else
		{
			ADControl.getInstance().setNativeReady(false);
		}
	}

	/// <summary>
	/// A texture of 8 by 8 is taken as one WWW could not decode; it is destroyed and the raw bytes
	/// are decoded as WebP instead. Every finished download decrements NativeCount, whether it
	/// succeeded or not. For example, with 3 entries and one failure, the count goes from 3 to 0
	/// with 2 blocks stored, so setNativeReady(true) is called.
	/// </summary>
	private IEnumerator getNativeImage(string url, int index) 
	{
		WWW www = new WWW(url);
		while(!www.isDone)
		{
			yield return www;
		}
		
		// Each read of www.texture makes a new texture, so it is read once.
		Texture2D wwwTexture = www.error == null ? www.texture : null;
		if(wwwTexture != null)
		{
			Texture2D t2d = null;
			if(wwwTexture.width == 8 && wwwTexture.height == 8)
			{
				Destroy(wwwTexture);
				try{
					WebP.Error error; 
					t2d = WebP.Texture2DExt.CreateTexture2DFromWebP(www.bytes,
					                                                lMipmaps: false, 
					                                                lLinear: true, 
					                                                lError: out error,lScale: WebP.Texture2DExt.ScaleBy(1f));
				}
				catch
				{
					t2d = null;
				}
			}
			else
			{
				t2d = wwwTexture;
			}
			
			if(t2d != null)
			{
				// The pivot is set at the centre of the full texture.
				Sprite s = Sprite.Create(t2d,new Rect(0,0,t2d.width,t2d.height),new Vector2(0.5f,0.5f));
				NativeInfoBlock nib = new NativeInfoBlock();
				nib.imageUrl = url;
				nib.image = s;
				nib.index = index;
				ADControl.getInstance().Natives.Add(nib);
			}
		}
		www.Dispose();
		
		ADControl.getInstance().NativeCount--;
		if(ADControl.getInstance().NativeCount == 0)
		{
			if(ADControl.getInstance().Natives.Count > 0)
			{
				ADControl.getInstance().setNativeReady(true);
			}
			else
			{
				ADControl.getInstance().setNativeReady(false);
			}
		}
	}
	
	/// <summary>
	/// Returns the MD5 of the UTF-8 bytes as 32 lowercase hex characters. Any error is rethrown as
	/// a plain Exception that carries the original message.
	/// </summary>
	public static string GetMD5HashFromString(string str)
	{
		try
		{
			byte[] data = Encoding.GetEncoding("utf-8").GetBytes(str);
			
			MD5 x = new MD5CryptoServiceProvider();
			
			byte[] outBytes = x.ComputeHash(data); 
			
			StringBuilder build = new StringBuilder();
			
			for (int i = 0; i < outBytes.Length; i++)
			{
				build.Append(outBytes[i].ToString("x2"));
			}
			
			return build.ToString();
		}
		catch (Exception e)
		{
			throw new Exception("GetMD5HashFromFile() fail,error:" + e.Message);
		}
	}

	/// <summary>
	/// Values of zero or less are ignored, so the previous idle time stays.
	/// </summary>
	public void onChangeIdleTime(string t)
	{
		int touchtime = int.Parse(t);
		if(touchtime > 0)
		{
			ADControl.getInstance().TouchTime = touchtime;
		}
	}

	/// <summary>
	/// This marks that the next resume comes from leaving the app through the banner.
	/// OnApplicationPause then clears the flag instead of raising the rest panel.
	/// </summary>
	public void onClickBanner(string str)
	{
		ADControl.getInstance().IsTempClose = true;
	}



    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            stopTimer();
        }

        if (Input.GetMouseButtonUp(0))
        {
            stopTimer();
            startTimer();
        }

        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.A))
        {
            stopTimer();
            startTimer();
        }
    }

    /// <summary>
    /// On resume, the panel is raised only if it is allowed and the resume was not caused by a
    /// banner click. The timer is not restarted here, so it waits for the next input.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            stopTimer();
        }
        else
        {
            if (ADControl.getInstance().IsCanShowRest)
            {
                if (ADControl.getInstance().IsTempClose)
                {
                    ADControl.getInstance().IsTempClose = false;
                    return;
                }

                stopTimer();
                ADControl.getInstance().IsCanShowRest = false;
                ADControl.getInstance().IsShow = true;

                if (ADControl.getInstance().PanelRestShowCallBack != null)
                {
                    ADControl.getInstance().PanelRestShowCallBack();
                }
            }
        }
           
    }

    /// <summary>
    /// Invoke looks the method up by name, so renaming onShowExit stops the timer from firing.
    /// </summary>
    void startTimer()
    {
        float times = ADControl.getInstance().TouchTime;

        if (times > 0)
        {
            Invoke("onShowExit", times);
        }
    }

    void stopTimer()
    {
        CancelInvoke("onShowExit");
    }

    void onShowExit()
    {
        if (ADControl.getInstance().IsCanShowRest)
        {
            ADControl.getInstance().IsCanShowRest = false;
            ADControl.getInstance().IsShow = true;
            if (ADControl.getInstance().PanelRestShowCallBack != null)
            {
                ADControl.getInstance().PanelRestShowCallBack();
            }
        }
    }
}
