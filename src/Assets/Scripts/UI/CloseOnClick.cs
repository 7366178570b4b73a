/*
 * Deactivates its own GameObject whenever OnClick is called; Start does nothing.
 */
using UnityEngine;

public class CloseOnClick : MonoBehaviour
{
    public void Start()
    {
           
    }

    public void OnClick()
    {
        this.gameObject.SetActive(false);
    }
}
