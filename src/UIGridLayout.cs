using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays its child objects out in a grid of rows, evening out the rows when asked.
/// </summary>
public class UIGridLayout : MonoBehaviour
{
    public int maxColumns = 4;
    public Vector2 cellSize = new Vector2(150f, 150f);
    public Vector2 spacing = new Vector2(10f, 10f);

    private readonly List<Transform> m_objects = new List<Transform>();

    /// <summary>
    /// Adds the object as a child at p_index (-1: last) and lays the grid out again.
    /// </summary>
    public void AddObject(Transform p_object, bool p_balance = true, int p_index = -1)
    {
        p_object.SetParent(transform, false);
        m_objects.Insert(p_index < 0 || p_index > m_objects.Count ? m_objects.Count : p_index, p_object);
        Arrange(p_balance);
    }

    public void RemoveChild(Transform p_object, bool p_balance)
    {
        m_objects.Remove(p_object);
        Arrange(p_balance);
    }

    /// <summary>
    /// Moves the object to that place in the grid's order; the next layout puts it there.
    /// </summary>
    public void SetSiblingIndex(Transform p_object, int p_index)
    {
        m_objects.Remove(p_object);
        m_objects.Insert(Mathf.Clamp(p_index, 0, m_objects.Count), p_object);
        p_object.SetSiblingIndex(p_index);
    }

    public Transform GetTransformForIndex(int p_index)
    {
        return m_objects[p_index];
    }

    /// <summary>
    /// Keeps the fewest rows and spreads the objects evenly over them: 5 objects in rows of 4 become
    /// 3 and 2 rather than 4 and 1.
    /// </summary>
    public void BalanceRows()
    {
        Arrange(true);
    }

    // Rows fill from the top, each centred on the grid's middle.
    private void Arrange(bool p_balance)
    {
        int count = m_objects.Count;
        int rows = Mathf.Max(1, Mathf.CeilToInt(count / (float)maxColumns));
        int columns = p_balance ? Mathf.Max(1, Mathf.CeilToInt(count / (float)rows)) : maxColumns;
        for (int i = 0; i < count; i++)
        {
            int row = i / columns;
            int inRow = Mathf.Min(columns, count - row * columns);
            float x = (i % columns - (inRow - 1) * 0.5f) * (cellSize.x + spacing.x);
            m_objects[i].localPosition = new Vector3(x, -row * (cellSize.y + spacing.y), 0f);
        }
    }
}
