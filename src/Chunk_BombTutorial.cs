/*
 * A tutorial chunk that closes both in-game tutorial panels when the player finishes it and shows
 * the next tutorial text when its bomb explodes. On finishing, if card bonuses grant any headstart
 * depth, it plays the headstart sequence for each used headstart card one after another, setting
 * reviveInProcess on the revive panel before each.
 */
using System.Collections;
using UnityEngine;

public class Chunk_BombTutorial : Chunk
{
	public GameObject preExplodeRoot;
	public GameObject postExplodeRoot;

	public override Chunk_BombTutorial BombTutorialAccessor
	{
		get
		{
			return this;
		}
	}

	void Start ()
	{
	}

	public void OnFinishedTutorial ()
	{
		Debug.Log("Player finished second tutorial");

		LM.inst.tutorialActive = false;

		Panel_TutorialInGame.inst.ShowTutorial (false, string.Empty);
		Panel_TutorialInGame.inst.ShowTutorial2(false, string.Empty);

		if(CardM.inst.currentCardBonusInfo.headstartDepth > 0)
		{
			StartCoroutine(HeadstartProcess());
		}
	}
	
	IEnumerator HeadstartProcess ()
	{
		for (int i = 0; i < CardM.inst.currentCardBonusInfo.usedCards.Count; i++)
		{
			if (CardM.inst.currentCardBonusInfo.usedCards[i] != null && CardM.inst.currentCardBonusInfo.usedCards[i].IsHeadstartCard)
			{
				Panel_CardRevive.inst.reviveInProcess = true;
				// Waiting on each sequence keeps headstarts from several cards from overlapping.
				yield return StartCoroutine(LM.inst.PlayHeadstartSequence(CardM.inst.currentCardBonusInfo.usedCards[i]));
			}
		}
	}

	public void OnBombExploded ()
	{
		Panel_TutorialInGame.inst.ShowTutorial2 (false, string.Empty);
		Panel_TutorialInGame.inst.ShowTutorial (true, "TUTORIAL_INGAME_10");
	}
}
