/*
 * Shows the aim button only while the local player's equipped item matches an FP object carrying a
 * hitscan, bow or spear component. Equip changes arrive through a listener registered in Start and
 * removed in OnDestroy.
 */
using UltimateSurvival;
using UnityEngine;

public class AimButtonController : MonoBehaviour {
    public GameObject AimButton;

    private FPObject[] m_Objects;

    void Start ()
    {
        AimButton.SetActive(false);

        // Inactive children are included so every FP object can be matched by name.
        m_Objects = FindObjectOfType<FPManager>().GetComponentsInChildren<FPObject>(true);

        // Hide aim button at start
        AimButton.SetActive(false);

        GameController.LocalPlayer.ChangeEquippedItem.AddListener(OnEquippedItemChanged);
	}

    void OnEquippedItemChanged (SavableItem item, bool ignoreAnim)
    {
        // On destroy
        if (item == null)
            return;

        // Make sure player is not aiming at any object
        GameController.LocalPlayer.Aim.ForceStop();

        bool canAim = false;
        foreach (var obj in m_Objects)
        {
            if (obj.ObjectName == item.Name)
            {
                // An item with no matching FP object leaves canAim false, hiding the button.
                canAim = obj.GetComponent<FPHitscan>() != null || obj.GetComponent<FPBow>() != null || obj.GetComponent<FPSpear>();
                break;
            }
        }

        AimButton.SetActive (canAim);
    }

    void OnDestroy ()
    {
        var player = GameController.LocalPlayer;

        if (player == null)
            return;

        player.ChangeEquippedItem.RemoveListener(OnEquippedItemChanged);
    }
}
