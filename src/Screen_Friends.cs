/*
 * Builds a row of four labelled buttons under offset, each routed to OnClick by its ID.
 */
using UnityEngine;

using EasyFramework;

using Extensions;

public class Screen_Friends : IBaseScreen {
	public SlicedButton button;
	
	private string[] ButtonNames = new string[] { "Refresh", "Add", "Remove", "Race" };
	
	public override void Initialize( IBaseScreen parent ) {
		if( isInited ) {
			Debug.Log( "Scene_Race: already inited" );
			return;
		}
		
		base.Initialize( parent );
		
		if( button != null ) {
			for( int i = 0; i < ButtonNames.Length; i++ ) {
				SlicedButton newButton = Instantiate(button) as SlicedButton;
				// x runs -1.2, -0.7, -0.2, 0.3 at y -0.8, and each button is drawn at half scale.
				newButton.SetPosition( -1.2f + .5f * i, -.8f, 2f );
				newButton.transform.localScale = new Vector3( .5f, .5f, .5f );
				newButton.name = ButtonNames[i] + " Button";
				newButton.textMesh.text = ButtonNames[i];
				newButton.textMesh.Commit();
				// IDs start at 1, so Refresh is 1, Add 2, Remove 3 and Race 4.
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
