/*
 * Gives clipboard access through a per-platform delegate chosen lazily on first use: Android gets
 * a bridge to a Java class, while iOS and every other platform get delegates that do nothing and
 * report an empty clipboard. The public methods call Init when no delegate exists yet, so Prepare
 * only makes that setup happen earlier. On Android, Init hands the current Unity activity to the
 * Java class before any copy or paste call. Each Android call logs exceptions and falls back to
 * empty or false.
 */
using UnityEngine;

public static class Clipboard {
	public class ClipboardDelegate
	{
		public virtual void Init() {}
		
		public virtual void SetClipboardText(string text) {}
		
		public virtual string ClipboardText() { return string.Empty; }
		
		public virtual bool HasClipboardData() { return false; }
	}

	public class ClipboardAndroidDelegate : ClipboardDelegate
	{
		/// <summary>
		/// Returns early once the Java class is held, so repeated Init calls do not initialize the
		/// Java side again; every other method returns its default while the field is null.
		/// </summary>
		public override void Init() {
			if (cls_Clipboard != null)
				return;
			
			try
			{
				cls_Clipboard = new AndroidJavaClass( "com.ralvovia.Clipboard" );

				using(AndroidJavaClass _unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
					using(AndroidJavaObject _activity = _unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
						cls_Clipboard.CallStatic("Initialize", _activity);
					}
				}
			} catch (System.Exception ex) {
				Debug.Log( "Clipboard: " + ex.Message );
			}
		}
		
		public override void SetClipboardText(string text) {
			if (cls_Clipboard == null)
				return;
			
			try {
				cls_Clipboard.CallStatic("CopyToClipboard", text);
			} catch (System.Exception ex) {
				Debug.Log( "Clipboard: " + ex.Message );
			}
		}
		
		public override string ClipboardText() {
			string retStr = string.Empty;
			
			if (cls_Clipboard == null)
				return retStr;
			
			try {
				retStr = cls_Clipboard.CallStatic<string>("CopyFromClipboard");
			} catch (System.Exception ex) {
				Debug.Log( "Clipboard: " + ex.Message );
			}
			
			return retStr;
		}
		
		public override bool HasClipboardData() {
			bool retVal = false;
			
			if (cls_Clipboard == null)
				return retVal;
			
			try {
				retVal = cls_Clipboard.CallStatic<bool>("HasCliptboardData");
			} catch (System.Exception ex) {
				Debug.Log( "Clipboard: " + ex.Message );
			}
			
			return retVal;
		}
		
		AndroidJavaClass cls_Clipboard;	
	}

	public class ClipboardIOSDelegate : ClipboardDelegate
	{
		public override void Init() {}
		
		public override void SetClipboardText(string text) {}
		
		public override string ClipboardText() { return string.Empty; }
		
		public override bool HasClipboardData() { return false; }
	}
	
	private static ClipboardDelegate sDelegate = null;
	
	private static void Init() {
		if (sDelegate != null)
			return;

		if (Application.platform == RuntimePlatform.Android)
			sDelegate = new ClipboardAndroidDelegate();
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
			sDelegate = new ClipboardIOSDelegate();
		else
			sDelegate = new ClipboardDelegate();
		
		sDelegate.Init();
	}
	
	public static void Prepare() {
		Init();
	}
	
	public static bool HasClipboardText() {
		if (sDelegate == null)
			Init();
		
		return sDelegate.HasClipboardData();
	}
	
	public static string ClipboardText() {
		if (sDelegate == null)
			Init();
		
		return sDelegate.ClipboardText();
	}
	
	public static void SetClipboardText(string text) {
		if (sDelegate == null)
			Init();
		
		// A null text is dropped here rather than passed to the delegate, while an empty string is
		// still sent.
		if (text == null)
			return;
		
		sDelegate.SetClipboardText(text);
	}
}
