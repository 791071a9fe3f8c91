/*
 * Singleton for the in-game UI: it mirrors health and coin values from GameManager into a slider
 * and text, toggles pausing, and loads scenes from menu buttons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class UIManager : MonoBehaviour {
    public static UIManager instance;
    public Slider playerSlider;
    public TMP_Text coinText;
    [SerializeField] private GameObject pausePanel;
    private bool isPaused;

    private void Awake() {
        isPaused = false;
        if (instance == null) {
            instance = this;
        }
        else {
            Destroy(gameObject);
        }
    }

    void Start() {
        isPaused = false;
        pausePanel.SetActive(false);
        UpdateCoinText();
    }

    public void UpdatePlayerHealthSlider(int currentHealth, int maxHealth) {
        // Slider and text are optional, so scenes without them can still call these updates.
        if (playerSlider != null) {
            playerSlider.maxValue = maxHealth;
            playerSlider.value = currentHealth;
        }
    }

    public void UpdateCoinText() {
        if (coinText != null) {
            coinText.text = GameManager.instance.currentCoin.ToString();
        }
    }

    public void TogglePausePanel() {
        isPaused = !isPaused;
        // A time scale of 0 halts time-based updates and physics; audio is paused separately below
        // since time scale does not stop it.
        Time.timeScale = isPaused ? 0 : 1;
        pausePanel.SetActive(isPaused);
        foreach (AudioSource audioSource in SoundManager.instance.allSounds) {
            if (isPaused) {
                audioSource.Pause();
                Cursor.visible = true;
            }
            else {
                audioSource.UnPause();
                Cursor.visible = false;
            }
        }
    }

    public void MainMenu() {
        // Resets time scale first because a pause leaves it at 0 and a scene load does not restore
        // it.
        Time.timeScale = 1;
        SceneManager.LoadScene("Main Menu");
    }

    public void StartGame() {
        Time.timeScale = 1;
        SceneManager.LoadScene("EntryScene");
    }

    public void QuitGame() {
        Application.Quit();
    }

    public void RestartGame() {
        Time.timeScale = 1;
        SceneManager.LoadScene("EntryScene");
    }
}
