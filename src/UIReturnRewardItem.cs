using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the return-reward screen: a block's icon, name and count.
/// </summary>
public class UIReturnRewardItem : MonoBehaviour
{
    public CanvasGroup alphaGroup;
    public Image blockImage;
    public TextMeshProUGUI blockText;
    public TextMeshProUGUI countText;
}
