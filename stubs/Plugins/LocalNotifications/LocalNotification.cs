// Stand-in for the device's local notifications: keeps and prints what is scheduled.
using System;
using System.Collections.Generic;

namespace LocalNotifications {

	/// <summary>
	/// The reminders the device would show, each at its time; scheduling an id again replaces it.
	/// </summary>
	public static class LocalNotification {

		public class Entry {
			public int Id;
			public DateTime FireTime;
			public string Title;
			public string Text;
		}

		public static List<Entry> Scheduled = new List<Entry>();

		public static void CancelAll() {
			if (Scheduled.Count > 0) {
				Console.WriteLine("Notifications cancelled: " + Scheduled.Count);
			}
			Scheduled.Clear();
		}

		public static void Schedule(int id, DateTime fireTime, string title, string text) {
			Scheduled.RemoveAll(e => e.Id == id);
			Scheduled.Add(new Entry { Id = id, FireTime = fireTime, Title = title, Text = text });
			Console.WriteLine("Notification scheduled: " + title + " - " + text + " at " + fireTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"));
		}
	}
}
