/// <summary>
/// Receiver of FuriousSoaring's results. Panels derive from it, override the results they care
/// about and register with FuriousSoaring.AddDelegate; every registered delegate gets every result.
/// </summary>
public class FuriousSoaringDelegate
{
    public virtual void Furious_OnLoginComplete(bool success, string error, SoaringDictionary data)
    {
    }

    public virtual void Furious_OnNewUserNameComplete(bool success, string error, string userName)
    {
    }

    public virtual void Furious_OnRetrieveInviteCodeComplete(bool success, string error, string code)
    {
    }

    public virtual void Furious_OnUpdateUserNameComplete(bool success, string error, SoaringDictionary data)
    {
    }

    public virtual void Furious_OnAddFriendComplete(bool success, string error, SoaringDictionary data)
    {
    }

    public virtual void Furious_OnApplyInviteCodeComplete(bool success, string error, SoaringDictionary data)
    {
    }

    public virtual void Furious_OnUpdateFriendsListComplete(bool success, string error, SoaringDictionary data, SoaringUser[] friends)
    {
    }

    public virtual void Furious_OnCheckUserRewards(bool success, string error, SoaringArray rewards)
    {
    }

    public virtual void Furious_OnRetrieveRaceComplete(bool success, string error, SoaringArray data)
    {
    }
}
