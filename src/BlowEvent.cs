using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlowEvent : MonoBehaviour
{
	public ParticleSystem blowingEffects;

	private void OnEnable()
	{
		// Each enable starts another delayed spawn.
		base.StartCoroutine(this.Blowing());
	}

	public void DisableEffects()
	{
		if (this.blowingEffects != null)
		{
			this.blowingEffects.Stop(true);
			UnityEngine.Object.DestroyObject(this.blowingEffects);
		}
	}

	private IEnumerator Blowing()
	{
		yield return new WaitForSeconds(0.5f);
		// The field is overwritten with the clone, so later spawns copy the previous clone and
		// DisableEffects acts only on the latest.
		this.blowingEffects = UnityEngine.Object.Instantiate<ParticleSystem>(this.blowingEffects, base.transform.position, Quaternion.identity);
		yield break;
	}
}
