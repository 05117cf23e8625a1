// Stand-in for the Android player and the game's activity (com.unity3d.player). UnitySendMessage
// delivers a message as Android does: GameObject.Find(object).SendMessage(method, arg).
using System.IO;
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();

        public static void UnitySendMessage(string gameObject, string methodName, string message)
        {
            GameObject target = GameObject.Find(gameObject);
            if (target == null) Host.Print("error: UnitySendMessage: no object " + gameObject);
            else target.SendMessage(methodName, message);
        }
    }

    /// <summary>The activity's calls are printed by the bridge; createBmPath also answers.</summary>
    public class UnityPlayerActivity
    {
        public void showToast(string text) { }
        public void openSharePoint(string text) { }
        public void showIconList(string text) { }
        public void showIcon(string text) { }
        public void showProgress(string text) { }

        /// <summary>Makes a Pictures folder in the persistent folder and answers getBmPath with it.</summary>
        public void createBmPath(string gameObject)
        {
            string folder = Path.Combine(Application.persistentDataPath, "Pictures");
            Directory.CreateDirectory(folder);
            UnityPlayer.UnitySendMessage(gameObject, "getBmPath", folder);
        }
    }
}
