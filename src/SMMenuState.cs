/*
 * Menu state. When loading ends, it starts the social network session and, on first load, the ad
 * service. While loading, it shows 0.9 and returns a stats-manager loading flag. On entry, it
 * starts the menu music and opens the main menu panel; the first entry also sets progress to 1 and
 * removes the loading screen at once.
 */
using UnityEngine;

public class SMMenuState : SMBaseState 
{
	public bool isLoading = true;
	private bool isFirstLoad = true;
	
	public SMMenuState() : base() {}
	
	public override void OnLoadingBegin () { }

	public override void OnLoadingEnd ()
	{
		// Init Facebook only after we hit the menu
		if( !SocialNetworkFacebook.Instance.IsSessionValid() )
		{
			string facebookKey = ApplicationSettings.Instance.StringWithKey("Facebook_Key");
			// Without a configured key, initialization is skipped.
			if( !string.IsNullOrEmpty( facebookKey ) )
				SocialNetworkFacebook.Instance.Init(facebookKey);
		}
		
		// isFirstLoad is cleared only in OnEnter, so it stays true until the first OnEnter has
		// run.
		if( isFirstLoad )
		{
			Chartboost.StartChartboost();
		}
	}
	
	public override bool OnLoadingState ()
	{
		// Pins the bar at 90% until this state's loading finishes.
		LoadingScreen.SetPercentLoaded( 0.900f );

		return StatsManager.Instance.SoaringIsLoading;
	}
	
	public override StateMachine.SMLoadAnimation EnterLoadingScreenWithAnimation() { return StateMachine.SMLoadAnimation.NONE; }
	public override StateMachine.SMLoadAnimation ExitLoadingScreenWithAnimation() { return StateMachine.SMLoadAnimation.NONE; }
	
	public override void LoadingScreenRemoved()
	{
	}
	
	public override void OnUnloadingBegin() {}
	public override void OnUnloadingEnd() {}
	

	public override void OnEnter()
	{	
		AudioManager.Instance.FadeInMusic( "menu_music" );
		
		if( isFirstLoad )
		{
			PanelManager.Instance.OpenPanel( PanelManager.PanelNames.MainMenu, true );
			
			LoadingScreen.SetPercentLoaded( 1.0f );
			isFirstLoad = false;
			// Closes immediately without the fade animation, so the bar at 1.0 is not seen for
			// long.
			LoadingScreen.CloseLoadingScreen();
		}
		else
		{
			PanelManager.Instance.OpenPanel( PanelManager.PanelNames.MainMenu, false );
		}
	}
	
	public override void OnExit()
	{
		AudioManager.Instance.FadeOutMusic();
	}
}
