/*
 * Runs a screen where two animated characters idle beside two choice buttons and push them on
 * repeating clocks, while tapping a snail, a fish or rocks plays sounds and short animations.
 * Choosing a button (onSim or onTrad) locks input, stops both push loops, walks the chosen
 * character off beside a panel that slides in to x 0, and records the choice in Exchange.
 * colorGameSimRole or colorGameTradRole later return the characters to their resting x (-3.18 and
 * 3.17), restart the loops through onStartTimer and hand key input back through showDone. The
 * saveRole*PosY fields carry each character's y from exit to return.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class PanelSelectHard : MonoBehaviour
{

    public GameObject qiPaoInstantiate;
    public GameObject panel_selectColor;
    public GameObject wave;
    public GameObject buttonSim;
    public GameObject buttonTrad;
    public GameObject role1;
    public GameObject role2;
    public GameObject woniu;
    public GameObject fish;
    public GameObject fishContain;
    public GameObject rock1;
    public GameObject rock2;
    public GameObject timer;
    public GameObject timer2;

    public GameObject ca;
    private int button;

    private bool isDone = false;

    /// <summary>
    /// Resting y used when a character re-enters; colorGameCheck and the push loops overwrite these
    /// defaults with the character's real y.
    /// </summary>
    private float saveRole1PosY = -0.25f;
    private float saveRole2PosY = -0.62f;
    // Use this for initialization

    void Start()
    {
        UIAlignment();
        init();
    }

    /// <summary>
    /// Takes the second-to-last segment of persistentDataPath and compares it with the button's
    /// buttonDownSprite; on mismatch overSim runs.
    /// </summary>
    private void init()
    {
        string path = Application.persistentDataPath;
        int index = path.LastIndexOf('/');
        // Searches backward from just before the last '/', over all earlier characters. Example:
        // "/a/bc/d" gives index 5 and index2 2, so Substring(3, 2) is "bc".
        int index2 = path.LastIndexOf('/',index - 1,index);
        string projectFileName = path.Substring(index2 + 1,index - index2 - 1);
        string buttonDownSprite = GetComponent<tk2dButton>().buttonDownSprite;
        if (!projectFileName.Equals(buttonDownSprite))
        {
            overSim();
        }
    }

    private void overSim()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            ca.transform.position = new Vector3(0,10,-10);
        }
    }

    private void overTrad()
    {
        Destroy(ca);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void setCurrentGO()
    {
        // Key events are then routed to this object; onHome uses this to decide whether it or the
        // panel handles Escape.
        keyMonitor.getInstance().CurrentReceiver = gameObject;
    }

    void onKeyCode(KeyCode kc)
    {
        if (kc == KeyCode.Escape)
        {
            onHome();
        }
    }

    private void UIAlignment()
    {
        if (UIadaptation.getXY().x < UIadaptation.getXY().y)
        {
        }
    }

    private void onStartTimer()
    {
        // The looping z-scale tween serves only as a 5 second clock; OnStepComplete fires at the
        // end of every loop and starts one push by role1.
        timer.transform.DOScaleZ(1,5).SetLoops(-1).OnStepComplete(()=>
        {
            // The idle TweenPosition is switched off so it does not fight the DOTween move, and is
            // switched back on only after the role returns.
            role1.GetComponent<TweenPosition>().enabled = false;
            // The position before the push is captured per loop so the role walks back to exactly
            // where it stood.
            var v3 = role1.transform.localPosition;
            saveRole1PosY = v3.y;
            role1.transform.DOLocalMove(new Vector3(-2.94f,0.6f,0),0.8f).OnComplete(()=>
            {
                role1.GetComponent<tk2dSpriteAnimator>().Play("anPush");
                role1.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = (a, c) =>
                {
                    // The handler clears itself first so that finishing anNormal does not start
                    // another walk back.
                    role1.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = null;
                    role1.GetComponent<tk2dSpriteAnimator>().Play("anNormal");
                    role1.transform.DOLocalMove(v3, 0.8f).OnComplete(() =>
                    {
                        role1.GetComponent<TweenPosition>().enabled = true;
                    });
                };
                buttonSim.GetComponent<tk2dSpriteAnimator>().Play();
            });
        });
        // Same push sequence for role2 on a 4 second clock, aimed at buttonTrad.
        timer2.transform.DOScaleZ(1, 4).SetLoops(-1).OnStepComplete(() =>
        {
            role2.GetComponent<TweenPosition>().enabled = false;
            var v3 = role2.transform.localPosition;
            saveRole2PosY = v3.y;
            role2.transform.DOLocalMove(new Vector3(2.61f, 0.63f, 0), 0.8f).OnComplete(() =>
            {
                role2.GetComponent<tk2dSpriteAnimator>().Play("anPush");
                role2.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = (a,c)=>
                {
                    role2.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = null;
                    role2.GetComponent<tk2dSpriteAnimator>().Play("anNormal");
                    role2.transform.DOLocalMove(v3, 0.8f).OnComplete(() =>
                    {
                        role2.GetComponent<TweenPosition>().enabled = true;
                    });
                };
                buttonTrad.GetComponent<tk2dSpriteAnimator>().Play();
            });
        });


    }

    private void onWoNiu()
    {
        woniu.GetComponent<tk2dButton>().enabled = false;
        woniu.transform.DOPause();
        // The int overload excludes the maximum, so index is 1 or 2, choosing clip an1 or an2 and
        // the matching sound.
        int index = UnityEngine.Random.Range(1,3);
        AudioManagerScript.getInstance().playWoNiu(index);
        woniu.GetComponent<tk2dSpriteAnimator>().Play("an"+index.ToString());
        woniu.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = woniuComplete;

    }

    private void woniuComplete(tk2dSpriteAnimator a,tk2dSpriteAnimationClip c)
    {
        // an1 ends the reaction at once; an2 leads to a pause and then an3, whose completion falls
        // to the last branch and re-enables the snail.
        if (c.name.Equals("an1"))
        {
            woniu.GetComponent<tk2dButton>().enabled = true;
            woniu.transform.DOPlay();
        }
        else if (c.name.Equals("an2")) 
        {
            // The z-scale tween is used as a 2 second delay before an3.
            woniu.transform.DOScaleZ(1, 2).OnComplete(()=>
            {
                AudioManagerScript.getInstance().playWoNiu(3);
                woniu.GetComponent<tk2dSpriteAnimator>().Play("an3");
                woniu.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = woniuComplete;
            });
        }
        else
        {
            woniu.GetComponent<tk2dButton>().enabled = true;
            woniu.transform.DOPlay();
        }
    }

    private void onFish()
    {
        AudioManagerScript.getInstance().playFish();
        var go = fish.transform.FindChild("qipao").gameObject;
        // The bubble child restarts its own animation from frame 1 alongside the fish's clips.
        go.GetComponent<tk2dSpriteAnimator>().PlayFromFrame(1);
        fish.GetComponent<tk2dButton>().enabled = false;
        fishContain.transform.DOPause();
        fish.GetComponent<tk2dSpriteAnimator>().Play("an1");
        fish.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = fishComplete;
    }

    private void fishComplete(tk2dSpriteAnimator a, tk2dSpriteAnimationClip c)
    {
        // Sequence is an1, a 0.5 second pause, an2, then an3; input and the container's tweens
        // resume only once an2 finishes. Completion of an3 matches neither branch and does
        // nothing.
        if (c.name.Equals("an2"))
        {
            fish.GetComponent<tk2dSpriteAnimator>().Play("an3");
            fish.GetComponent<tk2dButton>().enabled = true;
            fishContain.transform.DOPlay();
        }
        else if (c.name.Equals("an1"))
        {
            fish.transform.DOScaleZ(1,0.5f).OnComplete(()=>
            {
                fish.GetComponent<tk2dSpriteAnimator>().Play("an2");
                fish.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = fishComplete;
            });
        }



    }

    void onHome()
    {
        AudioManagerScript.getInstance().playButton();
        // When this object holds key input the scene returns to "home"; otherwise Escape is
        // forwarded to the panel, which holds input while it is shown.
        if (keyMonitor.getInstance().CurrentReceiver.Equals(gameObject))
        {
            AudioManagerScript.getInstance().stopEffect(5);
            Application.LoadLevel("home");
        }else
        {
            panel_selectColor.SendMessage("onHome");
        }
    }

    private void onRock1()
    {
        AudioManagerScript.getInstance().playRock();
        var go = GameObject.Instantiate(qiPaoInstantiate);
        // The x offset is a random value in [-0.3, 0.3]; the bubble starts one unit above the
        // rock.
        go.transform.position = rock1.transform.position + new Vector3(-UnityEngine.Random.Range(-0.3f,0.3f),1,0);
        // The float overload can return anything from 0.3 to 1 inclusive, giving bubbles of
        // varying size.
        float s = UnityEngine.Random.Range(0.3f,1);
        go.transform.localScale = new Vector3(s,s,1);
        // Each tap creates a new bubble, so fast taps can overlap; each is removed after 1.5
        // seconds.
        GameObject.Destroy(go,1.5f);
    }

    private void onRock2()
    {
        AudioManagerScript.getInstance().playRock();
        var go = GameObject.Instantiate(qiPaoInstantiate);
        go.transform.position = rock2.transform.position + new Vector3(-UnityEngine.Random.Range(-0.3f, 0.3f), 1, 0);
        float s = UnityEngine.Random.Range(0.3f,1);
        go.transform.localScale = new Vector3(s,s,1);
        GameObject.Destroy(go, 1.5f);
    }

    private void onSim()
    {
        AudioManagerScript.getInstance().stopEffect(5);
        AudioManagerScript.getInstance().playEffect(3);
        AudioManagerScript.getInstance().playSelectButton();
        // Must run before the DOKill calls below, while a role still sitting at its resting x has
        // its y recorded.
        colorGameCheck();
        buttonSim.transform.DOPause();
        buttonTrad.transform.DOPause();
        button = 1;
        buttonSim.GetComponent<tk2dSpriteAnimator>().PlayFromFrame(8);
        LockScreen.getInstance().lockAll();
        Exchange.selectColorTorSfromWhere = "colorGameSim";
        // Killing without completing skips the pending OnComplete callbacks, so a push in progress
        // never walks its role back.
        timer.transform.DOKill(false);
        role1.transform.DOKill(false);
        // A push's completion handler would walk the role back on screen after its exit clip.
        role1.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = null;
        role1.GetComponent<TweenPosition>().enabled = false;
        // A negative x scale flips the role to face the other way for the short step toward -4.53.
        role1.transform.localScale = new Vector3(-1,1,1);
        role1.GetComponent<tk2dSpriteAnimator>().Play("anNormal");
        role1.transform.DOLocalMoveX(-4.53f,0.3f).OnComplete(()=>
        {
            AudioManagerScript.getInstance().playSelectColorPaper();
            // The panel is placed one screen-width off to the left and slides to 0 over 2 seconds
            // while role1 walks 9.6 right over the same time, so both move together.
            panel_selectColor.transform.localPosition = new Vector3(-9.6f,panel_selectColor.transform.localPosition.y,0);
            panel_selectColor.transform.DOLocalMoveX(0,2).OnComplete(()=>
            {
                LockScreen.getInstance().unlockAll();
                panel_selectColor.SendMessage("showDone");
                // Marks that no selection is in progress; only this assignment clears the value
                // set above.
                button = 0;
            });
            role1.transform.localScale = new Vector3(1,1,1);
            role1.GetComponent<tk2dSpriteAnimator>().Play("anOut");
            role1.transform.DOLocalMoveX(9.6f + role1.transform.localPosition.x, 2);
        });

        // The other role also has its loop stopped and steps 3.2 to the right over 1 second.
        timer2.transform.DOKill(false);
        role2.transform.DOKill(false);
        role2.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = null;
        role2.transform.localScale = new Vector3(-1,1,1);
        role2.GetComponent<tk2dSpriteAnimator>().Play("anNormal");
        role2.GetComponent<TweenPosition>().enabled = false;
        role2.transform.DOLocalMoveX(role2.transform.localPosition.x + 3.2f,1);

    }

    private void onTrad()
    {
        AudioManagerScript.getInstance().stopEffect(5);
        AudioManagerScript.getInstance().playEffect(4);
        AudioManagerScript.getInstance().playSelectButton();
        colorGameCheck();
        buttonSim.transform.DOPause();
        buttonTrad.transform.DOPause();
        button = 2;
        buttonTrad.GetComponent<tk2dSpriteAnimator>().PlayFromFrame(8);
        LockScreen.getInstance().lockAll();
        // Mirror of onSim: role2 steps to x 4.23, the panel enters from +9.6, role2 walks 9.6 left
        // while role1 steps 3.2 left.
        Exchange.selectColorTorSfromWhere = "colorGameTrad";
        timer2.transform.DOKill(false);
        role2.transform.DOKill(false);
        role2.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = null;
        role2.GetComponent<TweenPosition>().enabled = false;
        role2.transform.localScale = new Vector3(-1, 1, 1);
        role2.GetComponent<tk2dSpriteAnimator>().Play("anNormal");
        role2.transform.DOLocalMoveX(4.23f, 0.3f).OnComplete(() =>
        {
            AudioManagerScript.getInstance().playSelectColorPaper();
            panel_selectColor.transform.localPosition = new Vector3(9.6f, panel_selectColor.transform.localPosition.y, 0);
            panel_selectColor.transform.DOLocalMoveX(0, 2).OnComplete(() =>
            {
                LockScreen.getInstance().unlockAll();
                panel_selectColor.SendMessage("showDone");
                button = 0;
            });

            role2.transform.localScale = new Vector3(1, 1, 1);
            role2.GetComponent<tk2dSpriteAnimator>().Play("anOut");
            role2.transform.DOLocalMoveX(role2.transform.localPosition.x - 9.6f, 2);
        });

        timer.transform.DOKill(false);
        role1.transform.DOKill(false);
        role1.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = null;
        role1.transform.localScale = new Vector3(-1, 1, 1);
        role1.GetComponent<tk2dSpriteAnimator>().Play("anNormal");
        role1.GetComponent<TweenPosition>().enabled = false;
        role1.transform.DOLocalMoveX(role1.transform.localPosition.x - 3.2f, 1);
    }

    /// <summary>
    /// Unlocks input taken by lockAll, reclaims key input for this object and starts looping effect
    /// 5, which onHome, onSim and onTrad stop.
    /// </summary>
    private void showDone()
    {
        LockScreen.getInstance().unlockAll();
        setCurrentGO();
        AudioManagerScript.getInstance().playEffect(5);
    }

    private void colorGameTradRole()
    {
        buttonSim.transform.DOPause();
        buttonTrad.transform.DOPause();

        role2.transform.localScale = new Vector3(1, 1, 1);
        role2.GetComponent<tk2dSpriteAnimator>().Play("anIn");
        role2.GetComponent<TweenPosition>().enabled = false;
        // Role2 left toward the left in onTrad, so it comes back from the left, walks to 4.33 over
        // 2 seconds, then steps back to its resting x 3.17.
        role2.transform.localPosition = new Vector3(-5.2700005f,saveRole2PosY,0);
        role2.transform.DOLocalMoveX(4.33f,2).OnComplete(()=>
        {
            role2.GetComponent<tk2dSpriteAnimator>().Play("anNormal");

            // Only after role2 is back at rest are the push loops restarted and input released;
            // starting the loops earlier could begin a push during the entrance.
            role2.transform.DOLocalMoveX(3.17f,0.3f).OnComplete(()=>
            {
                role2.GetComponent<TweenPosition>().enabled = true;
                onStartTimer();
                showDone();
            });
        });

        role1.transform.localScale = new Vector3(1, 1, 1);
        role1.GetComponent<tk2dSpriteAnimator>().Play("anNormal");
        role1.GetComponent<TweenPosition>().enabled = false;
        role1.transform.localPosition = new Vector3(-6.18f,saveRole1PosY,0);
        // Role1 waits 1 second and then takes 1 second, finishing together with the first stage of
        // role2's 2 second entrance.
        role1.transform.DOLocalMoveX(-3.18f,1).SetDelay(1).OnComplete(()=>
        {
            role1.GetComponent<TweenPosition>().enabled = true;
        });
    }

    private void colorGameSimRole() 
    {
        buttonSim.transform.DOPause();
        buttonTrad.transform.DOPause();

        role1.transform.localScale = new Vector3(1, 1, 1);
        role1.GetComponent<tk2dSpriteAnimator>().Play("anIn");
        role1.GetComponent<TweenPosition>().enabled = false;
        // Mirror of colorGameTradRole: role1 left toward the right, so it returns from x 5.78 to
        // -3.82, then steps to its resting x -3.18.
        role1.transform.localPosition = new Vector3(5.7800007f,saveRole1PosY,0);
        role1.transform.DOLocalMoveX(-3.82f,2).OnComplete(()=>
        {
            role1.GetComponent<tk2dSpriteAnimator>().Play("anNormal");

            role1.transform.DOLocalMoveX(-3.18f, 0.3f).OnComplete(() =>
            {
                role1.GetComponent<TweenPosition>().enabled = true;
                onStartTimer();
                showDone();
            });
        });

        role2.transform.localScale = new Vector3(1, 1, 1);
        role2.GetComponent<tk2dSpriteAnimator>().Play("anNormal");
        role2.GetComponent<TweenPosition>().enabled = false;
        role2.transform.localPosition = new Vector3(6.17f, saveRole2PosY, 0);
        role2.transform.DOLocalMoveX(3.17f, 1).SetDelay(1).OnComplete(() =>
        {
            role2.GetComponent<TweenPosition>().enabled = true;
        });
    }

    /// <summary>
    /// Records a role's y only when its x equals its resting x exactly. A role caught mid-push, for
    /// example at -2.94, keeps the y already saved by its push loop.
    /// </summary>
    private void colorGameCheck()
    {
        var v3 = role1.transform.localPosition;
        if (v3.x.Equals(-3.18f))
        {
            saveRole1PosY = role1.transform.localPosition.y;
        }
        var v3_1 = role2.transform.localPosition;
        if (v3_1.x.Equals(3.17f))
        {
            saveRole2PosY = role2.transform.localPosition.y;
        }
    }
}
