/*
 * Hosts one debug window. It forwards Update and GUI passes to the window, draws it with
 * GUI.Window and can show a corner Debug button. OpenWindow and CloseWindow load and save option
 * values around the window's open and close hooks. DebugMenu may be null, and every path checks it
 * first.
 */
using UnityEngine;

public class BBDebugRunner : MonoBehaviour 
{
		
		public BBDebugBaseWindow DebugMenu;

		public bool showDebugBug = false;
		
  		// Use this for initialization
		void Start () 
		{
				if (!ApplicationSettings.Instance.BoolWithKey("Debug"))
				{
						// Without the Debug setting, the button's y is one screen height above the
						// top, which places it off screen.
						mY = 0 - Screen.height;
				}
				if (DebugMenu != null)
				{
						DebugMenu.OnInit();
						mWindowRect = DebugMenu.WindowFrame();
				}
				mWindowFunction = DrawWindowFunction;
		}
		
		UnityEngine.GUI.WindowFunction mWindowFunction;
		
		private Rect mWindowRect;
		private float mY;
		
		// Update is called once per frame
		void Update () 
		{
				if (DebugMenu != null)
				{
						DebugMenu.OnUpdate();
				}
		}
		
		void OnGUI ()
		{
				if (showDebugBug)
				{
						// The button keeps 30 px on a 480x320 layout: on a 960x640 screen it is
						// 60x60.
						var iconWidthPixels = Screen.width / (480.0f / 30.0f); //The original 30 pixel ratio is it's size with 480 mWidth
						var iconHeightPixels = Screen.height / (320.0f / 30.0f); //The original 30 pixel ratio is it's size with 320 height

						if (GUI.Button(new Rect(Screen.width - iconWidthPixels, mY, iconWidthPixels, iconHeightPixels), "Debug"))
						{
								if (ApplicationSettings.Instance.BoolWithKey("Debug"))
								{
										BBDebug.instance().OpenDebugMenu(null);
										if (DebugMenu != null)
										{
												DebugMenu.OnInit();
												mWindowRect = DebugMenu.WindowFrame();
										}
								}
								// Returning here skips drawing the window in the pass where the
								// button was clicked.
								return;
						}
				}
				
				if (DebugMenu != null)
				{
						// The rect returned by GUI.Window is kept and passed back on the next
						// pass.
						mWindowRect = GUI.Window(120, mWindowRect,mWindowFunction,string.Empty);
				}
		}
		
		public void OpenWindow()
		{
				if (DebugMenu != null)
				{
						DebugMenu.LoadOptionValues();
						DebugMenu.OnOpen();
				}
		}
		
		public void CloseWindow()
		{
				if (DebugMenu != null)
				{
						DebugMenu.SaveOptionValues();
						DebugMenu.OnClose();
				}
		}
		
		public void DrawWindowFunction(int id)
		{
				if (DebugMenu != null)
				{
						// The base OnGUI uses only the width and height of this frame and lays
						// rows out from the window's own origin.
						DebugMenu.OnGUI(DebugMenu.WindowFrame());
				}
		}
}
