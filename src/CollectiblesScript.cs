/*
 * Pickup whose behavior is chosen by the collectibleType string: a coin adds one to the shared
 * coin count and a health potion heals the player. Other values do nothing.
 */
using UnityEngine;

public class CollectiblesScript : MonoBehaviour
{
    public GameObject effect;
    public int healAmount;

    public string collectibleType;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            switch (collectibleType)
            {
                case "Coin":
                    SoundManager.instance.PlaySoundWithRandomPitch(6);
                    GameManager.instance.currentCoin++;
                    UIManager.instance.UpdateCoinText();
                    Destroy(gameObject);
                    // Destroy is deferred to the end of the frame, so the transform is still
                    // readable for the effect.
                    Instantiate(effect, transform.position, transform.rotation);
                    break;
                case "HealthPotion":
                    // At full health the potion is left in place for later.
                    if(GameManager.instance.currentHealth < GameManager.instance.maxHealth)
                    {
                        SoundManager.instance.PlaySound(8);
                        GameManager.instance.currentHealth += healAmount;
                        // Health is clamped to the maximum: with max 100, current 90 and
                        // healAmount 25, 115 becomes 100.
                        if(GameManager.instance.currentHealth > GameManager.instance.maxHealth)
                        {
                            GameManager.instance.currentHealth = GameManager.instance.maxHealth;
                        }
                        UIManager.instance.UpdatePlayerHealthSlider(GameManager.instance.currentHealth, GameManager.instance.maxHealth);
                        Instantiate(effect, transform.position, transform.rotation);
                        Destroy(gameObject);
                    }
                    break;
            }
        }
    }
}
