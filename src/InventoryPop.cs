using System;
using UnityEngine;

/// <summary>
/// Item icons that pop up or fly into the inventory, and the kill feed of broken blocks.
/// </summary>
public class InventoryPop : MonoBehaviour
{
    public void AddPop(Texture2D p_texture, int p_count, bool p_oversize)
    {
        throw new NotImplementedException();
    }

    public void AddPopWithDelay(Sprite p_sprite, float p_delay)
    {
        throw new NotImplementedException();
    }

    public void TweenIntoPopCanvas(Sprite p_sprite, Rect p_origin, float p_duration, float p_delay, LeanTweenType p_ease, bool p_addPop)
    {
        throw new NotImplementedException();
    }

    public void TweenIntoPopCanvas(Sprite p_sprite, Rect p_origin, float p_duration, float p_delay, LeanTweenType p_ease, bool p_addPop, int p_count)
    {
        throw new NotImplementedException();
    }

    public void TweenKillFeedPopCanvas(BlockIndex p_block, int p_count)
    {
        throw new NotImplementedException();
    }
}
