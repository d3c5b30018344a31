using System;
using LocalNotifications;

/// <summary>
/// Replaces the device's local reminders with one for a full tank and one for a ready gift,
/// timed from TimeStampManager's clocks; nothing is scheduled for what is already full or ready.
/// </summary>
public static class NotificationManager {

	public static void SetReminderNotifications() {
		LocalNotification.CancelAll();

		double fuelSeconds = TimeStampManager.SecondsToFullFuel();
		if (fuelSeconds > 0) {
			LocalNotification.Schedule(1, DateTime.UtcNow.AddSeconds(fuelSeconds), "Tank full!", "Your fuel is refilled, come back and race.");
		}

		double giftSeconds = TimeStampManager.SecondsToGift();
		if (giftSeconds > 0) {
			LocalNotification.Schedule(2, DateTime.UtcNow.AddSeconds(giftSeconds), "Free gift!", "Your gift is ready, come and get it.");
		}
	}
}
