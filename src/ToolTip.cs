/*
 * Swaps a UI label's text and its image and text colours while the pointer is over this object,
 * and restores them when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToolTip : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler 
{

    public string tooltip;
    private string tooltipOff;
    public Text tooltipText;
    public Image tooltipImage;

    public Color onColour;
    private Color offColour;
    public Color onTextColour;
    private Color offTextColour;

    void Start()
    {
        // The values present at Start become the off state that OnPointerExit restores.
        tooltipOff = tooltipText.text;
        offColour = tooltipImage.color;
        offTextColour = tooltipText.color;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        tooltipText.text = tooltip;
        tooltipImage.color = onColour;
        tooltipText.color = onTextColour;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        tooltipText.text = tooltipOff;
        tooltipImage.color = offColour;
        tooltipText.color = offTextColour;
    }
}
