using System;
using UnityEngine;

/// <summary>
/// Shows the game's uGUI screens by name from their templates, keeps the active screen and the
/// queue of modals, and blocks clicks while any source asks it to.
/// </summary>
public class UIScreenManager : MonoBehaviour
{
    /// <summary>
    /// Base of every screen that UIScreenManager shows: the hooks it calls as the screen is shown,
    /// hidden, backed out of or made active again.
    /// </summary>
    public class UIScreen : MonoBehaviour
    {
        public virtual void Show()
        {
            throw new NotImplementedException();
        }

        public virtual void Hide()
        {
            throw new NotImplementedException();
        }

        public virtual void OnBack()
        {
            throw new NotImplementedException();
        }

        public virtual void OnRegainActive()
        {
            throw new NotImplementedException();
        }

        public virtual void HandleTouchSwipe(int p_direction = 0)
        {
            throw new NotImplementedException();
        }

        public void RemoveSelf()
        {
            throw new NotImplementedException();
        }

        protected virtual void OnDestroy()
        {
            throw new NotImplementedException();
        }
    }

    private static UIScreenManager _instance = null;
    public static UIScreenManager Instance { get { return _instance; } }

    public event Action<string, bool> OnScreenChange;

    void Awake()
    {
        _instance = this;
    }

    public void Show(string p_screenName)
    {
        throw new NotImplementedException();
    }

    public void DelayShow(string p_screenName)
    {
        throw new NotImplementedException();
    }

    public void BackToRoot()
    {
        throw new NotImplementedException();
    }

    public void DestroyScreen(string p_screenName)
    {
        throw new NotImplementedException();
    }

    public void DestroyAllScreens()
    {
        throw new NotImplementedException();
    }

    public T GetScreenComponent<T>() where T : Component
    {
        throw new NotImplementedException();
    }

    public T GetActiveScreenComponent<T>() where T : Component
    {
        throw new NotImplementedException();
    }

    public string GetActiveScreenName()
    {
        throw new NotImplementedException();
    }

    public bool HasActiveNonRootScreen()
    {
        throw new NotImplementedException();
    }

    public void QueueModal(UIPopupQueueData p_data, bool p_priority = true)
    {
        throw new NotImplementedException();
    }

    public void RegisterClickBlockSource(string p_source)
    {
        throw new NotImplementedException();
    }

    public void UnregisterClickBlockSource(string p_source)
    {
        throw new NotImplementedException();
    }

    public void ShowLatestVersionPopup()
    {
        throw new NotImplementedException();
    }
}
