public class SaveData
{
	public bool seenFirstWheelTutorial;
	public Stat depthStat = new Stat();
}
