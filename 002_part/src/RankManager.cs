/// <summary>
/// The player's ranking record.
/// </summary>
public class RankManager
{
	public static readonly RankManager instance = new RankManager ();

	public int highestDistance;
}
