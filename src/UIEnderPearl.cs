/*
 * Keeps a text field showing EnderPearls.UIstring, refreshing it immediately on enable and on
 * every CurrencyUpdated event while enabled.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIEnderPearl : MonoBehaviour
{
    public TextMeshProUGUI displayText;

    private void OnEnable()
    {
        EnderPearls.CurrencyUpdated += UpdateCount;
        UpdateCount();
    }

    private void OnDisable()
    {
        EnderPearls.CurrencyUpdated -= UpdateCount;
    }

    public void UpdateCount()
    {
        displayText.text = EnderPearls.UIstring;
    }
}
