/// <summary>
/// What the pet page's managers share: set up once, then follow the current room.
/// </summary>
public interface IRoomSwitch
{
	void Init();
	void SwitchRooms(string room = "");
}
