/*
 * Jitters local position by a random offset each frame, whose size Shake sets and which then
 * decays toward zero.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush
{
	public class CameraShake : MonoBehaviour 
	{
		float shakeAmount=0;
		float shakeDecay=2f;
		
		void Update () 
		{
			// A paused game has zero deltaTime, so the shake freezes instead of decaying.
			if(Time.deltaTime>0)
			{
				transform.localPosition=Random.insideUnitSphere*shakeAmount;
				shakeAmount=Mathf.Lerp(shakeAmount,0f,shakeDecay*Time.deltaTime);
			}
		}

		public void Shake(float amount)
		{
			shakeAmount=amount;
		}
	}
}
