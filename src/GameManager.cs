/*
 * Runs the game's state machine between menus, play, pause and death, and hands other scripts the
 * scene instance's player, level and menu references through static properties. Awake caches the
 * player and level, then Start finds the menus, fade overlay and popup and enters the menu state.
 * Menu and start buttons fade the overlay to opaque, and only the fade's completion callback
 * switches state, which then fades back out. Update tracks distance against the stored record, and
 * GameOver saves it before scheduling the death screen, where the advert counter runs.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush
{
	public class GameManager : MonoBehaviour 
	{
		public GoogleAnalyticsV3 googleAnalytics;
		public enum GameState  { InMenus, Playing, Paused, Dead };

		[Tooltip("What type of adverts to display - see TunnelRush.pdf for details on setting up adverts")]
		public AdvertMode advertMode=AdvertMode.Simple;
		[Tooltip("How frequently should an advert be displayed - when Advert Mode is 'Simple'")]
		public int numRunsBetweenAdverts=4;

		int runCount=0;
		GameState state; 
		
		PlayerControl player;
		LevelManager levelManager;
		bool musicBool;

		MenuSystem menuSystem;
		MenuScreen mainMenu;
		MenuScreen pauseMenu;
		MenuScreen restartMenu;

		InfoPopup infoPopup;

		CanvasGroup screenFade;
		SimpleTween.Tween fadeTween;

		float targetDistance;
		bool brokenRecord;

		/// <summary>
		/// Set in Awake. Player, LevelManager and MenuSystem return null before then, while the
		/// other static members dereference it directly.
		/// </summary>
		static GameManager instance;
		
		void Awake()
		{
			instance=this;
			player=FindObjectOfType<PlayerControl>();
			levelManager=FindObjectOfType<LevelManager>();
		}
		
		void Start()
		{
			menuSystem=FindObjectOfType<MenuSystem>();
			mainMenu=menuSystem.GetScreen("MainMenu");
			pauseMenu=menuSystem.GetScreen("PauseMenu");
			restartMenu=menuSystem.GetScreen("RestartMenu");
			
			screenFade=GameObject.Find("ScreenFade").GetComponent<CanvasGroup>();
			
			infoPopup = FindObjectOfType<InfoPopup>();
			
			// Starts fully opaque so the menu state's one-second fade-out reveals the scene.
			screenFade.alpha=1f;

			// generate an error if adverts are enabled on the game manager but not setup in the Unity Editor
			if( (AdvertManager.AdvertsEnabled==false) && (advertMode!=AdvertMode.Off) )
			{
				Debug.LogError("Unity Adverts set up is not complete, no adverts will be shown\nSee TunnelRush.pdf for details on setting up adverts");
				advertMode=AdvertMode.Simple;
			}

			OnEnterStateMenus();			
		}

		/// <summary>
		/// Unity's overloaded bool test also treats a destroyed instance as absent.
		/// </summary>
		public static PlayerControl Player { get { return(instance ? instance.player : null); }}
		
		public static LevelManager LevelManager { get { return(instance ? instance.levelManager : null); }}
		
		public static MenuSystem MenuSystem { get { return(instance ? instance.menuSystem : null); }}
		
		public static GameState CurrentState { get { return(instance.state); }}
		
		public static AdvertMode AdvertMode { get { return(instance.advertMode); }}
		
		/// <summary>
		/// Kept in PlayerPrefs so it survives restarts; 0 means no record yet.
		/// </summary>
		public static float RecordDistance
		{
			get { return(PlayerPrefs.GetFloat("RecordDistance",0f)); }
			set { PlayerPrefs.SetFloat("RecordDistance",value); }
		}
		
		void OnEnterStateMenus()
		{
			menuSystem.ShowScreen(mainMenu,0.5f,null);
			levelManager.Reset();
			
			state=GameState.InMenus;
			SoundManager.PlayMusic("IntroLoop");
			ScreenFaderFadeOut(1f);
		}
		
		void OnEnterStateGame()
		{
			menuSystem.HUD.Show();
			googleAnalytics.LogScreen("Playing");
			player.Reset();
			
			// Copied at run start because Update overwrites RecordDistance once it is passed. With
			// no record (0) the run counts as already past it, so a first run shows no "New High
			// Score" popup.
			targetDistance=RecordDistance;
			brokenRecord=false;
			if(targetDistance==0f) { brokenRecord=true; }

			levelManager.StartGame();

			state=GameState.Playing;
			SoundManager.PlayMusic("GameLoop");
			ScreenFaderFadeOut(0.4f);
		}
		
		public void RemoveAds()
		{
			if(PlayerPrefs.HasKey("AdFree"))
			{
				print("Ads already removed");
				ShowInfo("Purchase Restored!");
			}
			else
			{
				PlayerPrefs.SetInt("AdFree",1);
				PlayerPrefs.Save();
				ShowInfo("Ads Removed!");
			}
		}
		
		void ShowAdvert()
		{
			if(PlayerPrefs.HasKey("AdFree"))
			{
				print("trying to display ads but not going too!");
				return;
			}
			
			// Counts deaths only while ads are on. With numRunsBetweenAdverts 4, deaths 4, 8 and
			// 12 show an ad, and Max(1, ...) keeps the modulus from being zero.
			runCount+=1;
			print("Counted Runs: "+runCount);
			if(advertMode==AdvertMode.Simple && (runCount%Mathf.Max(1,numRunsBetweenAdverts))==0) 
			{ 
				print("displaying ad now"); 
				AdvertManager.ShowAd(); 
			}
		}

		public void ContinueWithAdvert()
		{
			googleAnalytics.LogScreen("ContinueWithAdvert");
			// Only a successful watch revives the player and returns to Playing, bypassing the
			// fade and player Reset.
			AdvertManager.ShowRewardedAd( (bool success) => 
			         { 
						// if the player successfully watched the advert, revive them then resume play
						// and go back to the HUD 
						if(success) 
						{
							player.Revive();
							menuSystem.ExitAll(0.5f,null);
							menuSystem.HUD.Show();
							SoundManager.UnpauseMusic();
							state=GameState.Playing;
						}
			         }
			);
		}
		
		void OnEnterStateDeath()
		{
			if(advertMode==AdvertMode.Simple) { ShowAdvert(); }
			menuSystem.ShowScreen(restartMenu,0.5f,null);
		}
		
		public void OnShowMainMenu()
		{
			SoundManager.PlaySfx("ButtonPress");
			menuSystem.ExitAll(0.5f,null);
			// The state changes only once the overlay is opaque, so the level reset and menu swap
			// happen out of sight.
			ScreenFaderFadeIn(0.8f,()=> { OnEnterStateMenus(); });
		}
		
		public void OnStartGamePressed()
		{
			SoundManager.PlaySfx("ButtonPress");
			menuSystem.ExitAll(0.5f,null);
			ScreenFaderFadeIn(0.8f,()=> { OnEnterStateGame(); });
		}

		public void BackToMainMenu()
		{
			state=GameState.Dead;
			menuSystem.HUD.Hide();
			pauseMenu.Hide(0f,MenuScreen.TransitionDirection.Back,null);
			menuSystem.ExitAll(0.5f,null);
			// Undoes PauseGame's zero time scale. Invoke runs on scaled time, so the delayed call
			// would not fire while it is 0.
			Time.timeScale=1f;
			Invoke("OnEnterStateMenus",0.2f);
		}
		
		public void GameOver()
		{
			// Update has usually written the record already once the old one was passed.
			if(levelManager.TotalDistance>RecordDistance)
			{
				RecordDistance=levelManager.TotalDistance;
			}

			state=GameState.Dead;
			menuSystem.HUD.Hide();
			SoundManager.PauseMusic(0.2f);
			googleAnalytics.LogScreen("GameOver");
			// The 1.5 second delay lets the crash shake and flash play before the advert and
			// restart menu.
			Invoke("OnEnterStateDeath",1.5f);
		}
		
		public void PauseGame()
		{
			// Only a running game can pause, so Space during death or menus is ignored.
			if(state!=GameState.Playing) return;
			
			// Freezes time-scaled movement; ResumeGame and BackToMainMenu restore it to 1.
			Time.timeScale=0f;
			state=GameState.Paused;
			googleAnalytics.LogScreen("Paused");
			
			SoundManager.PlaySfx("Pause");
			SoundManager.PauseMusic(0.5f);
			pauseMenu.Show(0.3f,MenuScreen.TransitionDirection.Forward,null);
		}
		
		public void ResumeGame()
		{
			Time.timeScale=1f;
			state=GameState.Playing;
			
			SoundManager.PlaySfx("Pause");
			SoundManager.UnpauseMusic();
			pauseMenu.Hide(0.3f,MenuScreen.TransitionDirection.Back,null);
		}
		
		public void MoreGamesOpen()
		{
			Application.OpenURL("http://www.studio-games.example/more/");
		}

		public void RateUsOpen()
		{
			Application.OpenURL("http://play.google.com/store/apps/details?id=com.example.tunnelgame");
		}

		public static void OnGameOver()
		{
			instance.GameOver();
		}
		
		public static void ShowInfo(string msg)
		{
			instance.infoPopup.ShowMessage(msg,2f,0.3f);
		}

		void ScreenFaderFadeIn(float time,SimpleTween.Callback onCompletedCB)
		{
			// Cancels any running fade so two tweens never drive alpha at once.
			if(fadeTween!=null)
			{
				SimpleTween.SimpleTweener.RemoveTween(fadeTween);
			}
			screenFade.gameObject.SetActive(true);
			screenFade.alpha=0;
			fadeTween=SimpleTween.SimpleTweener.AddTween<float>(()=>screenFade.alpha, x=>screenFade.alpha=x,1f,time)
				.OnCompleted(onCompletedCB);
		}

		void ScreenFaderFadeOut(float time)
		{
			// An overlay that is already hidden stays hidden; the completion callback hides it
			// again for the next fade-in to reactivate.
			if(screenFade.gameObject.activeSelf==false) { return; }
			fadeTween=SimpleTween.SimpleTweener.AddTween<float>(()=>screenFade.alpha, x=>screenFade.alpha=x,0f,time)
				.OnCompleted(()=>
				{
					screenFade.gameObject.SetActive(false);
				});
		}

		public static void FlashScreen(float fadeTime=0.5f)
		{
			// Reactivated first because ScreenFaderFadeOut returns early on an inactive overlay.
			instance.screenFade.gameObject.SetActive(true);
			instance.screenFade.alpha=1f;
			instance.ScreenFaderFadeOut(fadeTime);
		}
		
		void Update()
		{
			if(state==GameState.Playing)
			{
				// After the starting record is passed, the popup fires once per run, and the
				// record is rewritten every frame from then on.
				if(levelManager.TotalDistance>targetDistance)
				{
					if(!brokenRecord)
					{
						ShowInfo("New High Score!");
						menuSystem.HUD.OnNewRecord();
						brokenRecord=true;
					}

					RecordDistance=levelManager.TotalDistance;
				}

				// Space pauses on desktop; a visible pause menu blocks it on top of PauseGame's
				// state check.
				if(Input.GetKeyUp(KeyCode.Space) && !pauseMenu.isActiveAndEnabled) 
				{ 
					PauseGame(); 
				}
			}
		}
	}
}
