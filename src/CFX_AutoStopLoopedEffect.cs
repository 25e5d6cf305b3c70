/*
 * Stops a looping particle effect, and any CFX_Demo_Translate movement on it, effectDuration
 * seconds after enable.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{
	public float effectDuration = 2.5f;
	private float remaining;

	void OnEnable()
	{
		remaining = effectDuration;
	}

	void Update()
	{
		// remaining ends at or below zero, so the stop runs once per enable.
		if (remaining > 0)
		{
			remaining -= Time.deltaTime;
			if (remaining <= 0)
			{
				GetComponent<ParticleSystem>().Stop(true);

				CFX_Demo_Translate translation = gameObject.GetComponent<CFX_Demo_Translate>();
				if (translation != null)
				{
					translation.enabled = false;
				}
			}
		}
	}
}
