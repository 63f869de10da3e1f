/*
 * Keeps two character materials animating on their own. At start it randomizes their texture
 * offsets and scale and drops a person object at a random height. Each frame it then scrolls
 * shared head and body offset vectors and lifts the person steadily. Both materials get the same
 * vectors every frame, so they stay in step.
 */
using UnityEngine;

public class AutoMutate : MonoBehaviour {
    public Material charMat1;
    public Material charMat2;
    public Material RenderMat;

    public GameObject person;
    
    public float movSpeed1;
    public float movSpeed2;

    public float minCamY;
    public float maxCamY;

    Vector3 personMov;


    float headX;
    float headY;
    float bodyX;
    float bodyY;

    Vector4 headOffset;
    Vector4 bodyOffset;

    void Start()
    {
        headX = Random.value;
        headY = Random.value;
        bodyX = Random.value;
        bodyY = Random.value;

        headOffset.x = headX;
        headOffset.y = headY;
        bodyOffset.x = bodyX;
        bodyOffset.y = bodyY;
        
        RenderMat.SetFloat("_Saturation", 1);

        charMat1.SetFloat("_Saturation", 1);
        charMat2.SetFloat("_Saturation", 1);

        // Integer Random.Range excludes the upper bound, so the start height is a whole number
        // from 0 to 99; x and z stay 0.
        personMov.y = Random.Range(0, 100);
        person.transform.position = personMov;

        charMat1.SetFloat("_XOffset1", Random.value);
        charMat1.SetFloat("_YOffset1", Random.value);
        charMat2.SetFloat("_XOffset1", Random.value);
        charMat2.SetFloat("_YOffset1", Random.value);
        // Random.value lies in 0 to 1, so each scale lands between 0 and 0.1.
        charMat1.SetFloat("_Scale", Random.value / 10f);
        charMat2.SetFloat("_Scale", Random.value / 10f);
    }

    void Update()
    {
        // Mathf.Repeat wraps each component into [0, 1): 0.95 plus a 0.1 step becomes 0.05, so the
        // offsets scroll without growing. All four components step by movSpeed2.
        headOffset.x = Mathf.Repeat(headOffset.x + (movSpeed2 * Time.deltaTime),1);
        headOffset.y = Mathf.Repeat(headOffset.y + (movSpeed2 * Time.deltaTime),1);
        bodyOffset.x = Mathf.Repeat(bodyOffset.x + (movSpeed2 * Time.deltaTime),1);
        bodyOffset.y = Mathf.Repeat(bodyOffset.y + (movSpeed2 * Time.deltaTime),1);

        charMat1.SetVector("_HeadChange", headOffset);
        charMat2.SetVector("_HeadChange", headOffset);
        charMat1.SetVector("_BodyChange", bodyOffset);
        charMat2.SetVector("_BodyChange", bodyOffset);


        // Height grows by movSpeed1 per second with no upper bound.
        personMov.y += movSpeed1 * Time.deltaTime;

        person.transform.position = personMov;
    }
}
