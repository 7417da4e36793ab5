using UnityEngine;

public class SpriteRotator : MonoBehaviour {
    [SerializeField]private float rateOfRotation;

    // Update is called once per frame
    void Update () 
    {
        // rateOfRotation is degrees per second about Z; deltaTime keeps it independent of frame
        // rate.
        transform.Rotate(0, 0, rateOfRotation * Time.deltaTime);
	}
}
