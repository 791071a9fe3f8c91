/*
 * Singleton that fades the GameManager's fade image by tweening its CanvasGroup alpha with
 * DOTween; FadeIn goes from opaque to clear over 3 seconds, FadeOut from clear to opaque over 2.
 */
using UnityEngine;
using DG.Tweening;

public class FadeController : MonoBehaviour {
    public static FadeController instance;

    private void Awake() {
        if (instance == null) {
            instance = this;
        }
        else {
            Destroy(gameObject);
        }
    }

    public void FadeIn() {
        GameManager.instance.fadeImg.GetComponent<CanvasGroup>().alpha = 1f;
        GameManager.instance.fadeImg.GetComponent<CanvasGroup>().DOFade(0f, 3f);
    }

    public void FadeOut() {
        GameManager.instance.fadeImg.GetComponent<CanvasGroup>().alpha = 0f;
        GameManager.instance.fadeImg.GetComponent<CanvasGroup>().DOFade(1f, 2f);
    }
}
