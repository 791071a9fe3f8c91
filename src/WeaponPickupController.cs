/*
 * When the player touches this pickup, it switches the player's weapon form by weaponName and then
 * removes the pickup whatever the name was.
 */
using UnityEngine;

public class WeaponPickupController : MonoBehaviour {
    public string weaponName;
    private void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("Player")) {
            if (weaponName == "sword") {
                PlayerMovementController.instance.SpriteChange("sword");
            }
            if (weaponName == "spear") {
                PlayerMovementController.instance.SpriteChange("spear");
            }
            Destroy(gameObject);
        }
    }
}
