using UnityEngine;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// Positions a GameObject on the curved tunnel surface (used for collectables and collision
	/// objects)
	/// </summary>
	public class PositionInTunnel : MonoBehaviour 
	{
		Vector3 startOffset;

		void Awake()
		{
			startOffset=transform.localPosition;
			// Keeps only the cross-section offset; z follows the scrolling block.
			startOffset.z=0;
		}

		void Update()
		{
			Vector3 pos=transform.position;
			float zPos=pos.z;
			// Rebuilt from the start offset every frame so the object stays on the curved surface.
			pos=startOffset+GameManager.LevelManager.CalcOffset(zPos)-GameManager.LevelManager.CameraOffset;
			pos.z=zPos;
			transform.position=pos;
		}
	}
}
