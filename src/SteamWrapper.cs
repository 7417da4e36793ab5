/*
 * Provides a lazily created single SteamWrapper and the leaderboard names it uses.
 */
using UnityEngine;

public class SteamWrapper : MonoBehaviour
{
    private static SteamWrapper s_instance;

    private Vector2 m_LastMousePos;
    private uint m_VerticalScrollMax;
    private uint m_VeritcalScrollCurrent;
    private uint m_HorizontalScrollMax;
    private uint m_HorizontalScrollCurrent;

    public const string LEADERBOARD_PPS = "PPS";
    public const string LEADERBOARD_PICKS = "Picks";
    public const string LEADERBOARD_PICKS_BILLION = "Picks (Billions)";
    public const string LEADERBOARD_PRESTIGE = "Prestige";

    /// <summary>
    /// The first access with no live instance creates a GameObject named SteamWrapper carrying this
    /// component. Because Unity's null check is true for destroyed objects, a destroyed instance is
    /// replaced the same way.
    /// </summary>
    public static SteamWrapper Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new GameObject("SteamWrapper").AddComponent<SteamWrapper>();
            }
            return s_instance;
        }
    }
}
