/*
 * Gives a GridLayoutGroup at least minCols columns by shrinking its cells when the current cell
 * width leaves too few columns.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridLayoutHelper : MonoBehaviour
{
    public GridLayoutGroup target;
    public int minCols = 3;
    public float aspectRatio = 1f;

    public void CheckLayoutSize()
    {
        RectTransform rectTransform = target.transform as RectTransform;
        if(null == rectTransform)
        {
            return;
        }

		float actualGridWidth = rectTransform.rect.width;
        float spaceFull = target.cellSize.x;

        float tempSpace = actualGridWidth;
        int cols = 0;

        // Counts whole columns by taking off one cell plus one spacing while more than a cell's
        // width remains. Width 400, cell 150, spacing 10: 400 to 240 to 80 gives 2 columns.
        while (tempSpace > spaceFull)
        {
            tempSpace -= spaceFull;
            tempSpace -= target.spacing.x;
            cols++;
        }

        if (cols >= minCols)
        {
            return;
        }

        // Division comes before the minus 1. With width 400, spacing 10 and minCols 3, this is
        // (400 - 20) / 3 - 1, about 125.67. The height is that value times aspectRatio.
        float newCellSizeX = (actualGridWidth - (target.spacing.x * (minCols - 1))) / minCols - 1;
        target.cellSize = new Vector2(newCellSizeX, newCellSizeX * aspectRatio);
    }
}
