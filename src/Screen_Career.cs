/*
 * Lays out up to ten numbered stage buttons in a grid of two columns by five rows. Each button
 * carries STAGE_SELECT_PRESS_ID and its stage number in sID. Clicking a stage hides this screen
 * and creates a race select screen as its child. That screen has this one as its parent, so its
 * back path destroys it and reactivates this screen.
 */
using UnityEngine;

using EasyFramework;

using Extensions;

public class Screen_Career : IBaseScreen {
	private const int MAX_NUM_STAGES = 10;
	private const int MAX_STAGES_COLUMNS = 2;
	private const int MAX_STAGES_ROWS = 5;
	private const int BACK_PRESS_ID = 0;
	private const int STAGE_SELECT_PRESS_ID = 1;
	
	public IBaseScreen linkRaceSelect;
	public SlicedButton button;

	private Vector2 stageStartingPos = new Vector2( GUIManager.screenWidth *.3f, GUIManager.screenHeight * .85f );
	/// <summary>
	/// Column spacing is derived from the screen height, not the width.
	/// </summary>
	private float stageColSpacing = GUIManager.screenHeight * .5f;
	private float stageRowSpacing = GUIManager.screenHeight * .15f;
	
	private Screen_RaceSelect goRaceSelect;
	
	private void CreateStageObj( int stageNum, float x, float y ) {
		SlicedButton newButton = Instantiate(button) as SlicedButton;
		
		newButton.SetPosition( x, y, 2f );
		newButton.name = stageNum.ToString();
		newButton.textMesh.text = "Stage " + stageNum.ToString();
		newButton.textMesh.Commit();
		newButton.ID = STAGE_SELECT_PRESS_ID;
		newButton.sID = stageNum.ToString();
		
		newButton.transform.parent = offset.transform;
		newButton.ButtonUpEvent += OnClick;
		
		newButton.SetDimensionsByText( 20f, 10f );
	}
	
	public override void Initialize( IBaseScreen parent ) {
		if( isInited ) {
			Debug.Log( "Screen_Career: already inited" );
			return;
		}
		
		base.Initialize( parent );
		
		if( button != null ) {
			// modStages is the number of stages left, capped at two. With ten stages every row
			// gets two, so row i, column j holds stage 2i+j+1. Stage 7, for example, is row 3,
			// column 0, at x = 0.3W and y = 0.85H - 0.45H.
			int curStage = 1;
			int modStages = 0;
			for( int i = 0; i < MAX_STAGES_ROWS; i++ ) {
				modStages = MAX_NUM_STAGES - curStage + 1;
				if( modStages >= MAX_STAGES_COLUMNS ) {
					modStages = MAX_STAGES_COLUMNS;
				}
				for( int j = 0; j < modStages; j++ ) {
					CreateStageObj( curStage, stageStartingPos.x + stageColSpacing * j, stageStartingPos.y - stageRowSpacing * i );
					curStage++;
				}
			}
		}
		
		isInited = true;
	}
	
	/// <summary>
	/// The click path deactivates the whole hierarchy, offset included. A returning child only sets
	/// this root active, so this call re-enables the buttons.
	/// </summary>
	public void OnEnable() {
		if( offset != null ) {
			offset.SetActiveRecursively( true );
		}
	}
	
	public override void Unload() {}
	
	public override void SceneUpdate() {}
	
	public void OnClick( tk2dButton button ) {
		AudioManager.Play("button_tap");
		
		BaseButton tButton = button as BaseButton;
		switch( tButton.ID ) {
		case BACK_PRESS_ID:
			break;
		// Every stage button shares this ID; its sID holds the stage number, which the race select
		// screen takes as its title.
		case STAGE_SELECT_PRESS_ID:		// stage select
			// The screen is hidden before the race select screen is parented under it. That child
			// is then activated on its own.
			gameObject.SetActiveRecursively( false );
			goRaceSelect = Instantiate( linkRaceSelect ) as Screen_RaceSelect;
			goRaceSelect.screenTitle = "Stage " + tButton.sID;
			goRaceSelect.SetParent( this );	// make this screen the parent of the race select screen
			goRaceSelect.Initialize( this );
			goRaceSelect.gameObject.transform.parent = gameObject.transform;
			goRaceSelect.gameObject.SetActiveRecursively(true);
			break;
		case 2:
			break;
		case 3:
			break;
		case 4:
			break;
		default:
			break;
		}
	}
}
