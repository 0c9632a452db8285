/*
 * Keeps one tunnel section's block prefabs as inactive pooled copies and hands out clones of them.
 * Initialise pools the optional first and last blocks ahead of the rest, so GenerateBlock maps
 * child index 0 or 1 to them and draws the others at random. blockCount counts clones since
 * StartSection or Reset, and IsSectionCompleted ends the section when it reaches sectionLength.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush
{	
	public class LevelSection : MonoBehaviour 
	{
		[Tooltip("Optional texture to override on the main tunnel material")]
		public Texture2D overrrideTunnelTexture;
		[Tooltip("Optional LevelBlock that will always appear first in the section")]
		public LevelBlock firstBlock;
		[Tooltip("Optional LevelBlock that will always appear last in the section")]
		public LevelBlock lastBlock;
		[Tooltip("Array of LevelBlocks to build the section from")]
		public LevelBlock[] blocks;
		
		Transform activeBlocks;
		Transform blockPool;
		
		int blockCount;

		[Tooltip("Total number of blocks to generate in this section")]
		public float sectionLength=40f;
		[Tooltip("Should the z-rotation of the blocks be randomised?")]
		public bool randomiseRotation=true;
		
		string defaultTunnelTextureName="Grid";
		
		public void Initialise()
		{
			if(blocks.Length==0)
			{
				Debug.LogError("No LevelBlock objects found in section "+gameObject.name);
				return;
			}
			
			activeBlocks=(new GameObject("ActiveBlocks")).transform;
			activeBlocks.SetParent(transform);

			blockPool=(new GameObject("BlockPool")).transform;
			// An inactive pool keeps its templates from rendering or colliding; only the clones
			// under ActiveBlocks are live.
			blockPool.gameObject.SetActive(false);
			blockPool.SetParent(transform);
			
			if(firstBlock!=null) 
			{ 
				InitBlock(firstBlock); 
				// The fixed first and last blocks add to the count, e.g. 40 random blocks plus
				// both gives 42.
				sectionLength+=1;
			}
			
			if(lastBlock!=null) 
			{ 
				InitBlock(lastBlock); 
				sectionLength+=1;
			}
			
			for(int i=0; i<blocks.Length; i++)
			{
				InitBlock(blocks[i]);
			}
		}

		void InitBlock(LevelBlock blockPrefab)
		{
			LevelBlock instance=Instantiate(blockPrefab);
			
			instance.CalcBounds();
			
			// update mesh bounds
			MeshFilter[] meshFilters=instance.GetComponentsInChildren<MeshFilter>();
			for(int i=0; i<meshFilters.Length; i++)
			{
				// Reading .mesh gives this instance its own mesh copy, so growing each bound by
				// twice BendAmplitude leaves the shared asset untouched.
				Mesh mesh=meshFilters[i].mesh;
				Bounds bounds=mesh.bounds;
				bounds.Expand(2f*GameManager.LevelManager.BendAmplitude);
				
				mesh.bounds=bounds;

				if(overrrideTunnelTexture!=null)
				{
					// update tunnel material to the overriden texture
					Material mat=meshFilters[i].GetComponent<Renderer>().material;
					if(mat.mainTexture!=null && mat.mainTexture.name==defaultTunnelTextureName)
					{
						mat.mainTexture=overrrideTunnelTexture;
					}
				}
			}
			
			instance.transform.SetParent(blockPool);			
		}

		public void Reset()
		{
			blockCount=0;
		}
		
		public void StartSection()
		{
			Reset();
		}

		public LevelBlock GenerateBlock(float zPos)
		{
			int idx;
			if(blockCount==0 && firstBlock!=null)
			{
				idx=0;
			}
			else if(blockCount==sectionLength-1 && lastBlock!=null)
			{
				idx=(firstBlock!=null) ? 1 : 0;
			}
			else
			{
				int firstIdx=0;
				if(firstBlock!=null) { firstIdx+=1; }
				if(lastBlock!=null) { firstIdx+=1; }
				
				// The integer Random.Range excludes its maximum, so any pooled child from firstIdx
				// to the last can come up.
				idx=Random.Range(firstIdx,blockPool.childCount);
			}

			Transform t=blockPool.GetChild(idx);
			
			Transform obj=Instantiate(t);
			obj.SetParent(activeBlocks);
			
			obj.position=Vector3.forward*zPos;
			
			if(randomiseRotation)
			{
				// A random multiple of 45 degrees, from 0 to 315.
				obj.localEulerAngles=45f*Random.Range(0,8)*Vector3.forward;
			}
			
			LevelBlock block=obj.GetComponent<LevelBlock>();
			blockCount++;
			return(block);
		}

		public bool IsSectionCompleted() 
		{ 
			return(blockCount>=sectionLength); 
		}
	}
}
