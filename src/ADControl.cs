/*
 * Holds the single shared ad state that game code and ADControlInterface both work on. Game code
 * subscribes delegates and asks for banners or native ads, and these requests are forwarded to
 * AndroidControl. The native side reports back through ADControlInterface, which updates
 * BannerHeight, NativeState and the Natives list, and then raises the matching event here. init
 * must run before setGameReady, because setGameReady reads the stored GameObject and its interface
 * component. Native ads move through the state strings "none", "downloadjson" and "ready".
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;



public class ADControl {

	/// <summary>
	/// The instance is created eagerly and the constructor is private, so getInstance is the only
	/// way to reach this state.
	/// </summary>
	private static ADControl adc = new ADControl();
	private ADControl(){}
	
	private GameObject adControl;
	private ADControlInterface adControlInterface;

	/// <summary>
	/// The last height reported by the native side, in screen pixels. Above zero means shown, 0
	/// means closed, and -1 or -2 mean failed.
	/// </summary>
	private int bannerHeight = 0;

	private bool isInitNative = false;
	private int nativeCount = 0;
	private string nativeJson = string.Empty;
	private List<NativeInfoBlock> natives = new List<NativeInfoBlock>();
	/// <summary>
	/// This is one of "none", "downloadjson", "downloadimage" or "ready", and it is compared with
	/// Equals in refleshNative and showNativeDelegate.
	/// </summary>
	private string nativeState = "none";
	/// <summary>
	/// This is the Time.time at which the last native request began. refleshNative measures the age
	/// of the ready ads from it.
	/// </summary>
	private float StartTime;

	private bool isCanShow = false;
	private bool isShow = false;
	public bool isTempClose = false;
	/// <summary>
	/// The number of idle seconds before the rest panel may be raised. onChangeIdleTime replaces it
	/// with any positive value the native side sends.
	/// </summary>
	public float touchTime = 120f;
	
	public delegate void splashDelegate(ADSTATE ads);

	public delegate void bannerDelegate(ADSTATE ads, float bannerHeight);
	
	public delegate void nativeDelegate(ADSTATE ads, List<NativeInfoBlock> nibs);
	
	public delegate void panelRestShow();
	
	public event splashDelegate spalshCallBack;
	public event bannerDelegate bannerCallBack;	
	public event nativeDelegate nativeCallBack;
	public event panelRestShow panelRestShowCallBack;
	
	public static ADControl getInstance()
	{
		return adc;
	}
	
	/// <summary>
	/// ADControlInterface calls this from its Awake and passes its own GameObject.
	/// </summary>
	public void init(GameObject go)
	{
		adControl = go;
		adControlInterface = adControl.GetComponent<ADControlInterface>();
	}
	
	public void setSplashState(ADSTATE ads)
	{
		if(spalshCallBack != null)
		{
			spalshCallBack(ads);
		}
	}
	
	/// <summary>
	/// On Android, the receiver object's name goes to InitAD so the native side can address its
	/// replies. On any other platform, "fail" is reported at once, so cb receives FAILED before
	/// this method returns and the idle timer starts.
	/// </summary>
	public void setGameReady(splashDelegate cb)
	{
		if (Application.platform == RuntimePlatform.Android) {
				spalshCallBack += cb;
				AndroidControl.InitAD(adControl.name);
		}
		else
		{
			spalshCallBack += cb;
			adControlInterface.onChangeSplashState("fail");		
		}
	}
	
		
	public void showBanner(ADALIGN ada)
	{
		AndroidControl.ShowBanner(ada.ToString());
	}

	public void showBanner(ADALIGN ada, int top)
	{
		AndroidControl.ShowBanner(ada.ToString(), top);
	}
	
	/// <summary>
	/// When isCoverOther is true, existing subscribers are told ABANDON before bd is added. Either
	/// way, the current banner state is then replayed at once, so a late subscriber learns the
	/// status without waiting for the next native report.
	/// </summary>
	public void showBannerDelegate(ADALIGN ada, int top, bannerDelegate bd, bool isCoverOther)
	{
		if(isCoverOther)
		{
			if(bannerCallBack != null)
			{
				bannerCallBack(ADSTATE.ABANDON, 0);
			}
			bannerCallBack += bd;
		}
		else
		{
			bannerCallBack += bd;
		}

		if (BannerHeight > 0)
		{
			// The world origin is projected to the screen, raised by the banner's pixel height,
			// and converted back. For example, if the origin lands at screen y 540 and the banner
			// is 100 pixels, the point at screen y 640 is converted, and its world y is passed on.
			Vector3 p = Camera.main.WorldToScreenPoint (new Vector3 (0, 0, 0));
			Vector3 wp = Camera.main.ScreenToWorldPoint(new Vector3(p.x, p.y + BannerHeight, 0));
			bannerCallBack(ADSTATE.SHOW, wp.y);
		} 
		else if (BannerHeight == 0)
		{
			bannerCallBack(ADSTATE.CLOSE, 0);
		}
		else if (BannerHeight == -1)
		{
			bannerCallBack(ADSTATE.FAILED, 0);
		}
		else if (BannerHeight == -2)
		{
			bannerCallBack(ADSTATE.FAILED, 0);
		}

		AndroidControl.ShowBannerDelegate(ada.ToString(),top);
	}
	
	/// <summary>
	/// This works the same way as the overload above, except that no top offset is sent to the
	/// native side.
	/// </summary>
	public void showBannerDelegate(ADALIGN ada, bannerDelegate bd, bool isCoverOther)
	{
		if(isCoverOther)
		{
			if(bannerCallBack != null)
			{
				bannerCallBack(ADSTATE.ABANDON, 0);
			}
			bannerCallBack += bd;
		}
		else
		{
			bannerCallBack += bd;
		}
		
		if (BannerHeight > 0)
		{
			Vector3 p = Camera.main.WorldToScreenPoint (new Vector3 (0, 0, 0));
			Vector3 wp = Camera.main.ScreenToWorldPoint(new Vector3(p.x, p.y + BannerHeight, 0));
			bannerCallBack(ADSTATE.SHOW, wp.y);
		} 
		else if (BannerHeight == 0)
		{
			bannerCallBack(ADSTATE.CLOSE, 0);
		}
		else if (BannerHeight == -1)
		{
			bannerCallBack(ADSTATE.FAILED, 0);
		}
		else if (BannerHeight == -2)
		{
			bannerCallBack(ADSTATE.FAILED, 0);
		}
		
		AndroidControl.ShowBannerDelegate(ada.ToString());
	}

	public void closeBannerDelegate(bannerDelegate bd)
	{
		bannerCallBack -= bd;
	}
	
	public void destroyBanner()
	{
		AndroidControl.DestroyBanner();
	}
	
	public void hideBanner(bool isHide = true)
	{
		AndroidControl.HideBanner(isHide);
	}
	
	/// <summary>
	/// ADControlInterface calls this only when the reported height has changed.
	/// </summary>
	public void setBannerState(ADSTATE ads, float height)
	{
		if(bannerCallBack != null)
		{
			bannerCallBack(ads, height);
		}
	}

	public bool hasBanner()
	{
		if (BannerHeight > 0) 
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// This uses the same projection as the replay in showBannerDelegate. When BannerHeight is 0,
	/// it returns the world y of the origin itself.
	/// </summary>
	public float bannerRealHeight()
	{
		Vector3 p = Camera.main.WorldToScreenPoint (new Vector3 (0, 0, 0));
		Vector3 wp = Camera.main.ScreenToWorldPoint(new Vector3(p.x, p.y + BannerHeight, 0));
		return wp.y;
	}

	public int BannerHeight
	{
		get{ return bannerHeight;}
		set{ bannerHeight = value;}
	}

	/// <summary>
	/// In "none", this starts a request. While loading, it only reports LOADING. In "ready", it
	/// reloads if the ads are 30 seconds old or more. For example, a request made at t=10 and a
	/// call at t=45 give an age of 35, so the ads are cleared and fetched again; a call at t=25
	/// gives SHOW with the cached list.
	/// </summary>
	public void refleshNative()
	{
		if (NativeState.Equals ("none"))
		{
			StartTime = Time.time;
			NativeState = "downloadjson";
			if (nativeCallBack != null)
			{
				nativeCallBack (ADSTATE.LOADING, null);
			}
			AndroidControl.ShowNativeDelegate ();
		} 
		else if (NativeState.Equals ("downloadjson")) 
		{
			if (nativeCallBack != null)
			{
				nativeCallBack (ADSTATE.LOADING, null);
			}
		} 
		else if (NativeState.Equals ("downloadimage")) 
		{
			if (nativeCallBack != null)
			{
				nativeCallBack (ADSTATE.LOADING, null);
			}
		} 
		else if (NativeState.Equals ("ready")) 
		{
			float temp = Time.time - StartTime;
			if (temp >= 30f) {
				clearNatives ();

				if (nativeCallBack != null) {
					nativeCallBack (ADSTATE.LOADING, null);
				}

				StartTime = Time.time;
				NativeState = "downloadjson";
				AndroidControl.ShowNativeDelegate ();
			} else {
				if (nativeCallBack != null) {
					nativeCallBack (ADSTATE.SHOW, Natives);
				}
			}
		}
	}

	/// <summary>
	/// This preloads native ads once per run without notifying subscribers. Later calls do nothing,
	/// even if the state has since returned to "none".
	/// </summary>
	public void initNative()
	{
		if (isInitNative == false)
		{
			isInitNative = true;
			StartTime = Time.time;
			NativeState = "downloadjson";	
			AndroidControl.ShowNativeDelegate();
		}
	}

	/// <summary>
	/// Unlike refleshNative, this hands over ready ads whatever their age.
	/// </summary>
	public void showNativeDelegate(nativeDelegate nd, bool isCoverOther)
	{
		if(isCoverOther)
		{
			if(nativeCallBack != null)
			{
				nativeCallBack(ADSTATE.ABANDON, null);
			}
			nativeCallBack += nd;
		}
		else
		{
			nativeCallBack += nd;
		}
		
		if (NativeState.Equals ("none"))
		{
			StartTime = Time.time;
			NativeState = "downloadjson";	
			nativeCallBack (ADSTATE.LOADING, null);
			AndroidControl.ShowNativeDelegate ();			
		} 
		else if (NativeState.Equals ("downloadjson")) 
		{
			nativeCallBack (ADSTATE.LOADING, null);
		} 
		else if (NativeState.Equals ("downloadimage"))
		{
			nativeCallBack (ADSTATE.LOADING, null);
		} 
		else if (NativeState.Equals ("ready"))
		{
			nativeCallBack (ADSTATE.SHOW, Natives);
		}
	}

	/// <summary>
	/// Each block is disposed before the list is emptied. The counter and stored JSON are reset so
	/// a new batch starts from zero.
	/// </summary>
	public void clearNatives()
	{
		NativeCount = 0;
		NativeJson = string.Empty;
		if (getInstance().Natives.Count > 0)
		{
			for (int i = 1; i <= getInstance().Natives.Count; i++)
			{
				getInstance().Natives[i - 1].dispose();
				getInstance().Natives[i - 1] = null;
			}
		}
		getInstance().Natives.Clear();
	}
	
	public void closeNativeDelegate(nativeDelegate nd)
	{
		nativeCallBack -= nd;
	}
	
	/// <summary>
	/// ADControlInterface calls this when every image download has finished, or when parsing fails.
	/// On failure the state returns to "none", so the next request starts again. Subscribers are
	/// told FAILED before the list is cleared.
	/// </summary>
	public void setNativeReady(bool isHaveImage)
	{
		if (isHaveImage == true) 
		{
			NativeState = "ready";
			if (nativeCallBack != null)
			{
				nativeCallBack(ADSTATE.SHOW, Natives);
			}
		}
		else
		{
			NativeState = "none";
			if (nativeCallBack != null)
			{
				nativeCallBack(ADSTATE.FAILED, null);
			}
			clearNatives();
		}
	}

	public List<NativeInfoBlock> Natives
	{
		get{return natives;}
	}

	public string NativeJson
	{
		get{ return nativeJson;}
		set{ nativeJson = value;}
	}

	public string NativeState 
	{
		get { return nativeState;}
		set { nativeState = value;}
	}

	public int NativeCount 
	{
		get { return nativeCount;}
		set { nativeCount = value; }
	}
	
	public void clickNativeAdReport(int currentIndex)
	{
		AndroidControl.ClickNativeAdReport(currentIndex);
	}
	
	/// <summary>
	/// The index is the entry's position in the received JSON, not its place in Natives. The report
	/// is sent even if no block matches.
	/// </summary>
	public void showNativeAdReport(int currentIndex)
	{
		if (Natives.Count > 0)
		{
			for (int i = 1; i <= Natives.Count; i++)
			{
				if (Natives[i - 1].index == currentIndex)
				{
					Natives[i - 1].isShow = true;
					break;
				}
			}
		}
		AndroidControl.ShowNativeAdReport(currentIndex);
	}

	/// <summary>
	/// This gates the rest panel. ADControlInterface clears it each time the panel callback fires,
	/// so the panel shows only once until it is set again.
	/// </summary>
	public bool IsCanShowRest 
	{
		get { return isCanShow;}
		set { isCanShow = value;}
	}

	public bool IsShow
	{
		get { return isShow;}
		set { isShow = value;}
	}

	public bool IsTempClose
	{
		get { return isTempClose;}
		set { isTempClose = value;}
	}

	public float TouchTime
	{
		get {  return touchTime;}
		set {touchTime = value;}
	}

	/// <summary>
	/// This exposes the delegate field directly, so assigning to it replaces every earlier
	/// subscriber rather than adding one.
	/// </summary>
	public panelRestShow PanelRestShowCallBack
	{
		get { return panelRestShowCallBack;}
		set { panelRestShowCallBack = value;}
	}
}
