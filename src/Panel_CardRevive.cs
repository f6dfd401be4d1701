using UnityEngine;

public class Panel_CardRevive : MonoBehaviour
{
	public static Panel_CardRevive inst;

	public bool reviveInProcess;

	void Awake()
	{
		inst = this;
	}
}
