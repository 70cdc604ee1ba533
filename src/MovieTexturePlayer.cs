/*
 * On start, finds the sibling AudioSource if none is assigned, stops it, and calls Play when
 * playOnStart is set.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MovieTexturePlayer : MonoBehaviour {

	public AudioSource audioSource;
	public bool playOnStart = true;

	private IEnumerator Start () {
		if (audioSource == null) {
			audioSource = GetComponent<AudioSource>();
		}
		audioSource.Stop();
		if (playOnStart) {
			Play();
		}
		yield return 0;
	}

	public void Play () {
	}
}
