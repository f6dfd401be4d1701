using UnityEngine;

public class CardM : MonoBehaviour
{
	public static CardM inst;

	// Made from the cards chosen for the run.
	public CardBonusInfo currentCardBonusInfo;

	void Awake()
	{
		inst = this;
	}
}
