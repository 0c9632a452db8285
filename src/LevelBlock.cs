using UnityEngine;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// A LevelBlock is a set of 3D models that can be combined to build levels
	/// </summary>
	public class LevelBlock : MonoBehaviour 
	{
		[SerializeField, HideInInspector]
		float length=50f;
		public float BlockLength { get { return(length); } }		

		public void CalcBounds()
		{
			MeshFilter[] meshFilters=GetComponentsInChildren<MeshFilter>();
			
			// An empty mesh list leaves length as MinValue minus MaxValue, i.e. negative infinity.
			float minZ=float.MaxValue;
			float maxZ=float.MinValue;
			
			for(int i=0; i<meshFilters.Length; i++)
			{
				MeshFilter mf=meshFilters[i];
				Bounds bounds=mf.sharedMesh.bounds;
				
				Vector3 min=mf.transform.TransformPoint(bounds.min);
				Vector3 max=mf.transform.TransformPoint(bounds.max);
				// Both corners are compared because rotation can swap their z order.
				minZ=Mathf.Min(minZ,Mathf.Min(min.z,max.z));
				maxZ=Mathf.Max(maxZ,Mathf.Max(min.z,max.z));
			}
			
			length=maxZ-minZ;
		}
	}
}
