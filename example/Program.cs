using System;
using System.IO;
using System.Linq;
using UnityEngine;

// The start: does the engine's part (the scene, the frames) and calls the game's classes as the rest of the game would.
static class Program
{
	static readonly string[] directions = { "up-left", "up", "up-right", "right", "down-right", "down", "down-left", "left" };

	static void Main(string[] args)
	{
		var grid = args.Length > 0 ? File.ReadAllText(args[0]) : "nnnnnn\nnttnkn\nnnrnnn\niinixn\nnnnnrn";

		Console.WriteLine("1. Cards");
		var deathTarget = ScriptableObject.CreateInstance<Card_TargetDeath>();
		deathTarget.cardName = "Rock Bottom";
		deathTarget.killReason = KillReason.CaveIn;
		var tileSwap = ScriptableObject.CreateInstance<Card_TileSwap>();
		var headstart = ScriptableObject.CreateInstance<Card>();
		headstart.cardName = "Deep Start";
		headstart.headstartDepth = 10;
		var shield = ScriptableObject.CreateInstance<Card_Shield>();
		var uber = ScriptableObject.CreateInstance<Card_Uber>();
		uber.subCards = new Card[] { shield, headstart };
		Scene.Build(deathTarget, tileSwap, uber);
		var bonus = CardM.inst.currentCardBonusInfo;
		Console.WriteLine("  death bonuses: " + string.Join(", ", bonus.deathBonuses.Select(b => b.Key + " +" + b.Value)));
		Console.WriteLine("  tile swaps: " + string.Join(", ", bonus.tileSwaps.Select(s => s.Key + " -> " + s.Value)));
		Console.WriteLine("  uber: headstart card {0}, depth {1}; shield revives through {2}", uber.IsHeadstartCard, uber.HeadstartDepth, shield.overrideReviveCard == uber ? "the uber card" : "itself");
		Console.WriteLine("  run headstart depth: " + bonus.headstartDepth);

		Console.WriteLine("2. Chunk loaded (70 down) and linked");
		var chunk = Scene.BuildChunk(grid, Chunk.ChunkRotationType.Normal);
		chunk.chunkOrder = 3;
		chunk.transform.position = new Vector3(0f, -70f, 0f);
		Scene.Run(chunk, chunk.LoadChunk());
		Scene.Run(chunk, chunk.FloodFillTiles());
		PrintChunk(chunk);
		foreach (var tile in chunk.spawnedTiles.Where(t => t.neighbourMask != 0))
		{
			Console.WriteLine("  {0} at {1}: {2}", tile.tileType, tile._transform.position, string.Join(" ", Enumerable.Range(0, 8).Where(n => tile.neighbours[n] != null).Select(n => directions[n])));
		}
		Console.WriteLine("  background tiles: " + LM.inst.pools[LM.inst.backgroundTilePrefab].Count);

		Console.WriteLine("3. Theme change to 1");
		TM.inst.currentIndex = 1;
		chunk.UpdateTheme();
		Console.WriteLine("  tiles on Theme1: {0}, background tiles on Theme1: {1}", chunk.spawnedTiles.Count(t => t._renderer.sharedMaterial == Scene.themes[1]), LM.inst.pools[LM.inst.backgroundTilePrefab].Count(b => b.GetComponent<Renderer>().sharedMaterial == Scene.themes[1]));

		Console.WriteLine("4. Bomb tutorial chunk");
		var tutorial = new GameObject("BombTutorial").AddComponent<Chunk_BombTutorial>();
		LM.inst.tutorialActive = true;
		tutorial.OnBombExploded();
		PrintPrompts();
		var player = Digger_Player.PrimaryPlayer;
		Console.WriteLine("  player at " + player.transform.position);
		tutorial.OnFinishedTutorial();
		while (Engine.Frame() > 0)
		{
		}
		PrintPrompts();
		Console.WriteLine("  tutorial active {0}; player after the headstart at {1}; revive in process {2}", LM.inst.tutorialActive, player.transform.position, Panel_CardRevive.inst.reviveInProcess);

		var column = chunk.chunkBounds.min.x + 0.5f + (int)(chunk.chunkBounds.size.x / 2);
		Console.WriteLine("5. Wide cave-in rock over x {0}, the player under the chunk", column);
		player.transform.position = new Vector3(column, chunk.GetBottomOfChunk().y - 3f, 0f);
		var rock = Scene.BuildRock(new Vector3(column, -69f, 0f), true, true);
		rock.Initialise();
		Console.WriteLine("  tiles warned: " + chunk.spawnedTiles.Count(t => t.incomingCaveIn == rock));
		var frames = 0;
		while (rock.gameObject.activeSelf)
		{
			Engine.Frame();
			frames++;
		}
		Console.WriteLine("  rock gone after {0} frames at {1}", frames, rock.transform.position);
		Console.WriteLine("  crushed: " + string.Join(", ", chunk.clearedTiles.Select(t => t.tileType + " at " + t._transform.position)));
		Console.WriteLine("  background tiles hidden: " + LM.inst.pools[LM.inst.backgroundTilePrefab].Count(b => !b.GetComponent<Renderer>().enabled));
		Console.WriteLine("  player dead {0}, reason {1}, credit {2}", player.IsDead, player.killReason, player.killer == null ? "none" : player.killer.name);
		PrintChunk(chunk);

		Console.WriteLine("6. Chunk cleaned up");
		Scene.Run(chunk, chunk.CleanupChunk(false));
		foreach (var pool in LM.inst.pools)
		{
			Console.WriteLine("  {0}: {1} in the pool, {2} free", pool.Key.gameObject.name, pool.Value.Count, pool.Value.Count(p => !p.gameObject.activeSelf));
		}
		Console.WriteLine("  chunk active: " + chunk.gameObject.activeSelf);
	}

	static void PrintChunk(Chunk chunk)
	{
		var top = chunk.GetTopOfChunk().y;
		for (int y = 0; y < chunk.chunkBounds.size.y; y++)
		{
			var line = "";
			for (int x = 0; x < chunk.chunkBounds.size.x; x++)
			{
				var tile = chunk.spawnedTiles.Find(t => t.gameObject.activeSelf && t._transform.position.x == chunk.chunkBounds.min.x + 0.5f + x && t._transform.position.y == top - 0.5f - y);
				line += tile == null ? '.' : Scene.TileChars[(int)tile.tileType];
			}
			Console.WriteLine("  " + line);
		}
	}

	static void PrintPrompts()
	{
		var panel = Panel_TutorialInGame.inst;
		Console.WriteLine("  prompt 1 shown {0} \"{1}\", prompt 2 shown {2}", panel.showing, panel.textKey, panel.showing2);
	}
}
