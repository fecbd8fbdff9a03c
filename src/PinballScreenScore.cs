/*
 * Shows the minigame score and remaining balls on two child labels, named Score and Balls. Each
 * label is replaced with whatever string arrives on the broadcast channels it joins in Awake and
 * leaves in OnDestroy.
 */
using UnityEngine;

public class PinballScreenScore : MonoBehaviour {
	
	private UILabel scoreLabel;
	private UILabel livesLabel;
	// Use this for initialization
	void Awake () {
		scoreLabel = transform.Find("Score").GetComponent<UILabel>();
		livesLabel = transform.Find("Balls").GetComponent<UILabel>();
		
		NUBroadcastMessenger <string>.AddListener("MinigameScoreUpdate", MinigameScoreHdlr);
		NUBroadcastMessenger <string>.AddListener("MinigameLivesUpdate", MinigameLivesHdlr);
	}
	
	/// <summary>
	/// Removing the same handlers stops the messenger from calling into this object after it is
	/// destroyed.
	/// </summary>
	void OnDestroy () {
		NUBroadcastMessenger <string>.RemoveListener("MinigameScoreUpdate", MinigameScoreHdlr);
		NUBroadcastMessenger <string>.RemoveListener("MinigameLivesUpdate", MinigameLivesHdlr);
	}
	
	public void MinigameScoreHdlr(string score)
	{
		scoreLabel.text = score;
	}
	
	public void MinigameLivesHdlr(string lives)
	{
		livesLabel.text = lives;
	}
}
