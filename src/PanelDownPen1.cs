/*
 * Runs a scrollable row of pen buttons that stays visible after Start. Start scales the row, drops
 * its content by 2 and springs it back, and gives each pen a random face and mouth frame. It then
 * marks currentButton as chosen and attaches the hand to it. Update turns a short
 * press-and-release into onPress on the tagged button under the pointer. onPress swaps the raised
 * pen, reparents the hand and broadcasts the pen's sprite color with panel code 1, while
 * onUp/onDown slide the panel between savePosY and -4.5.
 */
using UnityEngine;
using DG.Tweening;
public class PanelDownPen1 : MonoBehaviour {
	private Vector2 v2;
	public GameObject[] buttons;
	public GameObject hand;
	public GameObject currentButton;
	private float savePosY;
	public GameObject touchTX;
	bool isScroll=true;
	void Start()
	{
		UIAlignment();
		init ();
	}
	void init()
	{
		string animationToolsName="an";
		int a =0;
		for (int i = 0; i <= buttons.Length-1; i++) {
			// Range(1, 12) gives 1 to 11. For 5 to 11, the face plays one of an1 to an4 but is
			// paused on a random frame; for example, a = 7 might pick an3 and freeze it, so on
			// average about 7 pens in 11 look still. For 1 to 4, the face keeps playing an1 to
			// an4.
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
			// Mouth frames run from 1 to 30, because the upper bound of the int Range is excluded.
			buttons [i].transform.FindChild ("mouse").GetComponent<tk2dSpriteAnimator> ().SetFrame (Random.Range (1, 31));
			// Pens are laid out 0.66 apart starting at x = 0.36, so the third pen (i = 2) sits at
			// 1.68. All pens rest at height -0.07.
			buttons [i].transform.localPosition = new Vector3 (0.36f + 0.66f * i, -0.07f, -2);
		}
		// currentButton must already be assigned. It is raised to 0.2, its mouth animates, and its
		// s sprite shows the selected pen1_2 image.
		currentButton.transform.localPosition=new Vector3(currentButton.transform.localPosition.x, 0.2f,-2);
		currentButton.transform.FindChild ("mouse").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (Random.Range (1, 31));
		currentButton.transform.FindChild ("s").GetComponent<tk2dSprite> ().SetSprite ("pen1_2");
		// The hand becomes a child of the chosen pen, so it follows that pen's raise and any later
		// moves.
		hand.transform.parent = currentButton.transform;
		hand.transform.localPosition = new Vector3 (0.147f, 0, 0);
	}
	void UIAlignment()
	{
		if (UIadaptation.getXY ().x >= UIadaptation.getXY ().y) {
			gameObject.transform.localScale = new Vector3(UIadaptation.getOnly ()*gameObject.transform.localScale.x, UIadaptation.getOnly ()*gameObject.transform.localScale.y, 1);
			transform.GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength /= UIadaptation.getOnly ();
			// The content starts 2 units low and rises back to 0 over one second with an
			// overshoot.
			transform.GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.localPosition -= new Vector3 (0, 2, 0);
			transform.GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.DOLocalMoveY (0, 1).SetEase (Ease.OutBack);


			// savePosY keeps the height that onUp and onUpPhoto return to. Unlike the frame and
			// second pen panels, this one is not moved to -4.5 here.
			savePosY=transform.localPosition.y;
			GetComponent<tk2dCameraAnchor>().enabled = false;

		}else{
			transform.GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength *= UIadaptation.getOnly ();
			transform.GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.localPosition -= new Vector3 (0, 2, 0);
			transform.GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.DOLocalMoveY (0, 1).SetEase (Ease.OutBack);
			savePosY = transform.localPosition.y;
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
				if(hit.transform.gameObject.name.Equals("panel_downPen1"))
				{
					isScroll=false;
					v2=Input.mousePosition;
				}
			}
		}
		else if(Input.GetMouseButtonUp(0))
		{
			Vector3 v3=Input.mousePosition;
			// A release within 10 pixels of the press recorded on the panel is a tap. A longer
			// move selects nothing.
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
			// Pressing the current pen again only re-sends its color, with no sound or animation
			// change.
			if(currentButton.Equals(button))
			{
				Color color = currentButton.GetComponent<tk2dSprite> ().color;
				Messenger.Broadcast<Color, int> ("color", color, 1);
				return;
			}
			AudioManagerScript.getInstance().playPen();
			currentButton.transform.DOKill(false);
			// The old pen drops back to the row's rest height of -0.07, its mouth stops, and its
			// sprite returns to pen1_1.
			currentButton.transform.DOLocalMoveY(-0.07f, 0.2f);
			currentButton.transform.FindChild("mouse").GetComponent<tk2dSpriteAnimator>().Stop();
			currentButton.transform.FindChild("s").GetComponent<tk2dSprite>().SetSprite("pen1_1");
		}

		Color color1 = button.GetComponent<tk2dSprite> ().color;
		// The trailing 1 marks the color as coming from this panel; the second pen panel sends 2
		// instead.
		Messenger.Broadcast<Color, int> ("color", color1, 1);
		button.transform.DOKill(false);
		button.transform.DOLocalMoveY(0.2f, 0.2f).SetEase(Ease.OutBack);
		currentButton = button;
		currentButton.transform.FindChild("mouse").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(Random.Range(1,31));
		currentButton.transform.FindChild("s").GetComponent<tk2dSprite>().SetSprite("pen1_2");
		hand.transform.parent = currentButton.transform;
		hand.transform.localPosition = new Vector3 (0.147f, 0, 0);
		// A touch effect is spawned 0.8 above the pen and destroyed after one second.
		GameObject go=Instantiate (touchTX, button.transform.position+new Vector3(0,0.8f,0), button.transform.localRotation);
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
		// The panel is deactivated only once the slide ends. DOKill first stops a running onUp
		// tween from fighting it.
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
