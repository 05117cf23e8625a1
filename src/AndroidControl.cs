/*
 * Wraps calls into the native Java control class by method name. On any platform other than
 * Android, every call does nothing, and the calls that return a value give the literal string
 * "null". The ad calls pass "exit" as the placement key, which matches the JSON key read in
 * onChangeNativeState.
 */
using UnityEngine;

public class AndroidControl {
	public static void Toast(string str)
	{
		SafeCall("toast",new object[] {str});
	}
	
	public static void OpenBrowser(string url)
	{
		SafeCall("openBrowser",new object[] {url});
	}
	
	public static string GetAppVersion()
	{
		return SafeCall_Return("getAppVersion");
	}
	
	public static string GetUMengChannel()
	{
		return SafeCall_Return("getUMengChannel");
	}

	public static void Statistics(string class_1, string class_2)
	{
		SafeCall("Statistics", new object[] { class_1, class_2 });
	}

	/// <summary>
	/// The Java method called here is "count", not a method named after this wrapper.
	/// </summary>
	public static void StatisticsTime(string class_1, string class_2, int class_3)
	{
		SafeCall("count", new object[] { class_1, class_2, class_3 });
	}

	public static void InitAD(string name)
	{
		SafeCall("InitAD", new object[] { name });
	}

	public static void ShowBanner(string postion)
	{
		SafeCall("ShowBanner", new object[] { postion });
	}

	public static void ShowBanner(string postion, int top)
	{
		SafeCall("ShowBanner", new object[] { postion, top });
	}

	public static void DestroyBanner()
	{
		SafeCall("DestroyBanner");
	}

	public static void HideBanner(bool isHide)
	{
		SafeCall("HideBanner", new object[] { isHide});
	}

	public static void ShowBannerDelegate(string postion)
	{
		SafeCall("ShowBannerDelegate", new object[] { postion});
	}

	public static void ShowBannerDelegate(string postion, int top)
	{
		SafeCall("ShowBannerDelegate", new object[] { postion, top});
	}

	/// <summary>
	/// ShowNative replies later through onChangeNativeState with the JSON, or with "error".
	/// </summary>
	public static void ShowNativeDelegate()
	{
		SafeCall("ShowNative", new object[]{"exit"});
	}

	public static void ClickNativeAdReport(int currentIndex)
	{
		SafeCall("ClickNativeAd", new object[] { "exit", currentIndex});
	}

	public static void ShowNativeAdReport(int currentIndex)
	{
		SafeCall("ShowNativeAd", new object[] { "exit", currentIndex});
	}

	/// <summary>
	/// Each call constructs a fresh native instance and releases it, so no Java object is kept
	/// between calls.
	/// </summary>
	public static string SafeCall_Return(string method , params object[] args)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			using AndroidJavaObject javaObj = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
			return javaObj.Call<string>(method,args);
		}	
		// This is a string, not a null reference, so callers must compare it with "null" to detect
		// the non-Android case.
		return "null";
	}
	
	/// <summary>
	/// The using declaration releases the Java reference when the branch ends. If the native call
	/// throws, the exception reaches the caller.
	/// </summary>
	public static void SafeCall(string method , params object[] args)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			using AndroidJavaObject javaObj = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
			javaObj.Call(method,args);
		}	
	}
		
}
