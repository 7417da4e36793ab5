/*
 * Drives a code-redemption popup in stages. Show resets it to a prompt with the input field
 * invisible, EnterCodeAction grows the background and fades in the input and submit button, and
 * RedeemCode sends the text to AMPCodes and shrinks the panel to an animated dots line until a
 * callback reports the result. Tweens run on LTRect values kept per Graphic in m_dict. UpdateAnims
 * copies those values onto the real RectTransforms and colours each frame for 0.6 seconds, so each
 * tween has to be started before that coroutine. m_serverCallOver is shared between AnimateDots,
 * which loops until it turns true, and ShowResult, which sets it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIRedeemCodePopup : UIScreenManager.UIScreen
{
	/// <summary>
	/// Duration in seconds of each tween started in this popup, which is well inside UpdateAnims'
	/// 0.6-second copy window.
	/// </summary>
	private const float aniSpeed = 0.35f;

	public Graphic backgroundGraphic;
	public Graphic inputFieldGraphic;
	public Graphic cancelButtonGraphic;
	public Graphic submitButtonGraphic;
	public Graphic enterCodeButtonGraphic;
	
	public Text titleText;
	public InputField codeInput;
	public Text dotsText;
	public Button submitButton;
	
	/// <summary>
	/// Set true by ShowResult to end the AnimateDots loop; nothing in this class sets it back to
	/// false.
	/// </summary>
	private bool m_serverCallOver = false;
	
	/// <summary>
	/// Maps each animated Graphic to the LTRect that LeanTween changes. UpdateAnims reads height
	/// from the background's entry and alpha from every other entry.
	/// </summary>
	private System.Collections.Generic.Dictionary<Graphic, LTRect> m_dict = new System.Collections.Generic.Dictionary<Graphic, LTRect>();
	
	void Start()
	{
		InitDict();
	}

	public override void Show()
	{
		base.Show();
		
		// Rebuilds m_dict from the current transforms so tweens start from the present layout. The
		// Clear inside InitDict keeps Add from throwing on keys already present from Start.
		InitDict();
		
		titleText.text = "Enter AMP Code";
		// Only the colour alpha is zeroed, so the input field stays active but unseen until
		// EnterCodeAction fades its LTRect alpha to 1.
		Color invisibleColor = inputFieldGraphic.color;
		invisibleColor.a = 0f;
		inputFieldGraphic.color = invisibleColor;
		
		enterCodeButtonGraphic.gameObject.SetActive(true);
		submitButtonGraphic.gameObject.SetActive(false);
		dotsText.gameObject.SetActive(false);
	}
	
	private void InitDict()
	{
		m_dict.Clear();
		
		LTRect bgRect = UGUItoLeanTween.RectTransformToLTRect(backgroundGraphic.rectTransform);
		bgRect.width = backgroundGraphic.rectTransform.anchorMin.x;
		bgRect.height = backgroundGraphic.rectTransform.anchorMax.y;
		m_dict.Add(backgroundGraphic, bgRect);
		
		m_dict.Add(inputFieldGraphic, UGUItoLeanTween.RectTransformToLTRect(inputFieldGraphic.rectTransform));
		
		m_dict.Add(cancelButtonGraphic, UGUItoLeanTween.RectTransformToLTRect(cancelButtonGraphic.rectTransform));
		
		var submitRect = UGUItoLeanTween.RectTransformToLTRect(submitButtonGraphic.rectTransform);
		// Submit's LTRect starts at alpha 0 so the fade in EnterCodeAction runs from 0 to 1.
		submitRect.alpha = 0f;
		m_dict.Add(submitButtonGraphic, submitRect);
		
		m_dict.Add(enterCodeButtonGraphic, UGUItoLeanTween.RectTransformToLTRect(enterCodeButtonGraphic.rectTransform));
	}

	public void EnterCodeAction()
	{
		var rectTransform = backgroundGraphic.rectTransform;
		var oldAnchorMax = rectTransform.anchorMax;
		var oldAnchorMin = rectTransform.anchorMin;
		
		// Measures the height the panel should gain. Raising anchorMax to anchorMin.y + 0.3 with
		// sizeDelta zero makes the rect 0.3 of the parent's height, and the old height is
		// subtracted. For example, with a 1000-pixel parent and an old height of 200, the span is
		// 300 and newHeight is 100.
		var oldHeight = rectTransform.rect.height;
		oldAnchorMin.y += 0.3f;
		rectTransform.anchorMax = oldAnchorMin;
		rectTransform.sizeDelta = Vector2.zero;
		
		var newHeight = rectTransform.rect.height - oldHeight;
		// Restores anchorMax after the measurement. With sizeDelta zeroed, the rect spans exactly
		// its anchors until UpdateAnims applies the tweened offset.
		rectTransform.anchorMax = oldAnchorMax;
		rectTransform.sizeDelta = Vector2.zero;

		// Tweens the background LTRect's height to newHeight. UpdateAnims applies that height as a
		// negative offsetMin.y, which pushes the bottom edge down by that many pixels.
		LeanTween.scale(m_dict[backgroundGraphic], new Vector2(m_dict[backgroundGraphic].width, newHeight), aniSpeed).setEase(LeanTweenType.easeOutCubic);
		
		submitButtonGraphic.gameObject.SetActive(true);
		LeanTween.alpha(m_dict[submitButtonGraphic], 1f, aniSpeed).setEase(LeanTweenType.easeOutCubic);
		LeanTween.alpha(m_dict[inputFieldGraphic], 1f, aniSpeed).setEase(LeanTweenType.easeOutCubic);
		// Enables submit only for non-empty text, the same rule that OnInputStringChanged applies.
		submitButton.interactable = codeInput.text.Length > 0;
		
		// Started after the tweens so that its 0.6-second window covers them.
		StartCoroutine(UpdateAnims());
	}
	
	public override void Hide()
	{
		// Removes the screen outright instead of calling base.Hide.
		RemoveSelf();
	}

	public void CancelAction()
	{
    	UIScreenManager.Instance.BackToRoot();

		RemoveSelf();
	}

	public void SubmitCodeAction()
	{
		RedeemCode(codeInput.text);
	}
	
	public void OnInputStringChanged(string p_input)
	{
		submitButton.interactable = codeInput.text.Length > 0;
	}
	
	private void RedeemCode(string inputString)
	{
		if (!string.IsNullOrEmpty(inputString))
		{
			InputController.DisableKeyboard();
			
			// A code accepted by SpecialCodeCheck closes the popup with no server call, no dots
			// and no result display.
			if (AMPCodes.SpecialCodeCheck(inputString))
			{
				RemoveSelf();
				return;
			}
			
			titleText.text = "Contacting AMP...";
			
			// RedemptionCallback shows the result, while RedeemFailCallback only returns to the
			// root screen.
			AMPCodes.RedeemCode(inputString, RedemptionCallback, RedeemFailCallback);
			
			var rectTransform = backgroundGraphic.rectTransform;
			var height = rectTransform.rect.height;
			// Shrinks the panel to 60% of its height. For a 400-pixel panel, diff is 160; with
			// offsetMin.y at -100, targetHeight is 60. That value is tweened as height -60, which
			// UpdateAnims turns into offsetMin.y = 60, raising the bottom edge.
			var shrunkHeight = height * 0.6f;
			var diff = height - shrunkHeight;
			var targetHeight = rectTransform.offsetMin.y + diff;
			
			// The x value is 0 here, but UpdateAnims reads only height and alpha, so width has no
			// effect.
			LeanTween.scale(m_dict[backgroundGraphic], new Vector2(0f, -targetHeight), aniSpeed);
			
			StartCoroutine(UpdateAnims());
			inputFieldGraphic.gameObject.SetActive(false);
			submitButtonGraphic.gameObject.SetActive(false);
			cancelButtonGraphic.gameObject.SetActive(false);
			dotsText.gameObject.SetActive(true);
			StartCoroutine(AnimateDots());
		}
		else
		{
			// Empty input only plays an error sound.
			AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds);
		}
	}

	private IEnumerator AnimateDots()
	{
		var dotInterval = new WaitForSeconds(0.5f);
		
		while (!m_serverCallOver)
		{
			// Cycles the text from one to four dots: once the length exceeds 3 it drops back to a
			// single dot, with one step every half second.
			if (dotsText.text.Length > 3)
				dotsText.text = ".";
			else
				dotsText.text += ".";
			
			yield return dotInterval;
		}
	}

	public void RedemptionCallback(bool success)
	{
		// The coroutine runs on GameLogic.Instance, so its lifetime is tied to that object rather
		// than to this popup.
		GameLogic.Instance.StartCoroutine(ShowResult(success));
	}
	
	private void RedeemFailCallback()
	{
		UIScreenManager.Instance.BackToRoot();
	}

	private IEnumerator ShowResult(bool success)
	{
		// Set before the result text is written, so AnimateDots leaves its loop at its next check
		// instead of appending another dot.
		m_serverCallOver = true;

		if (success)
		{
			dotsText.text = "Success!";
			yield return new WaitForSeconds(2.25f);
			UIScreenManager.Instance.BackToRoot();
		}
		else
		{
			dotsText.text = "X_X";
			yield return new WaitForSeconds(1.2f);
			UIScreenManager.Instance.BackToRoot();
		}
	}

	private IEnumerator UpdateAnims()
	{
		var startTime = Time.time;
		var waitFrame = new WaitForEndOfFrame();
		
		// The 0.6 seconds outlasts the 0.35-second tweens, so their final values are applied.
		while (Time.time - startTime < 0.6f)
		{
			foreach (var anim in m_dict.Keys)
			{
				var rectTransform = anim.rectTransform;
				var aniRect = m_dict[anim];
				
				// The background follows height as a bottom offset with its top and sides pinned
				// to the anchors; every other entry only takes its alpha.
				if (anim == backgroundGraphic)
				{
					rectTransform.offsetMin = new Vector2(0, -aniRect.height);
					rectTransform.offsetMax = Vector2.zero;
				}
				else
				{
					var newAlpha = anim.color;
					newAlpha.a = aniRect.alpha;
					anim.color = newAlpha;
				}
			}
			
			yield return waitFrame;
		}
	}
}
