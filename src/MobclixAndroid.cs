/*
 * Android version of the banner delegate, which forwards banner requests to a Java class through
 * Unity's JNI bridge. Init must run first, because every other method returns without effect while
 * the class handle is null. Each open call turns debug output off and fetches the current Unity
 * activity. It then passes that activity as the context to the Java OpenBannerView method.
 */
using UnityEngine;

public class MobclixAndroid : Mobclix.MobclixDelegate
{
    #region members

    private AndroidJavaClass cls_Mobclix;

    #endregion

    #region overrides

    public override void Init()
    {
        cls_Mobclix = new AndroidJavaClass("com.quasadex.mobclix.Mobclix");
    }

    public void EnableDebug(bool b)
    {
        if (cls_Mobclix == null)
        {
            return;
        }
        cls_Mobclix.CallStatic("EnableDebug", b);
    }

    public override void OpenMoblixBanner()
    {
        if (cls_Mobclix == null)
        {
            return;
        }

        EnableDebug(false);

        // The using blocks dispose the temporary Java class and activity handles once the call
        // returns.
        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject context = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                cls_Mobclix.CallStatic("OpenBannerView", context);
            }
        }
    }

    public override void OpenMoblixBanner(int x, int y)
    {
        if (cls_Mobclix == null)
        {
            return;
        }

        EnableDebug(false);

        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject context = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // When only a position is given, -1 is passed for both width and height.
                cls_Mobclix.CallStatic("OpenBannerView", context, x, y, -1, -1);
            }
        }
    }

    public override void OpenMoblixBanner(int x, int y, int width, int height)
    {
        if (cls_Mobclix == null)
        {
            return;
        }

        EnableDebug(false);

        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject context = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                cls_Mobclix.CallStatic("OpenBannerView", context, x, y, width, height);
            }
        }
    }

    public override void CloseMobclixBanner()
    {
        if (cls_Mobclix == null)
        {
            return;
        }

        // Unlike the open calls, closing passes no activity context.
        cls_Mobclix.CallStatic("CloseBannerView");
    }

    #endregion
}
