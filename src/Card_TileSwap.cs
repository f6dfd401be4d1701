/*
 * Registers one tile-type replacement in the shared bonus info; the first card to claim a target
 * type keeps it, later ones only log an error, and base bonuses still apply either way.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewCard", menuName = "Cards/Tile Swap")]
public class Card_TileSwap : Card
{
	public TileType targetType = TileType.DestructibleKill;
	public TileType replaceType = TileType.JewelRed;

	public override void ApplyStatBonuses(CardBonusInfo bonus)
	{
		if (!bonus.tileSwaps.ContainsKey(targetType))
		{
			bonus.tileSwaps.Add(targetType, replaceType);
		}
		else
		{
			Debug.LogError(string.Format("Already active tile swap! {0} for {1}. This card will do nothing...", targetType, replaceType));
		}
		
		base.ApplyStatBonuses(bonus);
	}
}
