/*
 * Binds one achievement to a UI row: child widgets are looked up once in Awake, then populateItem
 * writes text, icon and lock state from the assigned achievement.
 */
using UnityEngine;

public class NUAchievementComponent : MonoBehaviour {

	public NUAchievementItem achievement;
	
	UILabel description;
	UILabel coin_reward;
	UI2DSprite icon;
	UIWidget icon_lock;
	UILabel name;
	
	void Awake () {
		// Each named child must exist under this transform, because a missing one makes Find
		// return null and the GetComponent call throw.
		name				= transform.Find ("name").GetComponent<UILabel>();
		description			= transform.Find ("description").GetComponent<UILabel>();
		coin_reward			= transform.Find ("coin_reward").GetComponent<UILabel>();
		icon				= transform.Find ("icon").GetComponent<UI2DSprite>();
		icon_lock			= transform.Find ("lock").GetComponent<UIWidget>();
	}

	void Start () {
	
	}
	
	public void populateItem(){
		if(achievement.assets.Count > 0) Debug.Log("icon : " + achievement.assets[0].assetRef);	
		Debug.Log(icon);			
		// With no assets, the labels and icon keep whatever the prefab already shows.
		if(achievement.assets.Count > 0){
			icon.sprite2D		= Resources.Load<Sprite>(achievement.assets[0].assetRef);
			description.text = achievement.description;
			coin_reward.text = achievement.rewards["reward_coins"].ToString();
			name.text = achievement.name;
		}
		if(NUSingleton<NUAchievementDatabase>.Instance.HasAchievementBeenAwarded(achievement)){
			icon_lock.alpha = 0;
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
