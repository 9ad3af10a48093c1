/*
 * Static front for banner ads. Unless disabled, each call lazily creates a platform delegate and
 * forwards to it: an Android or iOS delegate, or the do-nothing base class elsewhere.
 */
using UnityEngine;

public static class Mobclix {
	/// <summary>
	/// Base delegate whose methods all do nothing; the platform delegates derive from it.
	/// </summary>
	public class MobclixDelegate
	{
		public virtual void Init()
		{
			
		}
		
		public virtual void OpenMoblixBanner()
		{
		}
		
		public virtual void OpenMoblixBanner(int x, int y)
		{
		}
		
		public virtual void OpenMoblixBanner(int x, int y, int width, int height)
		{
		}
		
		public virtual void CloseMobclixBanner()
		{
		}
	}
	
	public static MobclixDelegate mDelegate;
	public static bool DisableMobclix = false;
	
	/// <summary>
	/// Returns true only on the call that creates and initialises the delegate. It returns false
	/// when disabled or when the delegate already exists.
	/// </summary>
	static bool Init()
	{
		if( DisableMobclix )
			return false;
		
		if( mDelegate != null )
			return false;

		if( Application.platform == RuntimePlatform.Android )
			mDelegate = new MobclixAndroid();
		
		else if( Application.platform == RuntimePlatform.IPhonePlayer )
			mDelegate = new MobclixIOS();
		
		else 
			mDelegate = new MobclixDelegate();
		
		mDelegate.Init();
		
		return true;
	}
	
	public static void OpenMoblixBanner()
	{
		// Disabling blocks every call, including the first creation of the delegate.
		if( DisableMobclix )
			return;
		
		Init();
		
		if( mDelegate == null )
			return;
		
		mDelegate.OpenMoblixBanner();
	}
	
		
	public static void OpenMoblixBanner(int x, int y)
	{
		if( DisableMobclix )
			return;
		
		Init();
		
		if( mDelegate == null )
			return;
		
	 	mDelegate.OpenMoblixBanner(x, y);
	}
	
	public static void OpenMoblixBanner(int x, int y, int width, int height)
	{
		if( DisableMobclix )
			return;
		
		Init();
		
		if( mDelegate == null )
			return;
		
		mDelegate.OpenMoblixBanner(x, y, width, height);
	}
	
	public static void CloseMobclixBanner()
	{
		if( DisableMobclix )
			return;
		
		Init();
		
		if( mDelegate == null )
			return;
		
		mDelegate.CloseMobclixBanner();
	}
}
