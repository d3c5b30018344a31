using System;
using UnityEngine;

/// <summary>
/// Fuel and gift clocks on real dates: one fuel unit comes back every SecondsPerFuel up to
/// FuelMax, and a gift is ready every GiftHours. Stamps are kept in PlayerPrefs as UTC ticks.
/// </summary>
public static class TimeStampManager {

	public static int PlayerFuel;
	public static int FuelMax = 6;
	public static int SecondsPerFuel = 600;
	public static int GiftHours = 12;

	private static DateTime fuelStamp;	// when the unit being refilled started
	private static DateTime giftStamp;	// when the last gift was given

	/// <summary>
	/// Adds the units refilled since the last stamp and returns the time to the next unit as
	/// "mm:ss", or "FULL" with a full tank.
	/// </summary>
	public static string RetrieveTimeFuel() {
		DateTime now = DateTime.UtcNow;
		if (PlayerFuel >= FuelMax) {
			fuelStamp = now;
			return "FULL";
		}
		int units = (int)((now - fuelStamp).TotalSeconds / SecondsPerFuel);
		if (units > 0) {
			PlayerFuel = Math.Min(FuelMax, PlayerFuel + units);
			fuelStamp = fuelStamp.AddSeconds(units * SecondsPerFuel);
			SaveStatus();
			if (PlayerFuel >= FuelMax) {
				fuelStamp = now;
				return "FULL";
			}
		}
		TimeSpan left = fuelStamp.AddSeconds(SecondsPerFuel) - now;
		return ((int)left.TotalMinutes).ToString("00") + ":" + left.Seconds.ToString("00");
	}

	/// <summary>
	/// Spends one unit; a full tank starts its refill clock now.
	/// </summary>
	public static void ConsumeFuel() {
		RetrieveTimeFuel();
		if (PlayerFuel > 0) {
			PlayerFuel--;
		}
		SaveStatus();
	}

	public static bool CheckTimeGift() {
		return DateTime.UtcNow >= giftStamp.AddHours(GiftHours);
	}

	/// <summary>
	/// "READY!" when the gift is due, else the time left as "hh:mm:ss".
	/// </summary>
	public static string RetrieveTimeGift() {
		if (CheckTimeGift()) {
			return "READY!";
		}
		TimeSpan left = giftStamp.AddHours(GiftHours) - DateTime.UtcNow;
		return ((int)left.TotalHours).ToString("00") + ":" + left.Minutes.ToString("00") + ":" + left.Seconds.ToString("00");
	}

	/// <summary>
	/// Pays the gift, saves and restarts the gift clock.
	/// </summary>
	public static void GiveGift(int _money) {
		PlayerPrefsManager.PlayerMoney += _money;
		giftStamp = DateTime.UtcNow;
		SaveStatus();
		PlayerPrefsManager.ReceivedMoney();
	}

	/// <summary>
	/// Seconds until the tank is full (0 when full) and until the gift is ready (0 when ready).
	/// </summary>
	public static double SecondsToFullFuel() {
		RetrieveTimeFuel();
		if (PlayerFuel >= FuelMax) {
			return 0;
		}
		return (fuelStamp.AddSeconds(SecondsPerFuel * (FuelMax - PlayerFuel)) - DateTime.UtcNow).TotalSeconds;
	}

	public static double SecondsToGift() {
		return Math.Max(0, (giftStamp.AddHours(GiftHours) - DateTime.UtcNow).TotalSeconds);
	}

	public static void SaveStatus() {
		PlayerPrefs.SetInt("PlayerFuel", PlayerFuel);
		PlayerPrefs.SetString("FuelStamp", fuelStamp.Ticks.ToString());
		PlayerPrefs.SetString("GiftStamp", giftStamp.Ticks.ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A fresh save starts with a full tank and the gift ready.
	/// </summary>
	public static void LoadStatus() {
		PlayerFuel = PlayerPrefs.GetInt("PlayerFuel", FuelMax);
		fuelStamp = ReadStamp("FuelStamp", DateTime.UtcNow);
		giftStamp = ReadStamp("GiftStamp", DateTime.MinValue);
		RetrieveTimeFuel();
	}

	private static DateTime ReadStamp(string _key, DateTime _default) {
		string ticks = PlayerPrefs.GetString(_key, string.Empty);
		if (ticks == string.Empty) {
			return _default;
		}
		return new DateTime(long.Parse(ticks), DateTimeKind.Utc);
	}
}
