/*
 * Shows a splash screen: Start applies the saved resolution and fullscreen preferences, then the
 * DoFades coroutine fades a covering panel away while raising audio volume, holds, and fades the
 * panel back while lowering volume. Awake mutes audio beforehand. currentTime and currentFade
 * carry each phase's progress and are reset between phases.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SplashControl : MonoBehaviour
{
	public CanvasGroup fadePanel;
	public bool loadNext = false;
	public float fadeInTime;
	public float fadeHoldTime;
	public float fadeOutTime;

	private float currentTime = 0.0f;
	private float currentFade = 0.0f;
	Resolution[] resolutions;
	private int currentResolution = 0;
	private bool useFullscreen = false;


	void Awake()
	{
		AudioListener.volume = 0.0f;
	}
    void Start()
    {
		resolutions = Screen.resolutions;
		currentResolution = PlayerPrefs.GetInt ("ResolutionPref", 999);

		// Fullscreen is used when 1 is stored or when nothing is stored, since the default is 1;
		// any other stored value gives windowed mode.
		if (PlayerPrefs.GetInt ("FullscreenPref", 1) == 1)
		{
			useFullscreen = true;
		}
		else
		{
			useFullscreen = false;
		}

		// 999 means no saved choice; it and any index past the end of Screen.resolutions use the last entry.
		if (currentResolution > resolutions.Length - 1) {
			currentResolution = (resolutions.Length - 1);
		}
		Screen.SetResolution (resolutions [currentResolution].width, resolutions [currentResolution].height, useFullscreen);


        StartCoroutine("DoFades");
        fadePanel.alpha = 1.0f;
        currentFade = 1.0f;

    }



    IEnumerator DoFades()
	{

        while (currentTime < fadeInTime)
		{
			currentTime += Time.deltaTime;
			// InverseLerp clamps to 0..1: with fadeInTime 2 and currentTime 0.5 it gives 0.25, so
			// alpha becomes 0.75 and volume 0.25.
			currentFade = Mathf.InverseLerp(0f, fadeInTime, currentTime);
			fadePanel.alpha = 1.0f - currentFade;
			AudioListener.volume = currentFade;
			yield return null;
		}

		// Sets full volume even when fadeInTime is zero or less and the loop above never ran.
		AudioListener.volume = 1.0f;
		currentFade = 0.0f;
		currentTime = 0.0f;

		while (currentTime < fadeHoldTime)
		{
			currentTime += Time.deltaTime;
			yield return null;
		}

		currentFade = 0.0f;
		currentTime = 0.0f;

		while (currentTime < fadeOutTime)
		{
			currentTime += Time.deltaTime;
			currentFade = Mathf.InverseLerp(0f, fadeOutTime, currentTime);
			fadePanel.alpha = currentFade;
			AudioListener.volume = 1.0f - currentFade;
			yield return null;
		}

		// Sets the end state directly, so audio is silent and the panel is opaque even when
		// fadeOutTime is zero or less.
		AudioListener.volume = 0.0f;
		fadePanel.alpha = 1.0f;

		if (loadNext)
		{
			Application.LoadLevel(1);
		}
	}
}
