/*
 * Turns the sword hitbox on with a swing sound and sets the player's isAttacking flag, then turns
 * both off again.
 */
using UnityEngine;

public class SwordHitboxController : MonoBehaviour {
    public GameObject swordHitbox;

    public void SetSwordHitboxActive() {
        SoundManager.instance.PlaySoundWithRandomPitch(4);
        PlayerMovementController.instance.isAttacking = true;
        swordHitbox.SetActive(true);
    }

    public void SetSwordHitboxPassive() {
        PlayerMovementController.instance.isAttacking = false;
        swordHitbox.SetActive(false);
    }
}
