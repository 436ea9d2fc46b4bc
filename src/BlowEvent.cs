using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlowEvent : MonoBehaviour
{
	public ParticleSystem blowingEffects;
	private ParticleSystem spawnedEffects;

	private void OnEnable()
	{
		// Each enable starts another delayed spawn.
		StartCoroutine(this.Blowing());
	}

	public void DisableEffects()
	{
		if (this.spawnedEffects != null)
		{
			this.spawnedEffects.Stop(true);
			UnityEngine.Object.DestroyObject(this.spawnedEffects.gameObject);
		}
	}

	private IEnumerator Blowing()
	{
		yield return new WaitForSeconds(0.5f);
		// The clone is kept apart from the template, so every spawn copies the template;
		// DisableEffects acts only on the latest.
		this.spawnedEffects = UnityEngine.Object.Instantiate<ParticleSystem>(this.blowingEffects, transform.position, Quaternion.identity);
		yield break;
	}
}
