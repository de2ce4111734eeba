/*
 * Shows and hides the mobile building controls (rotate joystick, place button, select button and
 * the close button for the building wheel) to match the item the local player holds. Start hides
 * the placement controls and subscribes to the player's equipped-item and buildable-selection
 * events. The m_BuildingPlan flag, set when the equipped item changes, is read every LateUpdate.
 * While a "Building Plan" is held, the placement controls stay hidden until a buildable selection
 * stops with something chosen.
 */
using UltimateSurvival;
using UltimateSurvival.GUISystem;
using UnityEngine;

public class BuildableControlsController : MonoBehaviour {
	public GameObject RotateJoystick;
	public GameObject PlaceButton;
	public ETCButton SelectButton;
	public BuildingWheel BuldingWheel;
	public ETCButton CloseBuildingWheelButton;

	private bool m_BuildingPlan;

	private void Start ()
	{
		RotateJoystick.SetActive (false);
		PlaceButton.SetActive (false);

		GameController.LocalPlayer.ChangeEquippedItem.AddListener (OnEquippedItemChanged);

		GameController.LocalPlayer.SelectBuildable.AddStartListener (OnStartSelectBuildable);
		GameController.LocalPlayer.SelectBuildable.AddStopListener (OnStopSelectBuildable);
	}

	private void OnEquippedItemChanged (SavableItem item, bool ignoreAnim)
	{
		// An emptied hand hides both placement controls and clears any chosen buildable.
		if (item == null) {
			RotateJoystick.SetActive(false);
			PlaceButton.SetActive (false);

			GameController.LocalPlayer.SelectedBuildable.Set(null);

			return;
		}

		BuildingCategoryScrollIndex.Selected = 0;

		// Holding anything that is not buildable drops the previously chosen buildable.
		if (!item.ItemData.IsBuildable)
		{
			GameController.LocalPlayer.SelectedBuildable.Set(null);
		}

		m_BuildingPlan = item != null && item.Name == "Building Plan";

		// Any item other than the plan shows the placement controls only if it is buildable, and
		// ends any selection in progress.
		if (!m_BuildingPlan) {
			CloseBuildingWheelButton.visible = false;

			PlaceButton.SetActive (item.ItemData.IsBuildable);
			RotateJoystick.SetActive (item.ItemData.IsBuildable);
			GameController.LocalPlayer.SelectBuildable.TryStop ();
		}
	}

	private void OnStartSelectBuildable ()
	{
		RotateJoystick.SetActive (false);
		PlaceButton.SetActive (false);
	}

	/// <summary>
	/// Placement controls come back only if the selection ended with a buildable chosen.
	/// </summary>
	private void OnStopSelectBuildable ()
	{
		var building = GameController.LocalPlayer.SelectedBuildable.Get ();
		var isSelected = building != null;

		RotateJoystick.SetActive (isSelected);
		PlaceButton.SetActive (isSelected);
	}

	public void LateUpdate ()
	{
		// The select button shows only while a plan is held and the wheel is closed, so at most
		// one of the two buttons is visible.
		CloseBuildingWheelButton.visible = BuldingWheel.IsOpen;
		SelectButton.visible = m_BuildingPlan && !CloseBuildingWheelButton.visible;
	}

	private void OnDestroy ()
	{
		var player = GameController.LocalPlayer;

		if (player == null)
			return;

		player.ChangeEquippedItem.RemoveListener(OnEquippedItemChanged);
	}
}
