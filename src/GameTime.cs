using UnityEngine;

public static class GameTime
{
	public static float deltaTime
	{
		get { return Time.deltaTime; }
	}
}
