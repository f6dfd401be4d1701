using UnityEngine;

public class Tile_Destructible : Tile
{
	// One a theme.
	public Material[] themeMaterials;

	public void ChangeThemeMesh()
	{
		_renderer.sharedMaterial = themeMaterials[currentThemeIndex];
	}
}
