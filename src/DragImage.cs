/*
 * Turns a UI image into a draggable node confined to its parent panel, inset by CreationControl's
 * matrixMargin on each side. Its position on each axis is mapped to a value range and sent to
 * CreationControl.ChangeParam under xParam and yParam. The position is also written as a 0-1
 * vector into one matrix material. Nodes start at a random spot, can be re-randomized, and keep
 * their relative place when the panel size changes. Hovering shows this node's tooltip text and
 * colours, which are restored on exit unless a drag is in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragImage : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IDragHandler, IPointerUpHandler {

    public string tooltip;
    string tooltipOff;
    public Text tooltipText;

    public Image tooltipImage;
    public Color onColour;
    Color offColour;
    public Color onTextColour;
    Color offTextColour;

    public int matrixNum;
    public string pName;
    /// <summary>
    /// Only x and y are set; z and w stay 0.
    /// </summary>
    Vector4 pVector = Vector4.zero;

    float leftClamp;
    float rightClamp;
    float topClamp;
    float bottomClamp;

    public int yParam;
    public int xParam;
    public float xMin;
    public float xMax;
    public float yMin;
    public float yMax;


    bool isDragging;
    bool mouseIn;

    private Vector2 pointerOffset;
    Vector2 localPointerPosition;
    Color hoverColor;

    private RectTransform panelRectTransform;
    private RectTransform imageRectTransform;
    Vector3 currentPosition;

    Image thisImage;
    Canvas thisCanvas;

    /// <summary>
    /// These are fractions across the panel set by DoMatrix: relativeX is 0 at the left edge and
    /// relativeY is 0 at the top edge. ChangeRes rebuilds the position from them.
    /// </summary>
    float relativeX;
    float relativeY;

    void Start()
    {
        tooltipOff = tooltipText.text;
        offColour = tooltipImage.color;
        offTextColour = tooltipText.color;


        hoverColor = Color.magenta;
        thisImage = GetComponent<Image>();


        // The node's local position is in the parent's space, the same space as the parent's rect,
        // so the clamps compare with it directly.
        imageRectTransform = transform as RectTransform;
        panelRectTransform = transform.parent as RectTransform;
        SetClamps();
        // Needs CreationControl.instance, which is assigned in its Awake.
        SetRandomPosition();


    }

    public void SetClamps()
    {
        topClamp = panelRectTransform.rect.yMax;
        bottomClamp = panelRectTransform.rect.yMin;
        leftClamp = panelRectTransform.rect.xMin;
        rightClamp = panelRectTransform.rect.xMax;
    }


    public void SetRandomPosition()
    {
        localPointerPosition.x = Random.Range(leftClamp + CreationControl.instance.matrixMargin, rightClamp - CreationControl.instance.matrixMargin);
        localPointerPosition.y = Random.Range(bottomClamp + CreationControl.instance.matrixMargin, topClamp - CreationControl.instance.matrixMargin);
        imageRectTransform.localPosition = localPointerPosition;
        // Y is read top to bottom. With a rect from -100 to 100, y = 50 gives InverseLerp 0.25, so
        // the value lies a quarter of the way from yMin to yMax. X runs from xMin at the left to
        // xMax at the right.
        CreationControl.instance.ChangeParam(yParam, Mathf.Lerp(yMin, yMax, Mathf.InverseLerp(topClamp, bottomClamp, localPointerPosition.y)));

        CreationControl.instance.ChangeParam(xParam, Mathf.Lerp(xMin, xMax, Mathf.InverseLerp(leftClamp, rightClamp, localPointerPosition.x)));
        DoMatrix();
    }


    public void OnPointerDown(PointerEventData data)
    {
        if (data.button == PointerEventData.InputButton.Left)
        {
            isDragging = true;
            // Records where the pointer sits inside the node; OnDrag subtracts it so the grab
            // point stays under the cursor and the node does not jump.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(imageRectTransform, data.position, data.pressEventCamera, out pointerOffset);
        }
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (data.button == PointerEventData.InputButton.Left)
        {
            // OnPointerExit skips the reset during a drag, so if the pointer left mid-drag the
            // highlight and tooltip are reset here.
            if (!mouseIn)
            {
                thisImage.color = Color.white;

                tooltipText.text = tooltipOff;
                tooltipImage.color = offColour;
                tooltipText.color = offTextColour;
            }
            isDragging = false;
        }
    }
    public void CheckMargins()
    {
        // Clamps to the margin-inset panel, then moves the node and sends both parameters; the
        // matrix vector is left to DoMatrix.
        if (localPointerPosition.x < leftClamp + CreationControl.instance.matrixMargin)
        {
            localPointerPosition.x = leftClamp + CreationControl.instance.matrixMargin;
        }
        else if (localPointerPosition.x > rightClamp - CreationControl.instance.matrixMargin)
        {
            localPointerPosition.x = rightClamp - CreationControl.instance.matrixMargin;
        }

        if (localPointerPosition.y < bottomClamp + CreationControl.instance.matrixMargin)
        {
            localPointerPosition.y = bottomClamp + CreationControl.instance.matrixMargin;
        }
        else if (localPointerPosition.y > topClamp - CreationControl.instance.matrixMargin)
        {
            localPointerPosition.y = topClamp - CreationControl.instance.matrixMargin;
        }

        imageRectTransform.localPosition = localPointerPosition;
        CreationControl.instance.ChangeParam(yParam, Mathf.Lerp(yMin, yMax, Mathf.InverseLerp(topClamp, bottomClamp, localPointerPosition.y)));
        CreationControl.instance.ChangeParam(xParam, Mathf.Lerp(xMin, xMax, Mathf.InverseLerp(leftClamp, rightClamp, localPointerPosition.x)));

    }


    public void OnDrag(PointerEventData data)
    {
        if (data.button == PointerEventData.InputButton.Left)
        {

            // Acts only when the point converts into panel space; otherwise the event is ignored.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, data.position, data.pressEventCamera, out localPointerPosition))
            {
                localPointerPosition -= pointerOffset;
                CheckMargins();

                // The label is re-rolled on every drag event, not just on release.
                CreationControl.instance.RandomIdeology();
                DoMatrix();
                return;
            }
        }
    }


    public void DoMatrix()
    {
        relativeX = Mathf.InverseLerp(leftClamp, rightClamp, localPointerPosition.x);
        // InverseLerp clamps to 0-1; y is flipped so that pVector.y is 1 at the top and 0 at the
        // bottom.
        relativeY = Mathf.InverseLerp(topClamp, bottomClamp,localPointerPosition.y);
        pVector.x = relativeX;
        pVector.y = 1 - relativeY;
        CreationControl.instance.matrixMaterials[matrixNum].SetVector(pName, pVector);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        mouseIn = true;
        thisImage.color = hoverColor;

        tooltipText.text = tooltip;
        tooltipImage.color = onColour;
        tooltipText.color = onTextColour;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        mouseIn = false;
        if (!isDragging)
        {
            thisImage.color = Color.white;

            tooltipText.text = tooltipOff;
            tooltipImage.color = offColour;
            tooltipText.color = offTextColour;
        }
    }

    /// <summary>
    /// Called by name through SendMessage from SettingsControl after a resolution change. It
    /// rebuilds the position from the stored fractions: relativeX 0.25 in a panel now spanning -200
    /// to 200 gives x = -100.
    /// </summary>
    void ChangeRes()
    {
        SetClamps();
        
        localPointerPosition.x = Mathf.Lerp(leftClamp,rightClamp,relativeX);
        localPointerPosition.y = Mathf.Lerp(topClamp, bottomClamp, relativeY);
        imageRectTransform.localPosition = localPointerPosition;
        CheckMargins();
    }
}
