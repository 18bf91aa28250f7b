/// <summary>
/// The player of this game.
/// </summary>
public class EntityPlayerLocal : EntityPlayer2 {
	public void HandleHordeEvent(AIDirector.HordeEvent _event) {
		PlayOneShot("Horde/" + _event);
	}
}
