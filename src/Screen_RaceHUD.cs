/*
 * In-race HUD. It does not call base.Initialize, so there is no title, no base back button and no
 * screen scaling. It creates its own offset with win/lose, gear up/down and back buttons and a
 * minimap. Win or lose builds a result screen under this HUD's parent, records whether the game
 * was won, and destroys the HUD. Back destroys the HUD and reactivates the parent.
 */
using UnityEngine;

using EasyFramework;

using Extensions;

public class Screen_RaceHUD : IBaseScreen {
	/// <summary>
	/// These two IDs share one OnClick case and differ only in the win flag they produce.
	/// </summary>
	private const int IWIN_PRESS_ID = 5;
	private const int ILOSE_PRESS_ID = 6;
	
	public IBaseScreen linkResult;
	public BaseButton button;
	public MiniMap minimapPrefab;
	
	private Screen_Result goResult;
	
	
	// this is temporary and for debugging
	private void DebugWinLoseButtons() {
		BaseButton winButton = Instantiate(button) as BaseButton;
		
		winButton.SetPosition( 0f, .2f, 2f );
		winButton.name = "IWIN_Btn";
		winButton.textMesh.text = "I WIN";
		winButton.textMesh.Commit();
		winButton.ID = IWIN_PRESS_ID;
		
		winButton.transform.parent = offset.transform;
		winButton.ButtonUpEvent += OnClick;
		
		BaseButton loseButton = Instantiate(button) as BaseButton;
		
		loseButton.SetPosition( 0f, -.2f, 2f );
		loseButton.name = "ILOSE_Btn";
		loseButton.textMesh.text = "I LOSE";
		loseButton.textMesh.Commit();
		loseButton.ID = ILOSE_PRESS_ID;
		
		loseButton.transform.parent = offset.transform;
		loseButton.ButtonUpEvent += OnClick;
	}
	
	public override void Initialize( IBaseScreen parent ) {
		if( isInited ) {
			Debug.Log( "Screen_RaceHUD: already inited" );
			return;
		}
		offset = new GameObject();
		offset.name = "Offset";
		offset.transform.parent = transform;
		
		DebugWinLoseButtons();
		
		// The field now refers to the new instance rather than the prefab.
		minimapPrefab = Instantiate( minimapPrefab ) as MiniMap;
		minimapPrefab.transform.parent = offset.transform;
		
		BaseButton upButton = Instantiate(button) as BaseButton;
		upButton.SetPosition( .4f, -.5f, 2f );
		upButton.name = "GearUpButton";
		upButton.textMesh.text = "Up";
		upButton.textMesh.Commit();
		// The gear buttons take IDs 2 and 3, apart from the win and lose IDs, so they do not end
		// the race.
		upButton.ID = 2;
		
		upButton.transform.parent = offset.transform;
		upButton.ButtonUpEvent += OnClick;
		
		BaseButton downButton = Instantiate(button) as BaseButton;
		downButton.SetPosition( -.4f, -.5f, 2f );
		downButton.name = "GearDownButton";
		downButton.textMesh.text = "Down";
		downButton.textMesh.Commit();
		downButton.ID = 3;
		
		downButton.transform.parent = offset.transform;
		downButton.ButtonUpEvent += OnClick;
		
		// This local shadows the inherited backButton field, which stays unset on this screen.
		BaseButton backButton = Instantiate(button) as BaseButton;
		backButton.SetPosition( 1f, -.85f, 2f );
		backButton.name = "Back Button";
		backButton.textMesh.text = "Back";
		backButton.textMesh.Commit();
		backButton.ID = 0;
		
		backButton.transform.parent = offset.transform;
		backButton.ButtonUpEvent += OnClick;
		
		isInited = true;
	}
	
	public void OnEnable() {
		if( offset != null ) {
			offset.SetActiveRecursively( true );
		}
	}
	
	public override void Unload() {}
	
	public override void SceneUpdate() {}
	
	public void OnClick( tk2dButton button ) {
		BaseButton tButton = button as BaseButton;
		switch( tButton.ID ) {
		// With no parent this does nothing. Escape still goes through the inherited Update to the
		// base OnBack, which quits when no parent is set.
		case 0:		//back button
			if( parent != null ) {
				Destroy( gameObject );
				parent.gameObject.active = true;
			}
			break;
		case 1:
			break;
		case IWIN_PRESS_ID:		//iwin button
		case ILOSE_PRESS_ID:		//ilose button
			// This needs parent to be set, since it reads parent.gameObject. The result screen
			// goes under the HUD's parent because the HUD is destroyed right after, so its back
			// path returns to that parent.
			goResult = Instantiate( linkResult ) as Screen_Result;
			goResult.gameStats = new Screen_Result.GameStats();
			goResult.gameStats.WonGame = ( tButton.ID == IWIN_PRESS_ID );
			goResult.SetParent( parent );	// make the parent screen the parent of the result screen
			goResult.Initialize( parent );
			goResult.gameObject.transform.parent = parent.gameObject.transform;
			goResult.gameObject.SetActiveRecursively(true);
			
			Destroy( gameObject );
			break;
		default:
			break;
		}
	}
}
