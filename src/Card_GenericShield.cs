using UnityEngine;

public class Card_GenericShield : Card
{
	// The card that revives the player in this shield's place.
	public Card overrideReviveCard;

	public override Card_GenericShield GenericShieldAccessor
	{
		get { return this; }
	}

	public void SetOverrideReviveCard(Card card)
	{
		overrideReviveCard = card;
	}
}
