/*
 * Runs the birthday sequence and the age achievements. Update watches the lifecycle manager's
 * birthday flag or testBirthday, then sets the lifecycle inactive and opens the info panel. Two
 * button broadcasts move from the info panel to the gift panel and then close it. Age achievements
 * are checked 2 seconds after Start and again when a celebration begins.
 */
using UnityEngine;

public class SceneEventCoordinator : MonoBehaviour {
	public GameObject BirthdayInfoPanel;
	public GameObject BirthdayGiftPanel;
	public bool testBirthday = false;
	private bool isCelebrating = false;
	
	void Start () {
		NUBroadcastMessenger<string, string>.AddListener("button_clicked", new Callback<string, string>(this.ButtonClickHdlr));
		Invoke("CheckAchievements", 2.0f);
	}
	
	void Update () {
		if(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.ShouldCelebrateBirthday == true || testBirthday == true) {
			// isCelebrating latches so the panel opens once, rather than every frame while the
			// flag stays set.
			if(isCelebrating == false) { 
				isCelebrating = true;
				NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.isActive = false;
				BirthdayInfoPanel.SetActive(true);
				CheckAchievements();
			}
		}
	}
	
	/// <summary>
	/// The thresholds are independent, so an age of 30 logs the 1, 7 and 30 events in one call; the
	/// age is fetched anew for each test.
	/// </summary>
	void CheckAchievements() {
		if(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetAgeInYears() >= 1) {
			NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent("brainling_age_1");
		} 
		
		if(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetAgeInYears() >= 7) {
			NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent("brainling_age_7");
		}
		
		
		if(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetAgeInYears() >= 30) {
			NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent("brainling_age_30");
		}
		
		if(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetAgeInYears() >= 300) {
			NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent("brainling_age_300");
		}
	}
	
	public void ButtonClickHdlr(string name, string message) {
		if (name == "show_gift_dialog") {
			// CelebrateBirthday is called when the gift dialog opens, before the player closes it.
			NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.CelebrateBirthday();
			BirthdayInfoPanel.SetActive(false);
			BirthdayGiftPanel.SetActive(true);
		} else if (name == "close_gift_dialog") {
			// Clearing the latch lets Update start the sequence again on the next frame if
			// ShouldCelebrateBirthday or testBirthday is still true.
			isCelebrating = false;
			BirthdayGiftPanel.SetActive(false);
			NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.isActive = true;
		}
	}
	void OnDestroy() {
		NUBroadcastMessenger<string, string>.RemoveListener("button_clicked", new Callback<string, string>(this.ButtonClickHdlr));
	}
}
