/*
 * Shows a help screen whose body comes from a text asset, and opens feedback and support links.
 * The text is set once at the end of the first frame after Start and again on each Show; Hide
 * removes the screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIFAQScreen : UIScreenManager.UIScreen
{
	private void Start()
	{
		base.StartCoroutine(this.DelayInit());
	}

	public override void Show()
	{
		base.Show();
		this.Init();
	}

	public override void Hide()
	{
		base.Hide();
		this.RemoveSelf();
	}

	private IEnumerator DelayInit()
	{
		yield return new WaitForEndOfFrame();
		this.Init();
		yield break;
	}

	private void Init()
	{
		this.mainText.fontSize = 14;
		this.mainText.text = this.textAsset.text;
	}

	public void FeedbackAction()
	{
		URLController.OpenURL(GameData.FeedbackURL());
	}

	public void ContantUsAction()
	{
		URLController.OpenURL(GameData.SupportURL());
	}

	public TextAsset textAsset;

	public Text mainText;
}
