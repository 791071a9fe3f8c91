/*
 * One-shot lever: it disables its own collider, plays the switch animation, slides the object
 * named Door to local y -1 over 1.5 s and disables the door's collider.
 */
using DG.Tweening;
using UnityEngine;

public class LeverController : MonoBehaviour
{
    private Animator anim;
    void Start()
    {
        anim = GetComponent<Animator>();    
    }

    public void PullLever()
    {
        gameObject.GetComponent<PolygonCollider2D>().enabled = false;
        anim.SetTrigger("switch");
        GameObject door = GameObject.Find("Door");
        door.transform.DOLocalMoveY(-1, 1.5f);
        door.GetComponent<BoxCollider2D>().enabled = false;
    }
}
