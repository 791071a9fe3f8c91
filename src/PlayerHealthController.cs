/*
 * Applies damage to the health stored on GameManager, keeps the UI slider in sync, and on death
 * freezes the player body, plays the death animation and reloads the current scene after three
 * seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerHealthController : MonoBehaviour {
    public static PlayerHealthController instance;
    public GameObject blood;

    private void Awake() {
        // Assigned unconditionally, so the most recently awakened instance is the one other
        // scripts reach.
        instance = this;
    }

    private void Start() {
        if (UIManager.instance != null) {
            UIManager.instance.UpdatePlayerHealthSlider(GameManager.instance.currentHealth, GameManager.instance.maxHealth);
        }
    }

    public void TakeDamage(int damage) {
        Destroy(Instantiate(blood, transform.position, Quaternion.identity), 1f);
        SoundManager.instance.PlaySound(3);
        GameManager.instance.currentHealth -= damage;

        UIManager.instance.UpdatePlayerHealthSlider(GameManager.instance.currentHealth, GameManager.instance.maxHealth);

        // Example: 30 health taking 20 twice goes to 10, then -10, which is clamped to 0 here;
        // PlayerMovementController stops running its Update once health is at or below zero.
        if (GameManager.instance.currentHealth <= 0) {
            SoundManager.instance.PlaySound(0);
            GameManager.instance.currentHealth = 0;
            GameManager.instance.isDead = true;
            GetComponent<Collider2D>().enabled = false;
            GetComponent<Rigidbody2D>().gravityScale = 0;
            GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;
            if (PlayerMovementController.instance.defaultAnim.isActiveAndEnabled) {
                PlayerMovementController.instance.defaultAnim.SetTrigger("isDead");
            }
            else if (PlayerMovementController.instance.swordAnim.isActiveAndEnabled) {
                PlayerMovementController.instance.swordAnim.SetTrigger("isDead");
            }

            Invoke("RestartGame", 3);
        }
    }

    private void RestartGame() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
