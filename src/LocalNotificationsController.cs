/*
 * Schedules the game's local Android notifications and cancels them again through
 * UnityAndroidLocalNotifications. SetupNotifications runs three setup methods. Each one draws a
 * fresh id from GetNextNotificationId, stores it in a PlayerStats field and passes it, with a
 * localized title and message, to SendNotification. CancelAllNotifications later reads those three
 * stored ids back to cancel them.
 */
using UnityEngine;
using SmartLocalization;

public class LocalNotificationsController 
{
	public static void RegisterForLocalNotifications()
	{
		Debug.Log("RegisterForLocalNotificationTypes...");
	}

	public static void SetupNotifications()
	{
		Debug.Log("SetupNotifications...");

		SetupEnergyNotification();
		SetupBuildingConstructedNotification();
		SetupReminderNotification();
	}

	public static void CancelAllNotifications()
	{
		Debug.Log("CancelAllNotifications...");
		
		UnityAndroidLocalNotifications.RemoveAllNotificationsFromStatusbar();
		UnityAndroidLocalNotifications.CancelNotification((int)PlayerStats.Instance.NotifBuildingConstructedId);
		UnityAndroidLocalNotifications.CancelNotification((int)PlayerStats.Instance.NotifEnergyRefilledId);
		UnityAndroidLocalNotifications.CancelNotification((int)PlayerStats.Instance.NotifReminderId);
	}

	static void SetupEnergyNotification()
	{
		PlayerStats pData = PlayerStats.Instance;
		// The notification is scheduled only when energy is below half the global limit, and the
		// delay covers every missing point; e.g. a limit of 10 and energy 3 gives 3 < 5 and a
		// delay of 7 × EnergyGenerator.Interval.
		if (pData.Energy < (pData.EnergyGlobalLimit / 2))
		{
			PlayerStats.Instance.NotifEnergyRefilledId = GetNextNotificationId();
			int delay = (int)(EnergyGenerator.Interval * (pData.EnergyGlobalLimit - pData.Energy));
			string title = LanguageManager.Instance.GetTextValue("GAME_TITLE");
			string message = LanguageManager.Instance.GetTextValue("NOTIF_ENERGY_REFILLED");
			SendNotification((int)PlayerStats.Instance.NotifEnergyRefilledId, delay, title, message);
		}
	}

	static void SetupBuildingConstructedNotification()
	{
		int count = MapStateController.Instance.GetBuildingsCount();
		// Stops at the first building in ST_CONSTRUCTING, so when several are under construction
		// only one notification is sent, and NotifBuildingConstructedId holds its id.
		for (int idx = 0; idx < count; idx++)
		{
			Building building = MapStateController.Instance.GetBuildingByIdx(idx);
			if (building.CurrentState == Building.State.ST_CONSTRUCTING)
			{
				PlayerStats.Instance.NotifBuildingConstructedId = GetNextNotificationId();
				int delay = (int)building.GetOperationTimerRemainingTime();
				string title = LanguageManager.Instance.GetTextValue("GAME_TITLE");
				string message = LanguageManager.Instance.GetTextValue("NOTIF_BUILDING_CONSTRUCTED");
				SendNotification((int)PlayerStats.Instance.NotifBuildingConstructedId, delay, title, message);
				break;
			}
		}
	}

	static void SetupReminderNotification()
	{
		PlayerStats.Instance.NotifReminderId = GetNextNotificationId();
		int delay = 60 * 60 * 24; // 1 day
		string title = LanguageManager.Instance.GetTextValue("GAME_TITLE");
		string message = LanguageManager.Instance.GetTextValue("NOTIF_REMINDER");
		SendNotification((int)PlayerStats.Instance.NotifReminderId, delay, title, message);
	}

	static void SendNotification(int id, long delay, string title, string message)
	{
		UnityAndroidLocalNotifications.SendNotification(id, delay, title, message);
	}

	static int GetNextNotificationId()
	{
		PlayerStats stats = PlayerStats.Instance;

		// Pre-increments the persisted counter, so each call returns one past the last id handed
		// out; e.g. 4 after 3.
		return (int)(++stats.NotifLastId);
	}
}
