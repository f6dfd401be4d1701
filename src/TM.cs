using UnityEngine;

public class TM : MonoBehaviour
{
	public static TM inst;

	// The current theme.
	public int currentIndex;

	void Awake()
	{
		inst = this;
	}
}
