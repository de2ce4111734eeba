/*
 * Tests that the touch HUD follows the player's events. The aim button follows the equipped item,
 * the interact button follows the raycast value, and the build controls follow the equipped item
 * and the building wheel. The piece panel shows copies of a category's entries. xUnit runs the
 * constructor once per test, so each test gets a fresh scene plus one step so that Start has run.
 * Equip sends the item change and then steps once. Changes to Value fields such as RaycastData are
 * checked with no step, because the stub's Set calls its listeners at once.
 */
using System.Linq;
using UltimateSurvival;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GUI = UltimateSurvival.GUISystem;

public class HudTests : SceneTest
{
	private readonly GameScene m_Scene;

	public HudTests ()
	{
		m_Scene = GameScene.Load ();
		EngineLoop.Step (0.1f);
	}

	private void Equip (string name)
	{
		// A null name sends a null item, which the tests use for having nothing equipped. Any
		// other name sends a fresh stack of one.
		m_Scene.Player.ChangeEquippedItem.Send (name == null ? null : new SavableItem (m_Scene.Item (name), 1), false);
		EngineLoop.Step (0.1f);
	}

	[Fact]
	public void TheAimButtonShowsForAimableItems ()
	{
		Assert.False (m_Scene.AimButton.activeSelf);
		// Aim is started before the rifle is equipped so the test can see that equipping stops it.
		m_Scene.Player.Aim.TryStart ();
		Equip ("Rifle");
		Assert.False (m_Scene.Player.Aim.Active);
		Assert.True (m_Scene.AimButton.activeSelf);
		// Equipping nothing leaves the button shown. Only a non-aimable item hides it, as the next
		// test checks.
		Equip (null);
		Assert.True (m_Scene.AimButton.activeSelf);
	}

	[Fact]
	public void ANonAimableItemHidesTheAimButtonAgain ()
	{
		Equip ("Rifle");
		Equip ("Stone Axe");
		Assert.False (m_Scene.AimButton.activeSelf);
		Equip ("Wood");
		Assert.False (m_Scene.AimButton.activeSelf);
	}

	[Fact]
	public void TheInteractButtonShowsWhileLookingAtAnInteractableObject ()
	{
		Assert.False (m_Scene.InteractButton.activeSelf);
		// No step is taken, so the button must follow each Set at once. A null value, which
		// converts to false, hides it just as a non-interactable hit does.
		m_Scene.Player.RaycastData.Set (new RaycastData (true));
		Assert.True (m_Scene.InteractButton.activeSelf);
		m_Scene.Player.RaycastData.Set (new RaycastData (false));
		Assert.False (m_Scene.InteractButton.activeSelf);
		m_Scene.Player.RaycastData.Set (new RaycastData (true));
		m_Scene.Player.RaycastData.Set (null);
		Assert.False (m_Scene.InteractButton.activeSelf);
	}

	[Fact]
	public void BuildingControlsFollowTheEquippedItemAndTheWheel ()
	{
		var player = m_Scene.Player;
		var piece = Object.FindObjectOfType<UltimateSurvival.Building.BuildingPiece> ();
		player.SelectBuildable.TryStart ();
		player.SelectedBuildable.Set (piece);
		// Clicking the second category records index 1 in the static Selected.
		m_Scene.Categories [1].GetComponent<BuildingCategoryScrollIndex> ().OnPointerClick (null);
		Assert.Equal (1, BuildingCategoryScrollIndex.Selected);

		// Equipping a buildable item must reset the selected category to 0, close the wheel and
		// show the place button and rotate joystick.
		Equip ("Wooden Wall");
		Assert.Equal (0, BuildingCategoryScrollIndex.Selected);
		Assert.False (player.SelectBuildable.Active);
		Assert.True (m_Scene.PlaceButton.activeSelf && m_Scene.RotateJoystick.activeSelf);

		// A tool hides those controls and clears the selected piece. The select button stays
		// hidden until the building plan is equipped.
		Equip ("Stone Axe");
		Assert.False (m_Scene.PlaceButton.activeSelf || m_Scene.RotateJoystick.activeSelf);
		Assert.True (player.SelectedBuildable.Get () == null);
		Assert.False (m_Scene.SelectButton.visible);

		Equip ("Building Plan");
		Assert.True (m_Scene.SelectButton.visible);
		Assert.False (m_Scene.CloseBuildingWheelButton.visible);
		// Opening the wheel swaps the select button for the close button after one step.
		player.SelectBuildable.TryStart ();
		EngineLoop.Step (0.1f);
		Assert.False (m_Scene.SelectButton.visible);
		Assert.True (m_Scene.CloseBuildingWheelButton.visible);

		// Picking a piece and then closing the wheel brings back the place controls together with
		// the select button.
		player.SelectedBuildable.Set (piece);
		player.SelectBuildable.TryStop ();
		EngineLoop.Step (0.1f);
		Assert.True (m_Scene.PlaceButton.activeSelf && m_Scene.RotateJoystick.activeSelf);
		Assert.True (m_Scene.SelectButton.visible);
	}

	[Fact]
	public void ThePiecePanelShowsCopiesOfACategorysPieces ()
	{
		var panel = m_Scene.PiecePanel;
		// Hiding a category that was never shown leaves the panel with no children.
		panel.HidePieces (m_Scene.Categories [1]);
		Assert.Equal (0, panel.transform.childCount);
		// The original labels are cleared so the test can show that the copies' labels come from
		// each entry's PieceName rather than from copied text.
		foreach (var label in m_Scene.Categories [1].GetComponentsInChildren<Text> ()) {
			label.text = null;
		}

		panel.ShowPieces (m_Scene.Categories [1]);
		var copies = panel.GetComponentsInChildren<GUI.BuildingPiece> (true);
		Assert.Equal (new [] { "Wall", "Floor" }, copies.Select (c => c.PieceName));
		Assert.Equal (new [] { "Wall", "Floor" }, copies.Select (c => c.GetComponentInChildren<Text> ().text));
		// Copies are active and sit at local zero. Hiding keeps them as children but makes them
		// inactive.
		Assert.True (copies.All (c => c.gameObject.activeSelf && c.transform.localPosition == Vector3.zero));

		panel.HidePieces (m_Scene.Categories [1]);
		Assert.True (copies.All (c => !c.gameObject.activeSelf));
	}

	[Fact]
	public void ThePiecePanelCopiesACategoryOnlyOnce ()
	{
		var panel = m_Scene.PiecePanel;
		// Show, hide and show again must reuse the first copy, leaving one Foundation entry. The
		// second category then adds its two entries, for 3 children in all with category 0's copy
		// still counted.
		panel.ShowPieces (m_Scene.Categories [0]);
		panel.HidePieces (m_Scene.Categories [0]);
		panel.ShowPieces (m_Scene.Categories [0]);
		Assert.Equal ("Foundation", panel.GetComponentsInChildren<GUI.BuildingPiece> (true).Single ().PieceName);
		panel.ShowPieces (m_Scene.Categories [1]);
		Assert.Equal (3, panel.transform.childCount);
	}
}
