/*
 * Runs a menu panel that starts hidden below the screen, slides up and down under tweens, and
 * broadcasts the menu picked by a tapped button. Start sizes the panel and gives the stored choice
 * an endless bob, then deactivates the panel. Update turns a short press and release into a tap
 * and passes the hit button to onPress. changeMenuDone later restarts the bob on the chosen
 * button.
 */
using UnityEngine;
using DG.Tweening;

public class PanelDownMenu : MonoBehaviour {
	
	/// <summary>
	/// Screen position of the last press that landed on the panel. A release counts as a tap only
	/// within 10 pixels of it.
	/// </summary>
	private Vector2 v2;

	public GameObject currentButton;
	private float savePosY;
	private bool isScroll = true;
	
	void Start ()
	{
		UIAlignment();
		init();
		transform.gameObject.SetActive(false);
	}
	
	void init()
	{
		// When nothing is saved, the index falls back to Exchange.paintGameNum. An index of "03"
		// looks up the child "button03".
		string paintGameIndex = PlayerPrefs.GetString("paintLineMenu",  Exchange.paintGameNum);
		currentButton = transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.FindChild("button"+paintGameIndex).gameObject;
		// Bobs the button between its current y and 0.33 every 0.6 seconds, forever, until a later
		// DOKill stops it.
		currentButton.transform.DOLocalMoveY(0.33f,0.6f).SetLoops(-1,LoopType.Yoyo).SetEase(Ease.InOutQuad);
	}
	
	void UIAlignment()
	{
		if(UIadaptation.getXY().x >= UIadaptation.getXY().y)
		{
			gameObject.transform.localScale = new Vector3(
				UIadaptation.getOnly()*gameObject.transform.localScale.x,
				UIadaptation.getOnly()*gameObject.transform.localScale.y,1);
			transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength/UIadaptation.getOnly();
			
			// The panel's anchored y is saved before it is parked at -4.5. onUp and onUpPhoto
			// slide it back to that y.
			savePosY = transform.localPosition.y;
			transform.localPosition = new Vector3(transform.localPosition.x,-4.5f,0);
			GetComponent<tk2dCameraAnchor>().enabled = false;
		}
		else
		{
			transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength*UIadaptation.getOnly();
			
			savePosY = transform.localPosition.y;
			transform.localPosition = new Vector3(transform.localPosition.x,-4.5f,0);
			GetComponent<tk2dCameraAnchor>().enabled = false;
		}
		
	}
	
	void Update () 
	{
		if(Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) 
			{
				if(hit.transform.gameObject.name.Equals("panel_downMenu"))
				{
					isScroll = false;
					v2 = Input.mousePosition;
				}
			}
		}
		else if(Input.GetMouseButtonUp(0))
		{
			Vector3 up = Input.mousePosition;
			
			if(Vector3.Distance(v2,up) <= 10)
			{
				isScroll = false;
				Ray ray = Camera.main.ScreenPointToRay (up);
				RaycastHit[] hits = Physics.RaycastAll(ray);
				
				foreach(RaycastHit hit in hits)
				{
					if(hit.transform.gameObject.tag.Equals("colorButton"))
					{
						onPress(hit.transform.gameObject);
						break;
					}
				}
			}
			else
			{
				isScroll = true;
			}
		}
	}
	
	void onPress(GameObject button)
	{
		if(currentButton != null)
		{
			// Pressing the chosen button again does nothing. Otherwise the old button stops
			// bobbing and is set back to y 0.1.
			if(!currentButton.Equals(button))
			{
				AudioManagerScript.getInstance().playPicSelect();
				currentButton.transform.DOKill();
				currentButton.transform.localPosition = new Vector3(currentButton.transform.localPosition.x,0.1f,-2);
			}
			else
			{
				return;
			}
		}
		
		// Takes the two characters after "button", so "button12" broadcasts "12". A name shorter
		// than eight characters throws.
		string str = button.name.Substring(6,2);
		Messenger.Broadcast<string>("menu",str);
		currentButton = button;
	}
	
	void onUp()
	{
		transform.DOKill();
		transform.DOLocalMoveY(savePosY,0.5f).SetEase(Ease.OutBack);
	}
	
	void onDown()
	{
		// Killing first stops an unfinished slide from running against this one.
		transform.DOKill();
		transform.DOLocalMoveY(-4.5f,0.5f).OnComplete(()=>
		                                              {
			transform.gameObject.SetActive(false);
		});
	}
	
	void onDownPhoto()
	{
		transform.DOKill();
		transform.DOLocalMoveY(-4.5f,0.5f).OnComplete(()=>
		                                              {
			transform.gameObject.SetActive(false);
		});
	}
	
	void onUpPhoto()
	{
		transform.DOKill();
		transform.DOLocalMoveY(savePosY,0.5f).SetEase(Ease.OutBack);
	}
	
	void changeMenuDone()
	{
		// Resetting y to 0.1 first makes the new bob always run from 0.1 to 0.33.
		currentButton.transform.DOKill();
		currentButton.transform.localPosition = new Vector3(currentButton.transform.localPosition.x,0.1f,-2);
		currentButton.transform.DOLocalMoveY(0.33f,0.6f).SetLoops(-1,LoopType.Yoyo).SetEase(Ease.InOutQuad);
	}
}
