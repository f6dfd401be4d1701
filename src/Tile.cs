using UnityEngine;

public class Tile : PooledObject
{
	public TileType tileType;
	public int currentThemeIndex;
	public Chunk currentChunk;

	// In the directions of Chunk.neighborDirections.
	public Tile[] neighbours = new Tile[8];

	public Renderer _renderer;
	public Transform _transform;
	public bool isInvincible;

	// The joined look: one bit for each direction the tile is linked in.
	public int neighbourMask;

	public CaveInRock incomingCaveIn;

	public void UpdateNeighborVisual()
	{
		neighbourMask = 0;
		for (int n = 0; n < neighbours.Length; n++)
		{
			if (neighbours[n] != null)
			{
				neighbourMask |= 1 << n;
			}
		}
	}

	public void FixNeighbours()
	{
		for (int n = 0; n < neighbours.Length; n++)
		{
			if (neighbours[n] != null)
			{
				neighbours[n].neighbours[(n + 4) % 8] = null;
				neighbours[n].UpdateNeighborVisual();
			}
		}
	}

	public void OnAboutToBeKilledByCaveIn(CaveInRock rock)
	{
		incomingCaveIn = rock;
	}

	public void DestroyTile(Digger credit, KillReason reason)
	{
		currentChunk.clearedTiles.Add(this);
		FixNeighbours();
		DestroyObject();
	}
}
