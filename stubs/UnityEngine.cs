// Stand-in for the Unity engine (UnityEngine): the members that the game, the example host and the tests
// call, behaving as in Unity where the game depends on it; the host drives the frames, nothing is drawn.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return(objectName); } set { objectName=value; } }

		public static implicit operator bool(Object obj) { return(obj!=null && !obj.destroyed); }

		public static T Instantiate<T>(T original) where T : Object
		{
			Component component=original as Component;
			GameObject source=component ? component.gameObject : (GameObject)(object)original;
			GameObject clone=source.Clone(null);
			PlayerLoop.Wake(clone);
			if(!component) { return((T)(object)clone); }
			return((T)(object)clone.components[source.components.IndexOf(component)]);
		}

		public static void Destroy(Object obj) { PlayerLoop.destroyQueue.Add(obj); }

		public static T FindObjectOfType<T>() where T : Object
		{
			return(PlayerLoop.objects.Where(go=>go.activeInHierarchy).Select(go=>go.GetComponent<T>()).FirstOrDefault(found=>found!=null));
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components=new List<Component>();
		public Transform transform;
		public int layer;
		public bool activeSelf { get; private set; }

		public GameObject(string name)
		{
			this.name=name;
			activeSelf=true;
			transform=new Transform();
			transform.gameObject=this;
			components.Add(transform);
			PlayerLoop.objects.Add(this);
		}

		public bool activeInHierarchy { get { return(activeSelf && (transform.parent==null || transform.parent.gameObject.activeInHierarchy)); } }

		/// <summary>
		/// This only wakes newly active components. Unlike Unity, no OnEnable or OnDisable is sent
		/// when the object is switched on or off.
		/// </summary>
		public void SetActive(bool value) { activeSelf=value; PlayerLoop.Wake(this); }

		public T GetComponent<T>() { return(components.OfType<T>().FirstOrDefault()); }

		public T GetComponentInParent<T>() { return(transform.GetComponentInParent<T>()); }

		public T AddComponent<T>() where T : Component, new()
		{
			T c=new T();
			c.gameObject=this;
			components.Add(c);
			PlayerLoop.Wake(this);
			return(c);
		}

		public static GameObject Find(string name) { return(PlayerLoop.objects.FirstOrDefault(go=>go.name==name && go.activeInHierarchy)); }

		internal GameObject Clone(Transform parent)
		{
			GameObject clone=new GameObject(name);
			clone.activeSelf=activeSelf;
			clone.layer=layer;
			clone.transform.localPosition=(parent==null) ? transform.position : transform.localPosition;
			clone.transform.localRotation=(parent==null) ? transform.rotation : transform.localRotation;
			clone.transform.Attach(parent);
			foreach(Component c in components.Skip(1)) { clone.components.Add(c.CloneFor(clone)); }
			foreach(Transform child in transform.children) { child.gameObject.Clone(clone.transform); }
			return(clone);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken, started;

		public Transform transform { get { return(gameObject.transform); } }
		public override string name { get { return(gameObject.name); } set { gameObject.name=value; } }

		public T GetComponent<T>() { return(gameObject.GetComponent<T>()); }

		public T[] GetComponentsInChildren<T>(bool includeInactive=false) { return(Below(transform,includeInactive).OfType<T>().ToArray()); }

		static IEnumerable<Component> Below(Transform t,bool includeInactive)
		{
			if(!includeInactive && !t.gameObject.activeInHierarchy) { return(new Component[0]); }
			return(t.gameObject.components.Concat(t.children.SelectMany(child=>Below(child,includeInactive))));
		}

		public T GetComponentInParent<T>()
		{
			T found=GetComponent<T>();
			return(found!=null || transform.parent==null ? found : transform.parent.GetComponentInParent<T>());
		}

		public void SendMessage(string methodName,object value,SendMessageOptions options)
		{
			// The options argument is ignored, so a message with no receiver passes silently,
			// where Unity logs an error under RequireReceiver. A method is called only if it takes
			// as many parameters as are supplied.
			foreach(Component c in gameObject.components.ToArray()) { PlayerLoop.Send(c,methodName,value); }
		}

		internal Component CloneFor(GameObject clone)
		{
			Component c=(Component)MemberwiseClone();
			c.gameObject=clone;
			c.awoken=c.started=false;
			return(c);
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Behaviours here have no enabled switch, so this depends only on the object being active
		/// and not destroyed. Unity also requires the Behaviour to be enabled.
		/// </summary>
		public bool isActiveAndEnabled { get { return(!destroyed && gameObject.activeInHierarchy); } }
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName,float time) { PlayerLoop.invokes.Add((this,methodName,Time.time+time)); }

		public static void print(object message) { System.Console.WriteLine(message); }
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children=new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation=Quaternion.identity;

		public Transform parent { get { return(parentTransform); } }
		public int childCount { get { return(children.Count); } }
		public Transform GetChild(int index) { return(children[index]); }

		public Vector3 position
		{
			get { return(parentTransform==null ? localPosition : parentTransform.TransformPoint(localPosition)); }
			set { localPosition=(parentTransform==null) ? value : Quaternion.Inverse(parentTransform.rotation)*(value-parentTransform.position); }
		}

		public Quaternion rotation
		{
			get { return(parentTransform==null ? localRotation : parentTransform.rotation*localRotation); }
			set { localRotation=(parentTransform==null) ? value : Quaternion.Inverse(parentTransform.rotation)*value; }
		}

		public Vector3 localEulerAngles { set { localRotation=Quaternion.Euler(value); } }

		public void SetParent(Transform newParent)
		{
			Vector3 pos=position;
			Quaternion rot=rotation;
			Attach(newParent);
			position=pos;
			rotation=rot;
			PlayerLoop.Wake(gameObject);
		}

		internal void Attach(Transform newParent)
		{
			if(parentTransform!=null) { parentTransform.children.Remove(this); }
			parentTransform=newParent;
			if(newParent!=null) { newParent.children.Add(this); }
		}

		/// <summary>
		/// Transforms here have no scale, so this is the position plus the rotated point, where
		/// Unity's TransformPoint also applies scale.
		/// </summary>
		public Vector3 TransformPoint(Vector3 point) { return(position+rotation*point); }

		public void Translate(Vector3 translation) { position=position+rotation*translation; }

		public void Rotate(Vector3 axis,float angle,Space relativeTo)
		{
			Quaternion turn=Quaternion.AngleAxis(angle,axis);
			rotation=(relativeTo==Space.World) ? turn*rotation : rotation*turn;
		}

		public void LookAt(Vector3 worldPosition,Vector3 worldUp) { rotation=Quaternion.LookRotation(worldPosition-position,worldUp); }
	}

	public enum Space { World, Self }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum KeyCode { Space }

	// Unity's player loop, driven by the host: scene load, Awake, Start, FixedUpdate, Update, Invoke, destroys.
	public static class PlayerLoop
	{
		internal static List<GameObject> objects=new List<GameObject>();
		internal static List<Object> destroyQueue=new List<Object>();
		internal static List<(MonoBehaviour target,string method,float time)> invokes=new List<(MonoBehaviour,string,float)>();
		static bool loading;

		public static void Reset()
		{
			foreach(GameObject go in objects)
			{
				go.destroyed=true;
				foreach(Component c in go.components) { c.destroyed=true; }
			}
			objects.Clear();
			destroyQueue.Clear();
			invokes.Clear();
			Time.time=0f;
			Time.timeScale=1f;
			PlayerPrefs.file=null;
			PlayerPrefs.values=null;
		}

		public static void Load(System.Action build)
		{
			loading=true;
			build();
			loading=false;
			foreach(GameObject go in objects.ToArray()) { Wake(go); }
		}

		public static void Frame(float deltaTime)
		{
			Time.unscaledDeltaTime=deltaTime;
			Time.deltaTime=deltaTime*Time.timeScale;
			Time.time+=Time.deltaTime;
			List<Component> live=objects.Where(go=>go.activeInHierarchy).SelectMany(go=>go.components).ToList();
			foreach(Component c in live.Where(c=>!c.started)) { c.started=true; Send(c,"Start"); }
			// FixedUpdate runs once per frame with the frame's own time, rather than on Unity's
			// fixed timestep, which can run it zero or several times a frame. At timeScale 0 it is
			// skipped, as in Unity.
			if(Time.timeScale>0f) { Each(live,"FixedUpdate"); }
			Each(live,"Update");
			foreach(var call in invokes.Where(call=>call.time<=Time.time).ToList())
			{
				invokes.Remove(call);
				if(call.target) { Send(call.target,call.method); }
			}
			Input.keysUp.Clear();
			Flush();
		}

		static void Each(List<Component> live,string message)
		{
			foreach(Component c in live.Where(c=>c.started && c.gameObject.activeInHierarchy)) { Send(c,message); }
		}

		internal static void Wake(GameObject go)
		{
			if(loading || !go.activeInHierarchy) { return; }
			foreach(Component c in go.components.Where(c=>!c.awoken).ToList()) { c.awoken=true; Send(c,"Awake"); }
			foreach(Transform child in go.transform.children.ToArray()) { Wake(child.gameObject); }
		}

		internal static void Send(Component c,string name,params object[] args)
		{
			for(System.Type t=c.GetType(); t!=typeof(Component); t=t.BaseType)
			{
				MethodInfo method=t.GetMethod(name,BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.DeclaredOnly);
				if(method!=null && method.GetParameters().Length==args.Length) { method.Invoke(c,BindingFlags.DoNotWrapExceptions,null,args,null); return; }
			}
		}

		internal static void Flush()
		{
			while(destroyQueue.Count>0)
			{
				Object obj=destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if(obj.destroyed) { continue; }
				Component component=obj as Component;
				if(component!=null) { Kill(component); component.gameObject.components.Remove(component); }
				else { ((GameObject)obj).transform.Attach(null); Kill((GameObject)obj); }
			}
		}

		static void Kill(GameObject go)
		{
			foreach(Component c in go.components) { Kill(c); }
			go.destroyed=true;
			objects.Remove(go);
			foreach(Transform child in go.transform.children) { Kill(child.gameObject); }
		}

		static void Kill(Component c)
		{
			if(c.awoken) { Send(c,"OnDestroy"); }
			c.destroyed=true;
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float unscaledDeltaTime;
		public static float time;
		public static float timeScale=1f;
	}

	public static class Input
	{
		public static Dictionary<string,float> axes=new Dictionary<string,float>();
		public static List<KeyCode> keysUp=new List<KeyCode>();
		public static List<Touch> touches=new List<Touch>();
		public static Vector3 acceleration;

		/// <summary>
		/// An unknown axis gives 0 here, unlike Unity, which throws for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) { return(axes.GetValueOrDefault(axisName)); }

		public static bool GetKeyUp(KeyCode key) { return(keysUp.Contains(key)); }
		public static int touchCount { get { return(touches.Count); } }
		public static Touch GetTouch(int index) { return(touches[index]); }
	}

	public struct Touch { public Vector2 position; }

	/// <summary>
	/// This is a fixed width of 1080, not the real screen width that Unity gives.
	/// </summary>
	public static class Screen { public static int width=1080; }

	public static class Application
	{
		public static bool isMobilePlatform;

		public static void OpenURL(string url) { System.Console.WriteLine("[open] "+url); }

		public static void Quit()
		{
			PlayerPrefs.Save();
			foreach(GameObject go in PlayerLoop.objects.Where(go=>go.transform.parent==null).ToList()) { Object.Destroy(go); }
			PlayerLoop.Flush();
		}
	}

	public static class Debug
	{
		public static void LogError(object message) { System.Console.WriteLine("[error] "+message); }
	}

	public static class PlayerPrefs
	{
		public static string file;
		internal static Dictionary<string,float> values;

		static Dictionary<string,float> Values
		{
			get
			{
				if(values==null) { values=(file!=null && File.Exists(file)) ? File.ReadAllLines(file).Select(line=>line.Split('=')).ToDictionary(pair=>pair[0],pair=>float.Parse(pair[1],CultureInfo.InvariantCulture)) : new Dictionary<string,float>(); }
				return(values);
			}
		}

		public static float GetFloat(string key,float defaultValue) { return(Values.GetValueOrDefault(key,defaultValue)); }
		public static void SetFloat(string key,float value) { Values[key]=value; }
		/// <summary>
		/// Ints are kept as floats in the same table, so GetFloat reads a key set by SetInt. Unity
		/// keeps the types apart and gives the default instead.
		/// </summary>
		public static void SetInt(string key,int value) { Values[key]=value; }
		public static bool HasKey(string key) { return(Values.ContainsKey(key)); }
		public static void Save() { if(file!=null) { File.WriteAllLines(file,Values.Select(pair=>pair.Key+"="+pair.Value.ToString("R",CultureInfo.InvariantCulture))); } }
	}

	public static class Physics
	{
		/// <summary>
		/// This tests only BoxColliders, with no layer mask, against an axis-aligned box around the
		/// collider's corners widened by the radius. Unlike Unity, a box that the sphere already
		/// overlaps at the origin counts as a hit, and only the collider of the hit is filled in.
		/// </summary>
		public static bool SphereCast(Vector3 origin,float radius,Vector3 direction,out RaycastHit hitInfo,float maxDistance)
		{
			hitInfo=new RaycastHit();
			float nearest=float.MaxValue;
			foreach(GameObject go in PlayerLoop.objects)
			{
				BoxCollider box=go.GetComponent<BoxCollider>();
				if(box==null || !go.activeInHierarchy) { continue; }
				Vector3 min=new Vector3(float.MaxValue,float.MaxValue,float.MaxValue);
				Vector3 max=-min;
				for(int i=0; i<8; i++)
				{
					Vector3 corner=go.transform.TransformPoint(box.center+0.5f*new Vector3(((i&1)*2-1)*box.size.x,((i&2)-1)*box.size.y,((i&4)/2-1)*box.size.z));
					min=Vector3.Min(min,corner);
					max=Vector3.Max(max,corner);
				}
				float enter=0f, exit=maxDistance;
				for(int axis=0; axis<3; axis++)
				{
					float from=origin[axis], step=direction[axis], low=min[axis]-radius, high=max[axis]+radius;
					if(step==0f) { enter=(from<low || from>high) ? float.MaxValue : enter; continue; }
					float t1=(low-from)/step, t2=(high-from)/step;
					enter=Mathf.Max(enter,Mathf.Min(t1,t2));
					exit=Mathf.Min(exit,Mathf.Max(t1,t2));
				}
				if(enter<=exit && enter<nearest) { nearest=enter; hitInfo.collider=box; }
			}
			return(hitInfo.collider!=null);
		}
	}

	public struct RaycastHit { public Collider collider; }

	public class Collider : Component { }

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size=new Vector3(1f,1f,1f);
	}

	public static class LayerMask
	{
		public static string[] names=new string[] { "Default" };

		public static int NameToLayer(string layerName) { return(System.Array.IndexOf(names,layerName)); }
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// This returns the first active Camera, unlike Unity, which looks for a camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main { get { return(FindObjectOfType<Camera>()); } }
	}

	public class Mesh : Object { public Bounds bounds; }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		Mesh ownMesh;

		public Mesh mesh { get { if(ownMesh!=sharedMesh) { sharedMesh=ownMesh=new Mesh { bounds=sharedMesh.bounds }; } return(ownMesh); } }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Material : Object { public Texture mainTexture; }

	public class Renderer : Component
	{
		public Material sharedMaterial;
		Material ownMaterial;

		public Material material { get { if(ownMaterial!=sharedMaterial) { sharedMaterial=ownMaterial=new Material { mainTexture=sharedMaterial.mainTexture }; } return(ownMaterial); } }
	}

	public class MeshRenderer : Renderer { }

	public static class Shader
	{
		static Dictionary<string,float> floats=new Dictionary<string,float>();
		static Dictionary<string,Vector3> vectors=new Dictionary<string,Vector3>();

		public static void SetGlobalFloat(string name,float value) { floats[name]=value; }
		public static void SetGlobalVector(string name,Vector3 value) { vectors[name]=value; }
		public static float GetGlobalFloat(string name) { return(floats[name]); }
		public static Vector3 GetGlobalVector(string name) { return(vectors[name]); }
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static float fogStartDistance;
		public static float fogEndDistance;
	}

	public class CanvasGroup : Component { public float alpha=1f; }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume=1f;
		public bool isPlaying;

		public void Play() { isPlaying=true; PlayOneShot(clip); }

		public void Pause() { isPlaying=false; }
		public void UnPause() { isPlaying=true; }
		public void PlayOneShot(AudioClip oneShot) { System.Console.WriteLine("[sound] "+oneShot.name); }
	}

	public class TooltipAttribute : System.Attribute { public TooltipAttribute(string tooltip) { } }
	public class HeaderAttribute : System.Attribute { public HeaderAttribute(string header) { } }
	public class RangeAttribute : System.Attribute { public RangeAttribute(float min,float max) { } }
	public class SerializeField : System.Attribute { }
	public class HideInInspector : System.Attribute { }
}

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		List<System.Action> calls=new List<System.Action>();

		public void AddListener(System.Action call) { calls.Add(call); }
		public void Invoke() { foreach(System.Action call in calls) { call(); } }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour { public string text=""; }

	public class Button : Behaviour { public Events.UnityEvent onClick=new Events.UnityEvent(); }
}
