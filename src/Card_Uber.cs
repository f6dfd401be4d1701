/*
 * A composite card that stands for its sub-cards: it is a headstart card if any sub-card is, its
 * headstart depth is their sum, and its life-saved title is the first non-empty one. Applying
 * bonuses applies its own first, then for each sub-card points any shield revive override at this
 * card before applying that sub-card's bonuses.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewCard", menuName = "Cards/Uber")]
public class Card_Uber : Card
{
	// subCardA
	// subCardB

	public Card[] subCards = new Card[2];

	public Sprite[] overrideSpriteUber = new Sprite[2];
		
	public override bool IsHeadstartCard {
		get {
			for (int i=0; i < subCards.Length; i++)
			{
				if (subCards[i].IsHeadstartCard)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Depths add up, so sub-cards with depths 10 and 20 give 30.
	/// </summary>
	public override int HeadstartDepth {
		get {
			int depth = 0;
			for (int i=0;i < subCards.Length; i++)
			{
				depth += subCards[i].HeadstartDepth;
			}
			return depth;
		}
	}

	public override string LifeSavedTitle {
		get {
			for (int i=0; i <subCards.Length; i++)
			{
				if (!string.IsNullOrEmpty(subCards[i].LifeSavedTitle))
				{
					return subCards[i].LifeSavedTitle;
				}
			}
			return string.Empty;
		}
	}

	public override Card_Uber UberAccessor
	{
		get
		{
			return this;
		}
	}

	/// <summary>
	/// The index must fall inside overrideSpriteUber, which holds two entries unless changed in the
	/// asset.
	/// </summary>
	public Sprite GetSpriteUber(int index)
	{
		return overrideSpriteUber[index];
	}

	public override void ApplyStatBonuses(CardBonusInfo bonus)
	{
		base.ApplyStatBonuses(bonus);

		for (int i = 0; i < subCards.Length; i++)
		{
			if (subCards[i].ShieldAccessor != null)
			{
				subCards[i].ShieldAccessor.SetOverrideReviveCard(this);
			}

			if (subCards[i].GenericShieldAccessor != null)
			{
				subCards[i].GenericShieldAccessor.SetOverrideReviveCard(this);
			}

			subCards[i].ApplyStatBonuses(bonus);
		}
	}

}
