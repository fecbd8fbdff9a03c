/*
 * Shows an emotion icon bubble when an "EmotionFelt" broadcast arrives, plays a matching sound and
 * fades the bubble out again, while a "BrainlingSpeechBubble" broadcast hides it and holds off
 * emotions for the speech's duration. Start subscribes both handlers and makes the widget
 * transparent, and OnDestroy removes the same listeners. The cooldownPeriod field links them:
 * HandleSpeechBubble sets it, Update counts it down each frame, and HandleEmot shows the icon only
 * once it has dropped to zero or below.
 */
using UnityEngine;
using Holoville.HOTween;

public class EmotionBubbleHelper : MonoBehaviour {
	UI2DSprite icon;
	public GameObject IconGameObject;
	/// <summary>
	/// Seconds left during which emotions are held off; it keeps falling below zero, so any value
	/// of zero or less means no cooldown.
	/// </summary>
	public float cooldownPeriod = 0;

		
	void Start () {
		icon = IconGameObject.GetComponent<UI2DSprite>();
		NUBroadcastMessenger<string, string>.AddListener("EmotionFelt", HandleEmot);
		NUBroadcastMessenger<string,float>.AddListener("BrainlingSpeechBubble", HandleSpeechBubble);
		UIWidget widget = gameObject.GetComponent<UIWidget>();
		widget.alpha = 0f;

	}

	public void HandleSpeechBubble(string wordsSpoken, float duration)
	{
		cooldownPeriod = duration;

		FadeWidgetOut();
		
	}
	public void HandleEmot(string dim, string aff){
		if(NUSingletonMonoBehaviour<MPBTutorialManager>.Instance.IsTutorialActive()){
				return;
		}
		// Cancels a pending FadeWidgetOut from an earlier emotion, so the 3-second timer restarts
		// from this one.
		CancelInvoke();
		// For example, a 2-second speech bubble sets this to 2, and an emotion arriving 0.5 s
		// later sees about 1.5, so it only fades the bubble out.
		if(cooldownPeriod > 0){
			FadeWidgetOut();
			return;
		}
		FadeWidgetIn();
		Invoke("FadeWidgetOut",3f);
		if(aff == "Positive"){
			NUSingletonMonoBehaviour<NUSoundManager>.Instance.PlayRandomEmotionSound("happy");
		}else if(aff == "Negative"){
			NUSingletonMonoBehaviour<NUSoundManager>.Instance.PlayRandomEmotionSound("sad");
		}else{
			NUSingletonMonoBehaviour<NUSoundManager>.Instance.PlayRandomEmotionSound("neutral");
		}
		// A neutral affect or an unlisted dimension leaves the previous sprite in place, though
		// the bubble still fades in.
		switch (dim) {
		case("SadHappy"):
			if(aff == "Positive"){
				icon.sprite2D = Resources.Load<Sprite>("emotes/happy-emote");
			}else if(aff == "Negative"){
				icon.sprite2D = Resources.Load<Sprite>("emotes/sad-emote");
			}else{
			}

			break;
		case ("HungryStuffed"):
			if(aff == "Positive"){
				icon.sprite2D = Resources.Load<Sprite>("emotes/full-emote");
			}else if(aff == "Negative"){
				icon.sprite2D = Resources.Load<Sprite>("emotes/hungry-emote");
			}else{
			}

			break;
		case ("TiredRested"):
			if(aff == "Positive"){
				icon.sprite2D = Resources.Load<Sprite>("emotes/rested-emote");
			}else if(aff == "Negative"){
				icon.sprite2D = Resources.Load<Sprite>("emotes/tired-emote");
			}else{
			}
			
			break;
		case ("SickHealth"):
			if(aff == "Positive"){
				icon.sprite2D = Resources.Load<Sprite>("emotes/healthy-emote");
			}else if(aff == "Negative"){
				icon.sprite2D = Resources.Load<Sprite>("emotes/sick-emote");
			}else{
			}
			break;
		default:
			break;
		}
	}
	
	public void FadeWidgetOut(){
		HOTween.To (gameObject.GetComponent<UIWidget>(), 1.0f, new TweenParms().Prop ("alpha", 0f));
	}
	public void FadeWidgetIn(){
		HOTween.To (gameObject.GetComponent<UIWidget>(), 0.5f, new TweenParms().Prop ("alpha", 1f));
	}

	// Update is called once per frame
	void Update () {
		cooldownPeriod -= Time.deltaTime;
	}
	
	void OnDestroy() {
		NUBroadcastMessenger<string, string>.RemoveListener("EmotionFelt", HandleEmot);
		NUBroadcastMessenger<string,float>.RemoveListener("BrainlingSpeechBubble", HandleSpeechBubble);
	}
}
