// Stands in for the Android local notifications plug-in: keeps the scheduled notifications in a list a host can read and prints each change.
using System.Collections.Generic;
using UnityEngine;

public class UnityAndroidLocalNotifications
{
	public class Notification
	{
		public readonly int id;
		/// <summary>Seconds from scheduling until it is shown.</summary>
		public readonly long delay;
		public readonly string title;
		public readonly string text;

		public Notification(int id, long delay, string title, string text)
		{
			this.id = id;
			this.delay = delay;
			this.title = title;
			this.text = text;
		}
	}

	public static readonly List<Notification> Scheduled = new List<Notification>();

	/// <summary>A notification sent again under the same id replaces the earlier one.</summary>
	public static void SendNotification(int id, long delay, string title, string text)
	{
		Scheduled.RemoveAll(n => n.id == id);
		Scheduled.Add(new Notification(id, delay, title, text));
		Debug.Log(string.Format("Notification {0} scheduled in {1} s: {2} - {3}", id, delay, title, text));
	}

	public static void CancelNotification(int id)
	{
		if (Scheduled.RemoveAll(n => n.id == id) > 0)
			Debug.Log(string.Format("Notification {0} cancelled", id));
	}

	/// <summary>Nothing is ever shown here, so the status bar is already empty.</summary>
	public static void RemoveAllNotificationsFromStatusbar()
	{
		Debug.Log("Notifications removed from the status bar");
	}
}
