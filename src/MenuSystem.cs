using UnityEngine;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// Holds the menu screens below it and the HUD, and moves between the screens.
	/// </summary>
	public class MenuSystem : MonoBehaviour
	{
		MenuScreen[] screens;
		HUD hud;

		public HUD HUD { get { return(hud); } }

		void Awake()
		{
			screens=GetComponentsInChildren<MenuScreen>(true);
			hud=GetComponentsInChildren<HUD>(true)[0];
		}

		public MenuScreen GetScreen(string name)
		{
			for(int i=0; i<screens.Length; i++)
			{
				if(screens[i].name==name) { return(screens[i]); }
			}
			return(null);
		}

		/// <summary>
		/// The shown screen leaves and the new one comes in.
		/// </summary>
		public void ShowScreen(MenuScreen screen,float time,Callback onCompleted)
		{
			HideShown(screen,time,MenuScreen.TransitionDirection.Forward,null);
			screen.Show(time,MenuScreen.TransitionDirection.Forward,onCompleted);
		}

		public void ExitAll(float time,Callback onCompleted)
		{
			HideShown(null,time,MenuScreen.TransitionDirection.Back,onCompleted);
		}

		void HideShown(MenuScreen keep,float time,MenuScreen.TransitionDirection direction,Callback onCompleted)
		{
			// Every hide takes the same time, so the first one's callback comes when all are done.
			for(int i=0; i<screens.Length; i++)
			{
				if(screens[i]!=keep && screens[i].gameObject.activeSelf)
				{
					screens[i].Hide(time,direction,onCompleted);
					onCompleted=null;
				}
			}
			if(onCompleted!=null) { onCompleted(); }
		}
	}
}
