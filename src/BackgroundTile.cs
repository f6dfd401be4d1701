using UnityEngine;

public class BackgroundTile : PooledObject
{
	public Renderer _renderer;

	// One for each theme, by TM.inst.currentIndex.
	public Material[] themeMaterials;

	public void SetTheme()
	{
		_renderer.sharedMaterial = themeMaterials[TM.inst.currentIndex];
	}

	public void SetState(bool state)
	{
		_renderer.enabled = state;
	}
}
