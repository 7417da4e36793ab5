using System;
using UnityEngine;

/// <summary>
/// Shows one recipe ingredient of the furnace tab, scaled by the batch size, or an empty slot.
/// </summary>
public class FurnaceIngredientWidget : MonoBehaviour
{
    public void SetRecipe(FurnaceRecipeComponent ingredient, int multiplier)
    {
        throw new NotImplementedException();
    }

    public void SetEmpty()
    {
        throw new NotImplementedException();
    }
}
