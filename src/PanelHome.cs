/*
 * Drives the home scene. Start plays an effect, registers this object as the Escape receiver in
 * keyMonitor, shows or hides the product icon from an Exchange flag, scales items for the screen
 * shape and starts the ambient animations. It then tells the Android object to show the home
 * screen, enables the rest panel and top banner, and subscribes onPanelRestShow. Tapping role1 or
 * role2 unsubscribes that callback, locks the screen, flies the item up and loads another scene.
 * Fish, crab and rocks give short looping or bubble effects.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;

public class PanelHome : MonoBehaviour
{
	public GameObject panelExitInstantiate;
	public GameObject panelLoadingInstantiate;
	public GameObject wave;
	public GameObject qiPaoInstantiate;
	public GameObject productIconButton;
	public GameObject role1;
	public GameObject role2;
	public GameObject role3;
	public GameObject role4;		//鱼
	public GameObject role5;		//鱼
	public GameObject rock1;
	public GameObject rock2;
	public GameObject rock3;
	public GameObject role1Item;
	public GameObject role2Item;
	public GameObject role1Shadow;
	public GameObject role2Shadow;
	private AsyncOperation async;
	private Color tranColor = new Color(1f, 1f, 1f, 0f);

	// Use this for initialization
	void Start ()
	{
		AudioManagerScript.getInstance ().playEffect (10);
		keyMonitor.getInstance ().CurrentReceiver = gameObject;
		if (Exchange.isShowProductIcon) {
			productIconButton.SetActive (true);
		} else {
			productIconButton.SetActive (false);
		}

		UIAlignment ();

		init ();
		//通知android显示baby桌面
		GameObject.FindGameObjectWithTag ("Android").SendMessage ("UTAshowTableScreen", TableScreenEnum.HOME);

		ADControl.getInstance().IsCanShowRest = true;

		ADControl.getInstance().showBanner(ADALIGN.TOP);
		ADControl.getInstance().PanelRestShowCallBack += onPanelRestShow;
	}

	/// <summary>
	/// Hides the banner and blocks further rest panels while the exit panel, opened with key
	/// "xiuxi", is shown. Only a "quit" result restores the banner and rest panel and destroys the
	/// exit panel; any other result only clears IsShow.
	/// </summary>
	private void onPanelRestShow(){
		ADControl.getInstance ().hideBanner (true);
		ADControl.getInstance ().IsCanShowRest = false;
		ADControl.getInstance ().IsShow = true;
		GameObject panelExit = Instantiate (panelExitInstantiate );
		panelExit.GetComponent<PanelExit>().initDelegate("xiuxi", delegate(string paras) {
			ADControl.getInstance().IsShow = false;
			
			if (paras.Equals ("quit")) {
				ADControl.getInstance().showBanner(ADALIGN.TOP);
				ADControl.getInstance().IsCanShowRest = true;
				Destroy(panelExit);
			} 
		});
	}

	/// <summary>
	/// Re-runs UIAlignment, which multiplies the current scale and y again, so each call applies
	/// the factor once more.
	/// </summary>
	private void ResizeLayOut ()
	{
		UIAlignment ();
	}

	private void UIAlignment ()
	{
		// Both branches scale role1Item and role2Item and their y by getOnly and set z to -2; only
		// the tall branch also scales the wave. For example, a factor of 1.2 moves a y of 2 to
		// 2.4.
		if (UIadaptation.getXY ().x >= UIadaptation.getXY ().y) {
			//分辨率相当于是宽大于高
			role1Item.transform.localScale = new Vector3 (UIadaptation.getOnly () * role1Item.transform.localScale.x, UIadaptation.getOnly () * role1Item.transform.localScale.y, 1);
			role2Item.transform.localScale = new Vector3 (UIadaptation.getOnly () * role2Item.transform.localScale.x, UIadaptation.getOnly () * role2Item.transform.localScale.y, 1);
			role1Item.transform.localPosition = new Vector3 (role1Item.transform.localPosition.x, UIadaptation.getOnly () * role1Item.transform.localPosition.y, -2);
			role2Item.transform.localPosition = new Vector3 (role2Item.transform.localPosition.x, UIadaptation.getOnly () * role2Item.transform.localPosition.y, -2);
		} else {
			role1Item.transform.localScale = new Vector3 (UIadaptation.getOnly () * role1Item.transform.localScale.x, UIadaptation.getOnly () * role1Item.transform.localScale.y, 1);
			role2Item.transform.localScale = new Vector3 (UIadaptation.getOnly () * role2Item.transform.localScale.x, UIadaptation.getOnly () * role2Item.transform.localScale.y, 1);
			role1Item.transform.localPosition = new Vector3 (role1Item.transform.localPosition.x, UIadaptation.getOnly () * role1Item.transform.localPosition.y, -2);
			role2Item.transform.localPosition = new Vector3 (role2Item.transform.localPosition.x, UIadaptation.getOnly () * role2Item.transform.localPosition.y, -2);
			wave.transform.localScale = new Vector3 (UIadaptation.getOnly () * wave.transform.localScale.x, UIadaptation.getOnly () * wave.transform.localScale.y, 1);
			wave.transform.localPosition = new Vector3 (wave.transform.localPosition.x, UIadaptation.getOnly () * wave.transform.localPosition.y, -2);

		}
				
	}

	/// <summary>
	/// Reached through keyMonitor's SendMessage("onKeyCode") after Start registers this object. In
	/// the exit panel opened with key "tuichu", "close" restores the banner and rest panel and
	/// destroys the panel, and "quit" exits the application.
	/// </summary>
	private void onKeyCode (KeyCode kc)
	{
		if (kc == KeyCode.Escape) {
			AudioManagerScript.getInstance().playButton();
			ADControl.getInstance().hideBanner(true);
			
			ADControl.getInstance().IsCanShowRest = false;
			
			ADControl.getInstance().IsShow = true;
			
			GameObject panelExit = Instantiate (panelExitInstantiate );
			panelExit.GetComponent<PanelExit>().initDelegate("tuichu", delegate(string paras) {
				ADControl.getInstance().IsShow = false; 
				if (paras.Equals ("close")) {
					
					ADControl.getInstance().showBanner(ADALIGN.TOP);
					
					ADControl.getInstance().IsCanShowRest = true;
					Destroy(panelExit);
					
				} else if (paras.Equals ("quit")) {
					Application.Quit ();
					
				}
			});
		}
	}

	//分配主屏界面
	void init ()
	{

		ADControl.getInstance().initNative();

		// The fish play their default clips and start patrolling in opposite directions.
		role4.GetComponent<tk2dSpriteAnimator> ().Play ();
		role5.GetComponent<tk2dSpriteAnimator> ().Play ();

		moveRight ("role4");
		moveLeft ("role5");		

		// Each idle clip's completion callback schedules the next random clip, so these first Play
		// calls start endless idle cycles.
		role2.GetComponent<tk2dSpriteAnimator> ().Play ("huli2");
		role2.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = onCompleteRole2;

		role1.GetComponent<tk2dSpriteAnimator> ().Play ("tuzi3");
		role1.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = onCompleteRole1;
		AudioManagerScript.getInstance ().playBG ();
	}

	private void onProduct ()
	{
		GameObject.FindGameObjectWithTag ("Android").SendMessage ("UTAshowIconList");
	}

	/// <summary>
	/// Starts an additive asynchronous load of "selectPaint", keeps the operation in async and
	/// resumes when it finishes.
	/// </summary>
	IEnumerator loadScene ()
	{
		async = Application.LoadLevelAdditiveAsync ("selectPaint");
		yield return async;
	}
	
	#region 移动
	/// <summary>
	/// Any name other than "role4" drives role5. Each leg is a relative move whose OnComplete flips
	/// the sprite's x scale and starts the opposite leg, so the patrol loops forever. role4 moves
	/// 1.7 units in 2 s, and role5 moves 1.5 units in 3 s.
	/// </summary>
	void moveLeft (string str)
	{
		if (str.Equals ("role4")) {
			role4.transform.DOLocalMoveX (-1.7f, 2.0f).SetRelative (true).OnComplete (() => {
				role4.GetComponent<tk2dSprite> ().scale = new Vector3 (1f, 1f, 1f);
				moveRight ("role4");
				
			});
		} else {
			role5.transform.DOLocalMoveX (-1.5f, 3.0f).SetRelative (true).OnComplete (() => {
				role5.GetComponent<tk2dSprite> ().scale = new Vector3 (-1f, 1f, 1f);
				moveRight ("role5");

			});
		}
	}

	void moveRight (string str)
	{
		if (str.Equals ("role4")) {
			role4.transform.DOLocalMoveX (1.7f, 2f).SetRelative (true).OnComplete (() => {
				role4.GetComponent<tk2dSprite> ().scale = new Vector3 (-1f, 1f, 1f);
				moveLeft ("role4");
				
			});
		} else {
			role5.transform.DOLocalMoveX (1.5f, 3f).SetRelative (true).OnComplete (() => {
				role5.GetComponent<tk2dSprite> ().scale = new Vector3 (1f, 1f, 1f);
				moveLeft ("role5");
				
			});
		}

		
	}
	#endregion
	
	/// <summary>
	/// The shadow is detached from its parent so the rising item does not carry it. While locked,
	/// ItselfKeyMonitor ignores Escape. The screen is unlocked just before the scene load.
	/// </summary>
	void onRole1 ()
	{
		ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
		
		float t = 0f;
		role1Shadow.transform.parent = null;
		AudioManagerScript.getInstance ().playHome (1);
		AudioManagerScript.getInstance ().stopEffect (10);
		AudioManagerScript.getInstance ().playEffect (1);
		LockScreen.getInstance ().lockAll ();
		
		
		role1.transform.DOKill ();
		
		// Clearing the callback before Play and then installing an empty one stops onCompleteRole1
		// from restarting the idle cycle after "tuzi1".
		role1.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = null;
		role1.GetComponent<tk2dSpriteAnimator> ().Play ("tuzi1");
		role1.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip c) {
		};
		
		// Moves to an absolute y of 10.118 times the screen y value over 3 s. Each update adds
		// 0.04 to t, so the lerp factor t/2 reaches 1 after 50 updates. Color.Lerp clamps after
		// that, leaving the shadow fully transparent.
		role1Item.transform.DOLocalMoveY (10.118f * UIadaptation.getXY ().y, 3f).SetRelative (false).OnUpdate (delegate() {
			t += 0.04f;
			role1Shadow.GetComponent<tk2dSprite> ().color = Color.Lerp (Color.white, tranColor, t / 2f);
		}).OnComplete (() => {
			Exchange.selectColorTorSfromWhere = "home";
			LockScreen.getInstance ().unlockAll ();
			Application.LoadLevel ("selectColor2");
		});		
	}

	/// <summary>
	/// Same sequence as onRole1, with effect 2 and clip "huli1". It sets selectPaintFromWhere and
	/// loads "selectPaint".
	/// </summary>
	void onRole2 ()
	{
		ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
		
		float t = 0f;
		role2Shadow.transform.parent = null;
		AudioManagerScript.getInstance ().playHome (1);
		AudioManagerScript.getInstance ().stopEffect (10);
		AudioManagerScript.getInstance ().playEffect (2);
		LockScreen.getInstance ().lockAll ();
		
		
		role2.transform.DOKill ();
		

		
		role2.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = null;
		role2.GetComponent<tk2dSpriteAnimator> ().Play ("huli1");
		role2.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip c) {
		};
		
		role2Item.transform.DOLocalMoveY (10.118f * UIadaptation.getXY ().y, 3f).SetRelative (false).OnUpdate (delegate() {
			t += 0.04f;
			role2Shadow.GetComponent<tk2dSprite> ().color = Color.Lerp (Color.white, tranColor, t / 2f);
		}).OnComplete (() => {
			Exchange.selectPaintFromWhere = "home";
			LockScreen.getInstance ().unlockAll ();
			Application.LoadLevel ("selectPaint");
		});
		

	}

	/// <summary>
	/// The button stays disabled and the patrol tween paused until the touch clip ends. The
	/// callback then restores both, returns to the normal clip and clears itself so later
	/// completions do not rerun it.
	/// </summary>
	void onRole4 ()
	{
		AudioManagerScript.getInstance ().playFish ();
		role4.GetComponent<tk2dButton> ().enabled = false;
		
		role4.transform.DOPause ();
		role4.GetComponent<tk2dSpriteAnimator> ().Play ("yu1Touch");
		role4.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip c) {
			role4.GetComponent<tk2dButton> ().enabled = true;			
			role4.GetComponent<tk2dSpriteAnimator> ().Play ("yu1Normal");
			role4.transform.DOPlay ();
			role4.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = null;
		};
		

	}

	void onRole5 ()
	{
		AudioManagerScript.getInstance ().playFish ();
		role5.GetComponent<tk2dButton> ().enabled = false;
		
		role5.transform.DOPause ();
		role5.GetComponent<tk2dSpriteAnimator> ().Play ("yu2Touch");
		role5.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip c) {
			role5.GetComponent<tk2dButton> ().enabled = true;			
			role5.GetComponent<tk2dSpriteAnimator> ().Play ("yu2Normal");
			role5.transform.DOPlay ();
			role5.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = null;
		};
	}

	/// <summary>
	/// Spawns a bubble of random scale 0.3 to 0.6, offset up to 0.1 sideways and destroyed after
	/// 1.5 s. The crab rotates toward -179 degrees while dropping 2 units, then resets rotation and
	/// animates while rising 2 units back. Its button is disabled for the whole sequence, because
	/// overlapping relative moves would shift where it ends.
	/// </summary>
	void onRole3 ()
	{
		AudioManagerScript.getInstance ().playPangxie ();
		
		GameObject tempBubble = Instantiate (qiPaoInstantiate);
		float sca = UnityEngine.Random.Range (0.3f, 0.6f);
		tempBubble.transform.localScale = new Vector3 (sca, sca, 1);
		tempBubble.transform.position = role3.transform.position + new Vector3 (UnityEngine.Random.Range (-0.1f, 0.1f), 0, 0);
		Destroy (tempBubble, 1.5f);
		
		role3.GetComponent<tk2dButton> ().enabled = false;
		
		role3.transform.DORotate (new Vector3 (0, 0, -179), 0.7f);
		role3.transform.DOLocalMoveY (-2, 1.0f).SetRelative (true).OnComplete (() => {
			role3.transform.localEulerAngles = Vector3.zero;
			role3.GetComponent<tk2dSpriteAnimator> ().Play ();
			role3.transform.DOLocalMoveY (2, 1.5f).SetRelative (true).OnComplete (() => {
				role3.GetComponent<tk2dSpriteAnimator> ().Stop ();
				role3.GetComponent<tk2dButton> ().enabled = true;
			});
		});

	}
	
	void onRock1 ()
	{
		AudioManagerScript.getInstance ().playRock ();
		
		GameObject tempBubble = Instantiate (qiPaoInstantiate);
		float sca = UnityEngine.Random.Range (0.3f, 0.6f);
		tempBubble.transform.localScale = new Vector3 (sca, sca, 1);
		// Rock bubbles start 0.6 above the rock with up to 0.3 sideways jitter.
		tempBubble.transform.position = rock1.transform.position + new Vector3 (UnityEngine.Random.Range (-0.3f, 0.3f), 0.6f, 0);
		Destroy (tempBubble, 1.5f);
	}

	void onRock2 ()
	{
		AudioManagerScript.getInstance ().playRock ();
		GameObject tempBubble = Instantiate (qiPaoInstantiate);
		float sca = UnityEngine.Random.Range (0.3f, 0.6f);
		tempBubble.transform.localScale = new Vector3 (sca, sca, 1);
		tempBubble.transform.position = rock2.transform.position + new Vector3 (UnityEngine.Random.Range (-0.3f, 0.3f), 0.6f, 0);
		Destroy (tempBubble, 1.5f);
	}
	
	void onRock3 ()
	{
		AudioManagerScript.getInstance ().playRock ();
		
		GameObject tempBubble = Instantiate (qiPaoInstantiate);
		float sca = UnityEngine.Random.Range (0.3f, 0.6f);
		tempBubble.transform.localScale = new Vector3 (sca, sca, 1);
		// This rock's bubble appears 1 to 2 units to the left and 0.1 below instead.
		tempBubble.transform.position = rock3.transform.position + new Vector3 (UnityEngine.Random.Range (-2f, -1f), -0.1f, 0);
		Destroy (tempBubble, 1.5f);
	}



	void onCompleteRole2 (tk2dSpriteAnimator a, tk2dSpriteAnimationClip c)
	{
		// The 1 s Z-scale tween only delays the next clip. Random.Range(2, 4) on ints returns 2 or
		// 3, so the next clip is "huli2" or "huli3".
		role2.transform.DOScaleZ (2, 1.0f).OnComplete (() => {
			int clipNum = UnityEngine.Random.Range (2, 4);
			role2.GetComponent<tk2dSpriteAnimator> ().Play ("huli" + clipNum);
			
		});
	}
	
	void onCompleteRole1 (tk2dSpriteAnimator a, tk2dSpriteAnimationClip c)
	{
		// Same delay pattern, choosing "tuzi2" or "tuzi3" after 1 s.
		role1.transform.DOScaleZ (1.7f, 1.0f).OnComplete (() => {
			int clipNum = UnityEngine.Random.Range (2, 4);
			role1.GetComponent<tk2dSpriteAnimator> ().Play ("tuzi" + clipNum);
			
		});
	}
}
