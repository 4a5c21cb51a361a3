using System.Collections.Generic;

public delegate void GameEventListener (object sender, GameEvent evt);

/// <summary>
/// An event's type, which listeners subscribe to, is its class name.
/// </summary>
public class GameEvent
{
}

public class ItemCountChangeEvent : GameEvent
{
	public ItemID itemId;
	public int nums;
	public bool isConsume;
	public bool needSendLog;
}

public class G_StartGameEvent : GameEvent
{
	public int curLevelId;
}

public static class GameEventDispatcher
{
	static readonly Dictionary<string, List<GameEventListener>> listeners = new Dictionary<string, List<GameEventListener>> ();

	public static void addListener (string type, GameEventListener listener)
	{
		if (!listeners.ContainsKey (type)) {
			listeners [type] = new List<GameEventListener> ();
		}
		listeners [type].Add (listener);
	}

	public static void removeListener (string type, GameEventListener listener)
	{
		if (listeners.ContainsKey (type)) {
			listeners [type].Remove (listener);
		}
	}

	/// <summary>
	/// Hands evt to the listeners of its type in the order they were added; a listener added or
	/// removed meanwhile takes effect from the next dispatch.
	/// </summary>
	public static void dispatchEvent (object sender, GameEvent evt)
	{
		List<GameEventListener> list;
		if (listeners.TryGetValue (evt.GetType ().Name, out list)) {
			foreach (GameEventListener listener in list.ToArray ()) {
				listener (sender, evt);
			}
		}
	}
}
