/*
 * Plays a drink sound when IntroAnimationComplete is called. One second later it plays the crit
 * sound, shows the empty bottle in place of the full one, and destroys itself five seconds after
 * that.
 */
using UnityEngine;
using System.Collections;

public class Potion : MonoBehaviour
{
    public AudioClip InitialDrinkSound;
    public Transform EmptyBottle;
    public Transform FullBottle;

    private void DrinkPotion()
    {
        AudioManager.Play(InitialDrinkSound, 0.3f);
        StartCoroutine(ThrowPotion());
    }

    private IEnumerator ThrowPotion()
    {
        yield return new WaitForSeconds(1f);
        AudioManager.Play(ResourceManager.AudioLabel.CritActivate, 0.25f);
        EmptyBottle.gameObject.SetActive(true);
        FullBottle.gameObject.SetActive(false);
        Destroy(gameObject, 5f);
    }

    public void IntroAnimationComplete()
    {
        DrinkPotion();
    }
}
