using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Item icons that pop up or fly into the inventory, and the kill feed of broken blocks.
/// </summary>
public class InventoryPop : MonoBehaviour
{
    private const float POP_TIME = 1.2f;
    private const float KILL_FEED_TIME = 2f;

    private class Pop
    {
        public Texture texture;
        public string count;
        public LTRect rect;
    }

    private static readonly GUIStyle s_countStyle = new GUIStyle(GUIUtil.baseTextStyle) { alignment = TextAnchor.LowerRight };

    private readonly List<Pop> m_pops = new List<Pop>();
    private int m_killFeedRow;

    /// <summary>
    /// An icon (twice the size when oversize) that rises from the inventory button and fades,
    /// with its count when more than one.
    /// </summary>
    public void AddPop(Texture2D p_texture, int p_count, bool p_oversize)
    {
        float size = mainGUI.MainGUIArea.width * (p_oversize ? 0.2f : 0.1f);
        Rect target = PopTarget();
        Pop pop = Add(p_texture, p_count, new Rect(target.center.x - size * 0.5f, target.y - size, size, size));
        LeanTween.move(pop.rect, new Vector2(pop.rect.x, pop.rect.y - size), POP_TIME);
        LeanTween.alpha(pop.rect, 0f, POP_TIME).setOnComplete(() => m_pops.Remove(pop));
    }

    public void AddPopWithDelay(Sprite p_sprite, float p_delay)
    {
        StartCoroutine(CoroutineUtility.SimpleTimer(p_delay, () => AddPop(p_sprite.texture, 1, false)));
    }

    public void TweenIntoPopCanvas(Sprite p_sprite, Rect p_origin, float p_duration, float p_delay, LeanTweenType p_ease, bool p_addPop)
    {
        TweenIntoPopCanvas(p_sprite, p_origin, p_duration, p_delay, p_ease, p_addPop, 1);
    }

    /// <summary>
    /// Flies the icon from p_origin (GUI coordinates) to the inventory button, then pops it there
    /// when p_addPop.
    /// </summary>
    public void TweenIntoPopCanvas(Sprite p_sprite, Rect p_origin, float p_duration, float p_delay, LeanTweenType p_ease, bool p_addPop, int p_count)
    {
        Pop pop = Add(p_sprite.texture, 1, p_origin);
        Rect target = PopTarget();
        LeanTween.move(pop.rect, target.position, p_duration).setDelay(p_delay).setEase(p_ease);
        LeanTween.scale(pop.rect, target.size, p_duration).setDelay(p_delay).setEase(p_ease).setOnComplete(() =>
        {
            m_pops.Remove(pop);
            if (p_addPop)
            {
                AddPop(p_sprite.texture, p_count, false);
            }
        });
    }

    /// <summary>
    /// A line of the kill feed down the left edge: the broken block's icon and how many broke.
    /// </summary>
    public void TweenKillFeedPopCanvas(BlockIndex p_block, int p_count)
    {
        float size = mainGUI.MainGUIArea.width * 0.08f;
        Pop pop = Add(BlockLevelManager.BlockDataDict[p_block].Icon.texture, p_count, new Rect(0f, mainGUI.MainGUIArea.height * 0.3f + m_killFeedRow * size, size, size));
        m_killFeedRow = (m_killFeedRow + 1) % 5;
        LeanTween.alpha(pop.rect, 0f, KILL_FEED_TIME).setOnComplete(() => m_pops.Remove(pop));
    }

    private Pop Add(Texture p_texture, int p_count, Rect p_rect)
    {
        Pop pop = new Pop { texture = p_texture, count = p_count > 1 ? "x" + p_count : "", rect = new LTRect(p_rect.x, p_rect.y, p_rect.width, p_rect.height) };
        m_pops.Add(pop);
        return pop;
    }

    // Where the inventory button sits: the first of the HUD's six buttons along the bottom.
    private static Rect PopTarget()
    {
        float size = mainGUI.MainGUIArea.width / 6f;
        return new Rect(0f, mainGUI.MainGUIArea.height - size, size, size);
    }

    void OnGUI()
    {
        foreach (Pop pop in m_pops)
        {
            GUI.DrawTexture(pop.rect.rect, pop.texture);
            GUI.Label(pop.rect.rect, pop.count, s_countStyle);
        }
    }
}
