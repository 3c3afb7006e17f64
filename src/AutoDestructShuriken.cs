/*
 * Checks every half second whether the particle system and its children are done. Once finished,
 * it deactivates or destroys its object and stops checking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
[RequireComponent(typeof(ParticleSystem))]
public class AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;
     
    void OnEnable()
    {
        // Starts when the object is enabled, so a deactivated, reused effect resumes checking when
        // enabled again.
        StartCoroutine("CheckIfAlive");
    }
 
    IEnumerator CheckIfAlive ()
    {
		while(true){
			yield return new WaitForSeconds(0.5f);
			if(!GetComponent<ParticleSystem>().IsAlive(true))
			{
				if(OnlyDeactivate)
				{
					gameObject.SetActive(false);
				}
				else
					GameObject.Destroy(gameObject);
				break;
			}
		}
    }
}
