/*
 * Each frame copies the node transforms' world positions into a LineRenderer's vertices in array
 * order, with z forced to zPos.
 */
using UnityEngine;

public class LineScript : MonoBehaviour {
    public Transform[] nodes;
    LineRenderer lRender;
    public float zPos;
    Vector3 currentPos;

    void Start()
    {
        lRender = GetComponent<LineRenderer>();
    }

    void Update()
    {
        for (int n = 0; n < nodes.Length; n++)
        {
            currentPos = nodes[n].position;
            currentPos.z = zPos;
            lRender.SetPosition(n,currentPos);
        }
    }
}
