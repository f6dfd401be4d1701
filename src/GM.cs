using UnityEngine;

public class GM : MonoBehaviour
{
	public static GM inst;

	public SaveData currentSaveData;

	void Awake()
	{
		inst = this;
	}
}
