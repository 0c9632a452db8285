using UnityEngine;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// Defines objects in the level that can be interacted with
	/// </summary>
	public abstract class Interactable : MonoBehaviour
	{
		public void OnCollected()
		{
			Apply();
			// Removes only this component; the collider stays, so a later hit skips OnCollected.
			Destroy(this);
		}
		
		protected abstract void Apply();
	}	
}
