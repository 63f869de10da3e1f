/*
 * Plays one randomly chosen click clip at a slightly randomized pitch through a single static
 * instance.
 */
using UnityEngine;

public class Clicker : MonoBehaviour {
    public AudioClip[] clicks;
    AudioSource myAudioSource;

    public static Clicker instance;

	void Start () {
        instance = this;
        myAudioSource = GetComponent<AudioSource>();
	}
	public void Click () {
        myAudioSource.pitch = Random.Range(0.8f, 1.1f);
        // The index stays below clicks.Length, so clicks needs at least one clip.
        myAudioSource.PlayOneShot(clicks[Random.Range(0,clicks.Length)]);
	}
}
