/*
 * Holds ball and cannon references; Update checks for a left-click press but takes no action.
 */
using UnityEngine;

public class SimpleScreenTap : MonoBehaviour {

    [SerializeField] private GameObject ball;
    [SerializeField] private GameObject starterCannon;

    void Start () {
		
	}
	
	void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            
        }
	}
}
