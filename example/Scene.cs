/*
 * Builds the game objects a Unity scene would hold, in code, and keeps the references that the
 * example host reads for its status line. The constructor resets the stub player loop and sets
 * where PlayerPrefs live, the layer names and the mobile flag. It then hands Build to
 * PlayerLoop.Load, so every Awake runs only after the whole scene exists. Build makes inactive
 * block templates under a hidden Prefabs object, then three level sections that use them, the
 * player rig and camera, the menu panels, the popup, fade and sound objects, and last the
 * GameManager.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.TunnelRush;

namespace TunnelRushExample
{
	/// <summary>
	/// Unity's part: builds the game's scene in code, as Unity would load it, and keeps what the host shows.
	/// </summary>
	public class Scene
	{
		public LevelSection[] sections=new LevelSection[3];
		public LevelBlock plainBlock, barrierBlock;
		public PlayerControl player;
		public Transform camera;
		public GameManager gameManager;
		public MenuScreen[] screens;
		public HUD hud;
		public InfoPopup popup;
		public CanvasGroup screenFade;
		public AudioSource music;
		/// <summary>
		/// One material is shared by every template block made here, so all blocks start with the
		/// same Grid texture.
		/// </summary>
		Material tunnelMaterial=new Material { mainTexture=new Texture2D { name="Grid" } };

		/// <summary>
		/// A fresh world with the scene loaded: platform null for a computer, "touch" or "tilt" for a
		/// phone; PlayerPrefs kept in prefsFile, or in memory when it is null.
		/// </summary>
		public Scene(string platform,string prefsFile)
		{
			PlayerLoop.Reset();
			PlayerPrefs.file=prefsFile;
			// The layer names must be set before Build runs, because Break looks up "Interactable"
			// by name and gets index 1 from this array.
			LayerMask.names=new string[] { "Default","Interactable" };
			Application.isMobilePlatform=(platform!=null);
			// "touch" gives Touch mode, and both "tilt" and null give Accelerometer. With null,
			// though, isMobilePlatform is false.
			PlayerLoop.Load(()=>Build(platform=="touch" ? PlayerControl.MobileInputMode.Touch : PlayerControl.MobileInputMode.Accelerometer));
		}

		void Build(PlayerControl.MobileInputMode inputMode)
		{
			GameObject prefabs=new GameObject("Prefabs");
			// The templates hang under this inactive object, so they never wake or update and
			// GameObject.Find skips them. A clone made by Instantiate keeps the template's own
			// active flag and has no parent, so it comes out active.
			prefabs.SetActive(false);
			plainBlock=Block("Plain",prefabs);
			barrierBlock=Block("Barrier",prefabs);
			// The pivot sits at z 25, halfway along a 50-long block.
			GameObject pivot=Child("Pivot",barrierBlock.gameObject,new Vector3(0f,0f,25f));
			pivot.AddComponent<PositionInTunnel>();
			// Through the tunnel wall at radius 10, in the way of a player inside (8) or outside (12).
			Child("Wall",pivot,new Vector3(0f,-10f,0f)).AddComponent<BoxCollider>().size=new Vector3(5f,8f,2f);

			GameObject level=new GameObject("Level");
			level.AddComponent<LevelManager>();
			sections[0]=Section(level,"Section0",null,null,plainBlock);
			// This replaces the length of 8 that Section gives by default.
			sections[0].sectionLength=1000f;
			// Switch radius 8 matches the player's start at 8 below the rig's axis, and radius 12
			// is the outside of the wall at 10.
			sections[1]=Section(level,"Section1",Switch("SwitchIn",true,8f,prefabs),Break("Break1","Speed Up!",prefabs),plainBlock,barrierBlock);
			sections[2]=Section(level,"Section2",Switch("SwitchOut",false,12f,prefabs),Break("Break2","Faster!",prefabs),plainBlock,barrierBlock);
			sections[2].overrrideTunnelTexture=new Texture2D { name="Stars" };

			// The player is offset from the rig, so Program.Status reads the turn from the rig,
			// which is the player's parent.
			GameObject playerObject=Child("Player",new GameObject("PlayerRig"),8f*Vector3.down);
			player=playerObject.AddComponent<PlayerControl>();
			player.inputMode=inputMode;
			GameObject cameraObject=Child("Camera",Child("CameraPivot",playerObject,new Vector3(0f,3f,-8f)),Vector3.zero);
			cameraObject.AddComponent<Camera>();
			cameraObject.AddComponent<CameraLookAhead>();
			cameraObject.AddComponent<CameraShake>();
			camera=cameraObject.transform;

			GameObject menus=new GameObject("Menus");
			menus.AddComponent<MenuSystem>();
			// The lambdas read the gameManager field when a button is clicked, not now, so it can
			// still be null here and is set at the end of Build.
			screens=new GameObject[]
			{
				Panel(menus,"MainMenu",("play",()=>gameManager.OnStartGamePressed()),("moregames",()=>gameManager.MoreGamesOpen()),("rate",()=>gameManager.RateUsOpen())),
				Panel(menus,"PauseMenu",("resume",()=>gameManager.ResumeGame()),("menu",()=>gameManager.BackToMainMenu())),
				Panel(menus,"RestartMenu",("continue",()=>gameManager.ContinueWithAdvert()),("again",()=>gameManager.OnStartGamePressed()),("menu",()=>gameManager.OnShowMainMenu()))
			}.Select(panel=>panel.AddComponent<MenuScreen>()).ToArray();
			// The HUD panel is not one of the screens, so it is never listed among the shown
			// screens in the status line.
			GameObject hudObject=Panel(menus,"HUD",("pause",()=>gameManager.PauseGame()));
			hudObject.AddComponent<Text>();
			hud=hudObject.AddComponent<HUD>();

			GameObject popupObject=new GameObject("InfoPopup");
			// With alpha 0 the status line shows "-" for the popup until a message fades it in.
			popupObject.AddComponent<CanvasGroup>().alpha=0f;
			popupObject.AddComponent<Text>();
			popup=popupObject.AddComponent<InfoPopup>();
			screenFade=new GameObject("ScreenFade").AddComponent<CanvasGroup>();

			SoundManager sound=new GameObject("SoundManager").AddComponent<SoundManager>();
			sound.musicSource=music=sound.gameObject.AddComponent<AudioSource>();
			sound.sfxSource=sound.gameObject.AddComponent<AudioSource>();
			// Sounds are looked up by these names, and a name missing here makes SoundManager log
			// an error and return a null clip.
			sound.clips=new string[] { "IntroLoop","GameLoop","ButtonPress","Pause","Explosion" }.Select(clip=>new AudioClip { name=clip }).ToArray();

			GoogleAnalyticsV3 analytics=new GameObject("GoogleAnalytics").AddComponent<GoogleAnalyticsV3>();
			// Load wakes objects in creation order once Build returns, so the GameManager's Awake
			// comes after every other active object here has woken.
			gameManager=new GameObject("GameManager").AddComponent<GameManager>();
			gameManager.googleAnalytics=analytics;
		}

		static GameObject Child(string name,GameObject parent,Vector3 localPosition)
		{
			GameObject go=new GameObject(name);
			go.transform.SetParent(parent.transform);
			go.transform.localPosition=localPosition;
			return(go);
		}

		// A block template: a placeholder mesh 50 long with the tunnel's material.
		LevelBlock Block(string name,GameObject prefabs)
		{
			GameObject go=Child(name,prefabs,Vector3.zero);
			// The bounds run from z 0 to 50 and 20 across, around the tunnel's radius of 10.
			go.AddComponent<MeshFilter>().sharedMesh=new Mesh { bounds=new Bounds(new Vector3(0f,0f,25f),new Vector3(20f,20f,50f)) };
			go.AddComponent<MeshRenderer>().sharedMaterial=tunnelMaterial;
			return(go.AddComponent<LevelBlock>());
		}

		LevelBlock Switch(string name,bool insideTunnel,float playerRadius,GameObject prefabs)
		{
			LevelBlock block=Block(name,prefabs);
			SwitchInsideOutside change=block.gameObject.AddComponent<SwitchInsideOutside>();
			change.insideTunnel=insideTunnel;
			change.playerRadius=playerRadius;
			return(block);
		}

		// A section break across the tunnel: faster by a quarter, with a message.
		LevelBlock Break(string name,string message,GameObject prefabs)
		{
			LevelBlock block=Block(name,prefabs);
			GameObject across=Child("Break",block.gameObject,new Vector3(0f,0f,25f));
			across.layer=LayerMask.NameToLayer("Interactable");
			// At 30 by 30 the box reaches 15 out from the axis, so it stands in the way at both
			// the inside radius of 8 and the outside radius of 12.
			across.AddComponent<BoxCollider>().size=new Vector3(30f,30f,1f);
			SectionBreak sectionBreak=across.AddComponent<SectionBreak>();
			sectionBreak.increaseFactor=1.25f;
			sectionBreak.message=message;
			return(block);
		}

		static LevelSection Section(GameObject level,string name,LevelBlock first,LevelBlock last,params LevelBlock[] blocks)
		{
			LevelSection section=Child(name,level,Vector3.zero).AddComponent<LevelSection>();
			section.firstBlock=first;
			section.lastBlock=last;
			section.blocks=blocks;
			section.sectionLength=8f;
			return(section);
		}

		// A hidden UI panel with its buttons, wired as the inspector would.
		static GameObject Panel(GameObject menus,string name,params (string name,System.Action click)[] buttons)
		{
			GameObject panel=Child(name,menus,Vector3.zero);
			panel.AddComponent<CanvasGroup>();
			// Each button object takes the button's name, and that is how Program.Execute finds it
			// with GameObject.Find, which sees only active objects. Two panels have a button named
			// "menu", and Find returns the first active one in creation order.
			foreach(var button in buttons) { Child(button.name,panel,Vector3.zero).AddComponent<Button>().onClick.AddListener(button.click); }
			panel.SetActive(false);
			return(panel);
		}
	}
}
