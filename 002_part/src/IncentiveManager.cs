using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's notifications. There is no notification service here: a scheduled notification is
/// recorded and logged, and nothing is sent.
/// </summary>
public class IncentiveManager
{
    private static IncentiveManager instance;

    public static IncentiveManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new IncentiveManager();
            }
            return instance;
        }
    }

    public List<string> ScheduledNotifications { get; private set; } = new List<string>();

    /// <summary>
    /// Schedules the notifications of the trigger's offers that fire now.
    /// </summary>
    public void ScheduleTriggeredNotifications<TTrigger, TParams>(TParams p)
    {
        foreach (SpecialOffer offer in SpecialOfferManager.Instance.GetFiringOffers<TTrigger, TParams>(p))
        {
            if (!string.IsNullOrEmpty(offer.Notification) && !ScheduledNotifications.Contains(offer.Notification))
            {
                ScheduledNotifications.Add(offer.Notification);
                Debug.Log("Notification scheduled: " + offer.Notification);
            }
        }
    }
}
