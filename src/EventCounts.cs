using System.Collections.Generic;

/// <summary>
/// Counts by event id. Add adds to the count, so an event may happen more than once.
/// </summary>
public class EventCounts : Dictionary<int, int>
{
	public new void Add(int id, int count)
	{
		int current;
		TryGetValue(id, out current);
		this[id] = current + count;
	}
}
