using UnityEngine;

public class Card : ScriptableObject
{
	public string cardName;

	// A card with a depth above 0 starts the run that far down.
	public int headstartDepth;

	public virtual bool IsHeadstartCard
	{
		get { return headstartDepth > 0; }
	}

	public virtual int HeadstartDepth
	{
		get { return headstartDepth; }
	}

	public virtual string LifeSavedTitle
	{
		get { return string.Empty; }
	}

	public virtual Card_TargetDeath TargetDeathAccessor
	{
		get { return null; }
	}

	public virtual Card_Uber UberAccessor
	{
		get { return null; }
	}

	public virtual Card_Shield ShieldAccessor
	{
		get { return null; }
	}

	public virtual Card_GenericShield GenericShieldAccessor
	{
		get { return null; }
	}

	public virtual void ApplyStatBonuses(CardBonusInfo bonus)
	{
		// The field, not HeadstartDepth: Card_Uber applies each sub card after this.
		bonus.headstartDepth += headstartDepth;
	}
}
