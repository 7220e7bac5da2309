/*
 * Plays sound effects and forwards background-music calls through a lazily created singleton.
 * Clips are loaded by name from Resources under defaultPath. An effect plays in one of three ways:
 * fire-and-forget at the origin or on a short-lived object, looping on a child of a given object,
 * or on one of sixteen numbered channels. Channel AudioSource objects are created on first use and
 * then reused. Background-music calls go to BackGroundMusicScript.
 */
using UnityEngine;

public class SCSound {
	//最大通道数
	private const int maxChannel = 16;
	
	private static SCSound _single = null;
	//可以播放的通道个数
	private GameObject[] channelList = new GameObject[maxChannel];
    
	public SCSound() {
	}
	
	public static SCSound getSingleton ()
	{
	    return  Single;
	}
	public static SCSound Single {
		get {
			if (_single == null) {
				_single = new SCSound ();
				_single.InitScriptData ();	
			}
			return _single;
		}
	}
	
	/// <summary>
	/// With the default false, the sound plays through AudioSource.PlayClipAtPoint; true uses the
	/// temporary-object path in PlaySound.
	/// </summary>
	public void Play (string file ,bool _bool=false)
	{
		PlaySound (file,_bool);
	}
	
	public void Play (string file ,GameObject gameobject)
	{
		PlaySound (file, gameobject);
	}
	
	public void Play (string file ,int channel)
	{
		PlaySound (file ,channel);	
	}
	//停止指定ID通道中的音频
	public void Stop( int channel ){
		StopSound(channel);
	}
	//暂停通道中正在播放的音频
	public void Pause( int channel ){
		PauseSound (channel);
	}
	//恢复被暂停的音频
	public void Resume(int channel){
		ResumeSound (channel);
	}
	
	//停止所有通道的音频内容
	public void StopAll ()
	{
		for (int i = 0; i < getChannelLength (); i++) {
			Stop (i);	
		}
	}
	public void PauseAll ()
	{
		for (int i = 0; i < getChannelLength (); i++) {
			Pause (i);	
		}
	}
	public void ResumeAll ()
	{
		for (int i = 0; i < getChannelLength (); i++) {
			ResumeSound (i);	
		}
	}
	public void Play ()
	{
	}

	/// <summary>
	/// This is the prefix for every clip lookup; with "sound/", a file of "click" loads the
	/// Resources path "sound/click". The getter is private, so callers can only change the prefix.
	/// </summary>
	private static string mDefaultPath = "sound/";

	public static string defaultPath
	{
		private get { return mDefaultPath; }
		set { mDefaultPath = value; }
	}

    //获取通道的音量值
    public static float GetChannelVolume( int x ){
        return Single.getChannelAudio(x).volume;
    }
	//设置该通道的音量大小
	public static void SetChannelVolume(int x,float volume){
		Single.getChannelAudio(x).volume = volume;
	}
	//播放背景音乐
	public void PlayBackgroundMusic (string file ,float v)
	{
		AudioClip c = getSoundClip(file);
		// When the clip cannot be loaded, the current music is left untouched and no music object
		// is created.
		if(c == null)return;
		BackGroundMusicScript.getBackGroundMusicScript().PlayMusic(c,v);
	}
	//暂停背景音乐
	public void PauseBackgroundMusic(){
		BackGroundMusicScript.getBackGroundMusicScript().pauseBackgroundMusic();
	}
	//恢复背景音乐
	public void ResumeBackgroundMusic(){
		BackGroundMusicScript.getBackGroundMusicScript().resumeBackgroundMusic();
	}
	//停止背景音乐的播放
	public void StopBackgroundMusic(){
		BackGroundMusicScript.getBackGroundMusicScript().stopBackgroundMusic();
	}
	//查看背景音乐是否正在播放
	public bool IsBackgroundMusicPlaying(){
		return BackGroundMusicScript.getBackGroundMusicScript().isBackgroundMusicPlaying();
	}
	//获取背景音乐的音量
	public float GetBackgroundMusicVolume(){
		return BackGroundMusicScript.getBackGroundMusicScript().getBackgroundMusicVolume();
	}
	//设置背景音乐的音量
	public void SetBackgroundMusicVolume(float volume){
		BackGroundMusicScript.getBackGroundMusicScript().setBackgroundMusicVolume(volume);
	}
	
	private void InitScriptData ()
	{
	}
	/// <summary>
	/// 音频播放模块
	/// </summary>
	/// <returns>
	/// The sound.
	/// </returns>
	/// <param name='file'>
	/// File.
	/// </param>
    #region 播放音频区块
	private float PlaySound (string file ,bool _bool = true)
	{	
		AudioClip clip = getSoundClip (file);
		if (clip != null) {
			if(!_bool){
				AudioSource.PlayClipAtPoint (clip,Vector3.zero);
				return 0;
			}
			// The object survives scene loads so the sound is not cut off, and it is destroyed one
			// second after the clip's length. The public Play discards the returned length.
			GameObject gameObject = NewSoundObject ();
			Object.DontDestroyOnLoad (gameObject);
			gameObject.audio.PlayOneShot (clip);
			Object.Destroy (gameObject,clip.length+1);
			return clip.length;
		} else if(Debug.isDebugBuild){
			Debug.Log(file +" no found");
		}
		return 0;
	}
	
	private float PlaySound (string file ,GameObject gameobject)
	{
		AudioClip clip = getSoundClip (file);
		if (clip != null) {
			GameObject r = NewSoundObject ();
			// Parenting makes the looping sound follow the given object and end when that object
			// is destroyed. It is not tracked in channelList, so Stop and StopAll do not reach it.
			r.transform.parent = gameobject.transform;
			AudioSource a = r.audio;
			a.loop = true;
			a.clip = clip;
			
			a.Play ();
			return clip.length;
		}
		return 0;
	}
	
	private float PlaySound (string file ,int d)
	{
		AudioClip clip = getSoundClip (file);
		if (clip != null) {
			// For a channel outside 0 to 15, this stops channel 15 through getChannelAudio's
			// clamping, while CheckChannelState plays nothing.
			StopSound (d);
			CheckChannelState (clip,d);
			return 0;
		}
		return 0;
	}
    #endregion
    #region 基础方法区块
	//播放ID通道中的内容
	private float PlaySound (int x)
	{
		getChannelAudio (x).Play ();
		return 0;
	}
	//停止ID通道中的内容
	private float StopSound (int x)
	{
		getChannelAudio (x).Stop ();
		return 0;
	}
	//暂停ID通道中的内容
	private void PauseSound(int x){
		getChannelAudio (x).Pause ();
	}
	//恢复暂停ID通道中的内容
	private void ResumeSound (int x)
	{
		this.PlaySound (x);
	}
    #endregion
    #region 自定义通道管理
	private AudioSource getChannelAudio (int x)
	{
		// Out-of-range indexes are clamped to the last channel, so -1 and 20 both address channel
		// 15.
		if (x < 0 || x >= maxChannel)
			x = maxChannel-1;
		// Channel objects are not kept across scene loads. Once destroyed they compare equal to
		// null under Unity's equality, and a fresh one is created here.
		if (channelList [x] == null) {
			channelList [x] = NewSoundObject ();
		}
		return channelList [x].audio;
	}
	private static int getChannelLength ()
	{
		return maxChannel;
	}
    private void CheckChannelState(AudioClip clip,int x ,bool loop = true){
		if (x < 0 || x >= maxChannel)
			return;
				AudioSource r = getChannelAudio (x);
				r.clip = clip;
				r.loop = loop;
				r.Play ();
	}
    #endregion
    #region 内部方法
	private GameObject NewSoundObject(){
		GameObject gameObject = new GameObject("channel");
		gameObject.AddComponent<AudioSource>();
		return gameObject;
	}
	private AudioClip getSoundClip (string str)
	{
		string path = defaultPath +  str;
		// Returns null when no AudioClip exists at the path; every caller checks for that.
		AudioClip clip = Resources.Load (path, typeof(AudioClip)) as AudioClip;
		return clip;
	}
    #endregion
}
