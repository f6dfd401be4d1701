using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The engine's part: what the scene and the prefabs hold, built as the editor would set them up.
/// </summary>
public static class Scene
{
	// One character a TileType, in its order; '.' is no tile.
	public const string TileChars = "nmtkxirbygdwp$";
	public const int TileLayer = 8;

	public static Material[] themes;

	/// <summary>
	/// Empties the world, then builds the managers, the prefabs, the player and the run's bonus from its cards.
	/// </summary>
	public static void Build(params Card[] cards)
	{
		Engine.Clear();
		themes = new[] { new Material { name = "Theme0" }, new Material { name = "Theme1" } };

		var managers = new GameObject("Managers");
		var lm = managers.AddComponent<LM>();
		managers.AddComponent<CardM>();
		managers.AddComponent<GM>().currentSaveData = new SaveData();
		managers.AddComponent<TM>();
		managers.AddComponent<Panel_TutorialInGame>();
		managers.AddComponent<Panel_CardRevive>();
		lm.emptySpaceMask = 1 << TileLayer;

		lm.tilePrefabs = new Tile[TileChars.Length];
		for (int i = 0; i < TileChars.Length; i++)
		{
			var type = (TileType)i;
			var prefab = Prefab(type.ToString(), TileLayer);
			Tile tile = type == TileType.DestructibleNormal || type == TileType.DestructibleTough ? prefab.AddComponent<Tile_Destructible>() : prefab.AddComponent<Tile>();
			tile.tileType = type;
			tile._transform = prefab.transform;
			tile._renderer = prefab.GetComponent<Renderer>();
			tile.isInvincible = type == TileType.InvincibleVisible;
			var destructible = tile as Tile_Destructible;
			if (destructible != null)
			{
				destructible.themeMaterials = themes;
				destructible._renderer.sharedMaterial = themes[0];
			}
			lm.tilePrefabs[i] = tile;
		}

		var background = Prefab("Background", 0).AddComponent<BackgroundTile>();
		background._renderer = background.GetComponent<Renderer>();
		background.themeMaterials = themes;
		lm.backgroundTilePrefab = background;

		var player = new GameObject("Player").AddComponent<Digger_Player>();
		player.transform.position = new Vector3(0f, 100f, 0f);
		player.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.8f);

		var bonus = new CardBonusInfo();
		foreach (var card in cards)
		{
			bonus.usedCards.Add(card);
			card.ApplyStatBonuses(bonus);
		}
		CardM.inst.currentCardBonusInfo = bonus;
	}

	static GameObject Prefab(string name, int layer)
	{
		var prefab = new GameObject(name) { layer = layer };
		prefab.SetActive(false);
		prefab.AddComponent<BoxCollider>();
		prefab.AddComponent<Renderer>();
		return prefab;
	}

	/// <summary>
	/// A chunk from a text grid, one character a cell, its top at the chunk's position. The grid's
	/// tiles become rootChunk with neighbourIndices baked as the editor bakes them; each addition is
	/// a grid of the same size.
	/// </summary>
	public static Chunk BuildChunk(string grid, Chunk.ChunkRotationType rotation, params string[] additions)
	{
		var rows = grid.Replace("\r", "").Trim('\n').Split('\n');
		var chunk = new GameObject("Chunk").AddComponent<Chunk>();
		chunk._root = new GameObject("Root").transform;
		chunk._root.SetParent(chunk.transform, false);
		chunk.currentRotationType = rotation;
		bool flipX = rotation == Chunk.ChunkRotationType.FlipX || rotation == Chunk.ChunkRotationType.FlipX_FlipY;
		bool flipY = rotation == Chunk.ChunkRotationType.FlipY || rotation == Chunk.ChunkRotationType.FlipX_FlipY;
		chunk._root.localScale = new Vector3(flipX ? -1f : 1f, flipY ? -1f : 1f, 1f);
		chunk.chunkBounds = new Bounds(new Vector3(0f, rows.Length * -0.5f, 0f), new Vector3(rows[0].Length, rows.Length, 1f));
		chunk.rootChunk.tileData = Cells(rows, true);
		foreach (var addition in additions)
		{
			chunk.chunkAdditions.Add(new ChunkDataSet { tileData = Cells(addition.Split('\n'), false) });
		}
		return chunk;
	}

	static ChunkTileData[] Cells(string[] rows, bool bake)
	{
		var cells = new List<ChunkTileData>();
		var index = new int[rows.Length, rows[0].Length];
		for (int y = 0; y < rows.Length; y++)
		{
			for (int x = 0; x < rows[0].Length; x++)
			{
				index[y, x] = rows[y][x] == '.' ? -1 : cells.Count;
				if (rows[y][x] != '.')
				{
					cells.Add(ChunkTileData.Create((TileType)TileChars.IndexOf(rows[y][x]), new Vector3(x - rows[0].Length * 0.5f + 0.5f, -y - 0.5f, 0f)));
				}
			}
		}
		var data = cells.ToArray();
		for (int y = 0; bake && y < rows.Length; y++)
		{
			for (int x = 0; x < rows[0].Length; x++)
			{
				if (index[y, x] == -1)
				{
					continue;
				}
				var baked = new int[8];
				for (int n = 0; n < 8; n++)
				{
					int nx = x + (int)Chunk.neighborDirections[n].x, ny = y - (int)Chunk.neighborDirections[n].y;
					baked[n] = nx >= 0 && ny >= 0 && nx < rows[0].Length && ny < rows.Length ? index[ny, nx] : -1;
				}
				data[index[y, x]].neighbourIndices = baked;
			}
		}
		return data;
	}

	/// <summary>A cave-in rock with one mesh and its dust, not yet initialised.</summary>
	public static CaveInRock BuildRock(Vector3 position, bool isWide, bool isFinal)
	{
		var go = new GameObject("CaveInRock");
		go.transform.position = position;
		var box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(isWide ? 2.8f : 0.8f, 0.8f, 0.8f);
		var rock = go.AddComponent<CaveInRock>();
		rock._transform = go.transform;
		rock.tileMask = 1 << TileLayer;
		rock.isWide = isWide;
		rock.isFinal = isFinal;
		var mesh = new GameObject("Mesh").transform;
		mesh.SetParent(go.transform, false);
		var dust = new GameObject("Dust").AddComponent<ParticleSystem>();
		rock.meshes = new[] { mesh };
		rock.particlesT = new[] { dust.transform };
		rock.particles = new[] { dust };
		return rock;
	}

	/// <summary>Starts a routine on its behaviour and runs frames until no coroutine is left.</summary>
	public static void Run(MonoBehaviour host, IEnumerator routine)
	{
		host.StartCoroutine(routine);
		while (Engine.Frame() > 0)
		{
		}
	}
}
