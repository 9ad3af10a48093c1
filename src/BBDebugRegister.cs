using UnityEngine;

public static class BBDebugRegister 
{
		public const string DebugMenuName = "Menu";
		public const string DebugMenuGame = "Game";
		public static bool DebugIsEnabled()
		{
				#if  DEBUG
				   return true;
				#else
				   return false;
				#endif
		}
		
		public static bool DebugBugIsEnabled()
		{
				#if  DEBUG
				   return true;
				#else
				   return false;
				#endif
		}
		
		public static void OpenMenuDebugWindow()
		{
				BBDebug.instance().OpenDebugMenu(DebugMenuName);
		}
		
		public static void OpenGameDebugWindow()
		{
				BBDebug.instance().OpenDebugMenu(DebugMenuGame);
		}
		
		public static void SetMenuAsDebugBug()
		{
				if (!DebugBugIsEnabled())
						return;
				
				BBDebug.instance().SetDebugBugWindow(DebugMenuName);
		}
		
		public static void SetGameAsDebugBug()
		{
				if (!DebugBugIsEnabled())
						return;
				
				BBDebug.instance().SetDebugBugWindow(DebugMenuGame);
		}
		
		// Register all the debug indows
		public static void RegisterDebugWindows(BBDebug d)
		{
				d.RegisterDebugWindow(DebugMenuName,typeof(BBDebugMenuWindow));
				d.RegisterDebugWindow(DebugMenuGame,typeof(BBDebugGameWindow));
		}
		
		// Register all the debug options
		public static void RegisterDebugOptions(BBDebugBaseWindow d)
		{
				if (d == null)
						return;
				d.RegisterDebugOptions();
		}
}
