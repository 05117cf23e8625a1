// Stand-in for the ad SDK (com.sytatra.unitycontrol.Control). It shows no ads: InitAD answers that
// the splash failed, ShowNative answers an error, and banner calls show nothing.
using com.unity3d.player;

namespace com.sytatra.unitycontrol
{
    public class Control
    {
        /// <summary>The object that InitAD named, which receives the SDK's answers.</summary>
        static string adObject;

        public void InitAD(string objName)
        {
            adObject = objName;
            UnityPlayer.UnitySendMessage(objName, "onChangeSplashState", "fail");
        }

        public void ShowBanner(string align) { }
        public void HideBanner(bool isHide) { }
        public void ShowBannerDelegate(string align, int top) { }

        public void ShowNative(string slot)
        {
            UnityPlayer.UnitySendMessage(adObject, "onChangeNativeState", "error");
        }
    }
}
