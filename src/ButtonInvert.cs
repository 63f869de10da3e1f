/*
 * Gives a UI button a hover highlight: black text on magenta while the pointer is over it, and
 * white on black after it leaves. A left click plays the shared click sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class ButtonInvert : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {

    Text buttonText;
    Image buttonImage;

    Color TextOnColor = Color.black;
    Color TextBGColor = Color.magenta;

	// Use this for initialization
	void Start () {
        buttonImage = GetComponentInChildren<Image>();
        buttonText = GetComponentInChildren<Text>();
	}

    public void OnPointerEnter(PointerEventData eventData)
    {
        buttonText.color = TextOnColor;
        buttonImage.color = TextBGColor;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        buttonText.color = Color.white;
        buttonImage.color = Color.black;
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            // Needs Clicker.instance, which Clicker assigns in its own Start.
            Clicker.instance.Click();
        }
    }
}
