/*
 * Loads chunks from layout strings through Scene.Run and checks spawning, flood-fill links,
 * theming, cleanup, bounds and falling cave-in rocks in the static world that each test builds
 * with Scene.Build. A layout has one character per cell and one line per row, with '.' leaving a
 * cell empty. spawnedTiles lists root tiles in reading order, then addition tiles. As the asserts
 * trace, neighbour slot 1 is up, 3 right, 5 down and 7 left.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	const Chunk.ChunkRotationType Normal = Chunk.ChunkRotationType.Normal;

	static Chunk Load(Chunk chunk, int chunkOrder = 0)
	{
		chunk.chunkOrder = chunkOrder;
		Scene.Run(chunk, chunk.LoadChunk());
		return chunk;
	}

	static TileType[] Types(Chunk chunk)
	{
		return chunk.spawnedTiles.Select(t => t.tileType).ToArray();
	}

	static BackgroundTile[] Backgrounds()
	{
		return LM.inst.pools[LM.inst.backgroundTilePrefab].Cast<BackgroundTile>().ToArray();
	}

	[Fact]
	public void LoadChunkSpawnsRootAdditionAndBackgroundTiles()
	{
		Scene.Build();
		var chunk = Load(Scene.BuildChunk("nr\nn.", Normal, "..\n.m"));

		// The addition's m lands at row 1, column 1, which is x 0.5, y -1.5; the 2x2 grid gives
		// four active backgrounds.
		Assert.Equal(new[] { TileType.DestructibleNormal, TileType.JewelRed, TileType.DestructibleNormal, TileType.DestructibleMedium }, Types(chunk));
		Assert.Equal(new Vector3(0.5f, -1.5f, 0f), chunk.spawnedTiles[3]._transform.position);
		Assert.Equal(4, Backgrounds().Count(b => b.gameObject.activeSelf));
	}

	[Fact]
	public void JewelColourFollowsDepthAndATokenComesPastTicketDepth()
	{
		Scene.Build();
		Func<float, TileType> spawnAt = y =>
		{
			var chunk = Scene.BuildChunk("r", Normal);
			chunk.transform.position = new Vector3(0f, y, 0f);
			return Load(chunk).spawnedTiles[0].tileType;
		};

		Assert.Equal(new[] { TileType.JewelRed, TileType.JewelGreen, TileType.JewelYellow, TileType.JewelBlue, TileType.JewelPink }, new[] { -20f, -70f, -120f, -180f, -250f }.Select(spawnAt));

		// With the wheel tutorial seen, a depth stat of 100 and a ticket depth of 20, a gap of 119
		// minutes still spawns a jewel and 120 spawns a token. Spawning the token moves the ticket
		// depth to 90.5, so the next chunk at the same depth gets a jewel again.
		GM.inst.currentSaveData.seenFirstWheelTutorial = true;
		GM.inst.currentSaveData.depthStat.values.Add(100f);
		LM.inst.ticketSpawnDepth = 20f;
		LM.inst.premiumCurrencyTimeGap = TimeSpan.FromMinutes(119);
		Assert.Equal(TileType.JewelRed, spawnAt(-20f));
		LM.inst.premiumCurrencyTimeGap = TimeSpan.FromMinutes(120);
		Assert.Equal(TileType.InGameToken, spawnAt(-20f));
		Assert.Equal(90.5f, LM.inst.ticketSpawnDepth);
		Assert.Equal(TileType.JewelRed, spawnAt(-20f));
	}

	[Fact]
	public void PracticeModeHasNoBombsInChunksZeroToTwoAndItsSecondChunkTakesTheFirstAddition()
	{
		Scene.Build();
		LM.inst.practiceMode = true;

		// At chunk orders 0, 1 and 2 the x cell is left null in spawnedTiles; at order 3 it is
		// kept.
		Assert.Equal(new[] { 0, 0, 0, 1 }, Enumerable.Range(0, 4).Select(order => Load(Scene.BuildChunk("x", Normal), order).spawnedTiles.Count(tile => tile != null)));
		Assert.Equal(new[] { TileType.DestructibleMedium }, Types(Load(Scene.BuildChunk(".", Normal, "m", "t"), 1)));

		var chunk = Load(Scene.BuildChunk("xn\nnn", Normal));
		Scene.Run(chunk, chunk.FloodFillTiles());
		var t = chunk.spawnedTiles;
		// With the x slot null, t[1] links only down to t[3] (slot 5) and down-left to t[2] (slot
		// 6).
		Assert.Equal(new[] { null, null, null, null, null, t[3], t[2], null }, t[1].neighbours);
	}

	[Fact]
	public void FloodFillLinksBakedNeighboursRayNeighboursAndTheChunkAbove()
	{
		Scene.Build();
		var upper = Load(Scene.BuildChunk("nn", Normal));
		Scene.Run(upper, upper.FloodFillTiles());
		var lower = Scene.BuildChunk("nn\nn.", Normal, "..\n.n");
		// At y -1 the lower chunk's top row sits right under the upper chunk's row, so its flood
		// fill links upward and also writes links back into the upper tiles.
		lower.transform.position = new Vector3(0f, -1f, 0f);
		Load(lower);
		Scene.Run(lower, lower.FloodFillTiles());
		var u = upper.spawnedTiles;
		var t = lower.spawnedTiles;

		Assert.Equal(new[] { null, u[0], u[1], t[1], t[3], t[2], null, null }, t[0].neighbours);
		Assert.Same(t[0], u[0].neighbours[5]);
		Assert.Same(t[1], u[0].neighbours[4]);
		// Bit n is set exactly where neighbours[n] is filled: slots 1 to 5 for t[0] and slots 3 to
		// 5 for u[0].
		Assert.Equal(0b111110, t[0].neighbourMask);
		Assert.Equal(0b111000, u[0].neighbourMask);
	}

	[Fact]
	public void BakedLinksFollowEachFlip()
	{
		foreach (Chunk.ChunkRotationType rotation in Enum.GetValues(typeof(Chunk.ChunkRotationType)))
		{
			Scene.Build();
			var chunk = Load(Scene.BuildChunk("nn\nn.", rotation));
			Scene.Run(chunk, chunk.FloodFillTiles());

			var links = 0;
			foreach (var tile in chunk.spawnedTiles)
			{
				for (int n = 0; n < 8; n++)
				{
					if (tile.neighbours[n] != null)
					{
						links++;
						var offset = tile.neighbours[n]._transform.position - tile._transform.position;
						Assert.Equal((Chunk.neighborDirections[n].x, Chunk.neighborDirections[n].y), (offset.x, offset.y));
					}
				}
			}
			// The three tiles of the L form three adjacent pairs, each linked both ways, so six
			// links under every flip, each with an offset along the unflipped neighborDirections
			// entry.
			Assert.Equal(6, links);
		}
	}

	[Fact]
	public void UpdateThemeChangesBackgroundNormalAndToughTiles()
	{
		Scene.Build();
		var chunk = Load(Scene.BuildChunk("ntk", Normal));
		TM.inst.currentIndex = 1;

		// The n and t tiles and every background take theme 1's material; the k tile keeps a null
		// material and theme index 0.
		chunk.UpdateTheme();

		Assert.Equal(new[] { Scene.themes[1], Scene.themes[1], null }, chunk.spawnedTiles.Select(t => t._renderer.sharedMaterial));
		Assert.Equal(new[] { 1, 1, 0 }, chunk.spawnedTiles.Select(t => t.currentThemeIndex));
		Assert.All(Backgrounds(), b => Assert.Same(Scene.themes[1], b._renderer.sharedMaterial));
	}

	[Fact]
	public void CleanupChunkReturnsWhatItOwnsToThePool()
	{
		Scene.Build();
		var chunk = Load(Scene.BuildChunk("nn", Normal));
		var tiles = chunk.spawnedTiles.ToArray();
		// With its currentChunk cleared, this tile is not treated as the chunk's, so cleanup
		// leaves it active while deactivating the owned tile, the backgrounds and the chunk.
		tiles[1].currentChunk = null;

		Scene.Run(chunk, chunk.CleanupChunk(true));

		Assert.False(tiles[0].gameObject.activeSelf);
		Assert.True(tiles[1].gameObject.activeSelf);
		Assert.All(Backgrounds(), b => Assert.False(b.gameObject.activeSelf));
		Assert.False(chunk.gameObject.activeSelf);
	}

	[Fact]
	public void ChunkEdgesSwapUnderFlipYAndClampKeepsPointsInside()
	{
		Scene.Build();
		var normal = Scene.BuildChunk("n\nn", Normal);
		var flipped = Scene.BuildChunk("n\nn", Chunk.ChunkRotationType.FlipY);

		// A normal chunk reaches down from its position (top 0, bottom -2 for two rows), and FlipY
		// reaches up (bottom 0, top 2). Clamping keeps z, stops x at ±0.5 and puts y half a tile
		// inside the nearer edge.
		Assert.Equal(new[] { new Vector3(0f, 0f, 0f), new Vector3(0f, -2f, 0f), new Vector3(0f, -1f, 0f) }, new[] { normal.GetTopOfChunk(), normal.GetBottomOfChunk(), normal.GetCentreOfChunk() });
		Assert.Equal(new[] { new Vector3(0f, 2f, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 1f, 0f) }, new[] { flipped.GetTopOfChunk(), flipped.GetBottomOfChunk(), flipped.GetCentreOfChunk() });
		Assert.Equal(new Vector3(0.5f, -0.5f, 3f), normal.ClampPositionInsideChunkBounds(new Vector3(5f, 5f, 3f)));
		Assert.Equal(new Vector3(-0.5f, 0.5f, 0f), flipped.ClampPositionInsideChunkBounds(new Vector3(-5f, -5f, 0f)));
	}

	[Fact]
	public void CaveInRockWarnsFallsCrushesPassesInvincibleTilesAndKillsADiggerByItsChild()
	{
		Scene.Build();
		CardM.inst.currentCardBonusInfo.playerGetsCaveInCredit = true;
		// The rock falls down column 0, over t[0], the i tile t[1] and t[2], while t[3] sits at
		// row 2, column 1 beside its path.
		var chunk = Load(Scene.BuildChunk("n.\ni.\nnn", Normal));
		Scene.Run(chunk, chunk.FloodFillTiles());
		var t = chunk.spawnedTiles.ToArray();
		// The only collider is on a child object, yet the asserts expect the Digger itself to die.
		var miner = new GameObject("Miner").AddComponent<Digger>();
		var body = new GameObject("Body");
		body.transform.SetParent(miner.transform, false);
		body.AddComponent<BoxCollider>();
		miner.transform.position = new Vector3(-0.5f, -5f, 0f);
		var rock = Scene.BuildRock(new Vector3(-0.5f, 1f, 0f), false, true);

		rock.Initialise();
		Assert.Equal(new[] { rock, rock, rock, null }, t.Select(tile => tile.incomingCaveIn));
		while (rock.gameObject.activeSelf)
		{
			Engine.Frame();
		}

		Assert.True(rock.transform.position.y < -29f);
		// The rock clears t[0] and t[2] but passes the i tile, which stays active; t[3] loses its
		// left link to the cleared t[2], and the three backgrounds in the column are hidden.
		Assert.Equal(new[] { t[0], t[2] }, chunk.clearedTiles);
		Assert.True(t[1].gameObject.activeSelf);
		Assert.Null(t[3].neighbours[7]);
		Assert.Equal(3, Backgrounds().Count(b => !b._renderer.enabled));
		Assert.True(miner.IsDead);
		Assert.Same(Digger_Player.PrimaryPlayer, miner.killer);
		Assert.Equal(KillReason.CaveIn, miner.killReason);
		Assert.Equal(1, Digger_Player.PrimaryPlayer.miscellaneousEvents[10]);

		// A second rock at x 5, clear of the chunk and the dead miner, still raises event slot 10
		// from 1 to 2.
		rock = Scene.BuildRock(new Vector3(5f, 1f, 0f), false, true);
		rock.Initialise();
		while (rock.gameObject.activeSelf)
		{
			Engine.Frame();
		}
		Assert.Equal(2, Digger_Player.PrimaryPlayer.miscellaneousEvents[10]);
	}

	[Fact]
	public void BombTutorialPromptsThenPlaysEachHeadstartInTurn()
	{
		var first = ScriptableObject.CreateInstance<Card>();
		first.headstartDepth = 10;
		var second = ScriptableObject.CreateInstance<Card>();
		second.headstartDepth = 5;
		Scene.Build(first, ScriptableObject.CreateInstance<Card>(), second);
		var tutorial = new GameObject("Tutorial").AddComponent<Chunk_BombTutorial>();
		var panel = Panel_TutorialInGame.inst;
		var player = Digger_Player.PrimaryPlayer.transform;
		LM.inst.tutorialActive = true;
		panel.ShowTutorial2(true, "SECOND");

		tutorial.OnBombExploded();
		Assert.Equal((true, "TUTORIAL_INGAME_10", false), (panel.showing, panel.textKey, panel.showing2));

		tutorial.OnFinishedTutorial();
		Assert.Equal((false, false, false), (LM.inst.tutorialActive, panel.showing, panel.showing2));
		Assert.Equal(90f, player.position.y);
		Assert.True(Panel_CardRevive.inst.reviveInProcess);
		// Frames run until Engine.Frame returns zero or less, which plays the second headstart
		// from y 90 down to 85 and ends the revive.
		while (Engine.Frame() > 0)
		{
		}
		Assert.Equal(85f, player.position.y);
		Assert.False(Panel_CardRevive.inst.reviveInProcess);
	}
}
