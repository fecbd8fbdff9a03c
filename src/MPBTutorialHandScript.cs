/*
 * Shows a tutorial hand pointer when a "TutorialIndicatorUpdate" broadcast asks to show this
 * object's tutorialEvent.
 */
using UnityEngine;

public class MPBTutorialHandScript : MonoBehaviour
{
	public string tutorialEvent;
	public GameObject tutorialHandObject;
	
    // initialisation functions
    public MPBTutorialHandScript()
    {
    }

	void Start()
	{
		NUBroadcastMessenger<string,string>.AddListener("TutorialIndicatorUpdate", IndicatorStateHDLR);
	}
	
	void IndicatorStateHDLR(string eventName, string state)
	{
		if (state == "show" && tutorialEvent == eventName)
		{
			tutorialHandObject.SetActive (true);
			// After showing, it rebroadcasts a "hide" for the same event. Every listener with a
			// different event then hides its hand, while this one keeps its own, so only one hand
			// stays visible.
			NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", eventName, "hide");
		}
		else if (state == "hide" && tutorialEvent != eventName)
		{
			tutorialHandObject.SetActive (false);
		}
	}
	
    void Update()
    {
    }

	void OnClick()
	{	
	}
	
	void OnDestroy()
	{
		NUBroadcastMessenger<string,string>.RemoveListener("TutorialIndicatorUpdate", IndicatorStateHDLR);
	}
}
