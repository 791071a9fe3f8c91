/*
 * Handles what the player's attack collider hits: when the sword hitbox touches the enemy layer,
 * it spawns an impact effect and damages or knocks back the struck enemy by tag, or forwards the
 * hit to dummies and crates. Lever pulls are checked separately.
 */
using UnityEngine;

public class PlayerAttackController : MonoBehaviour {
    public BoxCollider2D swordHitbox;
    public GameObject impactEffect;

    private void OnTriggerEnter2D(Collider2D other) {
        // The layer test applies to the sword hitbox as a whole, so the tag branches below run
        // only while it overlaps some collider on EnemyLayer.
        if (swordHitbox.IsTouchingLayers(LayerMask.GetMask("EnemyLayer"))) {
            if (other.CompareTag("Spider") && !other.GetComponent<SpiderController>().isDead) {
                Instantiate(impactEffect, other.transform.position, Quaternion.identity);
                // The coroutine runs on the spider itself, so it goes on after the hitbox is
                // deactivated.
                other.GetComponent<SpiderController>().StartCoroutine(other.GetComponent<SpiderController>().MakeSpiderKnockback());
            }
            else if (other.CompareTag("Bat") && !other.GetComponent<BatController>().isDead) {
                Instantiate(impactEffect, other.transform.position, Quaternion.identity);
                other.GetComponent<BatController>().TakeDamage(1);
                other.GetComponent<BatController>().StartCoroutine(other.GetComponent<BatController>().MakeBatKnockback());
            }
            else if (other.CompareTag("Boar") && !other.GetComponent<BoarController>().isDead) {
                Instantiate(impactEffect, other.transform.position, Quaternion.identity);
                other.GetComponent<BoarController>().TakeDamage(1);
            }
            else if (other.CompareTag("Dummy")) {
                other.GetComponent<DummyController>().HandleHit();
            }
            else if (other.CompareTag("Crate")) {
                other.GetComponent<CrateController>().HandleCrateDamage();
            }
        }
        // Checked outside the hitbox test, so an object named exactly Lever is pulled, with sound
        // 1, on any trigger contact.
        if (other.name == "Lever") {
            SoundManager.instance.PlaySoundWithRandomPitch(1);
            other.GetComponent<LeverController>().PullLever();
        }
    }
}
