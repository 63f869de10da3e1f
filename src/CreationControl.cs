/*
 * Central controller for the character-creation screen, reached by other components through the
 * static instance. Drag nodes and sliders call ChangeParam or the fade methods with numbered
 * parameters. These are routed to two shape materials, a display material, a human transform, two
 * person objects and the Vortex effects on the person camera. It also builds a random ideology
 * label from adjective and noun text lists and offers grouped randomizers that reposition nodes
 * and faders. Screenshots can be taken with the side panels hidden for a few frames.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class CreationControl : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake so that DragImage nodes, which use it from their Start, find it already
    /// set.
    /// </summary>
    public static CreationControl instance;

    public GameObject screenshotBlank;
    public GameObject leftPanel;
    public GameObject rightPanel;
    /// <summary>
    /// Guards CaptureScreenshot so that only one capture coroutine runs at a time.
    /// </summary>
    bool isShotting;

    public float matrixMargin;
    public Material[] matrixMaterials;
    public GameObject personCam;

    Texture2D screenshotTexture;
    
    Vector2 texScale;

    public Text ideologyText;
    public TextAsset adj;
    public TextAsset noun;

    public string[] adjArray;
    public string[] nounArray;

    /// <summary>
    /// ChangeParam 25 to 28 each replace one component and resend the whole vector to both shape
    /// materials, so the other component keeps its last value.
    /// </summary>
    Vector4 headOffset = Vector4.zero;
    Vector4 bodyOffset = Vector4.zero;

    public Material shapeMaterial1;
    public Material shapeMaterial2;
    public Material showCharMaterial;
    public GameObject person1;
    public GameObject person2;

    Vector3 personScale;
    Vector3 personPos;

    public Vortex[] vortex;
    Vector2 vortexCentre;

    public int maxIdeologyLength;
    string ideology;


    public Transform human;
    Vector3 humanPos;
    Vector3 humanRot;


    public DragImage[] colourNodes;
    public DragImage[] formNodes;

    public int massRenderNum;

    public Slider[] sliders;

    void Awake()
    {
        instance = this;
    }

    public void RandomIdeology()
    {
        // The placeholder makes the loop draw at least once when maxIdeologyLength is below its
        // length. Draws repeat until adjective, space and noun fit within the limit.
        ideology = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
        while (ideology.Length > maxIdeologyLength)
        {
            ideology = adjArray[Random.Range(0, adjArray.Length)] + " " + nounArray[Random.Range(0, nounArray.Length)];
        }
        ideologyText.text = ideology;
    }

    public void RandomEnergy()
    {
    }


    void Start()
    {
        // Component order on personCam decides which Vortex ChangeParam 11-12 (index 0) and 17-18
        // (index 1) drive.
        vortex = personCam.GetComponents<Vortex>();

        // Gives one list entry per text line, split on the newline character.
        adjArray = adj.text.Split("\n"[0]);
        nounArray = noun.text.Split("\n"[0]);

        shapeMaterial1.SetFloat("_PalFade", 0.5f);
        shapeMaterial2.SetFloat("_PalFade", 0.5f);
        shapeMaterial1.SetFloat("_Max", 2.5f);
        shapeMaterial2.SetFloat("_Max", 2.5f);

        showCharMaterial.SetFloat("_Saturation", 4);

        RandomizeFaders();
        RandomIdeology();
        RandomEnergy();

        // Cached after setup so that ChangeParam 1-4 can overwrite one axis and keep the others.
        humanPos = human.position;
        humanRot = human.rotation.eulerAngles;
    }

    public void RandomizeFaders()
    {
        foreach (Slider slider in sliders)
        {
            // Assigning Slider.value fires the slider's onValueChanged, so its handlers receive
            // the random value.
            slider.value = Random.Range(slider.minValue, slider.maxValue);
        }
    }

    public void Mat1Fade(float val)
    {
        shapeMaterial1.SetFloat("_PalFade", val);
    }
    public void Mat2Fade(float val)
    {
        shapeMaterial2.SetFloat("_PalFade", val);
    }
    public void Mat1Max(float val)
    {
        shapeMaterial1.SetFloat("_Max", val);
    }
    public void Mat2Max(float val)
    {
        shapeMaterial2.SetFloat("_Max", val);
    }

    public void SaturationFade(float val)
    {
        showCharMaterial.SetFloat("_Saturation", val);
    }

    public void InvertFade(float val)
    {
        showCharMaterial.SetFloat("_Invert", val);
    }
    
    /// <summary>
    /// Routes one value to a target chosen by param number; numbers with no branch, such as 23 and
    /// 24, do nothing. Values arrive already mapped into the caller's range, for example from a
    /// DragImage node's axis range.
    /// </summary>
    public void ChangeParam(int param, float val)
    {
        if (param == 1) //char1 height
        {
            // Only y changes; x and z come from the cached humanPos, not from the transform's
            // current position.
            humanPos.y = val;
            human.position = humanPos;
        }
        else if (param == 2) //char1 rot Y
        {
            humanRot.y = val;
            // Rotation is rebuilt from the cached Euler angles, so setting one axis keeps the last
            // values of the other two.
            human.rotation = Quaternion.Euler(humanRot);
        }
        else if (param == 3) //char1 rot X
        {
            humanRot.x = val;
            human.rotation = Quaternion.Euler(humanRot);
        }
        else if (param == 4) //char1 rot Z
        {
            humanRot.z = val;
            human.rotation = Quaternion.Euler(humanRot);
        }
        else if (param == 5) //char1 offsetX
        {
            shapeMaterial1.SetFloat("_XOffset1", val);
        }
        else if (param == 6) //char1 offsetY
        {
            shapeMaterial1.SetFloat("_YOffset1", val);
        }
        else if (param == 7) //char2 offsetX
        {
            shapeMaterial2.SetFloat("_XOffset1", val);
        }
        else if (param == 8) //char2 offsetY
        {
            shapeMaterial2.SetFloat("_YOffset1", val);
        }
        else if (param == 9)
        {
            shapeMaterial1.SetFloat("_Scale", val);
        }
        else if (param == 10)
        {
            shapeMaterial2.SetFloat("_Scale", val);
        }
        else if (param == 11)
        {
            vortex[0].angle = val;
        }
        else if (param == 12)
        {
            vortex[0].center.y = val;
        }
        else if (param == 13)
        {
            // Reads the current local position first so that only x changes.
            personPos = person1.transform.localPosition;
            personPos.x = val;
            person1.transform.localPosition = personPos;
        }
        else if (param == 14)
        {
            personPos = person2.transform.localPosition;
            personPos.x = val;
            person2.transform.localPosition = personPos;
        }
        else if (param == 15)
        {
            // Uniform tiling: a val of 2 gives mainTextureScale (2, 2).
            texScale = Vector2.one * val;
            shapeMaterial1.mainTextureScale = texScale;
        }
        else if (param == 16)
        {
            texScale = Vector2.one * val;
            shapeMaterial2.mainTextureScale = texScale;
        }
        else if (param == 17)
        {
            vortex[1].angle = val;
        }
        else if (param == 18)
        {
            vortex[1].center.y = val;
        }
        else if (param == 19)
        {
            shapeMaterial1.SetFloat("_Saturation", val);
        }
        else if (param == 20)
        {
            shapeMaterial2.SetFloat("_Saturation", val);
        }
        else if (param == 21)
        {
            shapeMaterial1.SetFloat("_ColRot", val);
        }
        else if (param == 22)
        {
            shapeMaterial2.SetFloat("_ColRot", val);
        }
        else if (param == 25)
        {
            headOffset.x = val;
            shapeMaterial1.SetVector("_HeadChange", headOffset);
            shapeMaterial2.SetVector("_HeadChange", headOffset);
        }
        else if (param == 26)
        {
            headOffset.y = val;
            shapeMaterial1.SetVector("_HeadChange", headOffset);
            shapeMaterial2.SetVector("_HeadChange", headOffset);
        }
        else if (param == 27)
        {
            bodyOffset.x = val;
            shapeMaterial1.SetVector("_BodyChange", bodyOffset);
            shapeMaterial2.SetVector("_BodyChange", bodyOffset);
        }
        else if (param == 28)
        {
            bodyOffset.y = val;
            shapeMaterial1.SetVector("_BodyChange", bodyOffset);
            shapeMaterial2.SetVector("_BodyChange", bodyOffset);
        }
    }

    void Update()
    {       
    }

    public void RandomizeAll()
    {      
        // Each SetRandomPosition also pushes that node's two parameters through ChangeParam and
        // updates its matrix vector.
        instance.RandomIdeology();
        foreach (DragImage formNode in formNodes)
        {
            formNode.SetRandomPosition();
        }
        foreach (DragImage colourNode in colourNodes)
        {
            colourNode.SetRandomPosition();
        }
        RandomizeFaders();
    }

    /// <summary>
    /// Unlike RandomizeColours, this leaves the sliders untouched.
    /// </summary>
    public void RandomizeForm()
    {
        instance.RandomIdeology();
        foreach (DragImage formNode in formNodes)
        {
            formNode.SetRandomPosition();
        }
    }
    public void RandomizeColours()
    {
        instance.RandomIdeology();
        foreach (DragImage colourNode in colourNodes)
        {
            colourNode.SetRandomPosition();
        }
        RandomizeFaders();
    }

    public void CaptureScreenshot(bool showUI)
    {
        if (!isShotting)
        {
            isShotting = true;
            // Cleared only at the end of SSNoUI.
            StartCoroutine(SSNoUI(showUI));
        }
    }


    IEnumerator SSNoUI(bool showUI)
    {
        if (!showUI)
        {
            leftPanel.SetActive(false);
            rightPanel.SetActive(false);
        }
        // Two frames pass so that the hidden panels are gone from the rendered image before
        // capture.
        yield return null;
        yield return null;
        // Time.time makes the file name differ for captures taken at different moments in a
        // session.
        Application.CaptureScreenshot("screenshot" + Time.time + ".png");
        yield return null;
        yield return null;
        // screenshotBlank stays shown for four frames, then the panels come back if they were
        // hidden.
        screenshotBlank.SetActive(true);
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        screenshotBlank.SetActive(false);
        if (!showUI)
        {
            leftPanel.SetActive(true);
            rightPanel.SetActive(true);
        }
        isShotting = false;
    }
}
