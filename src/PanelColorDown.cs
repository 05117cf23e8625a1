/*
 * Drives a row of colour pens: Start fits the panel to the screen and lays out the pens, and a
 * short tap on a pen selects it. Update records the press point and uses the release to decide
 * between a tap and a drag. A tap goes to onPress, which lowers the old pen, raises the new one,
 * moves the hand onto it and broadcasts normalColor or the pen's colour through Messenger.
 * currentButton is the state those steps share, and onUp and onDown slide the whole panel between
 * savePosY and -4.5.
 */
using UnityEngine;
using DG.Tweening;

public class PanelColorDown : MonoBehaviour
{

    private Vector2 v2;//按下位置

    public GameObject currentButton;
    public GameObject[] buttons;
    public GameObject hand;
    public GameObject touchTX;

    private float savePosY;

    private static TweenCallback completeCallback;

    bool isScroll = true;//判断是否滚动


    void Start()
    {
        UIAlignment();//ui对齐
        init();
    }

    /// <summary>
    /// If getXY's x is at least its y, the panel is scaled by getOnly and the visible scroll length
    /// is divided by it; otherwise only the scroll length is multiplied. Both branches lower the
    /// content by 2 units, store the panel's y in savePosY for onUp and onUpPhoto, and then disable
    /// the camera anchor.
    /// </summary>
    void UIAlignment()
    {
        if (UIadaptation.getXY().x >= UIadaptation.getXY().y)
        {
            // 缩放
            gameObject.transform.localScale = new Vector3(UIadaptation.getOnly() * gameObject.transform.localScale.x, UIadaptation.getOnly() * gameObject.transform.localScale.y, 1);
            //变更滚动区域
            transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength /= UIadaptation.getOnly();
            //偏移

            transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition -= new Vector3(0, 2, 0);
            savePosY = transform.localPosition.y;

            GetComponent<tk2dCameraAnchor>().enabled = false;


        }
        else {
            //变更滚动区域
            transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength *= UIadaptation.getOnly();

            //偏移
            transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition -= new Vector3(0, 2, 0);

            savePosY = transform.localPosition.y;

            GetComponent<tk2dCameraAnchor>().enabled = false;

        }
    }

    /// <summary>
    /// Slides the content container to y 0 over one second; both branches are identical, so the
    /// screen shape does not change the result.
    /// </summary>
    void UIAlignmentAfter()
    {
        if (UIadaptation.getXY().x >= UIadaptation.getXY().y)
        {
            transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.DOLocalMoveY(0, 1).SetEase(Ease.InOutCubic);
        }
        else
        {
            transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.DOLocalMoveY(0, 1).SetEase(Ease.InOutCubic);
        }
    }

    //初始化参数
    void init()
    {

        string aniName = "an";
        int aninum = 0;

        // Each pen draws aninum from 1 to 11, because int Random.Range excludes the top. For 5 to
        // 11 the face gets a random clip an1 to an4 and is paused on a random frame, so it stays
        // still. For 1 to 4 the clip of that number keeps playing, so about seven pens in eleven
        // are still.
        for (int i = 0; i <= buttons.Length - 1; i++)
        {
            aninum = UnityEngine.Random.Range(1, 12);
            aniName = "an" + aninum.ToString();

            if (aninum >= 5)
            {
                aniName = "an" + UnityEngine.Random.Range(1, 5).ToString(); ;
                buttons[i].transform.FindChild("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(aniName, UnityEngine.Random.Range(1, 20));
                buttons[i].transform.FindChild("face").GetComponent<tk2dSpriteAnimator>().Pause();
                buttons[i].transform.FindChild("face").GetComponent<tk2dSpriteAnimator>().SetFrame( UnityEngine.Random.Range(1, 20));
            }
            else {
                buttons[i].transform.FindChild("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(aniName, UnityEngine.Random.Range(1, 20));
            }
            buttons[i].transform.FindChild("mouse").GetComponent<tk2dSpriteAnimator>().SetFrame(UnityEngine.Random.Range(1, 31));
            // Pens sit 0.65 apart from x 1, so the fourth pen (i = 3) lands at 2.95, and all of
            // them rest at y -0.22.
            buttons[i].transform.localPosition = new Vector3(1 + 0.65f * i, -0.22f, -2);
        }


        // The pen selected in the scene is raised to 0.13, the same height onPress gives a newly
        // chosen pen.
        currentButton.transform.localPosition = new Vector3(currentButton.transform.localPosition.x, 0.13f, -2f);
        currentButton.transform.FindChild("mouse").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(UnityEngine.Random.Range(1, 31));
        currentButton.transform.FindChild("s").GetComponent<tk2dSprite>().SetSprite("pen3_2");
        hand.transform.parent = currentButton.transform;
        hand.transform.localPosition = new Vector3(0.161f, 0.02f, 0f);
    }


    void Update()
    {
        // A press only counts when the first hit is the object named panel_down; otherwise v2
        // keeps the last such press point.
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.gameObject.name.Equals("panel_down"))
                {
                    isScroll = false;
                    v2 = Input.mousePosition;
                }

            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            Vector3 v3 = Input.mousePosition;

            // A release within 10 pixels of the press is a tap; anything farther counts as a
            // scroll and selects nothing.
            if (Vector3.Distance(v2, v3) <= 10)
            {
                isScroll = false;

                Ray ray = Camera.main.ScreenPointToRay(v3);

                RaycastHit[] hits = Physics.RaycastAll(ray);

                // Only the first colorButton-tagged hit in the array is pressed, so overlapping
                // colliders still select one pen per tap.
                foreach (RaycastHit hit in hits)
                {
                    if (hit.transform.gameObject.tag.Equals("colorButton"))
                    {
                        onPress(hit.transform.gameObject);

                        break;
                    }
                }

            }
            else {
                isScroll = true;
            }

        }
    }

    /// <summary>
    /// With no current pen, the pen sound, the lowering and the pen3_1 swap are all skipped, and
    /// the pressed pen is simply selected.
    /// </summary>
    void onPress(GameObject button) {
        if (currentButton != null)
        {
            // Tapping the selected button sends its colour again (normalColor for buttonColor); no
            // sound, tween or effect plays.
            if (currentButton.Equals(button))
            {
                if (button.name.Equals("buttonColor"))
                {
                    Messenger.Broadcast("normalColor");
                    return;
                }
                Color c = currentButton.GetComponent<tk2dSprite>().color;
                Messenger.Broadcast<Color>("color", c);
                return;
            }

            AudioManagerScript.getInstance().playPen();

            // Killing tweens first keeps an unfinished raise from fighting the drop to -0.219,
            // which puts the pen back near init's -0.22 rest height.
            currentButton.transform.DOKill();
            currentButton.transform.DOLocalMoveY(-0.219f, 0.2f);



            if (currentButton.name.Equals("buttonColor"))
            {
                currentButton.transform.FindChild("s").GetComponent<tk2dSprite>().SetSprite("pen3_1");
            }
            else {
                
                // Only colour pens have their mouse animation stopped, because onPress never
                // starts one for buttonColor.
                currentButton.transform.FindChild("mouse").GetComponent<tk2dSpriteAnimator>().Stop();
                currentButton.transform.FindChild("s").GetComponent<tk2dSprite>().SetSprite("pen3_1"); 

            }
        }



        if (button.name.Equals("buttonColor"))
        {
            Messenger.Broadcast("normalColor");

            button.transform.DOKill();
            button.transform.DOLocalMoveY(0.13f, 0.2f).SetEase(Ease.InOutCubic);

            currentButton = button;

            currentButton.transform.FindChild("s").GetComponent<tk2dSprite>().SetSprite("pen3_2");
            hand.transform.parent = currentButton.transform;
            hand.transform.localPosition = new Vector3(0.161f, 0.02f, 0f);

            //触屏特效
            GameObject go = Instantiate(touchTX, button.transform.position + new Vector3(0, 1, 0),button.transform.localRotation);

            GameObject.Destroy(go, 1f);
        }
        else {
            //发送消息，让圆笔发生改变
            Color c = button.GetComponent<tk2dSprite>().color;
            Messenger.Broadcast<Color>("color", c);
            //点击颜色时，缓动到笔的后面

            button.transform.DOKill();
            button.transform.DOLocalMoveY(0.13f, 0.2f).SetEase(Ease.InOutCubic);

            currentButton = button;

            //播放静态笔触的
            currentButton.transform.FindChild("mouse").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(UnityEngine.Random.Range(1, 31));
            currentButton.transform.FindChild("s").GetComponent<tk2dSprite>().SetSprite("pen3_2");
            hand.transform.parent = currentButton.transform;
            hand.transform.localPosition = new Vector3(0.161f, 0.02f, 0f);


            //触屏特效
            GameObject go = Instantiate(touchTX, button.transform.position + new Vector3(0, 1, 0), button.transform.localRotation);

            GameObject.Destroy(go, 1f);

        }


    }

    /// <summary>
    /// Each slide first kills running tweens, so a new move replaces one already in progress rather
    /// than mixing with it.
    /// </summary>
    void onUp() {
        transform.DOKill();
        transform.DOLocalMoveY(savePosY, 0.5f).SetEase(Ease.InOutCubic);
    }

    void onDown()
    {
        transform.DOKill();
        transform.DOLocalMoveY(-4.5f, 0.5f);
    }

    void onDownPhoto()
    {
        transform.DOKill();
        // Apart from this empty completion callback, the move is the same as onDown.
        transform.DOLocalMoveY(-4.5f, 0.5f).OnComplete(
            () => {

            }
            );
    }

    void onUpPhoto()
    {
        transform.DOKill();
        transform.DOLocalMoveY(savePosY, 0.5f).SetEase(Ease.InOutCubic);
    }



}
