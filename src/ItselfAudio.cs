/*
 * Plays the game's music and sound effects from one object kept alive across scene loads. Most
 * effects add a fresh AudioSource to this object, play a clip, and start a coroutine that destroys
 * that source once the clip, plus any start delay, has finished, so several sounds can overlap.
 * The background, pen, eraser and hand sounds instead reuse fixed sources, whose loop flag is
 * switched on and off. Numbered puzzle effects are tracked in audiosDIC, and while it holds any,
 * the animal laugh cycle, which uses DOTween tweens on this object's transform as timers, skips
 * its laugh.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class ItselfAudio : MonoBehaviour
{
	//unity对象
	public AudioSource m_AudioBG;
	public AudioSource m_AudioEraserBar;
	public AudioSource m_AudioPenBar;
	public AudioSource m_AudioHand;
	//背景音乐
	public AudioClip bg1;
	public AudioClip bg2;
	public AudioClip bg3;
	//拍照音效
	public AudioClip cameraC;
	//选择绘画涂色图
	public AudioClip[] picPaint;
	//选择图片
	public AudioClip picSelect;
	//石块音效
	public AudioClip rock;
	//按键音
	public AudioClip buttonPress;
	public AudioClip woniu1;
	public AudioClip woniu2;
	public AudioClip pangxie;
	//首页鱼游动
	public AudioClip homeFish1;
	public AudioClip homeFish2;
	public AudioClip homeFish3;
	//选择刷子
	public AudioClip selectColorPaper;
	public AudioClip selectButton;
	public AudioClip selectButton2;
	public AudioClip pen1;
	public AudioClip pen2;
	public AudioClip pen3;
	public AudioClip PaintFreePen2_1;
	public AudioClip PaintFreePen2_2;
	//选择砂纸
	public AudioClip selectColorPaperSelect;
	//小树
	public AudioClip tree;
	public AudioClip butterfly;
	public AudioClip bee;
	public AudioClip beeDown;
	public AudioClip role1Smile;
	public AudioClip role2Smile;
	//首页开关
	public AudioClip home1;
	public AudioClip home2;
	//拍照
	public AudioClip photo;
	//橡皮擦移动
	public AudioClip eraserbar;
	//橡皮擦释放
	public AudioClip eraserHand;
	//画笔
	public AudioClip paintPen1;
	public AudioClip paintPen2;
	//上色
	public AudioClip paintColor;
	//橡皮擦缩放
	public AudioClip penScale;
	//拼图音乐
	public AudioClip[] effects;
	//动物哈哈叫音效
	public AudioClip[] haha;
	
	/// <summary>
	/// Moves 1, 2, 3, 1 in waitToDestroyBG; playBG itself always plays m_AudioBG.
	/// </summary>
	private int bgNum = 1;
	//动物哈哈叫音效
	public AudioSource hahaSource;
	public AudioSource paintFreePen;
	/// <summary>
	/// Effect number to the source currently playing it; playEffect uses it to refuse duplicates,
	/// and hahaLoop stays silent while it is non-empty.
	/// </summary>
	public Dictionary<int,AudioSource> audiosDIC = new Dictionary<int,AudioSource>();
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	//指定跨场景不销毁
	void Awake ()
	{
		// Keeps the object, and the sources added to it, through scene changes.
		DontDestroyOnLoad (gameObject);
	}
	//销毁声音播放器
	IEnumerator waitToDestroy (AudioSource au)
	{
		yield return new WaitForSeconds (au.clip.length);
		Destroy (au);
	}
	IEnumerator waitToDestroyTime (AudioSource au, float t)
	{
		yield return new WaitForSeconds (t);
		Destroy (au);
	}
	IEnumerator waitToDestroyAdd (AudioSource au, float t)
	{
		// Waits the clip length plus t, so a clip started with PlayDelayed(t) is not cut off
		// before it ends.
		yield return new WaitForSeconds (au.clip.length + t);
		Destroy (au);
	}
	//背景音乐轮换
	IEnumerator waitToDestroyBG (float t)
	{
		yield return new WaitForSeconds (t);
		bgNum++;
		// Wraps after 3, so bgNum stays in 1 to 3.
		if (bgNum >= 4) {
			bgNum = 1;
		}
		playBG ();
	}
	//销毁效果音效
	IEnumerator waitToDestroyEffect (AudioSource au, int i)
	{
		yield return new WaitForSeconds (au.clip.length);
		// If stopEffect removed this source and the same number was played again, key i now holds
		// a newer source; this check keeps that newer entry.
		if (audiosDIC.ContainsValue (au)) {
			audiosDIC.Remove (i);
		}
		Destroy (au);
	}
	//设置效果音效
	public void setEffect(AudioClip[] p1,AudioClip[] p2){
		// Copies the first 24 clips of p1 and the first 12 of p2, so both arrays, and effects and
		// haha, need at least that many items.
		for(int i = 1; i <= 24; i++){
			effects[i-1] = p1[i-1];
		}
		for(int i =1;i<= 12; i++){
			haha[i-1] = p2[i-1];
		}
	}
	//相机拍照
	public void playCamera ()
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		m_au.clip = cameraC;
		m_au.Play ();
		StartCoroutine (waitToDestroy (m_au));
	}
	//背景音乐
	public void playBG(){
		// Play is skipped while music runs, so repeat calls never restart the track.
		if(!m_AudioBG.isPlaying){
			m_AudioBG.Play();
		}
	}
	//涂色音效
	public void playPicPaint (string n)
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		// n is a 1-based clip number: "3" picks picPaint[2]; numbers past the array's length play
		// woniu1 instead.
		if (int.Parse (n) <= picPaint.Length) {
			m_au.clip = picPaint [int.Parse (n) - 1];
		} else {
			m_au.clip = woniu1;
		}
		m_au.Play ();
		StartCoroutine (waitToDestroy (m_au));
	}
	//选择图片音效
	public void playPicSelect ()
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		m_au.clip = picSelect;
		m_au.Play ();
		StartCoroutine (waitToDestroy (m_au));
	}
	//岩石
	public void playRock ()
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		m_au.clip = rock;
		m_au.Play ();
		StartCoroutine (waitToDestroy (m_au));
	}
	//按钮
	public void playButton ()
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		m_au.clip = buttonPress;
		m_au.Play ();
		// Kept 0.2 s past the clip's end.
		StartCoroutine (waitToDestroyAdd (m_au, 0.2f));
	}
	//蜗牛
	public void playWoNiu (int i)
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		if (i == 1) {
			m_au.clip = woniu1;
			m_au.Play ();
			StartCoroutine (waitToDestroy (m_au));
		} else if (i == 2) {
			m_au.clip = woniu2;
			m_au.Play ();
			StartCoroutine (waitToDestroy (m_au));
		} else if (i == 3) {
			m_au.clip = woniu2;
			// Case 3 starts woniu2 after 0.2 s, and the source is removed that much later.
			m_au.PlayDelayed (0.2f);
			StartCoroutine (waitToDestroyAdd (m_au, 0.2f));
		}
	}
	//螃蟹音效
	public void playPangxie ()
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		m_au.clip = pangxie;
		m_au.Play ();
		StartCoroutine (waitToDestroy (m_au));
	}
	//鱼游动
	public void playFish ()
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		// Random.Range with ints excludes the upper bound, so z is 1, 2 or 3.
		int z = Random.Range (1, 4);
		if (z == 1) {
			m_au.clip = homeFish1;
		} else if (z == 2) {
			m_au.clip = homeFish2;
		} else if (z == 3) {
			m_au.clip = homeFish3;
		}
		m_au.Play ();
		StartCoroutine (waitToDestroy (m_au));
	}
	//选择刷子台布
	public void playSelectColorPaper ()
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		m_au.clip = selectColorPaper;
		m_au.Play ();
		StartCoroutine (waitToDestroy (m_au));
	}
	//选择刷子按钮
	public void playSelectButton ()
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		m_au.clip = selectButton;
		m_au.Play ();
		StartCoroutine (waitToDestroy (m_au));
		AudioSource m_au2 = gameObject.AddComponent<AudioSource> ();
		m_au2.clip = selectButton2;
		m_au2.Play ();
		StartCoroutine (waitToDestroy (m_au2));
	}
	//选择刷子
	public void playPen (){
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		int z = Random.Range (1, 4);
		if (z == 1) {
			m_au.clip = pen1;
		} else if (z == 2) {
			m_au.clip = pen2;
		} else if (z == 3) {
			m_au.clip = pen3;
		}
		m_au.Play ();
		StartCoroutine (waitToDestroy (m_au));
	}
	//自由绘画画笔
	public void playPaintFreePen2 (bool isPlay)
	{
		if (isPlay) {
			// An already playing pen sound is left alone; a new random clip is chosen only when it
			// is idle. Passing false clears the loop flag, so the clip ends at its end, not at
			// once.
			if (paintFreePen.isPlaying) {
				
			} else {
				int i =Random.Range (1, 3);
				if(i == 1){
					paintFreePen.clip = PaintFreePen2_1;
				}else if(i == 2){
					paintFreePen.clip = PaintFreePen2_2;
				}
				paintFreePen.Play();
				paintFreePen.loop =true;
			}
		} else {
			paintFreePen.loop =false;
		}
	}
	//选择刷子呈现
	public void playSelectColorPen ()
	{
		//随机音效播放
		List<float> delays = new List<float>();
		// The three delays are drawn without replacement, so pen1, pen2 and pen3 each start at a
		// different one: ran=1 gives pen1 0.25 s, leaving [0, 0.15]; ran=0 then gives pen2 0 s and
		// pen3 0.15 s.
		delays.Add(0f);
		delays.Add(0.25f);
		delays.Add(0.15f);
		int ran = 0;
		float time = 0;
		ran = Random.Range(0,3);
		time = delays[ran];
		delays.RemoveAt(ran);
		
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		m_au.clip = pen1;
		m_au.PlayDelayed (time);
		StartCoroutine (waitToDestroyAdd (m_au, time));
		
		ran = Random.Range(0,2);
		time = delays[ran];
		delays.RemoveAt(ran);
		AudioSource m_au1 = gameObject.AddComponent<AudioSource> ();
		m_au1.clip = pen2;
		m_au1.PlayDelayed (time);
		StartCoroutine (waitToDestroyAdd (m_au1, time));
		ran = 0;
		time = delays[ran];
		delays.RemoveAt(ran);
		AudioSource m_au2 = gameObject.AddComponent<AudioSource> ();
		m_au2.clip = pen3;
		m_au2.PlayDelayed (time);
		StartCoroutine (waitToDestroyAdd (m_au2, time));
		delays.Clear ();
		delays = null;
	}
	//选择砂纸
	public void playSelectColorPaperSelect ()
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		m_au.clip = selectColorPaperSelect;
		m_au.Play ();
		StartCoroutine (waitToDestroy (m_au));
	}
	//小树
	public void playTree ()
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		m_au.clip = tree;
		m_au.Play ();
		StartCoroutine (waitToDestroy (m_au));
		AudioSource m_au2 = gameObject.AddComponent<AudioSource> ();
		m_au2.clip = butterfly;
		m_au2.Play ();
		// The wait equals the clip length, so it ends when waitToDestroy would.
		StartCoroutine (waitToDestroyTime (m_au2, butterfly.length));
	}
	//蜜蜂1
	public void playBee1 ()
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		m_au.clip = bee;
		m_au.Play ();
		// Destroyed at half the clip's length, so only its first half is heard; playBee2 keeps
		// just 0.5 s.
		StartCoroutine (waitToDestroyTime (m_au, bee.length / 2f));
	}
	//蜜蜂2
	public void playBee2 ()
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		m_au.clip = bee;
		m_au.Play ();
		StartCoroutine (waitToDestroyTime (m_au, 0.5f));
	}
	//蜜蜂3
	public void playBeeDown ()
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		m_au.clip = beeDown;
		m_au.Play ();
		StartCoroutine (waitToDestroy (m_au));
	}
	//人物笑脸
	public void playRoleSmile (int i)
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		if (i == 1) {
			m_au.clip = role1Smile;
		} else {
			m_au.clip = role2Smile;
		}
		m_au.Play ();
		StartCoroutine (waitToDestroy (m_au));
	}
	//绘画台布
	public void playSelectPaintPaper ()
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		m_au.clip = selectColorPaper;
		m_au.PlayDelayed (0.5f);
		StartCoroutine (waitToDestroyAdd (m_au, 0.5f));
	}
	//绘画绳索
	public void playSelectPaintRope ()
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		m_au.clip = pangxie;
		m_au.Play ();
		StartCoroutine (waitToDestroy (m_au));
	}
	//首页
	public void playHome (int i)
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		if (i == 1) {
			m_au.clip = home1;
		} else {
			m_au.clip = home2;
		}
		m_au.Play ();
		StartCoroutine (waitToDestroy (m_au));
	}
	//拍照
	public void playPhoto ()
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		m_au.clip = photo;
		m_au.Play ();
		StartCoroutine (waitToDestroy (m_au));
	}
	//画笔移动
	public void playPenBar (bool isPlay)
	{
		if (isPlay) {
			m_AudioPenBar.loop = true;
			m_AudioPenBar.Play();
		} else {
			// Clearing loop lets the current pass finish, unlike playHand, which stops at once.
			m_AudioPenBar.loop = false;
		}
	}
	//橡皮擦移动
	public void playEraserBar (bool isPlay)
	{
		if (isPlay) {
			m_AudioEraserBar.loop = true;
			m_AudioEraserBar.Play();
		} else {
			m_AudioEraserBar.loop = false;
		}
	}
	//笔或橡皮接触
	public void playHand (bool isPlay, int type)
	{
		if (isPlay) {
			// Types 1 and 2 both use paintPen1; type 0 uses the eraser clip, and any other type
			// keeps the previous clip.
			if (type == 1) {
				m_AudioHand.clip = paintPen1;
			} else if (type == 2) {
				m_AudioHand.clip = paintPen1;
			} else if (type == 0) {
				m_AudioHand.clip = eraserHand;
			}
			m_AudioHand.loop = true;
			m_AudioHand.Play();
		} else {
			m_AudioHand.loop = false;
			m_AudioHand.Stop();
		}
	}
	//上颜色音效
	public void playTouch (int type)
	{
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		m_au.clip = paintColor;
		m_au.Play ();
		StartCoroutine (waitToDestroy (m_au));
	}
	/// <summary>
	/// Removes a numbered effect early so it can be played again at once.
	/// </summary>
	public void stopEffect(int i){
		if (audiosDIC.ContainsKey (i)) {
			Destroy(audiosDIC[i]);
			audiosDIC.Remove(i);
		}
	}
	//拼图音乐
	public void playEffect (int i)
	{
		// An effect already playing under this number is not started a second time.
		if (audiosDIC.ContainsKey (i)) {
			return;
		}
		AudioSource m_au = gameObject.AddComponent<AudioSource> ();
		audiosDIC.Add (i, m_au);
		// Effect numbers are 1-based: i=1 plays effects[0].
		m_au.clip = effects [i - 1];
		m_au.Play ();
		StartCoroutine (waitToDestroyEffect (m_au, i));
	}
	
	//动物叫音效，循环播放
	public void hahaLoop ()
	{
		// A laugh is played only when no numbered effect is playing; otherwise the call just waits
		// another 8 seconds.
		if (audiosDIC.Count <= 0) {
			hahaSource = null;
			hahaSource = gameObject.AddComponent<AudioSource> ();
			hahaSource.clip = haha [Random.Range (0, 12)];
			hahaSource.mute = false;
			hahaSource.Play ();
			// The tween serves as a timer over the clip's length; hahaSource sits on this object,
			// so this is the same transform that playHaha and stopHaha kill tweens on.
			hahaSource.transform.DOScaleZ (1, hahaSource.clip.length).OnComplete (() => {
				Destroy (hahaSource);
				hahaSource = null;
				playHaha ();
			});
		} else {
			playHaha ();
		}
	}
	public void stopHaha(){
		// Killing the tweens ends the laugh cycle until playHaha or hahaLoop is called again.
		transform.DOKill ();
		Destroy (hahaSource);
		hahaSource = null;
	}
	//间隔播动物声音
	public void playHaha ()
	{
		// Restarting the timer first removes any pending one, so only one 8-second wait runs at a
		// time.
		transform.DOKill ();
		transform.DOScaleZ (1, 8).OnStepComplete (() => {
			hahaLoop ();
		});
	}
	public void muteHaha(){
		if(hahaSource != null)hahaSource.mute = true;
		transform.DOKill ();
		// The killed tween would have destroyed the current source, so it is destroyed here. The
		// 8-second timer is restarted so the cycle keeps running and the next laugh is unmuted.
		Destroy (hahaSource);
		hahaSource = null;
		transform.DOScaleZ (1, 8).OnStepComplete (() => {
			hahaLoop ();
		});
	}
}
