/*
 * Streams tunnel blocks past a player who stays still along z. Each frame every active block moves
 * back by the player's speed, blocks fully behind the origin are destroyed, and the current
 * section supplies new blocks until the generated front reaches tunnelLength. Sections run in
 * order and wrap to index 1, so section 0 is used only after Reset, as in the menus. Distance
 * travelled phase-shifts a sum-of-sines bend that CalcOffset returns and that the shader globals
 * repeat.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VelnoLia.TunnelRush
{
	public class LevelManager : MonoBehaviour 
	{
		[Tooltip("Visible length of the tunnel")]
		public float tunnelLength=300f;
		[Tooltip("How 'bendy' is the tunnel")]
		public float bendFreq=0.1f;
		[Tooltip("How large are the bends in the tunnel")]
		public float bendAmp=5f;

		bool enableGeneration=true;

		LevelSection[] sections;
		List<LevelBlock> activeBlocks;

		int currentSectionIdx;
		/// <summary>
		/// Z of the generated front relative to the player. It moves back with the blocks and
		/// forward by each new block's length.
		/// </summary>
		float currentZ;
		/// <summary>
		/// Total distance travelled, also the phase of the bend in CalcOffset.
		/// </summary>
		float zOffset;
		Vector3 cameraOffset;

		PlayerControl player;
		
		static LevelManager instance;

		public float TotalDistance { get { return(zOffset); } }
		public float BendAmplitude { get { return(bendAmp); } }
		public float TunnelLength { get { return(tunnelLength); } }
		public Vector3 CameraOffset { get { return(cameraOffset); } }
		public bool EnableGeneration { get { return(enableGeneration); } set { instance.enableGeneration=value; } }
		
		void Start()
		{
			instance=this;
			
			sections=GetComponentsInChildren<LevelSection>();
			player=FindObjectOfType<PlayerControl>();

			activeBlocks=new List<LevelBlock>();
			
			// generate the level sections
			for(int i=0; i<sections.Length; i++)
			{
				sections[i].Initialise();
			}
			
			// Fog ends at the generated length, so new blocks appear inside the fog.
			RenderSettings.fogStartDistance=0.7f*tunnelLength;
			RenderSettings.fogEndDistance=tunnelLength;
			RenderSettings.fog=true;

			enableGeneration=true;
		}
		
		void OnDestroy()
		{
			// reset any global properties that were set for tunnel generation so they
			// don't persist outside of the Play state
			Shader.SetGlobalFloat("_ZOffset",0f);
			Shader.SetGlobalFloat("_Bend",0f);
			Shader.SetGlobalFloat("_BendFreq",1f);
			Shader.SetGlobalVector("_CameraOffset",Vector3.zero);
		}

		public void Reset()
		{
			currentZ=0f;
			zOffset=0f;
			
			currentSectionIdx=0;
			
			enableGeneration=true;

			for(int i=0; i<sections.Length; i++)
			{
				sections[i].Reset();
			}

			for(int i=0; i<activeBlocks.Count; i++)
			{
				Destroy(activeBlocks[i].gameObject);
			}
			activeBlocks.Clear();
		}

		public void StartGame()
		{
			Reset();
			// Play skips section 0, which runs only after Reset.
			currentSectionIdx=1;
			sections[currentSectionIdx].StartSection();
		}
		
		public Vector3 CalcOffset(float zPos)
		{
			// Mixed sine frequencies give a bend that doesn't visibly repeat. At zPos+zOffset 0
			// every sine is 0, so xM is 1, xK is 0 and the result is (bendAmp, 0, 0), e.g. (5, 0,
			// 0).
			float x=0.01f*bendFreq*(zPos+zOffset);
			float xs=Mathf.Sin(x);
			float xs2=Mathf.Sin(x*1.77f);

			float xC=1f;
			float xA=Mathf.Sin(0.57f*x);
			float xB=Mathf.Sin(0.31f*x);
			float xM=xC+xA*(xs*xs2)-xs*xA+xB;
			float xK=xA*xs2-xs*xB;
			Vector3 p=bendAmp*new Vector3(xM,xK,0f);
			return(p);
		}
		
		void Update()
		{			
			float blockSpeed=player.Speed;
			// The menus scroll at a fixed 20 units per second whatever the player's speed.
			if(GameManager.CurrentState==GameManager.GameState.InMenus) { blockSpeed=20f; }
			
			float dist=blockSpeed*Time.deltaTime;
			currentZ-=dist;

			for(int i=0; i<activeBlocks.Count; i++)
			{
				LevelBlock block=activeBlocks[i];
				Transform t=block.transform;

				t.Translate(dist*Vector3.back);
			
				// The i-- makes up for Remove shifting the next block into slot i.
				if(t.position.z < -block.BlockLength)
				{
					activeBlocks.Remove(block);
					Destroy(block.gameObject);
					i--;
				}			
			}

			// A SectionBreak turns generation off when it spawns and back on when it is collected,
			// so no blocks are placed beyond it meanwhile.
			while(enableGeneration && currentZ<tunnelLength)
			{
				LevelBlock block=sections[currentSectionIdx].GenerateBlock(currentZ);
				activeBlocks.Add(block);
				currentZ+=block.BlockLength;
				
				if(sections[currentSectionIdx].IsSectionCompleted())
				{
					currentSectionIdx+=1;
					if(currentSectionIdx == sections.Length) { currentSectionIdx=1; }
					sections[currentSectionIdx].StartSection();
				}
			}
			
			zOffset+=dist;
			// The bend at the player's z. The camera and positioned objects subtract it so the
			// curve is measured from the player's spot.
			cameraOffset=CalcOffset(0f);
			
			Shader.SetGlobalFloat("_ZOffset",zOffset);
			Shader.SetGlobalFloat("_Bend",bendAmp);
			Shader.SetGlobalFloat("_BendFreq",bendFreq);
			Shader.SetGlobalVector("_CameraOffset",cameraOffset);
		}
	}
}
