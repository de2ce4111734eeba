/*
 * Converts between a player's vitals, transform and TouchpadLook angles and a PlayerState record:
 * GetSerializableState captures them, and ApplyState writes them back.
 */
using UltimateSurvival;
using UnityEngine;

public class PlayerStateUtil
{
		public static PlayerState GetSerializableState (PlayerEventHandler player)
		{
				float rotX, rotY;
				// The look angles come from TouchpadLook through out parameters, separately from
				// the transform rotation.
				TouchpadLook.GetState (out rotX, out rotY);
				PlayerState state = new PlayerState {
						Health = player.Health.Get (),
						Hunger = player.Hunger.Get (),
						Stamina = player.Stamina.Get (),
						Defense = player.Defense.Get (),
						Thirst = player.Thirst.Get (),
						Position = player.transform.position,
						Rotation = player.transform.rotation,
						RotX = rotX,
						RotY = rotY,
				};
				return state;
		}

		public static void ApplyState (PlayerState state, PlayerEventHandler player)
		{
				player.Health.Set (state.Health);
				player.Defense.Set (state.Defense);
				player.Hunger.Set (state.Hunger);
				player.Thirst.Set (state.Thirst);
				player.Stamina.Set (state.Stamina);
				player.transform.position = state.Position;
				player.transform.rotation = state.Rotation;
				// The look angles are restored through TouchpadLook after the transform is set.
				TouchpadLook.SetState (state.RotX, state.RotY);
		}
}
