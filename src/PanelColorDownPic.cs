/*
 * Runs a row of picture buttons with the same press-and-release tap test as the colour panel. Here
 * the chosen button keeps bobbing, and its sprite name is broadcast as "pic" through Messenger.
 * Start aligns the panel, starts the first button bobbing, parks the panel at -4.5 and then
 * deactivates it. onDown and onDownPhoto slide it back down and deactivate it again.
 */
using UnityEngine;
using DG.Tweening;

public class PanelColorDownPic : MonoBehaviour
{
    private Vector2 v2;//按下位置

    public GameObject currentButton;

    private float savePosY;

    bool isScroll = true;//判断是否滚动


    void Start()
    {
        UIAlignment();//ui对齐
        init();

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike the colour panel, there is no content offset. savePosY is read before the panel is
    /// moved to -4.5, so onUp still returns it to its height in the scene.
    /// </summary>
    void UIAlignment()
    {
        if (UIadaptation.getXY().x >= UIadaptation.getXY().y)
        {
            // 缩放
            gameObject.transform.localScale = new Vector3(UIadaptation.getOnly() * gameObject.transform.localScale.x, UIadaptation.getOnly() * gameObject.transform.localScale.y, 1);
            //变更滚动区域
            transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength /= UIadaptation.getOnly();


            savePosY = transform.localPosition.y;

            GetComponent<tk2dCameraAnchor>().enabled = false;

            transform.localPosition = new Vector3(transform.localPosition.x, -4.5f, 0);
        }
        else
        {
            //变更滚动区域
            transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength *= UIadaptation.getOnly();

            savePosY = transform.localPosition.y;

            GetComponent<tk2dCameraAnchor>().enabled = false;

            transform.localPosition = new Vector3(transform.localPosition.x, -4.5f, 0);
        }


    }



    void init()
    {
        // The bob loops forever between currentButton's y in the scene and 0.238, taking 0.6
        // seconds each way.
        currentButton.transform.DOLocalMoveY(0.238f, 0.6f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

    }


    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.gameObject.name.Equals("panel_downPic"))
                {
                    isScroll = false;
                    v2 = Input.mousePosition;
                }

            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            Vector3 v3 = Input.mousePosition;

            // This is the same 10-pixel rule: shorter moves select a button, and longer ones count
            // as scrolling.
            if (Vector3.Distance(v2, v3) <= 10)
            {

                isScroll = false;
                Ray ray = Camera.main.ScreenPointToRay(v3);

                RaycastHit[] hits = Physics.RaycastAll(ray);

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

    void onPress(GameObject button)
    {
        if (currentButton != null)
        {
            // Tapping the picture that is already selected does nothing: it plays no sound and
            // sends no repeated pic message.
            if (currentButton.Equals(button))
            {
                return;
            }

            AudioManagerScript.getInstance().playPicSelect();
            currentButton.transform.DOKill();
            // The old button's bob is killed and it drops to 0.053, the same base the new button
            // is snapped to below.
            currentButton.transform.DOLocalMoveY(0.053f, 0.2f);


        }


        // The new button's tweens are killed and it is snapped to 0.053 first, so each bob cycle
        // starts from the same base.
        button.transform.DOKill();
        button.transform.localPosition = new Vector3(button.transform.localPosition.x, 0.053f, 0);
        button.transform.DOLocalMoveY(0.238f, 0.6f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

        //发送消息，切换图片
        Messenger.Broadcast<string>("pic", button.GetComponent<tk2dSprite>().CurrentSprite.name);

        currentButton = button;
    }

    void onUp()
    {
        transform.DOKill();
        transform.DOLocalMoveY(savePosY, 0.5f).SetEase(Ease.InOutCubic);
    }

    /// <summary>
    /// Both down handlers deactivate the panel only after the slide finishes, while onUp and
    /// onUpPhoto only move it and never reactivate it.
    /// </summary>
    void onDown()
    {
        transform.DOKill();
        transform.DOLocalMoveY(-4.5f, 0.5f).OnComplete(
            () =>
            {
                gameObject.SetActive(false);
            }
            );
    }

    void onDownPhoto()
    {
        transform.DOKill();
        transform.DOLocalMoveY(-4.5f, 0.5f).OnComplete(
            () =>
            {
                gameObject.SetActive(false);
            }
            );
    }

    void onUpPhoto()
    {
        transform.DOKill();
        transform.DOLocalMoveY(savePosY, 0.5f).SetEase(Ease.InOutCubic);
    }


}
