/*
 * Keeps the cursor lock in step with one flag: each frame the cursor is set to Locked while lockMe
 * is true and released otherwise, so other scripts change it through Lock and the next Update
 * applies it.
 */
using UnityEngine;

public class LockMouse : MonoBehaviour
{
    public bool lockMe = true;
    private bool wasLocked;

    // Use this for initialization
    void Start()
    {
        GameObject.Find("Scripts").GetComponent<LockMouse>().lockMe = true;
    }

    public void Lock(bool what)
    {
        lockMe = what;
    }

    void OnMouseDown()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("escape"))
        {
        }

        if (Cursor.lockState != CursorLockMode.Locked && Cursor.lockState != CursorLockMode.Confined)
        {
            if (wasLocked)
            {
                    wasLocked = false;
            }

        }
        else if (Cursor.lockState == CursorLockMode.Locked || Cursor.lockState == CursorLockMode.Confined)
        {
            if (!wasLocked)
            {
                wasLocked = true;
            }
        }

        // This runs last in Update, so any lock state that other code set during the frame is
        // overwritten here.
        if (lockMe)
        {
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
        {
            Cursor.lockState = CursorLockMode.None;
        }
    }

    private void FixedUpdate()
    {
    }
}
