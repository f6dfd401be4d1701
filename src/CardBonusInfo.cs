using System.Collections.Generic;

public class CardBonusInfo
{
	public Dictionary<KillReason, int> deathBonuses = new Dictionary<KillReason, int>();
	public Dictionary<TileType, TileType> tileSwaps = new Dictionary<TileType, TileType>();
	public bool playerGetsCaveInCredit;
	public int headstartDepth;
	public List<Card> usedCards = new List<Card>();

	public TileType ProcessTileSwap(TileType type)
	{
		TileType swapped;
		return tileSwaps.TryGetValue(type, out swapped) ? swapped : type;
	}
}
