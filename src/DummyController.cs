/*
 * Training target with no health: each hit plays a sound, spawns an impact effect at it and
 * triggers its hit animation.
 */
using UnityEngine;

public class DummyController : MonoBehaviour
{
    public GameObject impactEffect;

    private Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();     
    }

    public void HandleHit()
    {
        SoundManager.instance.PlaySoundWithRandomPitch(1);
        Instantiate(impactEffect, transform.position, transform.rotation);
        anim.SetTrigger("hit");
    }
}
