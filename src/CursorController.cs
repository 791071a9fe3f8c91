/*
 * Hides the system mouse cursor once, when this object starts.
 */
using UnityEngine;

public class CursorController : MonoBehaviour
{
    void Start()
    {
        Cursor.visible = false;
    }
}
