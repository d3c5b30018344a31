using Xunit;

/// <summary>The saved keys that PlayerPrefsManager writes are read back after a restart.</summary>
public class SaveTests {

	[Fact]
	public void BoughtCarMoneyAndOptionsHoldAfterRestart() {
		GameRun.FreshEngine();
		Assert.Equal(PlayerPrefsManager.initialMoney, PlayerPrefsManager.PlayerMoney);

		PlayerPrefsManager.PlayerMoney = 321;
		PlayerPrefsManager.enableMusic = false;
		StatsCars.SetCarBought(2, true);
		StatsCars.UpgradeTimesSpeed[2] = 2;
		StatsCars.PlayerCarColor[2] = 4;
		PlayerPrefsManager.PlayerColorLocked_2[4] = false;
		PlayerPrefsManager.BoughtSomething();
		StatsCars.SetCarBought(2, false);
		PlayerPrefsManager.PlayerMoney = 0;

		GameRun.Restart();
		Assert.Equal(321, PlayerPrefsManager.PlayerMoney);
		Assert.False(PlayerPrefsManager.enableMusic);
		Assert.True(StatsCars.GetCarBought(2));
		Assert.Equal(2, StatsCars.UpgradeTimesSpeed[2]);
		Assert.Equal(4, StatsCars.PlayerCarColor[2]);
		Assert.False(PlayerPrefsManager.PlayerColorLocked_2[4]);
		Assert.True(PlayerPrefsManager.PlayerColorLocked_2[3]);
	}
}
