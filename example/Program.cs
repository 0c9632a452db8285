using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.TunnelRush;

namespace TunnelRushExample
{
	/// <summary>
	/// The host: runs the frames at 50 a second, reads typed commands and prints what a player would see.
	/// Start with no option for a computer, or "touch" or "tilt" for a phone.
	/// </summary>
	public static class Program
	{
		public const float FrameTime=0.02f;

		public static void Main(string[] args)
		{
			Scene scene=new Scene(args.Length>0 ? args[0] : null,"playerprefs.txt");
			System.Console.WriteLine(Execute(scene,"wait 0.02"));
			string line;
			while((line=System.Console.ReadLine())!=null && line.Trim()!="quit")
			{
				System.Console.WriteLine(Execute(scene,line));
			}
			Application.Quit();
		}

		/// <summary>
		/// Runs one typed command: a shown button's name, "steer V S", "space" or "wait S"; returns the status.
		/// </summary>
		public static string Execute(Scene scene,string command)
		{
			string[] words=command.Split(' ',System.StringSplitOptions.RemoveEmptyEntries);
			if(words.Length==0) { return(Status(scene)); }
			if(words[0]=="wait" && words.Length==2) { Run(Number(words[1])); }
			else if(words[0]=="steer" && words.Length==3)
			{
				Steer(Number(words[1]));
				Run(Number(words[2]));
				Steer(0f);
			}
			else if(words[0]=="space")
			{
				Input.keysUp.Add(KeyCode.Space);
				Run(FrameTime);
			}
			else
			{
				GameObject shown=GameObject.Find(words[0]);
				Button button=shown ? shown.GetComponent<Button>() : null;
				if(button==null) { return("no button '"+words[0]+"' is shown"); }
				button.onClick.Invoke();
				Run(FrameTime);
			}
			return(Status(scene));
		}

		static float Number(string word) { return(float.Parse(word,CultureInfo.InvariantCulture)); }

		public static void Run(float seconds)
		{
			for(int i=0; i<System.Math.Round(seconds/FrameTime); i++) { PlayerLoop.Frame(FrameTime); }
		}

		/// <summary>
		/// Holds the left/right input at value: the keyboard axis, a touch on that half of the screen, the tilt.
		/// </summary>
		public static void Steer(float value)
		{
			Input.axes["Horizontal"]=value;
			Input.touches.Clear();
			if(value!=0f) { Input.touches.Add(new Touch { position=new Vector2(value<0f ? 0.25f*Screen.width : 0.75f*Screen.width,0f) }); }
			Input.acceleration=new Vector3(value,0f,0f);
		}

		public static string Status(Scene scene)
		{
			Quaternion turn=scene.player.transform.parent.rotation;
			double angle=(2.0*System.Math.Atan2(turn.z,turn.w)*180.0/System.Math.PI+540.0)%360.0-180.0;
			CanvasGroup popup=scene.popup.GetComponent<CanvasGroup>();
			return(string.Format(CultureInfo.InvariantCulture,"{0} | distance {1:0}m | speed {2:0.0} | angle {3:0} | {4} | screens [{5}] | HUD {6} | popup {7} | music {8}",
				GameManager.CurrentState,GameManager.LevelManager.TotalDistance,scene.player.Speed,angle,
				scene.player.InsideTunnel ? "inside" : "outside",
				string.Join(",",scene.screens.Where(s=>s.gameObject.activeSelf).Select(s=>s.name)),
				scene.hud.isActiveAndEnabled ? scene.hud.GetComponent<Text>().text : "-",
				popup.alpha>0f ? scene.popup.GetComponent<Text>().text : "-",
				scene.music.clip==null ? "-" : scene.music.clip.name+(scene.music.isPlaying ? "" : " (paused)")));
		}
	}
}
