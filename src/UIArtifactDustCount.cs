/*
 * Mirrors ArtifactDust.UIstring into targetText once on enable and again on each CurrencyUpdated
 * event while enabled.
 */
using TMPro;
using UnityEngine;

public class UIArtifactDustCount : MonoBehaviour
{
	public TextMeshProUGUI targetText;

	private void OnEnable()
	{
		ArtifactDust.CurrencyUpdated += UpdateArtifactDust;
		UpdateArtifactDust();
	}

	private void OnDisable()
	{
		ArtifactDust.CurrencyUpdated -= UpdateArtifactDust;
	}

	private void UpdateArtifactDust()
	{
		if (!(null == targetText))
		{
			targetText.text = ArtifactDust.UIstring;
		}
	}
}
