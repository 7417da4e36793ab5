/*
 * Cycles a Projector's material texture through frames at fps frames per second, showing the first
 * frame on Start and wrapping to frame 0 after the last.
 */
using UnityEngine;

public class AnimatedProjector : MonoBehaviour {

	public Texture2D[]	frames;
	public float fps = 30.0f;

	private int frameIndex;
	private Projector projector;
	
	// Use this for initialization
	void Start () {
		projector = GetComponent<Projector>();
		NextFrame();
		InvokeRepeating( "NextFrame", 1/fps, 1/fps );
	}

	void NextFrame() {
		if (projector != null) {
			projector.material.SetTexture("_MainTex", frames[frameIndex]);
			frameIndex = (frameIndex + 1) % frames.Length;
		}
	}
}
