/*
 * Overrides the banner delegate's init, open and close calls with empty bodies, so they have no
 * effect.
 */
using UnityEngine;

public class MobclixIOS : Mobclix.MobclixDelegate
{
    #region overrides

    public override void Init()
    {

    }

    public override void OpenMoblixBanner()
    {
        
    }

    public override void CloseMobclixBanner()
    {
        
    }

    #endregion
}
