using UnityEngine;

public class Card_Shield : Card
{
	// The card that revives the player in this shield's place.
	public Card overrideReviveCard;

	public override Card_Shield ShieldAccessor
	{
		get { return this; }
	}

	public void SetOverrideReviveCard(Card card)
	{
		overrideReviveCard = card;
	}
}
