/*
 * Shows or hides the CanvasGroup on the GameObject whose name was stored by SetNameModal. It looks
 * that object up by name on every SwitchModal call.
 */
using UnityEngine;

public class ModalController : MonoBehaviour
{
    private string _nameModal;

    // Использовать только до вызова SwitchModal!
    public void SetNameModal(string nameModal)
    {
        _nameModal = nameModal;
    }

    public void SwitchModal(bool showOrHide)
    {
        CanvasGroup modalCanvasGroup = GameObject.Find(_nameModal).GetComponent<CanvasGroup>();

        if (showOrHide)
        {
            // Alpha, raycast blocking and interactable are switched together, so a hidden modal is
            // invisible and also lets clicks pass through.
            modalCanvasGroup.alpha = 1;
            modalCanvasGroup.blocksRaycasts = true;
            modalCanvasGroup.interactable = true;
        }
        else
        {
            modalCanvasGroup.alpha = 0;
            modalCanvasGroup.blocksRaycasts = false;
            modalCanvasGroup.interactable = false;
        }
    }
}
