/*
 * Drives a full-screen fade by tweening a CanvasGroup's alpha with LeanTween: alpha 1 covers the
 * screen and 0 clears it. The static entry points forward to the single Instance set in Awake, so
 * a FadeGUI must have woken before any of them is called. m_TweenID holds the id of the running
 * tween so a later call or a reset can cancel it, and m_Fading marks that a tween is still
 * running. LoadWithAnimation wraps the caller's load step in a fade-in, a loading label and a
 * fade-out.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeGUI : MonoBehaviour
{
    public static FadeGUI Instance;
    private const float DEFAULT_FADE_TIME = 1.0f;
    public CanvasGroup cGroup;
    public Image FadeImage;
    public RectTransform LoadingText;

    private bool m_Fading = false;
    /// <summary>
    /// Nullable because no tween may be running; it is set from each tween's uniqueId and cleared
    /// after cancelling.
    /// </summary>
    private int? m_TweenID;

    // Use this for initialization
    void Awake()
    {
        // A second FadeGUI destroys its whole GameObject, so the first one stays as Instance.
        if (Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        Instance = this;
    }

    public static void FadeIn(float duration)
    {
        Instance._fadeInWorker(duration);
    }

    public static void FadeIn(float duration, Color withColor)
    {
        Instance._fadeInWorker(duration, withColor);
    }

    void _fadeInWorker(float duration, Color? withColor = null)
    {
        // A fade still running is cancelled, and the overlay is put back to clear black before the
        // new fade starts.
        if(m_Fading)
        {
            _resetFade();
        }

        // The colour is applied after the reset, which would otherwise turn it back to black.
        if(withColor != null)
        {
            FadeImage.color = (Color)withColor;
        }

        m_Fading = true;
        m_TweenID = LeanTween.alphaCanvas(cGroup, 1f, duration)
            .setEase(LeanTweenType.easeInCubic)
            .setOnComplete(() => {
                m_Fading = false;
            })
            .uniqueId;
    }

    public static void FadeOut(float duration)
    {
        Instance._fadeOutWorker(duration);
    }

    void _fadeOutWorker(float duration)
    {
        // Only the running tween is cancelled here; alpha is not reset, so the fade-out starts
        // from wherever the overlay currently is.
        if(m_Fading)
        {
            if(m_TweenID != null)
            {
                LeanTween.cancel((int)m_TweenID);
                m_TweenID = null;
            }
        }

        m_Fading = true;
        m_TweenID = LeanTween.alphaCanvas(cGroup, 0f, duration)
            .setEase(LeanTweenType.easeInCubic)
            .setOnComplete(()=> {
                m_Fading = false;
                // After alpha reaches 0, the reset restores the black colour for the next fade.
                _resetFade();
            })
            .uniqueId;
    }

    public static void FadeInWithHold(float duration, float durationToHold)
    {
        Instance._fadeInWithHoldWorker(duration, durationToHold);
    }

    public static void FadeInWithHold(float duration, float durationToHold, Color withColor)
    {
        Instance._fadeInWithHoldWorker(duration, durationToHold, withColor);
    }

    void _fadeInWithHoldWorker(float duration, float durationToHold, Color? withColor = null)
    {
        if(m_Fading)
        {
            _resetFade();
        }

        if(withColor != null)
        {
            FadeImage.color = (Color)withColor;
        }

        m_Fading = true;
        m_TweenID = LeanTween.alphaCanvas(cGroup, 1f, duration)
            .setEase(LeanTweenType.easeInCubic)
            .setOnComplete(() =>
            {
                // The fade-out reuses the fade-in duration and waits durationToHold seconds first.
                // Its id replaces the finished tween's id so ResetFade can still cancel it. For
                // example, duration 1 and hold 2 take about 4 seconds in all.
                m_TweenID = LeanTween.alphaCanvas(cGroup, 0f, duration)
                    .setEase(LeanTweenType.easeInCubic)
                    .setDelay(durationToHold)
                    .setOnComplete(() =>
                    {
                        m_Fading = false;
                        ResetFade();
                    })
                    .uniqueId;
            })
            .uniqueId;
    }

    public static void ResetFade() { Instance._resetFade(); }
    void _resetFade()
    {
        if(m_TweenID != null)
        {
            LeanTween.cancel((int)m_TweenID);
            m_TweenID = null;
        }
        cGroup.alpha = 0f;
        FadeImage.color = Color.black;
    }

    public void LoadWithAnimation(System.Action loadNowCallback)
    {
        // While any fade is running, the load happens at once with no animation.
        if(m_Fading)
        {
            loadNowCallback.Invoke();
            return;
        }

        _resetFade();
        FadeIn(0.5f);
        LoadingText.gameObject.SetActive(true);
        // The label tween also lasts 0.5 seconds, the same as the fade-in, so the load begins once
        // the screen is covered.
        LeanTween.alpha(LoadingText, 1f, 0.5f)
            .setEase(LeanTweenType.easeInCubic)
            .setOnComplete(() =>
            {
                // An exception from the load is logged, and the finally block still fades the
                // overlay and label out and stops the activity indicator.
                try
                {
                    InputController.StartActivityIndicatorWithTimeout(5);
                    loadNowCallback.Invoke();
                }
                catch (System.Exception e)
                {
                    Analytics.LogError("LoadFadeException:" + e.Message);
                }
                finally
                {
                    FadeOut(0.5f);
                    LeanTween.alpha(LoadingText, 0f, 0.5f)
                        .setOnComplete(() =>
                        {
                            LoadingText.gameObject.SetActive(false);
                        });
                    InputController.StopActivityIndicator();
                }

            });
    }
}
