using System.Collections.Generic;

public class Digger_Player : Digger
{
	public static Digger_Player PrimaryPlayer;

	// Event id to count.
	public Dictionary<int, int> miscellaneousEvents = new Dictionary<int, int>();

	void Awake()
	{
		PrimaryPlayer = this;
	}
}
