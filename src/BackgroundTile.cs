using UnityEngine;

public class BackgroundTile : PooledObject
{
	public Renderer _renderer;

	// One a theme.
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
