using UnityEngine;
using System.Collections;

/// <summary>
/// Loading overlay shown before a level change: once it has been drawn over the screen it answers
/// "close" through PanelCloseCallBack, and the caller loads the level behind it.
/// </summary>
public class PanelLoading : MonoBehaviour {

	public delegate void panelClose(string para);
	public event panelClose PanelCloseCallBack;

	public void initDelegate(panelClose cb) {
		Debug.Log("loading");
		PanelCloseCallBack = cb;
		StartCoroutine(answer());
	}

	IEnumerator answer() {
		yield return new WaitForEndOfFrame();
		if (PanelCloseCallBack != null)
			PanelCloseCallBack("close");
		PanelCloseCallBack = null;
	}
}
