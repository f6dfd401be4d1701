public enum LevelState
{
	Playing,
}
