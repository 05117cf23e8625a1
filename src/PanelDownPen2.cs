/*
 * Runs the same pen-selection flow as the first pen row, but with wider spacing and different
 * heights, and it starts hidden. Start scales the row, saves its height in savePosY and moves it
 * to -4.5. It then sets up random faces and the selected pen, and finally deactivates the panel.
 * onPress broadcasts the chosen pen's color with panel code 2, and onUp/onUpPhoto bring the panel
 * back to savePosY.
 */
using UnityEngine;
using DG.Tweening;
public class PanelDownPen2 : MonoBehaviour {
	private Vector2 v2;
	public GameObject currentButton;
	public GameObject[] buttons;
	public GameObject hand;
	private float savePosY;
	public GameObject touchTX;
	bool isScroll=true;
	
	void Start()
	{
		UIAlignment();
		init ();
		gameObject.SetActive(false);
	}
	void init()
	{
		string animationToolsName="an";
		int a =0;
		for (int i = 0; i <= buttons.Length-1; i++) {
			// Values 5 to 11 replace the name with one of an1 to an4 and freeze the face on a
			// random frame; values 1 to 4 keep that animation playing.
			a = Random.Range (1, 12);
			animationToolsName = "an" + a.ToString ();
			if (a >= 5) {
				animationToolsName = "an" + Random.Range (1, 5);
				buttons [i].transform.FindChild ("face").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (animationToolsName, Random.Range (1, 20));
				buttons [i].transform.FindChild ("face").GetComponent<tk2dSpriteAnimator> ().Pause ();
				buttons [i].transform.FindChild ("face").GetComponent<tk2dSpriteAnimator> ().SetFrame (Random.Range (1, 20));
			} else {
				buttons [i].transform.FindChild ("face").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (animationToolsName, Random.Range (1, 20));
			}
			buttons [i].transform.FindChild ("mouse").GetComponent<tk2dSpriteAnimator> ().SetFrame (Random.Range (1, 31));
			// Pens sit 0.9 apart starting at x = 0.53, at a rest height of 0.6, so i = 2 lands at
			// 2.33.
			buttons [i].transform.localPosition = new Vector3 (0.53f + 0.9f * i, 0.6f, -2);
		}
		// The pen assigned as current is raised to 0.85 and shows the selected pen2_2 sprite.
		currentButton.transform.localPosition=new Vector3(currentButton.transform.localPosition.x, 0.85f,-2);
		currentButton.transform.FindChild ("mouse").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (Random.Range (1, 31));
		currentButton.transform.FindChild ("s").GetComponent<tk2dSprite> ().SetSprite ("pen2_2");
		hand.transform.parent = currentButton.transform;
		// The hand is parented to the chosen pen at a fixed offset, so it moves with that pen.
		hand.transform.localPosition = new Vector3 (0.209f, -0.622f, 0);
	}
	void UIAlignment()
	{
		if (UIadaptation.getXY ().x >= UIadaptation.getXY ().y) {
			gameObject.transform.localScale = new Vector3(UIadaptation.getOnly ()*gameObject.transform.localScale.x, UIadaptation.getOnly ()*gameObject.transform.localScale.y, 1);
			transform.GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength /= UIadaptation.getOnly ();


			// savePosY must be read before the move to -4.5, or onUp would return the panel to the
			// hidden height.
			savePosY=transform.localPosition.y;
			transform.localPosition=new Vector3(transform.localPosition.x,-4.5f,0);
			GetComponent<tk2dCameraAnchor>().enabled = false;

		}else{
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
				if(hit.transform.gameObject.name.Equals("panel_downPen2"))
				{
					isScroll=false;
					v2=Input.mousePosition;
				}
			}
		}
		else if(Input.GetMouseButtonUp(0))
		{
			Vector3 v3=Input.mousePosition;
			// A release within 10 pixels of the recorded press is a tap. A longer move selects
			// nothing.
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
		if(currentButton!=null)
		{
			// Re-pressing the current pen only re-sends its color, with code 2.
			if(currentButton.Equals(button))
			{
				Color color = currentButton.GetComponent<tk2dSprite> ().color;
				Messenger.Broadcast<Color, int> ("color", color, 2);
				return;
			}
			AudioManagerScript.getInstance().playPen();
			currentButton.transform.DOKill(false);
			// The old pen returns to the rest height of 0.6, its mouth stops, and its sprite goes
			// back to pen2_1.
			currentButton.transform.DOLocalMoveY(0.6f, 0.2f);
			currentButton.transform.FindChild("mouse").GetComponent<tk2dSpriteAnimator>().Stop();
			currentButton.transform.FindChild("s").GetComponent<tk2dSprite>().SetSprite("pen2_1");
		}

		Color color1 = button.GetComponent<tk2dSprite> ().color;
		// Code 2 tells receivers the color came from this second pen panel.
		Messenger.Broadcast<Color, int> ("color", color1, 2);
		button.transform.DOKill(false);
		button.transform.DOLocalMoveY(0.85f, 0.2f).SetEase(Ease.OutBack);
		currentButton = button;
		currentButton.transform.FindChild("mouse").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(Random.Range(1,31));
		currentButton.transform.FindChild("s").GetComponent<tk2dSprite>().SetSprite("pen2_2");
		hand.transform.parent = currentButton.transform;
		hand.transform.localPosition = new Vector3 (0.209f, -0.622f, 0);
		// The touch effect appears 0.3 above the pen and is destroyed after one second.
		GameObject go=Instantiate (touchTX, button.transform.position+new Vector3(0,0.3f,0), button.transform.localRotation);
		Destroy (go, 1);
	}
	void onUp()
	{
		transform.DOKill(false);
		transform.DOLocalMoveY(savePosY, 0.5f).SetEase(Ease.OutBack);
	}
	void onDown()
	{
		transform.DOKill(false);
		// Deactivation waits for the slide to finish. DOKill first clears any running onUp tween.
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
