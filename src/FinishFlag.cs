/*
 * Level end trigger that fires on player contact. It shows the finish panel, writes the collected
 * coin count into the label, plays this flag's child audio clip at half volume, and stops the
 * player.
 */
using TMPro;
using UnityEngine;

public class FinishFlag : MonoBehaviour
{
    public GameObject finish;

    public GameObject label;
    private void Start()
    {
        finish.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // This depends on scene layout: it uses the AudioSource on the first grandchild of the
            // object named Sounds.
            AudioSource winAudioSource = GameObject.Find("Sounds").transform.GetChild(0).GetChild(0).GetComponent<AudioSource>();
            
            finish.SetActive(true);
            
            label.GetComponent<TextMeshProUGUI>().text = string.Format("Oyun Bitti! \n{0} Altın Kazandınız. \nTebrikler!", GameManager.instance.currentCoin);
            winAudioSource.resource = gameObject.GetComponentInChildren<AudioSource>().resource;

            winAudioSource.volume = 0.5f;
            winAudioSource.Play();
            PlayerMovementController.instance.enabled = false;
            PlayerMovementController.instance.rb.linearVelocity= Vector2.zero;
        }
    }
}
