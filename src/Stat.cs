using System.Collections.Generic;
using System.Linq;

public class Stat
{
	public List<float> values = new List<float>();

	public float GetAverage()
	{
		return values.Count == 0 ? 0f : values.Average();
	}
}
