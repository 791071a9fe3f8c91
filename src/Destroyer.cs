/*
 * Offers a public method that removes the object it is attached to.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour
{
    public void Destroy()
    {
        Destroy(gameObject);
    }
}
