/*
 * Plays this object's ParticleSystem when Play is called, then destroys the object after one
 * duration of the system.
 */
using UnityEngine;
using System.Collections;

public class ParticleOneShot : MonoBehaviour {
	
	float life_time;

	public void Play()
	{
		life_time = this.gameObject.GetComponent<ParticleSystem>().duration;
		this.gameObject.GetComponent<ParticleSystem>().Play();
		StartCoroutine("PlayParticle");
	}

	IEnumerator PlayParticle()
	{
		yield return new WaitForSeconds(life_time);
		Destroy(this.gameObject);
	}
}
