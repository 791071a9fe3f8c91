/*
 * Acts as a hazard: while the player is within 10 units it loops a sound whose volume rises as the
 * player nears, and touching its trigger deals 20 damage and knocks the player back.
 */
using UnityEngine;

public class DamageController : MonoBehaviour {
    public float distance;
    public AudioSource sfx;
    private float sfxVolume = 0.04f;
    private bool isSfxPlaying = false;
    private GameObject player;

    void Start() {
        player = GameObject.FindGameObjectWithTag("Player");
    }

    void Update() {
        distance = Mathf.Abs(Vector3.Distance(transform.position, player.transform.position));

        if (distance < 10) {
            // Volume scales linearly from 0.04 at 10 units to 0.4 at zero distance; at 5 units t
            // is 0.5, giving 0.22.
            sfxVolume = Mathf.Lerp(0.04f, 0.4f, (10f - distance) / 10f);

            if (!isSfxPlaying) {
                isSfxPlaying = true;
                sfx.pitch = Random.Range(0.925f, 1.075f);
                sfx.Play();
            }
            sfx.volume = sfxVolume;
        } else {
            isSfxPlaying = false;
            sfx.Stop();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.CompareTag("Player")) {
            PlayerHealthController.instance.TakeDamage(20);
            PlayerMovementController.instance.MakePlayerKnockback();
        }
    }
}
