/*
 * Persistent singleton that holds coins, health and the death flag across scene loads. On every
 * scene load it triggers a fade-in and, if the player died, resets coins and health. Escape
 * toggles the pause panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public int currentCoin;
    public bool isDead;
    public int maxHealth = 100;
    public int currentHealth;
    public GameObject fadeImg;

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += OnSceneLoaded;
        }
        else
        {
            // A copy created by a reloaded scene removes itself, so the first instance and its
            // values are kept.
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        currentHealth = maxHealth;
        UIManager.instance.UpdatePlayerHealthSlider(currentHealth, maxHealth);
        Time.timeScale = 1;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UIManager.instance.TogglePausePanel();
        }
    }

    private void OnDestroy()
    {
        // Duplicates also run this, which is harmless because removing a handler that was never
        // added has no effect.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        fadeImg = GameObject.Find("FadeInImg");
        FadeController.instance.FadeIn();
        if(isDead)
        {
            currentCoin = 0;
            currentHealth = maxHealth;
            isDead = false;
        }
    }
}
