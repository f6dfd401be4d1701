using UnityEngine;

public class PooledObject : MonoBehaviour
{
	/// <summary>
	/// Back into its pool: an inactive object is free for LM.InstantiatePooledObject to hand out again.
	/// </summary>
	public void DestroyObject()
	{
		gameObject.SetActive(false);
	}
}
