using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the game's uGUI screens by name from their templates, keeps the active screen and the
/// queue of modals, and blocks clicks while any source asks it to. A screen is made from its
/// template the first time it is shown and kept (hidden) until it removes itself or is destroyed;
/// a modal is shown over the active screen.
/// </summary>
public class UIScreenManager : MonoBehaviour
{
    /// <summary>
    /// Base of every screen that UIScreenManager shows: the hooks it calls as the screen is shown,
    /// hidden, backed out of or made active again.
    /// </summary>
    public class UIScreen : MonoBehaviour
    {
        public bool isModal;

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The device's back key: a modal closes, any other screen goes back to the root.
        /// </summary>
        public virtual void OnBack()
        {
            if (isModal)
            {
                RemoveSelf();
            }
            else if (null != _instance)
            {
                _instance.Show(_instance.rootScreenName);
            }
        }

        public virtual void OnRegainActive()
        {
        }

        public virtual void HandleTouchSwipe(int p_direction = 0)
        {
        }

        public void RemoveSelf()
        {
            if (null != _instance)
            {
                _instance.ScreenRemoved(this);
            }
            Destroy(gameObject);
        }

        protected virtual void OnDestroy()
        {
        }
    }

    private static UIScreenManager _instance = null;
    public static UIScreenManager Instance { get { return _instance; } }

    public event Action<string, bool> OnScreenChange;

    public string rootScreenName = "Main";
    public List<UIScreen> screenTemplates = new List<UIScreen>();
    public Transform screenRoot;
    public GameObject clickBlocker;

    private readonly List<UIScreen> m_screens = new List<UIScreen>();
    private readonly List<UIScreen> m_modals = new List<UIScreen>();
    private readonly List<UIPopupQueueData> m_modalQueue = new List<UIPopupQueueData>();
    private readonly HashSet<string> m_clickBlockSources = new HashSet<string>();
    private UIScreen m_current;
    private UIScreen m_queuedModal;
    private Vector3 m_pressStart;
    private bool m_pressing;

    /// <summary>
    /// A press that travels sideways over this share of the screen's width is a swipe.
    /// </summary>
    private const float SWIPE_WIDTH = 0.2f;

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        if (null == m_current)
        {
            Show(rootScreenName);
        }
    }

    /// <summary>
    /// Hands the back key to the active screen (none on the root screen), and a sideways swipe: +1
    /// for a swipe to the left (the next page), -1 for one to the right.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && HasActiveNonRootScreen())
        {
            ActiveScreen().OnBack();
        }
        if (Input.GetMouseButtonDown(0))
        {
            m_pressStart = Input.mousePosition;
            m_pressing = true;
        }
        else if (m_pressing && !Input.GetMouseButton(0))
        {
            m_pressing = false;
            Vector3 delta = Input.mousePosition - m_pressStart;
            UIScreen active = ActiveScreen();
            if (null != active && Mathf.Abs(delta.x) > Screen.width * SWIPE_WIDTH && Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                active.HandleTouchSwipe(delta.x < 0 ? 1 : -1);
            }
        }
    }

    public void Show(string p_screenName)
    {
        UIScreen screen = GetOrCreate(p_screenName);
        if (null == screen)
        {
            Debug.LogError("No screen named " + p_screenName);
            return;
        }
        ShowScreen(screen, screen.isModal);
    }

    private void ShowScreen(UIScreen p_screen, bool p_modal)
    {
        if (p_modal)
        {
            m_modals.Remove(p_screen);
            m_modals.Add(p_screen);
        }
        else if (p_screen != m_current)
        {
            UIScreen previous = m_current;
            m_current = p_screen;
            // The root screen holds the tab bar, which stays under the other screens.
            if (null != previous && previous.name != rootScreenName)
            {
                previous.Hide();
            }
        }
        p_screen.transform.SetAsLastSibling();
        p_screen.gameObject.SetActive(true);
        p_screen.Show();
        if (null != OnScreenChange)
        {
            OnScreenChange(p_screen.name, p_modal);
        }
    }

    public void DelayShow(string p_screenName)
    {
        StartCoroutine(ShowNextFrame(p_screenName));
    }

    private IEnumerator ShowNextFrame(string p_screenName)
    {
        yield return null;
        Show(p_screenName);
    }

    public void BackToRoot()
    {
        m_modalQueue.Clear();
        for (int i = m_modals.Count - 1; i >= 0; i--)
        {
            if (i < m_modals.Count)
            {
                m_modals[i].RemoveSelf();
            }
        }
        Show(rootScreenName);
    }

    public void DestroyScreen(string p_screenName)
    {
        UIScreen screen = m_screens.Find(s => s.name == p_screenName);
        if (null != screen)
        {
            screen.RemoveSelf();
        }
    }

    public void DestroyAllScreens()
    {
        m_modalQueue.Clear();
        foreach (UIScreen screen in m_screens.ToArray())
        {
            Destroy(screen.gameObject);
        }
        m_screens.Clear();
        m_modals.Clear();
        m_current = null;
        m_queuedModal = null;
    }

    public T GetScreenComponent<T>() where T : Component
    {
        for (int i = m_screens.Count - 1; i >= 0; i--)
        {
            T component = m_screens[i].GetComponent<T>();
            if (null != component)
            {
                return component;
            }
        }
        return null;
    }

    public T GetActiveScreenComponent<T>() where T : Component
    {
        UIScreen active = ActiveScreen();
        return null != active ? active.GetComponentInChildren<T>() : null;
    }

    public string GetActiveScreenName()
    {
        UIScreen active = ActiveScreen();
        return null != active ? active.name : string.Empty;
    }

    public bool HasActiveNonRootScreen()
    {
        UIScreen active = ActiveScreen();
        return null != active && active.name != rootScreenName;
    }

    public void QueueModal(UIPopupQueueData p_data, bool p_priority = true)
    {
        if (p_priority)
        {
            m_modalQueue.Insert(0, p_data);
        }
        else
        {
            m_modalQueue.Add(p_data);
        }
        ShowNextQueuedModal();
    }

    private void ShowNextQueuedModal()
    {
        if (null != m_queuedModal || m_modalQueue.Count == 0)
        {
            return;
        }
        UIPopupQueueData data = m_modalQueue[0];
        m_modalQueue.RemoveAt(0);
        UIScreen screen = GetOrCreate(data.screenName);
        if (null == screen)
        {
            Debug.LogError("No screen named " + data.screenName);
            ShowNextQueuedModal();
            return;
        }
        m_queuedModal = screen;
        ShowScreen(screen, true);
        if (null != data.onShow)
        {
            data.onShow();
        }
    }

    public void RegisterClickBlockSource(string p_source)
    {
        m_clickBlockSources.Add(p_source);
        UpdateClickBlocker();
    }

    public void UnregisterClickBlockSource(string p_source)
    {
        m_clickBlockSources.Remove(p_source);
        UpdateClickBlocker();
    }

    private void UpdateClickBlocker()
    {
        if (null != clickBlocker)
        {
            clickBlocker.SetActive(m_clickBlockSources.Count > 0);
        }
    }

    /// <summary>
    /// The screen that tells a returning player what is new in this version.
    /// </summary>
    public void ShowLatestVersionPopup()
    {
        if (!string.IsNullOrEmpty(GameData.latestVersionScreenName))
        {
            QueueModal(new UIPopupQueueData(GameData.latestVersionScreenName), false);
        }
    }

    /// <summary>
    /// The last modal still showing, else the current screen: a modal that hid itself is beneath.
    /// </summary>
    private UIScreen ActiveScreen()
    {
        UIScreen modal = m_modals.FindLast(s => s.gameObject.activeSelf);
        return null != modal ? modal : m_current;
    }

    private UIScreen GetOrCreate(string p_screenName)
    {
        UIScreen screen = m_screens.Find(s => s.name == p_screenName);
        if (null != screen)
        {
            m_screens.Remove(screen);
            m_screens.Add(screen);
            return screen;
        }
        UIScreen template = screenTemplates.Find(s => null != s && s.name == p_screenName);
        if (null == template)
        {
            return null;
        }
        screen = Instantiate(template, null != screenRoot ? screenRoot : transform);
        screen.name = p_screenName;
        m_screens.Add(screen);
        return screen;
    }

    private void ScreenRemoved(UIScreen p_screen)
    {
        if (!m_screens.Remove(p_screen))
        {
            return;
        }
        bool wasModal = m_modals.Remove(p_screen);
        if (p_screen == m_current)
        {
            m_current = null;
            Show(rootScreenName);
        }
        if (p_screen == m_queuedModal)
        {
            m_queuedModal = null;
            ShowNextQueuedModal();
        }
        UIScreen active = ActiveScreen();
        if (wasModal && null != active && active != p_screen)
        {
            active.OnRegainActive();
        }
    }
}
