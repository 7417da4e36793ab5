/*
 * Rotates target with LeanTween over rotateTime using easeType: DoRotation applies the float angle
 * to the RectTransform, and DoRotationGameObject applies the Euler vector to its GameObject.
 */
using UnityEngine;

public class UITweenRotation : MonoBehaviour {

	public RectTransform target;
	public float targetRotation;
	public Vector3 targetRotationVector;

	public float rotateTime = 0.15f;

	public LeanTweenType easeType = LeanTweenType.easeOutCirc;

	public void DoRotation() {
		LeanTween.rotate(target, targetRotation, rotateTime).setEase(easeType);
	}

	public void DoRotationGameObject() {
		LeanTween.rotate(target.gameObject, targetRotationVector, rotateTime).setEase(easeType);
	}
}
