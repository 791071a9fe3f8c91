/*
 * Kill zone: a player entering the trigger takes 9999 damage, then the health slider is refreshed
 * from GameManager's values.
 */
using UnityEngine;

public class Deathfall : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerHealthController.instance.TakeDamage(9999);
            UIManager.instance.UpdatePlayerHealthSlider(GameManager.instance.currentHealth, GameManager.instance.maxHealth);
        }
    }
}
