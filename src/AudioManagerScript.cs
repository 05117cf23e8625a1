/*
 * Gives the rest of the game one shared entry point for sound and forwards every call to an
 * ItselfAudio component. The single instance is built the first time the class is used; it looks
 * up the object tagged "audio" once and caches its component. The tagged object must already exist
 * at that moment: if FindGameObjectWithTag returns null, the GetComponent call throws, and the
 * type fails to initialize.
 */
using UnityEngine;

public  class AudioManagerScript {

	/// <summary>
	/// Cached once in the constructor. Later scenes reuse this reference instead of searching
	/// again.
	/// </summary>
	public ItselfAudio mainAudioScript;
	private AudioManagerScript(){
		mainAudioScript = GameObject.FindGameObjectWithTag ("audio").GetComponent<ItselfAudio> ();
	}
	private static AudioManagerScript am=new AudioManagerScript();
	public static AudioManagerScript getInstance(){
		return am;
	}
	/// <summary>
	/// LoadSoundAsset supplies 24 clips in p1 and 12 in p2.
	/// </summary>
	public  void setEffect(AudioClip[] p1,AudioClip[] p2){
		mainAudioScript.setEffect (p1, p2);
	}
	public  void playCamera() {
		mainAudioScript.playCamera ();
	}
	public  void playBG() {
		mainAudioScript.playBG ();
	}
	public  void playPicPaint(string n) {
		mainAudioScript.playPicPaint (n);
	}

	public  void playPicSelect() {
		mainAudioScript.playPicSelect ();
	}

	public  void playRock() {
		mainAudioScript.playRock ();
	}

	public  void playButton() {
		mainAudioScript.playButton ();
	}
	public  void playWoNiu(int i) {

		mainAudioScript.playWoNiu (i);

	}

	public  void playPangxie() {
		mainAudioScript.playPangxie ();
	}

	public  void playFish() {
		mainAudioScript.playFish ();
	}

	public  void playSelectColorPaper() {
		mainAudioScript.playSelectColorPaper ();
	}

	public  void playSelectButton() {
		mainAudioScript.playSelectButton ();
	}

	public  void playPen() {
		mainAudioScript.playPen ();
	}

	public  void playSelectColorPen() {
		mainAudioScript.playSelectColorPen ();
	}
	public  void playSelectColorPaperSelect() {

		mainAudioScript.playSelectColorPaperSelect ();

	}
	public  void playTree() {
		mainAudioScript.playTree ();
	}

	public  void playBee1() {
		mainAudioScript.playBee1 ();
	}

	public  void playBee2() {
		mainAudioScript.playBee2 ();
	}

	public  void playBeeDown() {
		mainAudioScript.playBeeDown ();
	}

	public  void playRoleSmile(int i) {
		mainAudioScript.playRoleSmile (i);
	}

	public  void playSelectPaintPaper() {
		mainAudioScript.playSelectPaintPaper ();
	}

	public  void playSelectPaintRope() {
		mainAudioScript.playSelectPaintRope ();
	}

	public  void playHome(int i) {
		mainAudioScript.playHome (i);
	}

	public  void playPhoto() {
		mainAudioScript.playPhoto();
	}

	/// <summary>
	/// The flag is passed straight through, so ItselfAudio decides whether true starts and false
	/// stops the looping bar sound.
	/// </summary>
	public  void playEraserBar(bool isPlay) {
		mainAudioScript.playEraserBar(isPlay);
	}

	/// <summary>
	/// Both the flag and t go to ItselfAudio unchanged; this wrapper adds no checks or mapping.
	/// </summary>
	public  void playHand(bool isPlay, int t) {
		mainAudioScript.playHand (isPlay,t);
	}

	public  void playTouch(int t) {
		mainAudioScript.playTouch (t);
	}
	public  void playPenBar(bool isPlay) {
		mainAudioScript.playPenBar(isPlay);
	}

	public  void playEffect(int i) {
		mainAudioScript.playEffect (i);
	}
	public  void stopEffect(int i) {
		mainAudioScript.stopEffect (i);
	}

	public  void stopHaha() {
		mainAudioScript.stopHaha ();
	}
	public  void playHaha() {
		mainAudioScript.playHaha ();
	}
	public  void muteHaha() {
		mainAudioScript.muteHaha ();
	}

	public  void playPaintFreePen2(bool isPlay) {
		mainAudioScript.playPaintFreePen2 (isPlay);
	}

}
