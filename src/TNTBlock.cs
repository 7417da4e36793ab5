/* TNTBlock Class
 * Handles randomized, arc-based trajectory of the TNT block.
 * Randomly spins in the air and explodes with particle effects.
 * Explosion damages the current block.
 * ! Automatically resets its velocity, position, and rotation, making
 * it totally reusable without object creation.
 */
using UnityEngine;
using System.Collections;

public class TNTBlock : MonoBehaviour {

    public float xForce;
    public float yForce;
    public float zForce;

    public AudioClip ThrowSound;
    public AudioClip ExplodeSound;

    private Rigidbody BlockRigidbody; //the rigidbody (for physics force)
    private Vector3 tntGravity = new Vector3(0,-9.81f, 0);
    private Vector3 randomRotation; //use for added chaos (Player sends TNT off in random direction, throws it, tumbles after throw. Makes it feel cooler)
    private bool hasExploded;
    private ParticleSystem explodeEffect;
    private Renderer sparksEffect;
    private Quaternion initialRotation;

    private void Awake() {
        initialRotation = transform.rotation;

        BlockRigidbody = GetComponent<Rigidbody> ();

        //Find Explode and Sparks Effect
        foreach (Transform child in transform) {
            if (child.name == ("Sparks")) sparksEffect = child.GetComponent<Renderer>();
            else if (child.name == ("ExplodeEffect")) explodeEffect = child.GetComponent<ParticleSystem>();
        }
    }

    private void Update() {
        //Since the gameobject is packaged with a rigidbody
        if (!hasExploded) BlockRigidbody.AddTorque (randomRotation);
    }

    void FixedUpdate()
    {
        if (hasExploded)
            return; //return if the object has exploded

        //Apply Gravity on Y-axis by adding force every frame
        BlockRigidbody.AddForce(tntGravity);
    }

    /* OnEnable is used instead of Start because the gameobject is disabled/kept inactive
     * until it is needed
     */
    private void OnEnable(){
        // OnEnable runs on every reactivation, so each throw rolls a fresh tumble and restarts the
        // 0.6 second fuse.
        AudioManager.Play (ThrowSound, 0.3f);
        //This class maintains its own randomizer
        randomRotation = new Vector3 (Random.Range (-100f, 100f), Random.Range (-100f, 100f), Random.Range (-100f, 100f));

        ResetProperties ();
        StartCoroutine (ExplodeTNT ()); 
    }

    private void ResetRotationAndVelocity(){
        //reset the rotation of the gameobject
        transform.rotation = initialRotation;

        BlockRigidbody.velocity = Vector3.zero;
        BlockRigidbody.isKinematic = true;
    }

    private void ResetProperties(){

        // Must come before any AddForce below. ExplodeTNT leaves the body kinematic, and a
        // kinematic body ignores forces.
        BlockRigidbody.isKinematic = false;

        //enable the TNT block model
        GetComponent<Renderer>().enabled = true;

        //reset the velocity (otherwise physics becomes unstable immediately)
        BlockRigidbody.angularVelocity = Vector3.zero;
        BlockRigidbody.velocity = Vector3.zero;
        BlockRigidbody.AddForce(Vector3.zero);

        foreach (Transform child in transform) {
            // Every child is expected to carry a Renderer. The explosion hides them through the
            // parent Renderer and this re-shows them.
            child.GetComponent<Renderer>().enabled = true;
        }

        hasExploded = false;

        int randomDirection = CalculateRandomDirection ();

        // Side is 1 or -1, so the block starts at x = 2.689 or x = -2.689. The push below is
        // mirrored the same way so it flies toward the middle.
        float xPositionForce = 2.689f * randomDirection; //The horizontal distance for the TNT block to fly to the left or right. (This was result of level/table of X and Z axis, A/B magic)
        float xForceMultiplied = xForce * randomDirection;
        transform.position = new Vector3 (xPositionForce, -2.43f, -5.117f);  //NOTE: Table of X and Z axis: (Y axis always same) -- Side A: -3.45, -4.162 // Side B: 2.689, -5.117

        //reset the rotation
        transform.rotation = initialRotation;

        BlockRigidbody.AddForce(new Vector3(xForceMultiplied,yForce,zForce));
        //Add the TNT block some force (Z-axis is always forward, Y-axis is always up)

        sparksEffect.enabled = true;

    }

    /// <summary>
    /// Returns -1 when NextDouble is above 0.5 and 1 otherwise, so each side comes up about half
    /// the time.
    /// </summary>
    private int CalculateRandomDirection(){
        //generate a random number from 0 to 1
        if (ResourceManager.rand.NextDouble () > 0.5) //if randomized number is greater than half, left
            return -1;
        return 1;
    }

    private IEnumerator DisableGameObject(){

        //Hard-set gameobject to be disabled automatically after 1 second after explosion
        yield return new WaitForSeconds(1f); //TNT waits  1 seconds before its removed from gameworld
        gameObject.SetActive(false);
    }

    private IEnumerator ExplodeTNT () {

        //Delay before explosion (to show respone with smoke)
        yield return new WaitForSeconds(0.6f);

        //player attacked with TNT
        hasExploded = true;
        // Makes the body kinematic so the spent block stops moving while the particles play.
        ResetRotationAndVelocity ();
        sparksEffect.enabled = false;
        GetComponent<Renderer>().enabled = false;
        explodeEffect.Play ();

        //unlock the special achievement when TNT hits bedrock
        if (BiomeController.CurrentBiome.currentBlock.BlockType == BlockIndex.Bedrock) Achievements.UnlockSpecial (Achievements.SpecialAchievementEvent.TNTAbilityOnBedrock, 0);

        /* Block Level Manager will take care of TNTBlock damage.
         * Do not specify "CriticalHit" for TNTBlock because it damage negative (aka repairing)
         */
        BlockLevelManager.Instance.BlockLevelHit (-1d, false);

        // Audio
        AudioManager.Play (ExplodeSound, 0f);

        // Camera Movement
        ResourceManager.camAnimation.TNTQuake (0.1f, 0.05f);

        // Total life is 0.6 seconds of fuse plus 1 second of explosion before the object is
        // deactivated for reuse.
        StartCoroutine (DisableGameObject());

    }
}
