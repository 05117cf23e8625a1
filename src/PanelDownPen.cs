/*
 * Runs a row of pen buttons in which the selected pen is raised, animated and carries a hand
 * object, and its sprite color is broadcast. Start sizes the panel and slides its content in. It
 * then randomizes each button's face and mouth, lays the buttons out and gives currentButton the
 * selected look. Update turns a short press and release into a tap on a colorButton, and onPress
 * swaps the selection. The onUp and onDown methods slide the whole panel to its saved y or to
 * -4.5.
 */
using UnityEngine;
using DG.Tweening;

public class PanelDownPen : MonoBehaviour {
	
	/// <summary>
	/// Press position compared with the release in Update. It is only updated when the press hits
	/// panel_downPen.
	/// </summary>
	private Vector2 v2;

	public GameObject[] buttons;
	public GameObject hand;
	public GameObject currentButton;
	private float savePosY;
	public GameObject touchTX;
	
	private static TweenCallback completeCallback;

	private bool isScroll = true;
	
	void Start ()
	{
		UIAlignment();
		init();
	}
	
	void init()
	{
		string an = "an";
		int r = 0;
		for(int i=0 ; i<= buttons.Length-1 ; i++)
		{
			// Integer Range excludes its max, so r runs from 1 to 11. An r of 5 to 11 (seven of
			// eleven cases) shows a paused random frame of an1 to an4. An r of 1 to 4 plays "an"+r
			// from a frame between 1 and 19.
			r = UnityEngine.Random.Range(1,12);
			an = "an"+ r.ToString();
			if(r >= 5)
			{
				an = "an" + UnityEngine.Random.Range(1,5).ToString();
				buttons[i].transform.FindChild("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(an,UnityEngine.Random.Range(1,20));
				buttons[i].transform.FindChild("face").GetComponent<tk2dSpriteAnimator>().Pause();
				buttons[i].transform.FindChild("face").GetComponent<tk2dSpriteAnimator>().SetFrame(UnityEngine.Random.Range(1,20));
			}else{
				buttons[i].transform.FindChild("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(an,UnityEngine.Random.Range(1,20));
			}
			buttons[i].transform.FindChild("mouse").GetComponent<tk2dSpriteAnimator>().SetFrame(UnityEngine.Random.Range(1,31));
			
			// Button i sits at x 0.36 + 0.65i, so i = 2 lands at 1.66. Every button rests at y
			// -0.07.
			buttons[i].transform.localPosition = new Vector3(0.36f + 0.65f*i,-0.07f,-2);
		}
		// currentButton must already be set before Start runs. It gets the same raised, animated,
		// pen1_2 look that onPress gives a new selection.
		currentButton.transform.localPosition = new Vector3(currentButton.transform.localPosition.x,0.2f,-2);
		currentButton.transform.FindChild("mouse").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(UnityEngine.Random.Range(1,31));
		currentButton.transform.FindChild("s").GetComponent<tk2dSprite>().SetSprite("pen1_2");
		// Reparenting the hand makes it follow the selected pen, at local x 0.147.
		hand.transform.parent = currentButton.transform;
		hand.transform.localPosition = new Vector3(0.147f,0,0);
	}
	
	void UIAlignment()
	{
		if(UIadaptation.getXY().x >= UIadaptation.getXY().y)
		{
			gameObject.transform.localScale = new Vector3(
				UIadaptation.getOnly()*gameObject.transform.localScale.x,
				UIadaptation.getOnly()*gameObject.transform.localScale.y,1);
			transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength/UIadaptation.getOnly();
			
			// The content starts 2 units low and rises to y 0 over one second, overshooting
			// slightly with OutBack.
			transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition -= new Vector3(0,2,0);
			transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.DOLocalMoveY(0,1).SetEase(Ease.OutBack);
			// Unlike the menu panel, this one keeps the y given by the anchor and stays active.
			// savePosY records that y for onUp.
			savePosY = transform.localPosition.y;
			GetComponent<tk2dCameraAnchor>().enabled = false;
		}
		else
		{
			transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength*UIadaptation.getOnly();
			
			transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition -= new Vector3(0,2,0);
			transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.DOLocalMoveY(0,1).SetEase(Ease.OutBack);
			savePosY = transform.localPosition.y;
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
				if(hit.transform.gameObject.name.Equals("panel_downPen"))
				{
					isScroll = false;
					v2 = Input.mousePosition;
				}
			}
		}
		else if(Input.GetMouseButtonUp(0))
		{
			Vector3 up = Input.mousePosition;
			
			// The release counts as a tap only within 10 screen pixels of the recorded press.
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
			// Tapping the selected pen again rebroadcasts its color with no sound or movement.
			if(currentButton.Equals(button))
			{
				Color col = currentButton.GetComponent<tk2dSprite>().color;
				Messenger.Broadcast<Color,int>("color",col,1);
				return;
			}
			else
			{
				AudioManagerScript.getInstance().playPen();
				currentButton.transform.DOKill();
				// The old pen drops back to the row's resting y of -0.07, its mouth stops and its
				// sprite returns to pen1_1.
				currentButton.transform.DOLocalMoveY(-0.07f,0.2f);
				currentButton.transform.FindChild("mouse").GetComponent<tk2dSpriteAnimator>().Stop();
				currentButton.transform.FindChild("s").GetComponent<tk2dSprite>().SetSprite("pen1_1");
			}
		}
		Color col2 = button.GetComponent<tk2dSprite>().color;
		Messenger.Broadcast<Color,int>("color",col2,1);
		button.transform.DOKill();
		button.transform.DOLocalMoveY(0.2f,0.2f).SetEase(Ease.OutBack);
		currentButton = button;
		currentButton.transform.FindChild("mouse").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(UnityEngine.Random.Range(1,31));
		currentButton.transform.FindChild("s").GetComponent<tk2dSprite>().SetSprite("pen1_2");
		hand.transform.parent = currentButton.transform;
		hand.transform.localPosition = new Vector3(0.147f,0,0);
		// The touch effect appears 0.8 units above the pen and is destroyed after one second.
		var temp = Instantiate(touchTX,button.transform.position+new Vector3(0,0.8f,0),button.transform.localRotation);
		Destroy(temp,1);
	}
	
	void onUp()
	{
		transform.DOKill();
		transform.DOLocalMoveY(savePosY,0.5f).SetEase(Ease.OutBack);
	}
	
	void onDown()
	{
		transform.DOKill();
		transform.DOLocalMoveY(-4.5f,0.5f).OnComplete(()=>
		                                              {
			transform.gameObject.SetActive(false);
		});
	}
	
	void onDownPhoto()
	{
		transform.DOKill();
		// Unlike onDown, this leaves the panel active after it reaches -4.5.
		transform.DOLocalMoveY(-4.5f,0.5f).OnComplete(()=>
		                                              {
		});
	}
	
	void onUpPhoto()
	{
		transform.DOKill();
		transform.DOLocalMoveY(savePosY,0.5f).SetEase(Ease.OutBack);
	}
}
