/*
 * Runs the title and pause menu: it loads saved resolution, fullscreen, mouse and chapter
 * preferences from PlayerPrefs, builds the chapter buttons with locked entries, and fades a title
 * overlay out at startup. isStart marks the start screen, where the settings panel is visible from
 * the beginning and the fade also ramps up audio. Elsewhere the panel starts hidden, and Escape
 * toggles it once the fade has finished. Settings are edited in pending fields and written to
 * PlayerPrefs and the screen only by ApplySettings.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SettingsControl : MonoBehaviour {
    Animation myAnimation;

    public bool isStart;
    public GameObject leftPanel;
    public GameObject rightPanel;
    public Image fadeImage;

    public Color fadeOutColor;
    public GameObject thisCanvas;
    bool resChanged;

    bool isHidden;
    public CanvasGroup settingsCanvasGroup;
    public CanvasGroup titleCanvasGroup;
    public CanvasGroup gameCanvasGroup;

    public float fadeWaitTime;
    public float fadeInTime;
    public Text startText;
    public Text resText;
    public Text fullscreenText;
    public Text mouseText;

    public string[] chapterNames;
    public Text[] chapterText;
    bool settingsAvailable;
    /// <summary>
    /// Indices into Screen.resolutions: currentResolution is the applied one, and nextResolution is
    /// the one shown while browsing with NextRes and PrevRes.
    /// </summary>
    Resolution[] resolutions;
    int currentResolution;
    int nextResolution;
    bool useFullScreen;
    bool invertMouse;
    /// <summary>
    /// Highest unlocked chapter number; chapters numbered above it are locked.
    /// </summary>
    int currentChapter;

    /// <summary>
    /// Objects sent a ChangeRes message when the menu closes after ApplySettings.
    /// </summary>
    public GameObject[] changeResSubscribers;

	void Start () {
        resolutions = Screen.resolutions;
        thisCanvas.SetActive(true);
        // 999 serves as an out-of-range default and is clamped below to the last entry of the
        // list.
        currentResolution = PlayerPrefs.GetInt("ResolutionPref", 999);

        if (currentResolution > resolutions.Length - 1)
        {
            currentResolution = resolutions.Length - 1;
        }
        nextResolution = currentResolution;
        if (PlayerPrefs.GetInt("FullscreenPref", 1) == 1)
        {
            useFullScreen = true;
        }
        else
        {
            useFullScreen = false;
        }
        if (PlayerPrefs.GetInt("InvertPref",0) == 1)
        {
            invertMouse = true;
        }
        else
        {
            invertMouse = false;
        }

        myAnimation = GetComponent<Animation>();

        currentChapter = PlayerPrefs.GetInt("ChapterPref", 5);

        // Chapters are numbered from 1, while the arrays start at 0. With currentChapter 3 and
        // five names, chapters 4 and 5 show LOCKED, turn grey and are not interactable.
        for (int ch = 1; ch <= chapterNames.Length; ch++)
        {
            if (currentChapter < ch)
            {
                chapterText[ch - 1].text = ch + ". LOCKED";
                chapterText[ch - 1].transform.parent.GetComponent<Button>().interactable = false;
                chapterText[ch - 1].transform.parent.GetComponent<ButtonInvert>().enabled = false;
                chapterText[ch-1].color = Color.gray;

                chapterText[ch - 1].gameObject.transform.parent.gameObject.GetComponent<ButtonInvert>().enabled = false;
 
            }
            else
            {
                chapterText[ch - 1].text = ch + ". " + chapterNames[ch - 1];
                chapterText[ch-1].color = Color.white;

                chapterText[ch - 1].gameObject.transform.parent.gameObject.GetComponent<ButtonInvert>().enabled = true;
            }
        }
        if (!isStart)
        {
            // In a game scene the settings panel starts hidden, while the title overlay blocks
            // clicks until FadeIn clears it.
            startText.text = "-RESUME";
            isHidden = true;
            settingsCanvasGroup.alpha = 0;
            settingsCanvasGroup.blocksRaycasts = false;
            settingsCanvasGroup.interactable = false;
            titleCanvasGroup.alpha = 1;
            titleCanvasGroup.blocksRaycasts = true;
            titleCanvasGroup.interactable = false;
            StartCoroutine(FadeIn());
        }
        else
        {
            startText.text = "-BEGIN";
            isHidden = false;
            settingsCanvasGroup.alpha = 1;
            settingsCanvasGroup.blocksRaycasts = true;
            settingsCanvasGroup.interactable = true;
            titleCanvasGroup.alpha = 1;
            titleCanvasGroup.blocksRaycasts = true;
            titleCanvasGroup.interactable = false;
            StartCoroutine(FadeIn());
        }


	}

    public void ChangeVolume(float val)
    {
        AudioListener.volume = val;
    }

    IEnumerator FadeIn()
    {
        float currentTime = 0;
        while(currentTime < fadeWaitTime)
        {
            currentTime += Time.deltaTime;
            yield return null;

            // Checked after the yield, so a left click ends the wait on the next pass.
            if (Input.GetMouseButtonDown(0))
            {
                currentTime = fadeWaitTime;
            }
        }
        currentTime = 0;
        while (currentTime < fadeInTime)
        {
            currentTime += Time.deltaTime;
            // Alpha falls from 1 to 0 over fadeInTime; on the start screen the volume rises from 0
            // to 1 alongside it.
            titleCanvasGroup.alpha = 1 -Mathf.InverseLerp(0, fadeInTime, currentTime);
            if (isStart)
                AudioListener.volume = Mathf.InverseLerp(0, fadeInTime, currentTime);
            yield return null;
        }

        if (isStart)
            AudioListener.volume = 1;

            titleCanvasGroup.alpha = 0;
            // Raycast blocking is turned off only now, so the title catches clicks until the fade
            // is done. settingsAvailable then lets Update respond to Escape.
            titleCanvasGroup.blocksRaycasts = false;
            titleCanvasGroup.interactable = false;
        settingsAvailable = true;

    }

    IEnumerator FadeOut()
    {
        fadeImage.color = fadeOutColor;
        float currentTime = 0;
        // The overlay blocks input while it fades in over fadeInTime, then build scene 2 is
        // loaded.
        titleCanvasGroup.blocksRaycasts = true;
        titleCanvasGroup.interactable = true;
        while (currentTime < fadeInTime)
        {
            currentTime += Time.deltaTime;
            titleCanvasGroup.alpha = Mathf.InverseLerp(0, fadeInTime, currentTime);
            yield return null;
        }
        titleCanvasGroup.alpha = 1;

        Application.LoadLevel(2);
        
    }


    public void Update()
    {
        // Escape works only outside the start screen, and only after FadeIn completes.
        if(!isStart && settingsAvailable)
        {

            if(Input.GetKeyDown(KeyCode.Escape))
            {
                Clicker.instance.Click();
                ToggleMenu();
            }
        }
    }

    public void ToggleFullscreen()
    {
        useFullScreen = !useFullScreen;
        UpdateFullscreenText();
    }

    public void ToggleMouse()
    {
        invertMouse = !invertMouse;
        UpdateMouseText();
    }

    public void StartChapter(int val)
    {
        // Starts the fade-out, which ends by loading build scene 2.
        StartCoroutine(FadeOut());
    }

    public void ApplySettings()
    {
        // Marks that ToggleMenu should notify changeResSubscribers when the menu next closes.
        resChanged = true;
        currentResolution = nextResolution;
        // Uses useFullScreen as toggled, then saves it together with the resolution index and the
        // mouse setting.
        Screen.SetResolution(resolutions[currentResolution].width, resolutions[currentResolution].height, useFullScreen);
        if (useFullScreen)
        {
            PlayerPrefs.SetInt("FullscreenPref", 1);
        }
        else
        {
            PlayerPrefs.SetInt("FullscreenPref", 0);
        }
        PlayerPrefs.SetInt("ResolutionPref", currentResolution);

        if (invertMouse)
        {
            PlayerPrefs.SetInt("InvertPref", 1);
        }
        else
        {
            PlayerPrefs.SetInt("InvertPref", 0);
        }
        // MainMenu reloads invertMouse from the prefs just written, so the applied value survives.
        MainMenu();
    }

    public void NextRes()
    {
        nextResolution++;
        // Wraps around: with three resolutions, stepping past index 2 returns to 0.
        if (nextResolution > resolutions.Length - 1)
        {
            nextResolution = 0;
        }
        resText.text = resolutions[nextResolution].width + " X " + resolutions[nextResolution].height;
    }

    public void PrevRes()
    {
        nextResolution--;
        // Wraps from 0 to the last index.
        if (nextResolution < 0)
        {
            nextResolution = resolutions.Length - 1;
        }
        resText.text = resolutions[nextResolution].width + " X " + resolutions[nextResolution].height;
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void SettingsMenu()
    {
        // Shows the applied resolution and reads fullscreen from the screen itself, so an
        // unapplied fullscreen toggle from an earlier visit is replaced.
        resText.text = resolutions[currentResolution].width + " X " + resolutions[currentResolution].height;
        useFullScreen = Screen.fullScreen;

        UpdateFullscreenText();
        UpdateMouseText();

        myAnimation.Play("SettingsPanel", PlayMode.StopAll);
    }
    void UpdateFullscreenText()
    {
        if (useFullScreen)
        {
            fullscreenText.text = "-FULLSCREEN";
        }
        else
        {
            fullscreenText.text = "-WINDOWED";
        }
    }

    void UpdateMouseText()
    {
        if (invertMouse)
        {
            mouseText.text = "-INVERTED MOUSE";
        }
        else
        {
            mouseText.text = "-NORMAL MOUSE";
        }
    }
    public void ToggleMenu()
    {
        if (isHidden)
        {
            isHidden = false;
            settingsCanvasGroup.alpha = 1;
            settingsCanvasGroup.blocksRaycasts = true;
            settingsCanvasGroup.interactable = true;
            // When gameCanvasGroup is assigned, its input is blocked while the menu is open and
            // restored when it closes.
            if (gameCanvasGroup != null)
            {
                gameCanvasGroup.blocksRaycasts = false;
                gameCanvasGroup.interactable = false;
            }
            
        }
        else
        {
            isHidden = true;
            settingsCanvasGroup.alpha = 0;
            settingsCanvasGroup.blocksRaycasts = false;
            settingsCanvasGroup.interactable = false;
            if (gameCanvasGroup != null)
            {
                gameCanvasGroup.blocksRaycasts = true;
                gameCanvasGroup.interactable = true;
            }
            // Returning to the main panel also drops an unapplied mouse toggle, since MainMenu
            // rereads the saved pref.
            MainMenu();
            if (resChanged)
            {
                foreach (GameObject subscriber in changeResSubscribers)
                {
                    // DontRequireReceiver lets subscribers without a ChangeRes method pass without
                    // error; DragImage's ChangeRes refits a node to the new panel size.
                    subscriber.SendMessage("ChangeRes",SendMessageOptions.DontRequireReceiver);
                }
                resChanged = false;
            }
        }
    }

    public void ChaptersMenu()
    {
        // In a game scene this button closes the menu instead of opening the chapter list.
        if (isStart)
        {
            myAnimation.Play("ChaptersPanel", PlayMode.StopAll);
        }
        else
        {
            ToggleMenu();
        }
    }

    public void ChaptersBack()
    {
        myAnimation.Play("MainPanelBack", PlayMode.StopAll);
    }

    public void MainMenu()
    {
        if (PlayerPrefs.GetInt("InvertPref", 0) == 1)
        {
            invertMouse = true;
        }
        else
        {
            invertMouse = false;
        }
        myAnimation.Play("MainPanel", PlayMode.StopAll);
    }
}
