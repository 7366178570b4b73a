/*
 * Two-button confirmation dialog that stores yes and no callbacks, runs the chosen one and then
 * hides itself. OpenWindow does not activate the object, so callers must show it themselves.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ModalWindowUI : MonoBehaviour
{
    public TextMeshProUGUI txtTittle;
    public TextMeshProUGUI txtDetails;
    public Button btYes, btNo;

    //Function CallBack
    private UnityAction callBack_Yes, callBack_No;

    public void OpenWindow(string tittle, string details, string yes, string no,
        UnityAction yesCallback, UnityAction noCallback)
    {
        txtTittle.text = tittle;
        txtDetails.text = details;

        btYes.GetComponentInChildren<TextMeshProUGUI>().text = yes;
        btNo.GetComponentInChildren<TextMeshProUGUI>().text = no;
        callBack_Yes = yesCallback;
        callBack_No = noCallback;
    }

    /// <summary>
    /// Replaces only the callbacks; the title, details and button labels keep whatever they last
    /// held.
    /// </summary>
    public void OpenWindow(UnityAction yesCallback, UnityAction noCallback)
    {
        callBack_Yes = yesCallback;
        callBack_No = noCallback;
    }

    //Callbacks
    public void OpenYes()
    {
        if (callBack_Yes != null) callBack_Yes();
        CloseWindow();
    }

    public void OpenNo()
    {
        if(callBack_No != null) callBack_No();
        CloseWindow();
    }

    private void CloseWindow()
    {
        // Both callbacks are cleared, so a later press without a fresh OpenWindow invokes nothing.
        callBack_Yes = null;
        callBack_No = null;
        gameObject.SetActive(false);
    }
 }
