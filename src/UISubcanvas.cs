using UnityEngine;

/// <summary>
/// A page of a tabbed screen: switched on and off through SetActiveState, which runs its
/// activate hooks (FirstActivate only on its first activation).
/// </summary>
public class UISubcanvas : MonoBehaviour
{
    protected bool isActivated;
    private bool m_firstActivated;

    public void SetActiveState(bool p_active)
    {
        if (p_active)
        {
            gameObject.SetActive(true);
            if (!m_firstActivated)
            {
                m_firstActivated = true;
                FirstActivate();
            }
            Activate();
        }
        else
        {
            if (isActivated)
            {
                Deactivate();
            }
            gameObject.SetActive(false);
        }
    }

    protected virtual void FirstActivate()
    {
    }

    protected virtual void Activate()
    {
        isActivated = true;
    }

    protected virtual void Deactivate()
    {
        isActivated = false;
    }
}
