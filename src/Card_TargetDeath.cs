/*
 * A card asset that adds bonusGemAmount under its kill reason in the shared CardBonusInfo, after
 * the base card's bonuses, and uses its card name as the life-saved title.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewCard", menuName = "Cards/Death Target")]
public sealed class Card_TargetDeath : Card
{
    public KillReason killReason;

    // How much to increase it if this card happens
    public int bonusGemAmount = 200;

    public override Card_TargetDeath TargetDeathAccessor
    {
        get { return this; }
    }

    public override string LifeSavedTitle
    {
        get
        {
            return cardName;
        }
    }

    public override void ApplyStatBonuses(CardBonusInfo bonus)
    {
        base.ApplyStatBonuses(bonus);

        // Bonuses for one reason stack: two such cards at 200 each leave 400 under that reason.
        if (bonus.deathBonuses.ContainsKey(killReason))
        {
            bonus.deathBonuses[killReason] += bonusGemAmount;
        }
        else
        {
            bonus.deathBonuses.Add(killReason, bonusGemAmount);
        }
    }
}
