/*
 * Runs a scrollable strip of frame buttons. Start sizes the strip, highlights the button saved
 * under the paintFreeKuang preference, and then deactivates the panel. Update turns a short
 * press-and-release over the strip into onPress on the tagged button under the pointer. onPress
 * moves the bobbing highlight and broadcasts that button's two-character code on the kuang
 * message. The onUp/onDown pairs slide the panel between savePosY and -4.5.
 */
using UnityEngine;
using DG.Tweening;
using LitJson;
public class PanelDownKuang : MonoBehaviour {
	private Vector2 v2;
	public GameObject currentButton;
	private float savePosY;
	private bool isScroll=true;
	void Start()
	{
		UIAlignment();
		init ();
		gameObject.SetActive(false);
	}
	void init()
	{
		// With no saved value, the default "00" selects the child named button00. The container
		// must have a child named button plus the saved code; otherwise FindChild returns null and
		// the .gameObject access throws.
		string str = PlayerPrefs.GetString("paintFreeKuang", "00");
		currentButton = GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.FindChild ("button"+str).gameObject;
		// Bobs the button between its current y and 0.35 every 0.6 seconds, with no end (-1 loops,
		// yoyo).
		currentButton.transform.DOLocalMoveY (0.35f, 0.6f).SetEase (Ease.InOutQuad).SetLoops (-1, LoopType.Yoyo);
	}
	void UIAlignment()
	{
		if (UIadaptation.getXY ().x >= UIadaptation.getXY ().y) {
			gameObject.transform.localScale = new Vector3(UIadaptation.getOnly ()*gameObject.transform.localScale.x, UIadaptation.getOnly ()*gameObject.transform.localScale.y, 1);
			transform.GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength /= UIadaptation.getOnly ();


			// savePosY is read before the panel is pushed to -4.5, so onUp can return it to this
			// height. The camera anchor is then disabled so that the tweens, not the anchor, set
			// the position.
			savePosY=transform.localPosition.y;
			transform.localPosition=new Vector3(transform.localPosition.x,-4.5f,0);
			GetComponent<tk2dCameraAnchor>().enabled = false;

		} else {
			transform.GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength *= UIadaptation.getOnly ();
			savePosY = transform.localPosition.y;
			transform.localPosition=new Vector3(transform.localPosition.x,-4.5f,0);
			GetComponent<tk2dCameraAnchor>().enabled = false;
		}
	}
	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray,out hit))
			{
				if(hit.transform.gameObject.name.Equals("panel_downKuang"))
				{
					isScroll=false;
					v2=Input.mousePosition;
				}
			}
		}
		else if(Input.GetMouseButtonUp(0))
		{
			Vector3 v3=Input.mousePosition;
			// A release within 10 pixels of the press recorded on the panel counts as a tap and
			// selects a button. A longer move is treated as a scroll and selects nothing.
			if(Vector3.Distance(v2,v3)<=10){
				isScroll=false;
				Ray ray=Camera.main.ScreenPointToRay(v3);
				RaycastHit[] hits=Physics.RaycastAll(ray);
				foreach(RaycastHit hit in hits)
				{
					if(hit.transform.gameObject.tag.Equals("colorButton"))
					{
						onPress(hit.transform.gameObject);
						break;
					}
				}
			}else{
				isScroll=true;
			}
		}
	}
	void onPress(GameObject button)
	{
		// With no current button, the deselect step is skipped. Pressing the button that is
		// already current returns early, so no sound or message repeats.
		if(currentButton!=null)
		{
			if(!currentButton.Equals(button))
			{
				AudioManagerScript.getInstance().playPicSelect();
				currentButton.transform.DOKill(false);
				currentButton.transform.DOLocalMoveY(0.1f, 0.2f);
			}else{
				return;
			}
		}
		// "button" is 6 characters long, so a name such as button03 yields 03. Names shorter than
		// 8 characters make Substring throw.
		string str=button.name.Substring(6,2);
		Messenger.Broadcast<string> ("kuang", str);
        button.transform.DOKill(false);
		// Setting y to 0.1 first makes every bob start from the same height, wherever the killed
		// tween had left the button.
		button.transform.localPosition = new Vector3 (button.transform.localPosition.x, 0.1f,-2);
		button.transform.DOLocalMoveY (0.35f, 0.6f).SetEase (Ease.InOutQuad).SetLoops (-1, LoopType.Yoyo);
		currentButton = button;
	}
	void onUp()
	{
		transform.DOKill(false);
		transform.DOLocalMoveY(savePosY, 0.5f).SetEase(Ease.OutBack);
	}
	void onDown()
	{
		transform.DOKill(false);
		// The panel is deactivated only after the slide ends. DOKill first stops a running onUp
		// tween from pulling it back.
		transform.DOLocalMoveY(-4.5f, 0.5f).OnComplete(delegate() {
			gameObject.SetActive(false);
		});
	}
	void onDownPhoto()
	{
		transform.DOKill(false);
		transform.DOLocalMoveY(-4.5f, 0.5f).OnComplete(delegate() {
			gameObject.SetActive(false);
		});
	}
	void onUpPhoto()
	{
		transform.DOKill(false);
		transform.DOLocalMoveY(savePosY, 0.5f).SetEase(Ease.OutBack);
	}
}
