using UnityEngine;

/// <summary>
/// The player's coins, kept in PlayerPrefs, and what a run hands on to the end screen.
/// </summary>
public static class UserManager
{
	public static bool NewGame;
	public static int LastDistance;
	public static bool DistanceToAdd;
	public static bool CoinsToAdd;
	public static int LastReward;
	public static int LastScore;

	public static int GetCoins()
	{
		return PlayerPrefs.GetInt("COINS");
	}

	public static void AddCoins(int coins)
	{
		PlayerPrefs.SetInt("COINS", GetCoins() + coins);
	}

	public static void Buy(int price)
	{
		AddCoins(-price);
	}

	/// <summary>
	/// True when the coins cover the price. Otherwise shows the "not enough coins" popup, whose two
	/// buttons run onNo and onGetCoins.
	/// </summary>
	public static bool CheckCanBuyWithPopup(int price, PopupManager.PopupCallback onNo, PopupManager.PopupCallback onGetCoins)
	{
		if (GetCoins() >= price)
		{
			return true;
		}
		PopupManager.Show("TXT_TITLE_POPUP_NO_COINS", new object[]{"TXT_POPUP_NO_COINS"}, new string[]{"NO", "TXT_GET_COINS"},
			new PopupManager.PopupCallback[]{onNo, onGetCoins}, 0, PopupManager.PopupType.Text);
		return false;
	}
}
