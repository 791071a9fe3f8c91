/*
 * Arrow projectile that removes itself 1.5 s after spawning and reacts to whatever trigger it
 * touches. Boars and bats take 1 damage, spiders get their knockback coroutine, the lever is
 * pulled, dummies react and crates take damage. Most branches spawn an impact effect at the target
 * and remove the arrow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowController : MonoBehaviour
{
    public GameObject impactEffect;

    private void Start()
    {
        StartCoroutine(DestroyArrow());
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Boar"))
        {
            other.GetComponent<BoarController>().TakeDamage(1);
            Instantiate(impactEffect, other.transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
        else if (other.CompareTag("Bat"))
        {
            other.GetComponent<BatController>().TakeDamage(1);
            Instantiate(impactEffect, other.transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
        else if (other.CompareTag("Spider"))
        {
            // The coroutine is started on the spider's own component, so it keeps running after
            // this arrow is destroyed two lines below.
            other.GetComponent<SpiderController>().StartCoroutine(other.GetComponent<SpiderController>().MakeSpiderKnockback());
            Instantiate(impactEffect, other.transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
        else if (other.name == "Lever")
        {
            SoundManager.instance.PlaySoundWithRandomPitch(1);
            other.GetComponent<LeverController>().PullLever();
            Instantiate(impactEffect, other.transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
        else if (other.CompareTag("Dummy"))
        {
            // A dummy hit leaves the arrow alive, so it keeps flying until the 1.5 s timer removes
            // it.
            other.GetComponent<DummyController>().HandleHit();
        }
        else if (other.CompareTag("Crate"))
        {
            other.GetComponent<CrateController>().HandleCrateDamage();
            Destroy(gameObject);
        }
    }

    IEnumerator DestroyArrow()
    {
        yield return new WaitForSeconds(1.5f);
        Destroy(gameObject);
    }
}
