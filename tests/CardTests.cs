/*
 * Builds cards as ScriptableObject instances, hands them to Scene.Build, and checks what
 * CardM.inst.currentCardBonusInfo then holds: summed death bonuses, the winner between two tile
 * swaps, and an uber card merged from its sub-cards.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The tests share the engine's static world, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CardTests
{
	/// <summary>
	/// Only the name and headstart depth are set here; any other field is changed by the caller
	/// before the scene is built.
	/// </summary>
	static T Make<T>(string name, int headstartDepth) where T : Card, new()
	{
		var card = ScriptableObject.CreateInstance<T>();
		card.cardName = name;
		card.headstartDepth = headstartDepth;
		return card;
	}

	[Fact]
	public void DeathTargetBonusesForOneReasonAddUp()
	{
		Scene.Build(Make<Card_TargetDeath>("A", 0), Make<Card_TargetDeath>("B", 0));

		// Two cave-in death targets give 400, twice the 200 that the single one in the uber test
		// gives.
		Assert.Equal(400, CardM.inst.currentCardBonusInfo.deathBonuses[KillReason.CaveIn]);
	}

	[Fact]
	public void FirstTileSwapForATargetWinsAndLoadingSpawnsIt()
	{
		var first = Make<Card_TileSwap>("A", 0);
		var second = Make<Card_TileSwap>("B", 0);
		// Only the second card's replaceType differs, so the results show whose swap is kept.
		second.replaceType = TileType.DestructibleTough;
		// Standard error is redirected so the rejection message for the second swap can be
		// asserted.
		var error = new StringWriter();
		Console.SetError(error);

		Scene.Build(first, second);
		var bonus = CardM.inst.currentCardBonusInfo;
		var chunk = Scene.BuildChunk("kn", Chunk.ChunkRotationType.Normal);
		Scene.Run(chunk, chunk.LoadChunk());

		Assert.Contains("Already active tile swap!", error.ToString());
		Assert.Equal(TileType.JewelRed, bonus.ProcessTileSwap(TileType.DestructibleKill));
		Assert.Equal(TileType.DestructibleNormal, bonus.ProcessTileSwap(TileType.DestructibleNormal));
		Assert.Equal(new[] { TileType.JewelRed, TileType.DestructibleNormal }, chunk.spawnedTiles.ConvertAll(t => t.tileType));
	}

	[Fact]
	public void UberCardCombinesAndAppliesItsSubCards()
	{
		var shield = Make<Card_Shield>("", 15);
		var genericShield = Make<Card_GenericShield>("", 0);
		var deathTarget = Make<Card_TargetDeath>("Saved", 10);
		var uber = Make<Card_Uber>("Uber", 0);
		uber.subCards = new Card[] { shield, genericShield, deathTarget };

		Scene.Build(uber);
		var bonus = CardM.inst.currentCardBonusInfo;

		// Headstart depth sums the sub-cards, 15 + 0 + 10 = 25, and the life-saved title comes
		// from the death-target sub-card.
		Assert.True(uber.IsHeadstartCard);
		Assert.Equal(25, uber.HeadstartDepth);
		Assert.Equal("Saved", uber.LifeSavedTitle);
		Assert.Equal(200, bonus.deathBonuses[KillReason.CaveIn]);
		Assert.Equal(25, bonus.headstartDepth);
		Assert.Same(uber, shield.overrideReviveCard);
		Assert.Same(uber, genericShield.overrideReviveCard);
	}
}
