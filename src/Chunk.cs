/*
 * A level section built from baked tile data: LoadChunk spawns the root tiles plus one randomly
 * chosen addition set, then fills the chunk bounds with background tiles. FloodFillTiles, run
 * after spawning, links each joinable tile to its eight neighbours of matching type and material,
 * reusing baked neighbour indices for root tiles and raycasting otherwise, then refreshes tile
 * visuals, including tiles above the chunk's top. The chunk may be flipped on X or Y, so top,
 * bottom and neighbour lookups depend on currentRotationType. CleanupChunk destroys its background
 * and owned tiles and then itself. Long loops yield every few items to spread work over frames,
 * except in the first-play tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chunk : PooledObject
{
	/// <summary>
	/// Offsets to the eight neighbours, clockwise from top-left: 0 top-left, 1 up, 2 top-right, 3
	/// right, 4 bottom-right, 5 down, 6 bottom-left, 7 left, so n and n+4 face each other. The z of
	/// -1 starts each ray in front of the cell so a forward ray of length 1 reaches its collider.
	/// </summary>
	public static Vector3[] neighborDirections = { new Vector3(-1f, 1f, -1f), new Vector3(0, 1, -1), new Vector3(1, 1, -1), new Vector3(1, 0, -1), new Vector3(1, -1, -1), new Vector3(0, -1, -1), new Vector3(-1, -1, -1), new Vector3(-1, 0, -1) };

	public Transform _root;

	/// <summary>
	/// Root tile data is always spawned; one of chunkAdditions is layered on top when there are
	/// any.
	/// </summary>
	public ChunkDataSet rootChunk = new ChunkDataSet();
	public List<ChunkDataSet> chunkAdditions = new List<ChunkDataSet>();

	public Bounds chunkBounds;

	// Chunk tiles
	public List<Tile> spawnedTiles = new List<Tile>();
	private List<BackgroundTile> backgroundTiles = new List<BackgroundTile>();
	/// <summary>
	/// FloodFillTiles calls FixNeighbours on the normal, tough and kill destructible entries here
	/// after linking.
	/// </summary>
	public List<Tile> clearedTiles = new List<Tile>();

	/// <summary>
	/// Scratch list of tiles whose links FloodFillTiles changed from outside their own pass, so
	/// each is refreshed once; emptied before and after use.
	/// </summary>
	public List<Tile> tileJoins = new List<Tile>();

	public bool isStartChunk;

	public bool isTutorialChunk;

	public int chunkOrder;

	public enum ChunkRotationType
	{
		Normal = 0,
		FlipY = 1,
		FlipX = 2,
		FlipX_FlipY = 3,
	}

	public bool shouldDither;

	public float[] avoidYs;

	private Tile workerTile;

	private int ccounter;

	public ChunkRotationType currentRotationType;

	/// <summary>
	/// Subclasses return themselves here; a non-null value also turns off frame yielding in the
	/// spawn and flood-fill loops.
	/// </summary>
	public virtual Chunk_FirstPlayTutorial FirstPlayTutorialAccessor
	{
		get
		{
			return null;
		}
	}

	public virtual Chunk_BombTutorial BombTutorialAccessor
	{
		get
		{
			return null;
		}
	}

	public IEnumerator LoadChunk ()
	{
		if (chunkAdditions.Count > 0)
		{
			// In practice mode the second chunk (chunkOrder 1) always takes the first addition
			// set.
			var i = Random.Range (0, chunkAdditions.Count);
			if (LM.inst.practiceMode && chunkOrder == 1)
			{
				i = 0;
			}
			yield return StartCoroutine (SpawnTiles (rootChunk, chunkAdditions [i]));
		}
		else
		{
			yield return StartCoroutine(SpawnTiles(rootChunk));
		}

		BackgroundTile bg = null;

		var spawn = 0;
		// Spawn background tiles
		for (var y = 0; y < chunkBounds.size.y; y++)
		{
			// Rows run down from the world top at cell centres: with the top at 10, rows sit at
			// 9.5, 8.5 and so on, while columns run right from chunkBounds.min.x plus 0.5.
			var yPos = GetTopOfChunk().y - 0.5f - y;

			for (var x = 0; x < chunkBounds.size.x; x++)
			{
				var xPos = chunkBounds.min.x + 0.5f + x;

				bool ok = true;
				// The first chunk leaves out background tiles whose centre is above y 0 and within
				// x -1 to 1.
				if(chunkOrder == 0 && yPos > 0 && xPos >= -1 && xPos <= 1)
				{
					ok = false;
				}

				if(ok)
				{
					bg = LM.inst.InstantiatePooledObject(LM.inst.backgroundTilePrefab, new Vector3(xPos, yPos, 0.4f), Quaternion.identity) as BackgroundTile;
					backgroundTiles.Add(bg);

					spawn++;

					// Yields one frame per ten background tiles spawned.
					if (FirstPlayTutorialAccessor == null && spawn % 10 == 0)
						yield return null;
				}
			}
		}
	}

	public void UpdateTheme ()
	{
		for (var i = 0; i < backgroundTiles.Count; i++)
		{
			backgroundTiles [i].SetTheme ();
		}

		for (var i = 0; i < spawnedTiles.Count; i++)
		{
			if (spawnedTiles [i] != null && (spawnedTiles [i].tileType == TileType.DestructibleNormal || spawnedTiles [i].tileType == TileType.DestructibleTough))
			{
				spawnedTiles [i].currentThemeIndex = TM.inst.currentIndex;
				((Tile_Destructible)spawnedTiles [i]).ChangeThemeMesh ();
			}
		}
	}
	
	/// <summary>
	/// Sets are spawned in order, so root tiles fill spawnedTiles first at the same indices as
	/// rootChunk.tileData, which FloodFillTiles relies on.
	/// </summary>
	private IEnumerator SpawnTiles (params ChunkDataSet[] data)
	{
		// Spawn tiles
		workerTile = null;
		TileType tType = TileType.DestructibleMedium;

		var dataLength = data.Length;

		var spawn = 0;

		bool allowBombs = true;

		// Practice mode drops bomb tiles from chunks with order 0 to 2.
		if(LM.inst.practiceMode && chunkOrder <= 2)
		{
			allowBombs = false;
		}

		for (var dataIndex = 0; dataIndex < dataLength; dataIndex++)
		{
			var fromData = data [dataIndex];

			var length = fromData.tileData.Length;

			for (var tIndex = 0; tIndex < length; tIndex++)
			{
				tType = fromData.tileData [tIndex].type;
				var point = _root.TransformPoint (fromData.tileData [tIndex].pos);

				if (CardM.inst.currentCardBonusInfo != null) {
					// Card tile swaps run before jewel selection, so a swap that produces JewelRed
					// still gets a depth-based jewel.
					tType = CardM.inst.currentCardBonusInfo.ProcessTileSwap (tType);
				}

				// JEWEL SHIT
				if (tType == TileType.JewelRed) {
					// Depth is how far the tile sits below LM's DepthCalculationPoint.
					tType = GetJewelType (LM.inst.DepthCalculationPoint.y - point.y);
				}
				// JEWEL SHIT

				bool spawnOk = true;

				if(tType == TileType.DestructibleExplode && !allowBombs)
				{
					spawnOk = false;
				}

				if (spawnOk)
				{
					workerTile = LM.inst.SpawnTile (tType, point, this);

					workerTile.currentChunk = this;

					spawnedTiles.Add (workerTile);

					spawn++;

					if (FirstPlayTutorialAccessor == null && spawn % 10 == 0)
						yield return null;
				}
				else
				{
					// A skipped tile keeps its slot, so spawnedTiles indices still match tileData.
					spawnedTiles.Add (null);
				}
			}
		}
	}

	/// <summary>
	/// A token wins once the wheel tutorial is seen, depth has reached ticketSpawnDepth and
	/// premiumCurrencyTimeGap is at least 120 minutes; each token moves the next spawn depth to
	/// depth plus 70% of the average depth stat, so at 80 with an average of 100 the next is at
	/// 150. Otherwise depth bands pick the jewel, and the ten-unit bands from 50, 100, 150 and 200
	/// mix two types: Random.Range(0, 100) &gt; 50 picks the first for 49 of the 100 values.
	/// </summary>
	TileType GetJewelType (float depth)
	{
		if(GM.inst.currentSaveData.seenFirstWheelTutorial && depth >= LM.inst.ticketSpawnDepth && LM.inst.premiumCurrencyTimeGap.TotalMinutes >= 120d)
		{
			LM.inst.ticketSpawnDepth = depth + GM.inst.currentSaveData.depthStat.GetAverage() * 0.7f;
			return TileType.InGameToken;
		}
		if (depth < 50f)
			return TileType.JewelRed;
		if (depth < 60.0f)
			return Random.Range(0, 100) > 50 ? TileType.JewelBlue : TileType.JewelYellow;
		if (depth < 100f)
			return TileType.JewelGreen;
		if (depth < 110f)
			return Random.Range(0, 100) > 50 ? TileType.JewelYellow : TileType.JewelBlack;
		if (depth < 150f)
			return TileType.JewelYellow;
		if (depth < 160f)
			return Random.Range(0, 100) > 50 ? TileType.JewelBlack : TileType.JewelWhite;
		if (depth < 200f)
			return TileType.JewelBlue;
		if (depth < 210f)
			return Random.Range(0, 100) > 50 ? TileType.JewelWhite : TileType.JewelPink;
		return TileType.JewelPink;
	}
	
	public IEnumerator FloodFillTiles ()
	{
		if(FirstPlayTutorialAccessor != null)
		{
			// Needed so digger positions are found
			yield return null;
			yield return null;
		}
		

		// Cleared up front so only joins from this pass are refreshed below.
		tileJoins.Clear ();

		float topOfChunk = GetTopOfChunk ().y;

		Tile hitTile = null;
		bool hit = false;

		var spawnedTilesCount = spawnedTiles.Count;
		var neighborLength = neighborDirections.Length;

		var savedCount = 0;
		var raycastCount = 0;

		Tile fFillWorker_t1 = null;
		Tile fFillWorker_n1 = null;

		var rootDataLength = rootChunk.tileData.Length;

		// Root tiles come first in spawnedTiles, skipped ones as null, so for i1 below
		// rootDataLength the baked neighbourIndices of the same index apply.
		for (int i1 = 0; i1 < spawnedTilesCount; i1++)
		{
			fFillWorker_t1 = spawnedTiles [i1];

			if (fFillWorker_t1 == null)
				continue;

			fFillWorker_n1 = null;

			// Only normal, tough and kill destructibles and visible invincible tiles are linked;
			// other types are not linked but still get UpdateNeighborVisual.
			if (fFillWorker_t1.tileType == TileType.DestructibleNormal || fFillWorker_t1.tileType == TileType.DestructibleTough || fFillWorker_t1.tileType == TileType.DestructibleKill || fFillWorker_t1.tileType == TileType.InvincibleVisible)
			{
				for (var n = 0; n < neighborLength; n++)
				{
					bool usedBakedLinks = false;

					// Root tiles take their neighbour from baked indices remapped for the flip,
					// dropping it unless it exists, is active and matches type and material; an
					// index of -1 leaves the slot as it was.
					if(i1 < rootDataLength && fFillWorker_t1.tileType != TileType.InvincibleVisible)
					{
						var index = GetIndexOfNeighbour(i1, n, currentRotationType);
						if(index != -1)
						{
							fFillWorker_n1 = spawnedTiles [index];
							fFillWorker_t1.neighbours [n] = fFillWorker_n1;

							if (fFillWorker_n1 == null || fFillWorker_n1.tileType != fFillWorker_t1.tileType || !fFillWorker_n1.gameObject.activeInHierarchy || fFillWorker_n1._renderer.sharedMaterial != fFillWorker_t1._renderer.sharedMaterial)
							{
								fFillWorker_t1.neighbours [n] = null;
							}
							
						}

						if(fFillWorker_t1.neighbours[n] != null)
						{
							savedCount++;
						}


						usedBakedLinks = true;
					}

					if(usedBakedLinks)
					{
						// Baked links are final except for the upward directions (n 0 to 2) of a
						// tile within one unit of the top, whose neighbour may be in the chunk
						// above, so a raycast still runs for those.
						if(!(fFillWorker_t1._transform.position.y > topOfChunk - 1 && n < 3) && i1 < rootDataLength)
						{
							continue;
						}
					}

					hit = false;
				
					// Visible invincible tiles always raycast; in tutorial and first chunks they
					// skip diagonals, elsewhere they check only up and down (n 1 and 5).
					if (fFillWorker_t1.tileType == TileType.InvincibleVisible)
					{
						if (isTutorialChunk || chunkOrder == 0)
						{
							if (n == 0 || n == 2 || n == 4 || n == 6)
							{
								continue;
							}
						}
						else
						{
							if (n != 1 && n != 5)
							{
								continue;
							}
                        }
					}
				
					raycastCount++;
					
					RaycastHit h;

					// Starts one unit in front of the neighbour cell and runs forward one unit to
					// its collider, ignoring triggers.
					if (Physics.Raycast(fFillWorker_t1._transform.position + neighborDirections[n], Vector3.forward, out h, 1f, LM.inst.emptySpaceMask, QueryTriggerInteraction.Ignore))
					{
						hitTile = h.collider.GetComponent<Tile>();

						// Unlike the baked path, a raycast match also requires the same theme
						// index.
						if (hitTile != null && hitTile.tileType == fFillWorker_t1.tileType && hitTile.currentThemeIndex == fFillWorker_t1.currentThemeIndex && hitTile._renderer.sharedMaterial == fFillWorker_t1._renderer.sharedMaterial)
						{
							spawnedTiles[i1].neighbours[n] = hitTile;

							// A match above the top lies in the previous chunk, so it gets a link
							// back at n+4 and is queued for a visual refresh.
							if (hitTile._transform.position.y > topOfChunk)
							{
								hitTile.neighbours[n + 4] = fFillWorker_t1;
								if (!tileJoins.Contains(hitTile))
								{
									tileJoins.Add(hitTile);
								}
							}
							else if (i1 >= rootDataLength)
							{
								// Addition tiles also write the back-link into the opposite slot,
								// e.g. up (1) becomes down (5) on the other tile.
								if (n < 4)
								{
									hitTile.neighbours[n + 4] = fFillWorker_t1;
								}
								else
								{
									hitTile.neighbours[n - 4] = fFillWorker_t1;
								}

								if (!tileJoins.Contains(hitTile))
								{
									tileJoins.Add(hitTile);
								}
							}
							hit = true;
						}
					}

					// No matching hit clears the slot, including a baked link kept for a top-row
					// direction.
					if (!hit)
					{
						fFillWorker_t1.neighbours [n] = null;
					}
				}
			}

			// Yields after a tile whenever the raycast total so far is a multiple of ten, so it
			// keeps yielding across tiles that add no raycasts while the total stays on such a
			// multiple.
			if (FirstPlayTutorialAccessor == null && raycastCount % 10 == 0)
			{
				yield return null;
			}

			fFillWorker_t1.UpdateNeighborVisual ();
		}

		// Refreshes tiles that received back-links from this chunk's tiles.
		for (int i = 0; i < tileJoins.Count; i++)
		{
			if (tileJoins [i] != null)
			{
				tileJoins [i].UpdateNeighborVisual ();
			}
		}

		tileJoins.Clear ();

		for (int i = 0; i < clearedTiles.Count; i++)
		{
			if (clearedTiles [i].tileType == TileType.DestructibleNormal || clearedTiles [i].tileType == TileType.DestructibleTough || clearedTiles [i].tileType == TileType.DestructibleKill)
			{
				clearedTiles [i].FixNeighbours ();
			}
		}

		yield return null;
	}

	/// <summary>
	/// Background tiles yield every 50 destructions when fast and every 10 otherwise; the count
	/// carries into tiles, which yield every 10. Only active objects are destroyed, and a tile only
	/// if its currentChunk is still this chunk.
	/// </summary>
	public IEnumerator CleanupChunk (bool fast)
	{
		var count = 0;

		for (var i = 0; i < backgroundTiles.Count; i++)
		{
			if (backgroundTiles [i] == null)
				continue;

			if(backgroundTiles[i].gameObject.activeSelf)
			{
				backgroundTiles [i].DestroyObject ();
				count++;
				if (count % (fast ? 50 : 10) == 0)
				{
					yield return null;
				}
			}
		}

		backgroundTiles.Clear ();

		for (var i = 0; i < spawnedTiles.Count; i++)
		{
			if (spawnedTiles [i] == null)
				continue;

			if(spawnedTiles[i].gameObject.activeSelf)
			{
				if(spawnedTiles[i].currentChunk == this)
				{
					spawnedTiles [i].DestroyObject ();
					count++;
					if (count % 10 == 0)
					{
						yield return null;
					}
				}
			}
		}

		spawnedTiles.Clear ();

		DestroyObject ();
	}

	/// <summary>
	/// Under a Y flip the bounds' upper edge maps to the world bottom, so top and bottom swap; with
	/// centre y 0 and height 20 the bottom is taken at local y +10 when flipped and -10 otherwise.
	/// </summary>
	public Vector3 GetBottomOfChunk ()
	{
		if(currentRotationType == ChunkRotationType.FlipY || currentRotationType == ChunkRotationType.FlipX_FlipY)
		{
			return _root.TransformPoint (chunkBounds.center + new Vector3 (0f, chunkBounds.size.y * 0.5f, 0f));
		}
		else
		{
			return _root.TransformPoint (chunkBounds.center - new Vector3 (0f, chunkBounds.size.y * 0.5f, 0f));
		}
	}
	
	public Vector3 GetTopOfChunk ()
	{
		if(currentRotationType == ChunkRotationType.FlipY || currentRotationType == ChunkRotationType.FlipX_FlipY)
		{
			return _root.TransformPoint (chunkBounds.center - new Vector3 (0f, chunkBounds.size.y * 0.5f, 0f));
		}
		else
		{
			return _root.TransformPoint (chunkBounds.center + new Vector3 (0f, chunkBounds.size.y * 0.5f, 0f));
		}
		
	}

	public Vector3 GetCentreOfChunk ()
	{
		return 	_root.TransformPoint (chunkBounds.center);
	}
	
	/// <summary>
	/// x is clamped to extents around _root's position, ignoring the bounds' centre offset, and y
	/// is kept half a unit inside the top and bottom, within the outer cell centres.
	/// </summary>
	public Vector3 ClampPositionInsideChunkBounds (Vector3 point)
	{
		point.x = Mathf.Clamp (point.x, _root.position.x - chunkBounds.extents.x, _root.position.x + chunkBounds.extents.x);
		point.y = Mathf.Clamp (point.y, GetBottomOfChunk().y + 0.5f, GetTopOfChunk().y - 0.5f);

		return point;
	}

	/// <summary>
	/// Gives the spawnedTiles index of the neighbour in world direction index, or -1 when the baked
	/// data has none; each root tile's neighbourIndices needs at least eight entries.
	/// </summary>
	public int GetIndexOfNeighbour(int tileIndex, int index, ChunkRotationType rotType)
	{
		return rootChunk.tileData[tileIndex].neighbourIndices[TransposeIndex(index, rotType)];
	}

	/// <summary>
	/// Maps a world direction to the baked direction for a flipped chunk: FlipY mirrors up and down
	/// (0 to 6, 1 to 5, 2 to 4), FlipX mirrors left and right (0 to 2, 3 to 7, 4 to 6), and both
	/// flips give the opposite slot, n plus or minus 4. Values outside 0 to 7 pass through
	/// unchanged.
	/// </summary>
	private int TransposeIndex(int index, ChunkRotationType rotType)
	{
		switch (rotType)
		{
			case ChunkRotationType.Normal:
				return index;
			case ChunkRotationType.FlipY:
				if(index == 0)
				{
					return 6;
				}
				else if(index == 1)
				{
					return 5;
				}
				else if(index == 2)
				{
					return 4;
				}
				else if(index == 3)
				{
					return 3;
				}
				else if(index == 4)
				{
					return 2;
				}
				else if(index == 5)
				{
					return 1;
				}
				else if(index == 6)
				{
					return 0;
				}
				else if(index == 7)
				{
					return 7;
				}
				break;
			case ChunkRotationType.FlipX:
				if(index == 0)
				{
					return 2;
				}
				else if(index == 1)
				{
					return 1;
				}
				else if(index == 2)
				{
					return 0;
				}
				else if(index == 3)
				{
					return 7;
				}
				else if(index == 4)
				{
					return 6;
				}
				else if(index == 5)
				{
					return 5;
				}
				else if(index == 6)
				{
					return 4;
				}
				else if(index == 7)
				{
					return 3;
				}
				break;
			case ChunkRotationType.FlipX_FlipY:
				if(index == 0)
				{
					return 4;
				}
				else if(index == 1)
				{
					return 5;
				}
				else if(index == 2)
				{
					return 6;
				}
				else if(index == 3)
				{
					return 7;
				}
				else if(index == 4)
				{
					return 0;
				}
				else if(index == 5)
				{
					return 1;
				}
				else if(index == 6)
				{
					return 2;
				}
				else if(index == 7)
				{
					return 3;
				}
				break;
		}

		return index;
	}



	
}
/// <summary>
/// One serialised chunk layout: the tiles a chunk spawns from a single data set.
/// </summary>
[System.Serializable]
public class ChunkDataSet
{
	public ChunkTileData[] tileData = new ChunkTileData[0];
}

/// <summary>
/// Both Create methods leave neighbourIndices null, while GetIndexOfNeighbour reads it for every
/// root tile of a chunk.
/// </summary>
[System.Serializable]
public struct ChunkTileData
{
	public TileType type;
	public Vector3 pos;

	public int[] neighbourIndices;

	public static ChunkTileData Create(Tile t)
	{
		return new ChunkTileData() {
			type = t.tileType,
			pos = t._transform.localPosition
		};
	}

	public static ChunkTileData Create(TileType t, Vector3 localPos)
	{
		return new ChunkTileData() {
			type = t,
			pos = localPos
		};
	}
}
