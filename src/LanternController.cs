/*
 * Lantern that lights up with a sound when the player walks into its trigger and turns off with a
 * sound after the player leaves.
 */
using UnityEngine;

public class LanternController : MonoBehaviour
{
    [SerializeField] private SpriteRenderer lanternSpriteRenderer;

    [SerializeField] private Sprite lanternOnSprite;
    [SerializeField] private Sprite lanternOffSprite;

    public AudioSource lanternOnSound;
    public AudioSource lanternOffSound;

    private void Awake()
    {
        lanternSpriteRenderer.sprite = lanternOffSprite;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // This cancels a pending LanternOff from a recent exit, so quickly leaving and
            // re-entering keeps the lamp lit.
            CancelInvoke("LanternOff");
            lanternSpriteRenderer.sprite = lanternOnSprite;
            lanternOnSound.pitch = Random.Range(0.95f, 1.05f);
            lanternOnSound.volume = 0.34f;
            lanternOnSound.Play();
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // Turns off 0.8 s after the player leaves, unless the player re-enters first.
            Invoke("LanternOff", 0.8f);
        }
    }

    void LanternOff()
    {
        lanternSpriteRenderer.sprite = lanternOffSprite;
        // Pitch is randomized between 0.95 and 1.05 on every play, so repeated sounds vary.
        lanternOffSound.pitch = Random.Range(0.95f, 1.05f);
        lanternOffSound.volume = 0.34f;
        lanternOffSound.Play();
    }
}
