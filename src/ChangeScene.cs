/*
 * When the player enters this trigger, it starts the shared fade-out and loads the named scene two
 * seconds later, once the 2-second fade has finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeScene : MonoBehaviour {
    public string sceneName;

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("Player")) {
            FadeController.instance.FadeOut();
            StartCoroutine(LoadSceneAfterDelay());
        }
    }

    private IEnumerator LoadSceneAfterDelay() {
        yield return new WaitForSeconds(2);
        SceneManager.LoadScene(sceneName);
    }
}
