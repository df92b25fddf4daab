/// <summary>
/// The truck's door: a Door that CarSequence opens on arrival and closes on escape.
/// </summary>
public class TruckDoor : Door
{
}
