/*
 * Hides any object tagged "ExplodeBlocks" when it collides with this floor.
 */
using UnityEngine;

public class QuadFloorScript : MonoBehaviour
{
    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "ExplodeBlocks")
        {
            col.gameObject.SetActive(false);
        }
    }
}
