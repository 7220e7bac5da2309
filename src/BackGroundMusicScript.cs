/*
 * Plays background music on one persistent, looping AudioSource and cross-fades between clips.
 * PlayMusic only stores the clip and target volume. Update then fades the old track to silence
 * over graduallyTime seconds, swaps in the clip, starts it and fades up to the target.
 * getBackGroundMusicScript lazily builds the object that carries both the AudioSource and this
 * component.
 */
using UnityEngine;

public class BackGroundMusicScript : MonoBehaviour {

 
    private enum MusicProcess
    {
        None,
        VoiceDown,
        VoiceUp,

        MAX
    }
	private static BackGroundMusicScript _backGroundMusicScript = null;
	private const float graduallyTime = 0.5f;
	private AudioClip _clip = null;
    private MusicProcess _musicType = MusicProcess.None;

	public void PlayMusic(AudioClip clip,float maxVolume = 1){
		// Clips are compared by instance ID, so asking for the clip already set neither restarts
		// nor re-fades it.
		if(_clip == null || _clip.GetInstanceID() != clip.GetInstanceID()){
			_clip = clip;
			_musicType = MusicProcess.VoiceDown;
			frame = 0;
			_Volume = maxVolume;
		}
    }
	/// <summary>
	/// Any value set here while a fade is running is overwritten by the next Update.
	/// </summary>
	public void setBackgroundMusicVolume(float volume){
		audio.volume = volume;
	}
	public float getBackgroundMusicVolume(){
		return audio.volume;
	}
	public void pauseBackgroundMusic(){
		audio.Pause();
	}
	public void resumeBackgroundMusic(){
		audio.Play();
	}
	public bool isBackgroundMusicPlaying(){
		return audio.isPlaying;
	}

	public void stopBackgroundMusic(){
		audio.Stop();
	}

    private float frame = 0;
    private float _Volume = 1;
	void Update(){
        if (_musicType == MusicProcess.VoiceDown) {
            // The fade-down starts from the new maxVolume, not from the current volume. With frame
            // 0.25 the lerp factor is 0.25 / 0.5 = 0.5, which gives half of _Volume.
            audio.volume = Mathf.Lerp(_Volume, 0, frame > graduallyTime ? 1 : frame / graduallyTime);
            if (frame >= graduallyTime) {
                _musicType = MusicProcess.VoiceUp;
                frame = 0;
                audio.clip = _clip;
                audio.Play();
            } else {
                frame += Time.deltaTime;
            }
        } else if (_musicType == MusicProcess.VoiceUp) {
            audio.volume = Mathf.Lerp(0, _Volume, frame > graduallyTime ? 1 : frame / graduallyTime);
            if (frame >= graduallyTime) {
                _musicType = MusicProcess.None;
                frame = 0;
            } else {
                frame += Time.deltaTime;
            }
        }
	}

	public static BackGroundMusicScript getBackGroundMusicScript(){

		if(_backGroundMusicScript == null){
			GameObject g = new GameObject("BackGroundMusicObject");
			if( g.audio == null ){
				g.AddComponent<AudioSource>();
			}
			g.audio.loop = true;
			_backGroundMusicScript = g.AddComponent<BackGroundMusicScript>();
			DontDestroyOnLoad(g);
		}
		return _backGroundMusicScript;
	}


}
