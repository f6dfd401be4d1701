public class Digger_Player : Digger
{
	public static Digger_Player PrimaryPlayer;

	public EventCounts miscellaneousEvents = new EventCounts();

	void Awake()
	{
		PrimaryPlayer = this;
	}
}
