/*
 * Tweens targetGraphic's color between colors[0] and colors[1] along animCurve. Play resets time
 * to playStartOffsetTime and starts a coroutine that advances it by real frame time until Stop;
 * OnEnable can schedule Play and snap to the first color.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UITweenColor : MonoBehaviour {

	public Graphic targetGraphic;
	public Color[] colors;
	public AnimationCurve animCurve;
	public float duration = 1.0f;

	public float time;
	public float delayPlayTime;
	public float playStartOffsetTime;
	public bool reverse;

	public bool playOnEnable = true;

	public bool startAtIndexColor = true;

	bool m_playing;

	void OnEnable(){
		if( playOnEnable ){
			DelayPlay();
		}

		if( startAtIndexColor )
			targetGraphic.color = colors[0];
	}

	public void DelayPlay(){
		// The call is by method name, so renaming Play breaks it without a compile error.
		Invoke("Play", delayPlayTime);
	}

	public void Play(){
		time = playStartOffsetTime;
		m_playing = true;
		StartCoroutine(DoTweenColor());
	}

	public void Stop(){
		m_playing = false;
	}
	
	IEnumerator DoTweenColor(){
		float lastTime = Time.time;

		while(m_playing){
			float deltaTime = Time.time - lastTime;

			// With fewer than two colors, the loop keeps running but leaves the color alone.
			if(colors.Length >= 2){
				// time is never wrapped, so past duration the result follows animCurve's post-wrap
				// mode.
				float timePercent = time/duration;
				float ratio = animCurve.Evaluate(timePercent);
				int c = 0;

				if(reverse)
					ratio = 1.0f - ratio;

				Color ca = colors[c%colors.Length];
				Color cb = colors[(c+1)%colors.Length];

				time += deltaTime;
				Color newColor = Color.Lerp(ca, cb, ratio);

				targetGraphic.color = newColor;
			}

			lastTime = Time.time;

			yield return null;
		}

		m_playing = false;
	}
}
