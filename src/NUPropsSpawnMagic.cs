/*
 * Spawns a magic effect as a child of this prop and scales the prop up from zero. Start turns the
 * smoke and dust emission on. After 0.35 s, ShowProp tweens the scale to 1 over 0.5 s with an
 * elastic ease. Emission is switched off 0.1 s after that.
 */
using UnityEngine;
using Holoville.HOTween;

public class NUPropsSpawnMagic : MonoBehaviour {

	public Transform _magic;
	private Transform magic;
	private ParticleSystem magic_smoke;
	private ParticleSystem magic_dust;
	void Awake () {
		// The effect is created at the world origin. Parenting it below keeps that world position.
		magic = (Transform)Instantiate(_magic, Vector3.zero, Quaternion.identity);
		magic_smoke = magic.transform.Find("magic_smoke").GetComponent<ParticleSystem>();
		magic_dust = magic.transform.Find("dust").GetComponent<ParticleSystem>();
		transform.localScale = Vector3.zero;
		magic.transform.parent = gameObject.transform;
	}
	void Start () {
		magic_smoke.enableEmission = true;
		magic_dust.enableEmission = true;
		Invoke("ShowProp",0.35f);
	}
	void ShowProp(){
		Debug.Log("show prop");
		HOTween.To(transform,0.5f,new TweenParms().Prop("localScale",new Vector3(1,1,1)).Ease(EaseType.EaseOutElastic));	
		Invoke("HideMagic",0.1f);
	}
	
	void HideMagic(){
		magic_smoke.enableEmission = false;
		magic_dust.enableEmission = false;
	}
	// Update is called once per frame
	void Update () {
	
	}
}
