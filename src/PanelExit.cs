using UnityEngine;

/// <summary>
/// Exit ("tuichu"), rest ("xiuxi") and back ("fanhui") dialog: shows the child named after the
/// kind, takes the Escape key while it is open, and answers "close" or "quit" through
/// PanelCloseCallBack. The caller destroys the dialog.
/// </summary>
public class PanelExit : MonoBehaviour {

	public static bool isSDK;

	public string type;

	public delegate void panelClose(string para);
	public event panelClose PanelCloseCallBack;

	private GameObject previousReceiver;

	void Start() {
		// The previous key receiver is kept here and restored on every exit path, so Escape goes
		// back to it.
		previousReceiver = keyMonitor.getInstance().CurrentReceiver;
		keyMonitor.getInstance().CurrentReceiver = this.gameObject;
	}

	/// <summary>
	/// The rest dialog has only the button that answers "quit", so Escape answers "quit" there and
	/// "close" in the others.
	/// </summary>
	void onKeyCode(KeyCode kc) {
		if (kc == KeyCode.Escape) {
			if (type.Equals("xiuxi")) {
				onButtonQuit();
			} else {
				onButtonClose();
			}
		}
	}

	public void initDelegate(string t, panelClose cb) {
		type = t;
		foreach (Transform child in transform) {
			child.gameObject.SetActive(child.name.Equals(t));
		}
		PanelCloseCallBack = cb;
	}

	void onButtonClose() {
		answer("close");
	}

	void onButtonQuit() {
		answer("quit");
	}

	/// <summary>
	/// Every answer restores the key receiver and fires the callback once before clearing it.
	/// </summary>
	void answer(string para) {
		AudioManagerScript.getInstance().playButton();
		keyMonitor.getInstance().CurrentReceiver = previousReceiver;
		if (PanelCloseCallBack != null)
			PanelCloseCallBack(para);
		PanelCloseCallBack = null;
	}
}
