/*
 * Shows text from the "BrainlingSpeechBubble" broadcast as a bubble that fades in, plays a random
 * speech sound and fades out after the given duration. Tutorial speech arrives on a separate event
 * that skips the tutorial check and schedules no fade-out. Both handlers share the same fade
 * methods and label.
 */
using UnityEngine;

public class SpeechBubbleHelper : MonoBehaviour {

	UI2DSprite icon;
	public UILabel textLabelGameObject;
	
	void Start () {
		NUBroadcastMessenger<string, float>.AddListener("BrainlingSpeechBubble", new Callback<string, float>(this.HandleSpeechBubble));
		NUBroadcastMessenger<string, float>.AddListener("BrainlingTutorialSpeechBubble", new Callback<string, float>(this.HandleTutorialSpeechBubble));
		UIWidget _widget = gameObject.GetComponent <UIWidget>();
		// The bubble starts fully transparent while its object stays active, so the broadcasts
		// still reach it.
		_widget.alpha = 0.0f;
	}
	
	public void HandleSpeechBubble(string wordsSpoken, float duration) {
		// Ordinary speech is dropped while the tutorial runs, so it cannot replace tutorial text.
		if(NUSingletonMonoBehaviour<MPBTutorialManager>.Instance.IsTutorialActive())return;
		FadeWidgetIn ();
		
		// Cancels any fade-out left pending by earlier speech, so it cannot hide this text early.
		// For example, a 5 second bubble followed 2 seconds later by a 4 second one stays up for 4
		// more seconds.
		CancelInvoke ();
		Invoke ("FadeWidgetOut", duration);
		textLabelGameObject.text = wordsSpoken;
		NUSingletonMonoBehaviour<NUSoundManager>.Instance.PlayRandomSpeechSound();
	}
	
	public void HandleTutorialSpeechBubble(string wordsSpoken, float duration) {
		// Cancelling here removes any pending ordinary fade-out, so the tutorial text stays shown.
		CancelInvoke();
		FadeWidgetIn ();
		NUSingletonMonoBehaviour<NUSoundManager>.Instance.PlayRandomSpeechSound();
		textLabelGameObject.text = wordsSpoken;
	}
	
	public void FadeWidgetOut() {
		Holoville.HOTween.HOTween.To(gameObject.GetComponent<UIWidget>(),1.0f,new Holoville.HOTween.TweenParms().Prop("alpha", 0f));
	}
	
	public void FadeWidgetIn() {
		Holoville.HOTween.HOTween.To(gameObject.GetComponent<UIWidget>(),0.5f,new Holoville.HOTween.TweenParms().Prop("alpha", 1f));
	}
	
	void Update () {
	
	}
	
	void OnDestroy() {
		NUBroadcastMessenger<string, float>.RemoveListener("BrainlingSpeechBubble", new Callback<string, float>(this.HandleSpeechBubble));
		NUBroadcastMessenger<string, float>.RemoveListener("BrainlingTutorialSpeechBubble", new Callback<string, float>(this.HandleTutorialSpeechBubble));
	}
}
