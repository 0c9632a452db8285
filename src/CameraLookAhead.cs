using UnityEngine;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// orientates the main camera so he is always facing a point straight ahead
	/// </summary>
	public class CameraLookAhead : MonoBehaviour
	{
		[Tooltip("Distance ahead to focus on")]
		public float lookatDist=20f;
		bool insideTunnel=true;

		public bool InsideTunnel { get { return(insideTunnel); } set { insideTunnel=value; } }

		void Update()
		{
			// work out where to look on the centre line
			Vector3 target=transform.position+lookatDist*Vector3.forward;
			// Shifts the target onto the bent centre line at its depth, relative to the bend at
			// the camera.
			target=target+GameManager.LevelManager.CalcOffset(target.z)-GameManager.LevelManager.CameraOffset;

			Vector3 upDir=transform.position.normalized;
			// The up vector points away from the centre outside the tunnel and toward it inside,
			// so the view flips with the player.
			if(insideTunnel) { upDir=-upDir; }
			transform.LookAt(target,upDir);
		}
	}
}
