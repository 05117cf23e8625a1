/*
 * Runs the screen for choosing between two colouring modes. Two roles idle beside buttonSim and
 * buttonTrad and walk over to press them on a clock, and woniu, fish and the rocks react to taps
 * with clips, sounds and bubbles. Start lays out the scene and then, depending on
 * Exchange.selectColorTorSfromWhere, sets up ads, sound and key focus before init starts the
 * looping tweens. onSim and onTrad lock input, kill the role tweens, walk the roles off and slide
 * a picker panel in. colorGameSimRole and colorGameTradRole walk the roles back and finish through
 * onStartTimer and showDone. saveRole1PosY and saveRole2PosY carry each role's resting height
 * between these phases.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class PanelST : MonoBehaviour
{
	
	/// <summary>
	/// Prefab for the dialog that onPanelRestShow creates; a new copy is made on each request and
	/// destroyed only when the dialog reports "quit".
	/// </summary>
	public GameObject panelExitInstantiate;
	public GameObject panel_pos;
	/// <summary>
	/// Bubble prefab; every copy spawned in this class is destroyed 1.5 seconds after it is
	/// created.
	/// </summary>
	public GameObject qiPaoInstantiate;
	public GameObject panel_selectColor;
	public GameObject panel_selectColorNew;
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
	/// <summary>
	/// timer and timer2 carry only the scale tweens that act as repeating clocks for the two roles'
	/// button pushes.
	/// </summary>
	public GameObject timer;
	public GameObject timer2;

	private int button;

	/// <summary>
	/// Resting heights the roles return to when they walk back in. Each push tick and
	/// colorGameCheck overwrite them, so the starting values matter only until the first update.
	/// </summary>
	private float saveRole1PosY=-0.25f;
	private float saveRole2PosY=-0.62f;

	private Color colorStart = new Color((float)88 / (float)255, (float)114 / (float)255, (float)148 / (float)255, 1);
	
	private Color colorEnd = new Color((float)88 / (float)255, (float)114 / (float)255, (float)148 / (float)255, 0);

	void Start ()
	{
		System.GC.Collect ();

		UIAlignment ();

		init ();
	}

    /// <summary>
    /// Ad-controller callback that hides the banner, forbids further rest requests and marks a
    /// dialog as showing before it opens the exit panel.
    /// </summary>
    private void onPanelRestShow()
    {
        ADControl.getInstance().hideBanner(true);
        ADControl.getInstance().IsCanShowRest = false;
        ADControl.getInstance().IsShow = true;
        GameObject panelExit = Instantiate(panelExitInstantiate);
        panelExit.GetComponent<PanelExit>().initDelegate("xiuxi", delegate(string paras)
        {
            ADControl.getInstance().IsShow = false;

            // Any other result only clears IsShow, so the dialog stays open and the banner stays
            // hidden.
            if (paras.Equals("quit"))
            {
                ADControl.getInstance().showBanner(ADALIGN.TOP);
                ADControl.getInstance().IsCanShowRest = true;
                Destroy(panelExit);
            }
        });
    }

	private void init ()
	{
		// Yoyo loop: woniu goes to x 0.27 over 5 s and back, forever. Each leg end flips the x
		// scale, so the sprite turns to face its next direction.
		woniu.transform.DOLocalMoveX (0.27f, 5).SetLoops (-1, LoopType.Yoyo).OnStepComplete (delegate {
			woniu.transform.localScale = new Vector3 (-woniu.transform.localScale.x, 1, 1);
		});

		fish.GetComponent<tk2dSpriteAnimator> ().Play ("an3");

		fishContain.transform.DOLocalMoveX (-1.33f, 4).SetEase (Ease.InOutQuad).SetLoops (-1, LoopType.Yoyo).OnStepComplete (delegate {
			fishContain.transform.localScale = new Vector3 (-fishContain.transform.localScale.x, 1, 1);
		});

		// The Z-scale tween does nothing visible in this 2D scene; it serves as a repeating 0.8 s
		// clock whose OnStepComplete spawns one bubble per loop. onSim, onTrad and colorGame*Role
		// pause it, and showDone resumes it.
		buttonSim.transform.DOScaleZ (1, 0.8f).SetLoops (-1).OnStepComplete (delegate {

			GameObject tem = Instantiate(qiPaoInstantiate);

			float size=UnityEngine.Random.Range(0.3f,1);

			tem.transform.localScale=new Vector3(size,size,1);

			// Example: with Range giving 1.0, the bubble appears 1.0 right of and 1 above role1.
			tem.transform.position=role1.transform.position+new Vector3(UnityEngine.Random.Range(0.8f,1.3f),1,0);

			Destroy(tem,1.5f);
			
		});
		
		// The 1 s start delay and the 1 s period keep role2's bubbles out of step with role1's 0.8
		// s bubbles.
		buttonTrad.transform.DOScaleZ (1, 1).SetLoops (-1).SetDelay(1).OnStepComplete (delegate {

			GameObject tem = Instantiate(qiPaoInstantiate);

            float size=UnityEngine.Random.Range(0.3f,1);

            tem.transform.localScale=new Vector3(size,size,1);

			tem.transform.position=role2.transform.position+new Vector3(-UnityEngine.Random.Range(0.3f,0.8f),0.8f,0);
			
			Destroy(tem,1.5f);
			
		});

	}

	void Update ()
	{


	}

	private void setCurrentGO ()
	{
		// onHome compares against this receiver to decide whether Escape leaves the scene or is
		// passed on to a picker panel.
		keyMonitor.getInstance ().CurrentReceiver = this.gameObject;
	}

	private void onKeyCode (KeyCode kc)
	{

		if (kc == KeyCode.Escape) {
			onHome ();
		}

	}

	private void UIAlignment ()
	{

		// Width at least as large as height: only the wave is stretched vertically. Otherwise
		// panel_pos is rescaled and moved by the same factor.
		if (UIadaptation.getXY ().x >= UIadaptation.getXY ().y) {
            
			wave.transform.localScale = new Vector3 (1, UIadaptation.getOnly (), 1);

		} else {

			// Both axes take the old x scale times getOnly, so the panel ends up uniformly scaled
			// whatever its previous y scale was.
			panel_pos.transform.localScale = new Vector3 (panel_pos.transform.localScale.x * UIadaptation.getOnly (), panel_pos.transform.localScale.x * UIadaptation.getOnly (), 1);

			// The camera anchor is switched off so it no longer positions the panel that the next
			// line places by hand; the wave's anchor is disabled in both cases.
			panel_pos.gameObject.GetComponent<tk2dCameraAnchor> ().enabled = false;

			panel_pos.gameObject.transform.localPosition = new Vector3 (0, panel_pos.transform.localPosition.y * UIadaptation.getOnly (), 0);

		}

		wave.GetComponent<tk2dCameraAnchor> ().enabled = false;

		// The string names the screen the player came from. Only the "home" case subscribes this
		// panel's own rest handler, takes key focus and starts the role push clocks. The picker
		// cases leave those to the role return sequences.
		if (Exchange.selectColorTorSfromWhere.Equals ("home")) {

            ADControl.getInstance().IsCanShowRest = true;

            ADControl.getInstance().showBanner(ADALIGN.TOP);

            // onHome, onSim and onTrad remove this with a fresh delegate instance. That works
            // because delegate removal matches on target and method.
            ADControl.getInstance().PanelRestShowCallBack += new ADControl.panelRestShow(onPanelRestShow);

            AudioManagerScript.getInstance().playEffect(5);

			setCurrentGO ();

			onStartTimer ();
            
            GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen", TableScreenEnum.SELECT_COLOR_FROM_HOME);
		
        }else if(Exchange.selectColorTorSfromWhere.Equals("colorGameTrad")){

            // Back from a picker: the rest callback goes to that picker's component instead of
            // this panel's handler.
            ADControl.getInstance().IsCanShowRest = true;

            ADControl.getInstance().showBanner(ADALIGN.TOP);
            ADControl.getInstance().PanelRestShowCallBack += new ADControl.panelRestShow(panel_selectColor.GetComponent<PanelSelectColor>().onPanelRestShow);

            GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen", TableScreenEnum.SELECT_COLOR_FROM_PLAY);
        }
        else if (Exchange.selectColorTorSfromWhere.Equals("colorGameSim"))
        {

            ADControl.getInstance().IsCanShowRest = true;

            ADControl.getInstance().showBanner(ADALIGN.TOP);
            ADControl.getInstance().PanelRestShowCallBack += new ADControl.panelRestShow(panel_selectColorNew.GetComponent<PanelSelectColorNew>().onPanelRestShow);
        
        GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen", TableScreenEnum.SELECT_COLOR_FROM_PLAY);
        }
	}

	private void onStartTimer ()
	{

		// Every 5 s role1 stops its idle TweenPosition, walks to (-2.94, 0.6) in 0.8 s, plays
		// anPush and presses buttonSim.
		timer.transform.DOScaleZ (1, 5).SetLoops (-1).OnStepComplete (delegate {

			role1.GetComponent<TweenPosition> ().enabled = false;

			Vector3 v3 = role1.transform.localPosition;

            // Recording the y here means a later walk-in reuses the height the role actually had
            // at that moment.
            saveRole1PosY = v3.y;

			role1.transform.DOLocalMove (new Vector3 (-2.94f, 0.6f, 0), 0.8f).OnComplete (delegate {

				role1.GetComponent<tk2dSpriteAnimator> ().Play ("anPush");

				// The handler clears itself on its first run so it fires once per push, then
				// returns the role to v3, the position captured on this tick.
				role1.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = delegate(tk2dSpriteAnimator a,tk2dSpriteAnimationClip c){

					role1.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = null;

					role1.GetComponent<tk2dSpriteAnimator> ().Play("anNormal");

					role1.transform.DOLocalMove (v3, 0.8f).OnComplete (delegate {
						
						role1.GetComponent<TweenPosition> ().enabled = true;
						
					});

				};

				buttonSim.GetComponent<tk2dSpriteAnimator> ().Play ();

			});

		});

		// Same cycle for role2 with a 4 s period and target (2.61, 0.63), pressing buttonTrad.
		timer2.transform.DOScaleZ (1, 4).SetLoops (-1).OnStepComplete (delegate {

			role2.GetComponent<TweenPosition> ().enabled = false;

			Vector3 v3 = role2.transform.localPosition;

            saveRole2PosY = v3.y;

			role2.transform.DOLocalMove (new Vector3 (2.61f, 0.63f, 0), 0.8f).OnComplete (delegate {
				
				role2.GetComponent<tk2dSpriteAnimator> ().Play ("anPush");
				
				role2.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = delegate(tk2dSpriteAnimator a,tk2dSpriteAnimationClip c){
					
					role2.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = null;
					
					role2.GetComponent<tk2dSpriteAnimator> ().Play("anNormal");
					
					role2.transform.DOLocalMove (v3, 0.8f).OnComplete (delegate {
						
						role2.GetComponent<TweenPosition> ().enabled = true;
						
					});
					
				};

				buttonTrad.GetComponent<tk2dSpriteAnimator> ().Play ();
				
			});
			
		});

	}

	private void onWoNiu ()
	{
		// The button stays disabled until woniuComplete re-enables it, so taps during a clip are
		// ignored.
		woniu.GetComponent<tk2dButton> ().enabled = false;

		woniu.transform.DOPause ();

		// The integer overload excludes the upper bound, so temNum is 1 or 2 and picks clip an1 or
		// an2.
		int temNum = UnityEngine.Random.Range (1, 3);

		AudioManagerScript.getInstance().playWoNiu(temNum);

		woniu.GetComponent<tk2dSpriteAnimator> ().Play ("an" + temNum);
        
        woniu.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = woniuComplete;
	}

    private void woniuComplete(tk2dSpriteAnimator a, tk2dSpriteAnimationClip c)
    {

        // an1 ends the reaction. an2 waits 2 s, using the Z-scale tween as a delay, then plays an3
        // with sound 3. Completion of an3 falls to the last branch, which resumes walking.
        if (c.name.Equals("an1"))
        {

            woniu.GetComponent<tk2dButton>().enabled = true;

            woniu.transform.DOPlay();

        }
        else if (c.name.Equals("an2"))
        {

            woniu.transform.DOScaleZ(1, 2).OnComplete(delegate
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

	private void onFish ()
	{
		AudioManagerScript.getInstance().playFish ();

        // The child bubble animator restarts from frame 1 on every tap.
        GameObject tem=(fish.transform.FindChild("qipao")).gameObject;

        tem.GetComponent<tk2dSpriteAnimator>().PlayFromFrame(1);

		fish.GetComponent<tk2dButton> ().enabled = false;

		fishContain.transform.DOPause ();

		// Sequence: an1, then a 0.5 s wait, then an2, then an3 with the button and swimming back
		// on. fishComplete keeps re-registering itself to drive each step.
		fish.GetComponent<tk2dSpriteAnimator> ().Play ("an1");

		fish.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = fishComplete;
	}

	private void fishComplete (tk2dSpriteAnimator a, tk2dSpriteAnimationClip c)
	{
		// Finishing an2 ends the reaction; an3 is the clip init starts for normal swimming.
		if (c.name.Equals ("an2")) {

			fish.GetComponent<tk2dSpriteAnimator> ().Play ("an3");

			fish.GetComponent<tk2dButton> ().enabled = true;
						
			fishContain.transform.DOPlay ();
						
		} else if (c.name.Equals ("an1")) {
			
			fish.transform.DOScaleZ(1,0.5f).OnComplete (delegate {
				
				fish.GetComponent<tk2dSpriteAnimator> ().Play ("an2");

				fish.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = fishComplete;
			
			});

		}

	}

	private void onHome ()
	{
		AudioManagerScript.getInstance().playButton();

        // Only when this panel holds focus does Escape leave the scene. It first stores both
        // pickers' scroll offsets in Exchange, drops the rest subscription and stops effect 5
        // before loading "home".
        if (keyMonitor.getInstance().CurrentReceiver.Equals(this.gameObject))
        {
            Exchange.selectColorContentY1 = panel_selectColor.transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition.y;
            Exchange.selectColorContentY2 = panel_selectColorNew.transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition.y;
            ADControl.getInstance().PanelRestShowCallBack -= new ADControl.panelRestShow(onPanelRestShow);
            AudioManagerScript.getInstance().stopEffect(5);
            Application.LoadLevel("home");
        }
        else if (keyMonitor.getInstance().CurrentReceiver.Equals(panel_selectColor))
        {

            panel_selectColor.SendMessage("onHome");
        }
        else
        {

            // Any receiver other than this panel or panel_selectColor is treated as
            // panel_selectColorNew.
            panel_selectColorNew.SendMessage("onHome");
        }
	}

	private void onRock1 ()
	{
		AudioManagerScript.getInstance().playRock();

		GameObject temQiPao = Instantiate (qiPaoInstantiate);

		// The negated range still spans -0.3 to 0.3, so the bubble lands up to 0.3 either side of
		// the rock and 1 above it.
		temQiPao.transform.position = rock1.transform.position + new Vector3 (-UnityEngine.Random.Range (-0.3f, 0.3f), 1, 0);

		float size = UnityEngine.Random.Range (0.3f, 1);

		temQiPao.transform.localScale = new Vector3 (size, size, 1);

		Destroy (temQiPao, 1.5f);
	}

	private void onRock2 ()
	{
		AudioManagerScript.getInstance().playRock();

		GameObject temQiPao = Instantiate (qiPaoInstantiate);
		
		temQiPao.transform.position = rock2.transform.position + new Vector3 (-UnityEngine.Random.Range (-0.3f, 0.3f), 1, 0);

		float size = UnityEngine.Random.Range (0.3f, 1);
		
		temQiPao.transform.localScale = new Vector3 (size, size, 1);

		Destroy (temQiPao, 1.5f);
	}

	private void onSim ()
	{
        // Rest dialogs are blocked during the transition; colorGameSimRole re-subscribes the
        // handler.
        ADControl.getInstance().IsCanShowRest = false;

        ADControl.getInstance().PanelRestShowCallBack -= new ADControl.panelRestShow(onPanelRestShow);

        AudioManagerScript.getInstance().stopEffect(5);

        AudioManagerScript.getInstance().playEffect(3);

        AudioManagerScript.getInstance().playSelectButton();

		// Must run before the tweens are killed, while role positions still show whether each role
		// is resting at home.
		colorGameCheck ();

		buttonSim.transform.DOPause ();

		buttonTrad.transform.DOPause ();

		button = 1;

		buttonSim.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (8);

		LockScreen.getInstance ().lockAll ();

		// A later visit to this screen reads this value in UIAlignment and takes the picker
		// branch.
		Exchange.selectColorTorSfromWhere = "colorGameSim";

		// DOKill(false) stops the clock and any push walk without completing them, so their
		// OnComplete callbacks never run.
		timer.transform.DOKill (false);

		role1.transform.DOKill (false);

		// A push's completion handler would walk the role back on screen after its exit clip.
		role1.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = null;

		role1.GetComponent<TweenPosition> ().enabled = false;

		role1.transform.localScale = new Vector3 (-1, 1, 1);

		role1.GetComponent<tk2dSpriteAnimator> ().Play ("anNormal");

		// role1, flipped to face left, steps to x -4.53. Then the picker starts at x -9.6 and
		// slides to 0 over 2 s.
		role1.transform.DOLocalMoveX (-4.53f, 0.3f).OnComplete (delegate {

            AudioManagerScript.getInstance ().playSelectColorPaper ();

			panel_selectColorNew.transform.localPosition=new Vector3(-9.6f,panel_selectColorNew.transform.localPosition.y,0);
            
			panel_selectColorNew.transform.DOLocalMoveX(0,2).OnComplete(delegate {

				LockScreen.getInstance().unlockAll();

				// The picker is told it has arrived only after the screen is unlocked.
				panel_selectColorNew.SendMessage("showDone");

				button = 0;
			
			});

			role1.transform.localScale = new Vector3 (1, 1, 1);

			role1.GetComponent<tk2dSpriteAnimator> ().Play ("anOut");

			// role1 walks right 9.6 units in the same 2 s the panel travels 9.6, so the two move
			// in step. Example: from -4.53 it ends at 5.07.
			role1.transform.DOLocalMoveX(9.6f+role1.transform.localPosition.x,2);

		});

		timer2.transform.DOKill (false);

		role2.transform.DOKill (false);

		role2.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = null;

		role2.transform.localScale = new Vector3 (-1, 1, 1);

		role2.GetComponent<tk2dSpriteAnimator> ().Play ("anNormal");
	
		role2.GetComponent<TweenPosition> ().enabled = false;

		// role2 only steps 3.2 right in 1 s and stays in view.
		role2.transform.DOLocalMoveX (role2.transform.localPosition.x + 3.2f, 1);
	}

	private void onTrad ()
    {
        ADControl.getInstance().IsCanShowRest = false;

        ADControl.getInstance().PanelRestShowCallBack -= new ADControl.panelRestShow(onPanelRestShow);
        
        AudioManagerScript.getInstance().stopEffect(5);

        AudioManagerScript.getInstance().playEffect(4);

        AudioManagerScript.getInstance().playSelectButton();

		colorGameCheck ();

		buttonSim.transform.DOPause ();

		buttonTrad.transform.DOPause ();

		button = 2;

		buttonTrad.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (8);

		LockScreen.getInstance ().lockAll ();

		Exchange.selectColorTorSfromWhere = "colorGameTrad";

		// Mirror of onSim: role2 leads, the picker enters from x 9.6, and role1 steps 3.2 left.
		timer2.transform.DOKill (false);

		role2.transform.DOKill (false);

		role2.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = null;

		role2.GetComponent<TweenPosition> ().enabled = false;

		role2.transform.localScale = new Vector3 (-1, 1, 1);

		role2.GetComponent<tk2dSpriteAnimator> ().Play ("anNormal");

		role2.transform.DOLocalMoveX (4.23f, 0.3f).OnComplete (delegate {

            AudioManagerScript.getInstance().playSelectColorPaper();
 
            panel_selectColor.transform.localPosition=new Vector3(9.6f,panel_selectColor.transform.localPosition.y,0);

		    panel_selectColor.transform.DOLocalMoveX(0,2).OnComplete(delegate {
			            
                        LockScreen.getInstance().unlockAll();

                        panel_selectColor.SendMessage("showDone");

                        button=0;

                        });

			role2.transform.localScale = new Vector3 (1, 1, 1);

			role2.GetComponent<tk2dSpriteAnimator> ().Play ("anOut");

		    // Example: from 4.23 role2 ends at -5.37, which is off the left side, matching the
		    // -5.27 start in colorGameTradRole.
		    role2.transform.DOLocalMoveX (role2.transform.localPosition.x-9.6f, 2);

		});

		timer.transform.DOKill (false);

		role1.transform.DOKill (false);

		role1.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = null;

		role1.transform.localScale = new Vector3 (-1, 1, 1);

		role1.GetComponent<tk2dSpriteAnimator> ().Play ("anNormal");

		role1.GetComponent<TweenPosition> ().enabled = false;

		role1.transform.DOLocalMoveX (role1.transform.localPosition.x-3.2f, 1);
	}

	/// <summary>
	/// Common end of a return: unlocks input, resumes the bubble clocks paused during the picker,
	/// takes key focus back and restarts effect 5.
	/// </summary>
	private void showDone ()
	{
		LockScreen.getInstance ().unlockAll ();

		// The bubble timers, paused while a picker was open, run again.
		buttonSim.transform.DOPlay ();

		buttonTrad.transform.DOPlay ();

		setCurrentGO ();

        AudioManagerScript.getInstance().playEffect(5); 
	}

	private void colorGameTradRole ()
	{
        // Reverses onTrad. role2 re-enters from the left at its saved height, overshoots to 4.33,
        // then settles at its home x 3.17. Only then are the push clocks restarted and showDone
        // called.
        ADControl.getInstance().PanelRestShowCallBack += new ADControl.panelRestShow(onPanelRestShow);

		buttonSim.transform.DOPause ();

		buttonTrad.transform.DOPause ();

		//回来

		role2.transform.localScale = new Vector3 (1, 1, 1);

		role2.GetComponent<tk2dSpriteAnimator> ().Play ("anIn");

		role2.GetComponent<TweenPosition> ().enabled = false;

		role2.transform.localPosition = new Vector3 (-5.2700005f, saveRole2PosY, 0);

		role2.transform.DOLocalMoveX (4.33f, 2).OnComplete (delegate {

				role2.GetComponent<tk2dSpriteAnimator> ().Play ("anNormal");

				role2.transform.DOLocalMoveX (3.17f, 0.3f).OnComplete (delegate {

						role2.GetComponent<TweenPosition> ().enabled = true;

						onStartTimer ();

						showDone ();
					
				});

		});
		
		//切进

		role1.transform.localScale = new Vector3 (1, 1, 1);
		
		role1.GetComponent<tk2dSpriteAnimator> ().Play ("anNormal");
		
		role1.GetComponent<TweenPosition> ().enabled = false;
		
		// role1 starts off the left side and waits 1 s before its 1 s walk to home x -3.18.
		role1.transform.localPosition = new Vector3 (-6.18f, saveRole1PosY, 0);
		
		role1.transform.DOLocalMoveX (-3.18f, 1).SetDelay(1).OnComplete (delegate {
			
			role1.GetComponent<TweenPosition> ().enabled = true;
			
		});

	}

	private void colorGameSimRole ()
	{
        // Reverses onSim: role1 comes back from the right side, since onSim sent it off that way.
        ADControl.getInstance().PanelRestShowCallBack += new ADControl.panelRestShow(onPanelRestShow);

		buttonSim.transform.DOPause ();

		buttonTrad.transform.DOPause ();

		role1.transform.localScale = new Vector3 (1, 1, 1);
		
		role1.GetComponent<tk2dSpriteAnimator> ().Play ("anIn");
		
		role1.GetComponent<TweenPosition> ().enabled = false;
		
		role1.transform.localPosition = new Vector3 (5.7800007f, saveRole1PosY, 0);
		
		// Overshoots to -3.82, then steps right to home x -3.18, the value colorGameCheck tests.
		role1.transform.DOLocalMoveX (-3.82f, 2).OnComplete (delegate {
			
			role1.GetComponent<tk2dSpriteAnimator> ().Play ("anNormal");
			
			role1.transform.DOLocalMoveX (-3.18f, 0.3f).OnComplete (delegate {
				
				role1.GetComponent<TweenPosition> ().enabled = true;
				
				onStartTimer ();
				
				showDone ();
				
			});
			
		});
		

		role2.transform.localScale = new Vector3 (1, 1, 1);
		
		role2.GetComponent<tk2dSpriteAnimator> ().Play ("anNormal");
		
		role2.GetComponent<TweenPosition> ().enabled = false;
		
		role2.transform.localPosition = new Vector3 (6.17f, saveRole2PosY, 0);

		// role2 waits 1 s, then returns to home x 3.17 from the right.
		role2.transform.DOLocalMoveX (3.17f, 1).SetDelay(1).OnComplete (delegate {
				
				role2.GetComponent<TweenPosition> ().enabled = true;
				
			});

	}

	private void colorGameCheck ()
	{
		// The comparison is exact, so the height is saved only for a role resting exactly at its
		// home x. During a push or a walk the previously saved height is kept.
		if (role1.transform.localPosition.x.Equals (-3.18f)) {

			saveRole1PosY = role1.transform.localPosition.y;

		} else {


		}

		if (role2.transform.localPosition.x.Equals (3.17f)) {

			saveRole2PosY = role2.transform.localPosition.y;

		} else {


		}

	}

}
