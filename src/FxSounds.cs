using System.Collections.Generic;
using UnityEngine;

public class FxSounds : MonoBehaviour {

	public static FxSounds THIS;

	public AudioSource fxSound;

	//effects
	public AudioClip btnClick1, popUp, countDown, roll, getHit, stun, lostAttack;
	public AudioClip boost, heavyBoost, healing, winGame, loseGame;
	public AudioClip effectBuy, levelUp, buyCharacter;

	//per hero and per monster, indexed by their numbers
	public List<AudioClip> atkPlayers, atkMonsters;
	public AudioClip[] skill1Players, skill2Players, skillMonsters;

	/// <summary>
	/// Keeps the first instance across scene loads and destroys later copies, as Musics does.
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
		// A missing "Sound" key counts as on. Any stored value other than 1 mutes the effects.
		if(!PlayerPrefs.HasKey("Sound")) {
			fxSound.volume = 1;
		}
		else if (PlayerPrefs.GetInt ("Sound") == 1) {
			fxSound.volume = 1;
		} 
		else {
			fxSound.volume = 0;
		}
	}
}
