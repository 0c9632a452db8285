/*
 * On spawn, sets the camera's up-vector mode and which side of the tunnel wall the player rides,
 * placing them playerRadius below centre inside or above it outside.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush
{
	public class SwitchInsideOutside : MonoBehaviour 
	{
		[Tooltip("should we be inside or outside the tunnel from this point?")]
		public bool insideTunnel=true;
		[Tooltip("Distance the player should be from the centre of the tunnel")]
		public float playerRadius=8f;
		
		void Awake()
		{	
			CameraLookAhead camLook=Camera.main.GetComponent<CameraLookAhead>();
			if(camLook!=null)
			{
				camLook.InsideTunnel=insideTunnel;
			}

			PlayerControl player=GameManager.Player;
			if(player!=null)
			{
				player.transform.localPosition=playerRadius*(insideTunnel ? Vector3.down : Vector3.up);
				player.InsideTunnel=insideTunnel;
			}
		}
	}
}
