/*
 * Checks whether a low-credits special offer applies to the user's current credits and, if one is
 * active, loads and queues its dialog, optionally with an image downloaded from the offer's URL.
 * With AutoComplete off, each path calls Complete itself: when no offer is found, when the image
 * download fails, when no dialog could be created, or when the queued dialog is closed.
 */
using UnityEngine;
using System.Collections;
using Engine;

/// <summary>
/// Attempt to display a special offer dialog now.
/// </summary>
public class SpecialOfferOnSpinResultOperation : MachineViewOperation
{
    private User User;

    private SpecialOfferDialog SpecialOfferDialog;

    public SpecialOfferOnSpinResultOperation(SimpleMachineView view, User user)
        : base(view)
    {
        Skippable = false;
        AutoComplete = false;
        User = user;
    }

    protected override IEnumerator Process()
    {
        // If we can't fetch a special offer, just complete the operation silently.
        LowCreditsTriggerParams lowCreditParams = new LowCreditsTriggerParams(User.Credits);
        // Notifications are scheduled before the offer lookup, whether or not an offer is
        // returned.
        IncentiveManager.Instance.ScheduleTriggeredNotifications<LowCreditsTrigger, LowCreditsTriggerParams>(lowCreditParams);
        SpecialOffer offer = SpecialOfferManager.Instance.GetActiveOffer<LowCreditsTrigger, LowCreditsTriggerParams>(lowCreditParams);

        if (offer == null)
        {
            Complete();
            yield break;
        }

        SpecialOfferDialog = null;

        yield return SpecialOfferDialog.LoadSpecialOfferDialog(offer);

        if (!string.IsNullOrEmpty(offer.ImageURL))
        {
            WWW www = new WWW(offer.ImageURL);
            yield return www;
            // The texture is read once, as each read makes a new one, and the download is then
            // released.
            Texture2D image = string.IsNullOrEmpty(www.error) ? www.texture : null;
            www.Dispose();

            // A failed download ends the operation with no dialog at all, rather than showing the
            // dialog without its image.
            if (image == null)
            {
                Complete();
                yield break;
            }
            else
            {
                SpecialOfferDialog = View.Root.UI.DialogManager.CreateDialog<SpecialOfferDialog>(offer.PrefabName, "DialogPrefabs/");
                if (SpecialOfferDialog != null)
                {
                    SpecialOfferDialog.Initialize(offer, null, image);
                }
            }
        }
        else
        {
            SpecialOfferDialog = View.Root.UI.DialogManager.CreateDialog<SpecialOfferDialog>(offer.PrefabName, "DialogPrefabs/");
            if (SpecialOfferDialog != null)
            {
                SpecialOfferDialog.Initialize(offer, null, null);
            }
        }

        if (SpecialOfferDialog != null)
        {
            View.Root.UI.DialogManager.Queue(SpecialOfferDialog);
            // The operation stays open while the dialog waits in the queue and is shown; only its
            // close event finishes it.
            SpecialOfferDialog.OnDialogClosed += OnSpecialOfferDialogClosed;
        }
        else
        {
            Complete();
        }
    }

    protected void OnSpecialOfferDialogClosed()
    {
        // Unsubscribing first keeps a later close event on the same dialog from calling Complete a
        // second time.
        SpecialOfferDialog.OnDialogClosed -= OnSpecialOfferDialogClosed;
        Complete();
    }
}
