/*
 * A collectible that reacts when the player enters its trigger while the CharController says the
 * player is not dead. It marks PegasusFound on the level score and lights the third in-game medal
 * if a menu exists. It then plays its sound, counts toward the mission and spawns its effect.
 * Finally it destroys itself, so it can be taken only once.
 */
using UnityEngine;

public class PegasusIdol : MonoBehaviour 
{
	public GameObject ParticleEffect;
	public Transform EffectPosition;
	private FxEmitter emitter;
	private LevelManager lvl;
	private CharController cController;
	
	void Start()
	{
		lvl = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		emitter = GetComponent(typeof(FxEmitter)) as FxEmitter;
		cController = FindObjectOfType(typeof(CharController)) as CharController;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player" && !cController.IsDead())
		{
			lvl.Score.PegasusFound = true;
            if (GameManager.Instance.MenuManager)
            {
                GameManager.Instance.MenuManager.InGameMedals[2].spriteName = "medalla-caballo";
                GameManager.Instance.MenuManager.InGameMedalsFx[2].SetActive(true);
            }
			GameManager.Instance.AudioManager.PlayFX(emitter, "Collected");
			MissionsManager.Instance.Setter_Find_X_Pegasus_Idols();
			
			// The effect uses the prefab's own rotation, not this object's.
			Instantiate(ParticleEffect,EffectPosition.position,ParticleEffect.transform.rotation);
			Destroy(gameObject);
		}
	}
}
