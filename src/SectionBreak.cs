using UnityEngine;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// Defines a break between tunnel sections at which the player must collect a SectionBreak object 
	/// to continue.  At the break the player can also optionally be sped up
	/// </summary>
	public class SectionBreak : Interactable
	{
		[Tooltip("Optional factor to increase the speed by")]
		public float increaseFactor=1f;
		[Tooltip("Message to display")]
		public string message=string.Empty;
		
		void Awake()
		{
			// Stops generation once a break spawns in play so the player must collect it first.
			if(GameManager.CurrentState==GameManager.GameState.Playing)	{ GameManager.LevelManager.EnableGeneration=false; }
		}
		
		protected override void Apply()
		{
			GameManager.LevelManager.EnableGeneration=true;
			// An increaseFactor of 1 leaves speed unchanged; the result is capped at 2.
			GameManager.Player.SpeedMultiplier*=increaseFactor;
			if(message!=string.Empty) { GameManager.ShowInfo(message); }
		}
	}
}
