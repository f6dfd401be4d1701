using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LM : MonoBehaviour
{
	public static LM inst;

	public bool practiceMode;
	public bool tutorialActive;
	public LevelState currentState;

	public BackgroundTile backgroundTilePrefab;

	// One for each TileType, in its order.
	public Tile[] tilePrefabs;

	public LayerMask emptySpaceMask;

	public float ticketSpawnDepth;
	public System.TimeSpan premiumCurrencyTimeGap;

	// Every copy made of each prefab; an inactive one is free.
	public Dictionary<PooledObject, List<PooledObject>> pools = new Dictionary<PooledObject, List<PooledObject>>();

	/// <summary>
	/// Depth is measured down from the level's own position.
	/// </summary>
	public Vector3 DepthCalculationPoint
	{
		get { return transform.position; }
	}

	void Awake()
	{
		inst = this;
	}

	public Tile SpawnTile(TileType type, Vector3 position, Chunk chunk)
	{
		var tile = (Tile)InstantiatePooledObject(tilePrefabs[(int)type], position, Quaternion.identity);
		// A reused tile keeps no links from its last chunk.
		System.Array.Clear(tile.neighbours, 0, tile.neighbours.Length);
		return tile;
	}

	public PooledObject InstantiatePooledObject(PooledObject prefab, Vector3 position, Quaternion rotation)
	{
		List<PooledObject> pool;
		if (!pools.TryGetValue(prefab, out pool))
		{
			pool = new List<PooledObject>();
			pools.Add(prefab, pool);
		}

		var obj = pool.Find(p => !p.gameObject.activeSelf);
		if (obj == null)
		{
			obj = Instantiate(prefab, position, rotation);
			pool.Add(obj);
		}

		obj.transform.position = position;
		obj.gameObject.SetActive(true);
		return obj;
	}

	public IEnumerator PlayHeadstartSequence(Card card)
	{
		Digger_Player.PrimaryPlayer.transform.Translate(-Vector3.up * card.HeadstartDepth);

		yield return null;

		Panel_CardRevive.inst.reviveInProcess = false;
	}
}
