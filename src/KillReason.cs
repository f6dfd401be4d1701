public enum KillReason
{
	CaveIn,
}
