using UnityEngine;

public class Musics : MonoBehaviour {

	public static Musics THIS;

	[HideInInspector]
	public AudioSource musicAudioSource;

	//musics
	public AudioClip shopMusic;
	public AudioClip ingameMonster, ingameBoss;
	public AudioClip mainGameMusics, worldMap;


	/// <summary>
	/// Keeps the first instance across scene loads and destroys later copies, so only one music
	/// player exists.
	/// </summary>
	void Awake() {
		if(THIS == null) {
			THIS = this;
			DontDestroyOnLoad(gameObject);
		}
		else {
			DestroyImmediate(gameObject);
		}
	}

	void Start() {
		musicAudioSource = GetComponent<AudioSource>();
		// A missing "Music" key counts as on. Any stored value other than 1 mutes the music.
		if(!PlayerPrefs.HasKey("Music")) {
			musicAudioSource.volume = 1;
		}
		else if (PlayerPrefs.GetInt ("Music") == 1) {
			musicAudioSource.volume = 1;
		} 
		else {
			musicAudioSource.volume = 0;
		}
	}
}
