/*
 * Base behaviour for a menu screen. Initialize creates an "Offset" child, optionally adds a copied
 * title mesh and a back button under it, and scales the root by the GUI scale factor. The back
 * button and the Escape key both lead to OnBack. OnBack destroys this screen and reactivates the
 * parent set through SetParent, or quits the application when no parent is set. Start applies the
 * background named by BackgroundName.
 */
using UnityEngine;

using EasyFramework;

using Extensions;

public class IBaseScreen : MonoBehaviour {
	public tk2dTextMesh titleMesh;
	public BaseButton backButtonPrefab;
	
	public string BackgroundName = "default";
	
	public string screenTitle = "Menu";
	public bool useBaseTitle = true;
	
	/// <summary>
	/// The field initializer reads GUIManager's screen size when the component is created, which
	/// puts the button at 12% of the width and 92% of the height. For example, 1000x600 gives (120,
	/// 552).
	/// </summary>
	protected Vector2 defaultBackButtonPos = new Vector2( GUIManager.screenWidth * .12f, GUIManager.screenHeight * .92f );
	
	protected tk2dTextMesh titleMeshInternal;
	protected IBaseScreen parent;
	protected bool isInited = false;
	
	protected GameObject offset;
	protected BaseButton backButton;
	
	/// <summary>
	/// Offset must exist before SetTitle and InitializeBackButton run, because both parent objects
	/// under it and InitializeBackButton reads offset.transform without a null check. The parent
	/// argument is not stored; only SetParent sets the screen that OnBack returns to.
	/// </summary>
	public virtual void Initialize( IBaseScreen parent ) {
 		offset = new GameObject();
		offset.name = "Offset";
		offset.transform.parent = transform;
		if( useBaseTitle ) {
			SetTitle();
		}
		InitializeBackButton();
		
		// Scaling the root in x and y also scales the offset child and everything parented under
		// it.
		transform.localScale = new Vector3( GUIManager.screenScaleFactor, GUIManager.screenScaleFactor, 1 );
	}
	
	/// <summary>
	/// Escape acts like the back button and passes null, since no button was pressed.
	/// </summary>
	public virtual void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)){
		
			OnBack(null);
		}
	}
	
	public virtual void Unload() {}
	
	public virtual void SceneUpdate() {}
	
	public void SetParent( IBaseScreen p ) {
		parent = p;
	}
	
	public virtual void Start() {
		SetBackground();
	}
	public void Awake(){
	}
	
	protected void SetBackground() {
		GUIManager.Instance.SetBackground( BackgroundName );
	}
	
	protected void SetTitle() {
		if( titleMesh != null ) {
			titleMeshInternal = Instantiate( titleMesh ) as tk2dTextMesh;
			titleMeshInternal.text = screenTitle;
			titleMeshInternal.transform.position = new Vector3( 1f, .8f, 0f );
			if( offset != null ) {
				titleMeshInternal.transform.parent = offset.transform;
			}
			titleMeshInternal.Commit();
		}
	}
	
	protected virtual void InitializeBackButton() {
		if( backButtonPrefab == null ) {
			Debug.Log( "Back Button not set!" );
			return;
		}
		backButton = Instantiate( backButtonPrefab ) as BaseButton;
		backButton.SetPosition( defaultBackButtonPos );
		backButton.name = "Back Button";
		// -1 differs from every ID that the screens shown here give their own buttons.
		backButton.ID = -1;
		backButton.transform.parent = offset.transform;
		
		backButton.ButtonUpEvent += OnBack;
	}
	
	/// <summary>
	/// Subclasses that override this call it last, because it may destroy the screen. Unity's
	/// Destroy takes effect at the end of the frame, so the line that reactivates the parent still
	/// runs.
	/// </summary>
	public virtual void OnBack( tk2dButton button ) {
		AudioManager.Play("back_button");
		
		if( parent != null ) {
			Destroy( gameObject );
			parent.gameObject.active = true;
		}
		else {
			Debug.Log( "QUITTIN GAME!!!!!!!" );
			Application.Quit();
		}
	}
}
