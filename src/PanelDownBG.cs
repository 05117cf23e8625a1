/*
 * Runs a bottom panel of background buttons. On start it scales the panel for the screen shape,
 * records its laid-out height and parks it at y -4.5. It then marks the saved button as current
 * and deactivates itself. Taps are told apart from drags by pointer travel. A tapped colour button
 * is broadcast as "bg" and takes over the bouncing highlight. The onUp/onDown pairs slide the
 * panel between its saved height and -4.5, hiding it once it is down.
 */
using UnityEngine;
using DG.Tweening;

public class PanelDownBG : MonoBehaviour
{
	Vector2 v2;
	public GameObject currentButton;
	bool isScroll = true;
	float savePosY;

	// Use this for initialization
	void Start ()
	{
		UIAlignment ();
		init ();
		gameObject.SetActive(false);
		
	}
	
	void init ()
	{
		string str = PlayerPrefs.GetString ("paintFreeBG", "00");
		// The saved value is appended to "button", so with no saved preference the default child
		// is "button00".
		currentButton = GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.FindChild ("button" + str).gameObject;

		currentButton.transform.DOLocalMoveY (0.33f, 0.6f).SetEase (Ease.InOutQuad).SetLoops (-1, LoopType.Yoyo);


	}

	private void UIAlignment ()
	{
		// Wide screens also scale the panel itself and shrink the visible scroll length, while
		// tall screens only stretch the scroll length. Both branches take savePosY before the move
		// to -4.5, so onUp and onUpPhoto return the panel to its laid-out height.
		if (UIadaptation.getXY ().x >= UIadaptation.getXY().y) {
			gameObject.transform.localScale = new Vector3 (UIadaptation.getOnly () * gameObject.transform.localScale.x, UIadaptation.getOnly () * gameObject.transform.localScale.y, 1);
			
			GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength /= UIadaptation.getOnly ();
			
			savePosY = transform.localPosition.y;
			transform.localPosition = new Vector3 (transform.localPosition.x, -4.5f, 0);

			GetComponent<tk2dCameraAnchor>().enabled = false;
		} else {
			GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength *= UIadaptation.getOnly ();
			
			savePosY = transform.localPosition.y;
			
			transform.localPosition = new Vector3 (transform.localPosition.x, -4.5f, 0);
			
			GetComponent<tk2dCameraAnchor>().enabled = false;
		}
	}

	void Update ()
	{

		if (Input.GetMouseButtonDown (0)) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			// The press position is recorded only when the ray hits the panel background;
			// otherwise v2 keeps its earlier value.
			if (Physics.Raycast (ray, out hit)) {

				if (hit.transform.name.Equals ("panel_downBG")) {
					isScroll = false;
					v2 = Input.mousePosition;
				}
			}
		} else if (Input.GetMouseButtonUp (0)) {
			Vector3 tempV3 = Input.mousePosition;

			// A release within 10 pixels of the press counts as a tap; farther counts as a scroll.
			if (Vector3.Distance (v2, tempV3) <= 10) {
				isScroll = false;
				Ray ray = Camera.main.ScreenPointToRay (tempV3);
				RaycastHit[] hits = Physics.RaycastAll(ray);
				// The first hit tagged colorButton in the array order is pressed, and the rest are
				// ignored.
				foreach (RaycastHit item in hits) {
					if (item.transform.tag.Equals ("colorButton")) {
						onPress(item.transform.gameObject);
						break;
					}
				}
			} else {
				isScroll = true;
			}
		}

	}



	void onPress (GameObject button)
	{
		if (currentButton != null) {
			// Tapping the already selected button returns at once, with no sound and no broadcast.
			if (!currentButton.Equals (button)) {
				AudioManagerScript.getInstance ().playPicSelect ();
				currentButton.transform.DOKill ();
				currentButton.transform.DOLocalMoveY (0.1f, 0.2f);
			} else {
				return;
			}
		}


		// Takes the two characters after the six-letter "button" prefix, so "button03" broadcasts
		// "03".
		string str = button.name.Substring (6, 2);

		Messenger.Broadcast<string> ("bg", str);
		
		button.transform.DOKill ();
		// The new button is reset to y 0.1 before its endless 0.33 yoyo starts, matching where the
		// old button settles.
		button.transform.localPosition = new Vector3 (button.transform.localPosition.x, 0.1f, -2);
		button.transform.DOLocalMoveY (0.33f, 0.6f).SetEase (Ease.InOutQuad).SetLoops (-1, LoopType.Yoyo);
		
		currentButton = button;
		
	}

	void onUp ()
	{
		transform.DOKill ();

		transform.DOLocalMoveY (savePosY, 0.5f).SetEase (Ease.OutBack);

	}

	void onDown ()
	{
		transform.DOKill ();

		transform.DOLocalMoveY (-4.5f, 0.5f).OnComplete(() => {

			gameObject.SetActive(false);
		});
		
	}

	void onDownPhoto ()
	{
		transform.DOKill ();
		
		transform.DOLocalMoveY (-4.5f, 0.5f).OnComplete (() => {
			
			gameObject.SetActive (false);
		});
		
		
	}
	
	void onUpPhoto ()
	{
		transform.DOKill ();
		
		transform.DOLocalMoveY (savePosY, 0.5f).SetEase (Ease.OutBack);
	}

}
