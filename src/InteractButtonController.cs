/*
 * Shows the interact button while the local player's raycast data reports an interactable object,
 * updating on each change notification registered in Start and removed in OnDestroy.
 */
using UltimateSurvival;
using UnityEngine;

public class InteractButtonController : MonoBehaviour {
    public GameObject InteractButton;

    void Start ()
    {
        InteractButton.SetActive(false);

        GameController.LocalPlayer.RaycastData.AddChangeListener(OnRaycastDataChanged);
	}

    void OnRaycastDataChanged()
    {
        var data = GameController.LocalPlayer.RaycastData.Get();

        // Empty raycast data hides the button.
        var interactable = data && data.ObjectIsInteractable;

        InteractButton.SetActive(interactable);
    }

    void OnDestroy ()
    {
        var player = GameController.LocalPlayer;

        if (player == null)
            return;

        player.RaycastData.RemoveChangeListener(OnRaycastDataChanged);
    }
}
