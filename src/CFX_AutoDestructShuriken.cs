/*
 * Removes a particle effect once its ParticleSystem, children included, is no longer alive, by
 * destroying or just deactivating its GameObject. Each enable starts a half-second polling
 * coroutine; UseUpdate instead schedules destruction after the system's duration and checks every
 * frame.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;
    public bool BasedOnrenders=false;
    public bool UseUpdate=false;
    void Start()
    {
        if (UseUpdate)
        {
            // Stops the polling coroutine so only the timed destroy and LateUpdate act.
            StopAllCoroutines();
            Destroy(this.gameObject, GetComponent<ParticleSystem>().duration);
        }
    }

    void OnEnable()
    {
		StartCoroutine("CheckIfAlive");
	}

    void LateUpdate()
    {
        if(UseUpdate && !particleSystem.IsAlive(true))
        { 
             StopAllCoroutines();
             Destroy(this.gameObject);
        }
    }

    IEnumerator CheckIfAlive ()
    {
        while(true) {
			yield return new WaitForSeconds(0.5f);
			// With BasedOnrenders, an off-screen renderer also ends the effect.
			if(!particleSystem.IsAlive(true) || (!particleSystem.renderer.isVisible && BasedOnrenders))
            {
                if (OnlyDeactivate)
                { 
                     this.gameObject.SetActive(false);
                     if (BasedOnrenders && OnlyDeactivate) particleSystem.Clear();
                }
                else
                {
                    Destroy(this.gameObject);
                }
				// Ends polling; re-enabling the object restarts it through OnEnable.
				break;
			}
		}
	}
}
