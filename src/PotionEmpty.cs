/*
 * Drives a thrown bottle. Each enable puts it back at a fixed point and pushes it with a set
 * force, and until it first touches something it spins with a random torque and shrinks toward
 * targetScale. Touching a new collider plays a hit sound; touching the floor plays a break sound
 * and stops all later trigger handling.
 */
using System.Collections;
using UnityEngine;

public class PotionEmpty : MonoBehaviour
{
    //SOUNDS
    public AudioClip GlassHitSound;
    public AudioClip GlassBreakSound;
    //PARAMETERS
    public float xForce;
    public float yForce;
    public float zForce;
    public float targetScale;
    public float shrinkSpeed;
    public float AudioThresholdValue = 0.001f;
    private Vector3 randomRotation;
    private Vector3 startScale;
    bool hasBroken;
    bool hasHit;
    string colliderName;
    Rigidbody potionRigidBody;
    bool AudioBreakThreshold = false;


    private void Awake()
    {
        potionRigidBody = GetComponent<Rigidbody>();
        startScale = transform.localScale;
    }
    void Start()
    {
        // Start runs only once, after the first OnEnable, so a re-enabled bottle keeps the same
        // spin vector.
        randomRotation = new Vector3(Random.Range(-100f, 100f), Random.Range(-100f, 100f), Random.Range(-100f, 100f));
    }

    private void Update()
    {
        if (!hasHit)
        {
            potionRigidBody.AddTorque(randomRotation);
            // Lerp closes a share of the gap each frame: with shrinkSpeed 2 at 0.02 s per frame, a
            // scale of 1 moving toward 0.5 becomes 0.98.
            this.transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(targetScale, targetScale, targetScale), Time.deltaTime * shrinkSpeed);
        }
    }

    private void OnEnable()
    {
        // Every enable resets position, scale and the hit state and reapplies the throw force, so
        // a pooled bottle is relaunched from the same spot as a new one.
        hasBroken = false;
        hasHit = false;
        colliderName = null;
        AudioBreakThreshold = false;
        transform.localScale = startScale;
        transform.position = new Vector3(2.31f, -1.53f, -5.51f);
        potionRigidBody.isKinematic = false;
        potionRigidBody.AddForce(new Vector3(xForce, yForce, zForce));
    }

    private void OnTriggerEnter(Collider other)
    {
        if (hasBroken)
            return;

        if (other.name == "Quad_Floor")
        {
            hasBroken = true;
            AudioManager.Play(GlassBreakSound, 0);
            return;
        }

        // A hit sound needs a collider name other than the last one and no pending
        // AudioThresholdValue wait; the first such contact also stops the spin and the shrinking.
        if (colliderName != other.name && !AudioBreakThreshold)
        {
            colliderName = other.name;
            hasHit = true;
            AudioManager.Play(GlassHitSound, 0);
            AudioBreakThreshold = true;
            StartCoroutine(DelayResetAudio());
        }
    }

    IEnumerator DelayResetAudio()
    {
        yield return new WaitForSeconds(AudioThresholdValue); 
        AudioBreakThreshold = false;
    }

}
