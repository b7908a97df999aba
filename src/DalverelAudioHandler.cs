/*
 * Keeps one persistent audio object that builds four non-looping, full-volume AudioSources from
 * the assigned clips in Awake. toggleAudio mutes or restores all four at once and records the
 * choice in a static flag.
 */
using UnityEngine;

public class DalverelAudioHandler : MonoBehaviour {
	
	public AudioClip sound1;
	public AudioClip sound2;
	public AudioClip sound3;
	public AudioClip sound4;
	
	public AudioSource source1;	
	public AudioSource source2;
	public AudioSource source3;
	public AudioSource source4;
	
	public static bool isSoundOn = true;
	
	public static DalverelAudioHandler Instance { get; private set; }
		
	void Awake()
	{
        // A second copy arriving with a later scene destroys itself before adding sources, so the
        // first instance's four sources stay in use.
        if (Instance != null && Instance != this) {
            Destroy (gameObject);
            return;
        }
		
        Instance = this;
		DontDestroyOnLoad(gameObject);
		
		source1 = AddAudio(sound1, false, false, 1.0f);
		source2 = AddAudio(sound2, false, false, 1.0f);
		source3 = AddAudio(sound3, false, false, 1.0f);
		source4 = AddAudio(sound4, false, false, 1.0f);
	}
	
	public AudioSource AddAudio (AudioClip clip, bool loop, bool playAwake, float vol) {
	    AudioSource newAudio = gameObject.AddComponent<AudioSource>();
	    newAudio.clip = clip;
	    newAudio.loop = loop;
	    newAudio.playOnAwake = playAwake;
	    newAudio.volume = vol;
	    
	    return newAudio; }
	
	public void toggleAudio(bool turnOn) {
		// Audio toggle
		
		if (turnOn == false) {
			isSoundOn = false;
			
			// Muting sets volume to zero rather than stopping playback.
			source1.volume = 0f;
			source2.volume = 0f;
			source3.volume = 0f;
			source4.volume = 0f;
		}else{
			isSoundOn = true;
			
			source1.volume = 1f;
			source2.volume = 1f;
			source3.volume = 1f;
			source4.volume = 1f;
		}
	}
}
