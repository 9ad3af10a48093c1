// The dialog templates: one per DialogManager.DialogTypes, holding its IDialog class (filled by
// the generic placeholder rule) and its IDialogButton children, named after their action
// (Button1, Button2, ...). A dialog has as many buttons as its callers handle.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DialogTypes = DialogManager.DialogTypes;

static class Dialogs
{
    static readonly Dictionary<DialogTypes, Type> Classes = new Dictionary<DialogTypes, Type>
    {
        { DialogTypes.PurchaseDialog, typeof(PurchaseDialog) }, { DialogTypes.ChooseCountry, typeof(IDialog) },
        { DialogTypes.AddFriend, typeof(FriendDialog) }, { DialogTypes.RemoveFriend, typeof(FriendDialog) },
        { DialogTypes.Tune, typeof(TuneDialog) }, { DialogTypes.TuneSave, typeof(TuneDialog) },
        { DialogTypes.Sale, typeof(SellDialog) }, { DialogTypes.Sell, typeof(SellDialog) },
        { DialogTypes.Notification, typeof(NotificationDialog) }, { DialogTypes.ChangeName, typeof(ChangeNameDialog) },
        { DialogTypes.TwoBtnNotification, typeof(TwoBtnNotificationDialog) }, { DialogTypes.NoBtnNotification, typeof(NoBtnNotificationDialog) },
        { DialogTypes.GuideNotification, typeof(GuideNotificationDialog) }, { DialogTypes.GuideUpgradeOffer, typeof(GuideUpgradeOfferDialog) },
        { DialogTypes.GuideCarOffer, typeof(GuideCarOfferDialog) }, { DialogTypes.GuideMoneyOffer, typeof(GuideMoneyOfferDialog) }
    };

    // Load and save tune: Stock, A, B, C and a close button; two buttons where not listed.
    static readonly Dictionary<DialogTypes, int> Buttons = new Dictionary<DialogTypes, int>
    {
        { DialogTypes.NoBtnNotification, 0 }, { DialogTypes.Notification, 1 }, { DialogTypes.GuideNotification, 1 },
        { DialogTypes.Tune, 5 }, { DialogTypes.TuneSave, 5 }
    };

    public static IDialog[] Build(GameObject holder)
    {
        return Enum.GetValues(typeof(DialogTypes)).Cast<DialogTypes>().Select(type =>
        {
            IDialog dialog = (IDialog)Placeholders.Child(holder, type.ToString()).AddComponent(Classes[type]);
            dialog.m_pType = type;
            Placeholders.Fill(dialog);
            int count = Buttons.TryGetValue(type, out int n) ? n : 2;
            for (int i = 0; i < count; i++)
                Placeholders.Child<IDialogButton>(dialog.gameObject, ((IDialogButton.DialogButtonAction)i).ToString()).m_eAction = (IDialogButton.DialogButtonAction)i;
            return dialog;
        }).ToArray();
    }
}
