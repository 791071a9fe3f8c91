/*
 * Singleton holding the game's sound-effect sources by index; Start appends the background music
 * source, found under the Sounds object, into allSounds, which UIManager uses to pause and resume
 * everything.
 */
using System.Linq;
using UnityEngine;

public class SoundManager : MonoBehaviour {
    public static SoundManager instance;
    public AudioSource[] soundsEffects;
    public AudioSource[] allSounds;
    private AudioSource bgMusic;

    private void Awake() {
        if (instance == null) {
            instance = this;
        }
        else if (instance != this) {
            Destroy(gameObject);
        }
    }

    private void Start() {
        GameObject sounds = GameObject.Find("Sounds");
        bgMusic = sounds.transform.GetChild(0).GetChild(0).GetComponent<AudioSource>();
        allSounds = soundsEffects.Concat(new AudioSource[] { bgMusic }).ToArray();
    }

    public void PlaySound(int index) {
        // Stopping first makes each call restart the clip from its beginning.
        soundsEffects[index].Stop();
        soundsEffects[index].Play();
    }

    public void PlaySoundWithRandomPitch(int index) {
        soundsEffects[index].Stop();
        // Pitch varies up to 7.5 percent either way.
        soundsEffects[index].pitch = Random.Range(0.925f, 1.075f);
        soundsEffects[index].Play();
    }
}
