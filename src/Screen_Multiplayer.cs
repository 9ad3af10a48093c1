/*
 * Builds a vertical column of three labelled buttons under offset, each routed to OnClick by its
 * ID.
 */
using UnityEngine;

using EasyFramework;

using Extensions;

public class Screen_Multiplayer : IBaseScreen {
	public SlicedButton button;
	
	private string[] ButtonNames = new string[] { "Quick Race", "Pro League", "World Records" };
	
	/// <summary>
	/// Button i sits at y = 0.9H - 0.15H*i. For H = 600 that gives 540, 450 and 360, all at x =
	/// 0.3W.
	/// </summary>
	private Vector2 menuStartingPos = new Vector2( GUIManager.screenWidth *.3f, GUIManager.screenHeight - GUIManager.screenHeight *.1f );
	private float menuSpacing = GUIManager.screenHeight * .15f;
	
	public override void Initialize( IBaseScreen parent ) {
		if( isInited ) {
			Debug.Log( "Screen_Multiplayer: already inited" );
			return;
		}
		
		base.Initialize( parent );
		
		if( button != null ) {
			for( int i = 0; i < ButtonNames.Length; i++ ) {
				SlicedButton newButton = Instantiate(button) as SlicedButton;
				newButton.SetPosition( menuStartingPos.x, menuStartingPos.y - menuSpacing * i, 2f );
				newButton.name = ButtonNames[i] + " Button";
				newButton.textMesh.text = ButtonNames[i];
				newButton.textMesh.Commit();
				// IDs start at 1, so Quick Race is 1, Pro League 2 and World Records 3.
				newButton.ID = i + 1;
				newButton.transform.parent = offset.transform;
				newButton.ButtonUpEvent += OnClick;
				
				newButton.SetDimensionsByText( 20f, 10f );
			}
		}
		
		isInited = true;
	}
	
	/// <summary>
	/// Re-enables the buttons when the screen is shown again after a recursive deactivate.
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
		case 0:
			break;
		case 1:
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
