/*
 * Screen that passes Start and Update straight to the base screen and adds no behaviour.
 */
using UnityEngine;

public class Screen_CurrencyStore : IBaseScreen
{
    #region public interface
    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }
    #endregion
}
