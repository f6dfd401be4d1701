using UnityEngine;

public class Digger : MonoBehaviour
{
	private bool isDead;

	// Who is credited with the kill, and why.
	public Digger killer;
	public KillReason killReason;

	public bool IsDead
	{
		get { return isDead; }
	}

	public void Kill(Digger killer, Tile killerTile, KillReason reason)
	{
		isDead = true;
		this.killer = killer;
		killReason = reason;
		gameObject.SetActive(false);
	}
}
