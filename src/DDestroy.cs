/*
 * Keeps its GameObject alive across scene loads, set up in Start.
 */
using UnityEngine;

public class DDestroy : MonoBehaviour
{
	void Start () {
        DontDestroyOnLoad(transform.gameObject);
	}

	void Update () {
	
	}
}
