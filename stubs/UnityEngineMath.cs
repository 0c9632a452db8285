// Stand-in for the Unity engine's maths (UnityEngine): vectors, rotations, bounds, Mathf and Random,
// with just the members that the game, the engine stand-in and the host use.
namespace UnityEngine
{
	/// <summary>
	/// Imitates UnityEngine's vectors, rotations, bounds, Mathf and Random with plain float
	/// arithmetic over System.Math and one shared System.Random.
	/// </summary>
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x,float y) { this.x=x; this.y=y; }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x,float y,float z) { this.x=x; this.y=y; this.z=z; }

		public static Vector3 zero { get { return(new Vector3(0f,0f,0f)); } }
		public static Vector3 forward { get { return(new Vector3(0f,0f,1f)); } }
		public static Vector3 back { get { return(new Vector3(0f,0f,-1f)); } }
		public static Vector3 up { get { return(new Vector3(0f,1f,0f)); } }
		public static Vector3 down { get { return(new Vector3(0f,-1f,0f)); } }

		/// <summary>
		/// Any index other than 0 or 1 gives z in this stub, unlike Unity, which throws an
		/// IndexOutOfRangeException for indices outside 0 to 2.
		/// </summary>
		public float this[int index] { get { return(index==0 ? x : (index==1 ? y : z)); } }
		public float magnitude { get { return((float)System.Math.Sqrt(x*x+y*y+z*z)); } }
		public Vector3 normalized { get { float m=magnitude; return(m>1e-5f ? (1f/m)*this : zero); } }

		public static Vector3 operator +(Vector3 a,Vector3 b) { return(new Vector3(a.x+b.x,a.y+b.y,a.z+b.z)); }
		public static Vector3 operator -(Vector3 a,Vector3 b) { return(new Vector3(a.x-b.x,a.y-b.y,a.z-b.z)); }
		public static Vector3 operator -(Vector3 a) { return(new Vector3(-a.x,-a.y,-a.z)); }
		public static Vector3 operator *(float d,Vector3 a) { return(new Vector3(d*a.x,d*a.y,d*a.z)); }
		public static Vector3 operator *(Vector3 a,float d) { return(d*a); }

		public static Vector3 Cross(Vector3 a,Vector3 b) { return(new Vector3(a.y*b.z-a.z*b.y,a.z*b.x-a.x*b.z,a.x*b.y-a.y*b.x)); }
		public static Vector3 Min(Vector3 a,Vector3 b) { return(new Vector3(Mathf.Min(a.x,b.x),Mathf.Min(a.y,b.y),Mathf.Min(a.z,b.z))); }
		public static Vector3 Max(Vector3 a,Vector3 b) { return(new Vector3(Mathf.Max(a.x,b.x),Mathf.Max(a.y,b.y),Mathf.Max(a.z,b.z))); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x,float y,float z,float w) { this.x=x; this.y=y; this.z=z; this.w=w; }

		public static Quaternion identity { get { return(new Quaternion(0f,0f,0f,1f)); } }

		public static Quaternion AngleAxis(float angle,Vector3 axis)
		{
			float half=0.5f*angle*(float)System.Math.PI/180f;
			Vector3 v=Mathf.Sin(half)*axis.normalized;
			return(new Quaternion(v.x,v.y,v.z,(float)System.Math.Cos(half)));
		}

		// Unity's order: z first, then x, then y.
		public static Quaternion Euler(Vector3 euler)
		{
			return(AngleAxis(euler.y,Vector3.up)*AngleAxis(euler.x,new Vector3(1f,0f,0f))*AngleAxis(euler.z,Vector3.forward));
		}

		public static Quaternion Inverse(Quaternion q) { return(new Quaternion(-q.x,-q.y,-q.z,q.w)); }

		public static Quaternion LookRotation(Vector3 forward,Vector3 upwards)
		{
			Vector3 f=forward.normalized, r=Vector3.Cross(upwards,f).normalized, u=Vector3.Cross(f,r);
			// From the rotation matrix whose columns are r, u and f.
			return(new Quaternion(Part(1f+r.x-u.y-f.z,u.z-f.y),Part(1f-r.x+u.y-f.z,f.x-r.z),Part(1f-r.x-u.y+f.z,r.y-u.x),Part(1f+r.x+u.y+f.z,1f)));
		}

		static float Part(float square,float sign) { return((float)System.Math.CopySign(0.5*System.Math.Sqrt(System.Math.Max(0f,square)),sign)); }

		public static Quaternion operator *(Quaternion a,Quaternion b)
		{
			return(new Quaternion(a.w*b.x+a.x*b.w+a.y*b.z-a.z*b.y,a.w*b.y-a.x*b.z+a.y*b.w+a.z*b.x,
				a.w*b.z+a.x*b.y-a.y*b.x+a.z*b.w,a.w*b.w-a.x*b.x-a.y*b.y-a.z*b.z));
		}

		public static Vector3 operator *(Quaternion q,Vector3 v)
		{
			Vector3 axis=new Vector3(q.x,q.y,q.z);
			Vector3 t=2f*Vector3.Cross(axis,v);
			return(v+q.w*t+Vector3.Cross(axis,t));
		}
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center,Vector3 size) { this.center=center; this.size=size; }

		public Vector3 min { get { return(center-0.5f*size); } }
		public Vector3 max { get { return(center+0.5f*size); } }

		public void Expand(float amount) { size=size+new Vector3(amount,amount,amount); }
	}

	public static class Mathf
	{
		public static float Lerp(float a,float b,float t) { return(a+(b-a)*Min(1f,Max(0f,t))); }
		public static float Min(float a,float b) { return(a<b ? a : b); }
		public static float Max(float a,float b) { return(a>b ? a : b); }
		public static int Max(int a,int b) { return(a>b ? a : b); }
		public static float Sin(float f) { return((float)System.Math.Sin(f)); }

		// Smooth noise in 0..1: random heights on the whole-number grid, blended with smoothstep.
		public static float PerlinNoise(float x,float y)
		{
			int ix=(int)System.Math.Floor(x), iy=(int)System.Math.Floor(y);
			float fx=x-ix, fy=y-iy;
			fx=fx*fx*(3f-2f*fx);
			fy=fy*fy*(3f-2f*fy);
			return(Lerp(Lerp(Height(ix,iy),Height(ix+1,iy),fx),Lerp(Height(ix,iy+1),Height(ix+1,iy+1),fx),fy));
		}

		static float Height(int x,int y)
		{
			uint h=(uint)(x*374761393+y*668265263);
			h=(h^(h>>13))*1274126177u;
			return((h^(h>>16))/(float)uint.MaxValue);
		}
	}

	public static class Random
	{
		static System.Random generator=new System.Random();

		// The upper bound is exclusive, as in Unity.
		public static int Range(int min,int max) { return(generator.Next(min,max)); }

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do { v=new Vector3(Next(),Next(),Next()); } while(v.magnitude>1f);
				return(v);
			}
		}

		static float Next() { return(2f*(float)generator.NextDouble()-1f); }
	}
}
