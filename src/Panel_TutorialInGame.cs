using UnityEngine;

public class Panel_TutorialInGame : MonoBehaviour
{
	public static Panel_TutorialInGame inst;

	public bool showing;
	public string textKey;
	public bool showing2;
	public string textKey2;

	void Awake()
	{
		inst = this;
	}

	public void ShowTutorial(bool show, string textKey)
	{
		showing = show;
		this.textKey = textKey;
	}

	public void ShowTutorial2(bool show, string textKey)
	{
		showing2 = show;
		textKey2 = textKey;
	}
}
