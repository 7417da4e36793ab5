/*
 * Holds serialized references to two texts, two images and a canvas group, with no behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class UIDailyRewardsItem : MonoBehaviour
{
    public Text dayText;
    public Text countText;
    public Image icon;
    public Image checkMark;
    public CanvasGroup alphaScaler;
}
