/*
 * Adds an icon sprite reference, set from outside, to BaseButton without adding behaviour.
 */
using UnityEngine;

public class BaseButtonComp : BaseButton
{
    #region Members

    public tk2dSprite iconSprite;
    #endregion

    #region Public Methods

    #endregion
}
