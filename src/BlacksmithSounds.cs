/*
 * Plays sounds from an inspector-set array of audio sources when PlaySound is called, but only
 * while the player, found once by tag in Start, is under 10 units away.
 */
using UnityEngine;

public class BlacksmithSounds : MonoBehaviour {
    public AudioSource[] audioSources;
    private float distance;
    private GameObject player;

    void Start() {
        player = GameObject.FindGameObjectWithTag("Player");
    }

    void Update() {
        distance = Mathf.Abs(Vector3.Distance(transform.position, player.transform.position));
    }

    public void PlaySound(int index) {
        if (distance < 10) {
            audioSources[index].pitch = Random.Range(0.95f, 1.05f);
            audioSources[index].Play();
        }
    }
}
