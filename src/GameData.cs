/*
 * Holds the player's saved progress and settings (chosen car, money, coins, ad flag, rating flag,
 * free-coin timestamps) in a singleton, loading them from PlayerPrefs in Awake and writing them
 * back in Save. Every change path (SetCar, AddMoney, the totalCoins setter, Load and Save) ends in
 * GameDataChanged, which fires the gameDataChanged callback so listeners can refresh. Free-coin
 * timers compare DateTime file-time ticks that are stored as strings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Purchasing;
using WelbeVel;
using WelbeVel.IAP;
using WelbeVel.Serialize;

public class GameData : Singleton<GameData>
{
    [Header("GamePlay")]
    public CarPlayer[] cars;

    public int currentCarNumber;
    public string highScorePrefix;

	[Header("Controls")]
	public int invertControls;
    public bool vibration;

	[Header("Account")]
	public int totalmoney;

    public List<int> purchasedCars = new List<int>();

    /// <summary>
    /// Starts at 5, but Load replaces it with the stored value, which also defaults to 5.
    /// </summary>
    int _totalCoints = 5;
    public int totalCoins
    {
        get
        {
            return _totalCoints;
        }
        set
        {
            // Negative results are clamped, so taking 10 from 4 stores 0. Each set is written to
            // PlayerPrefs at once and then announced.
            _totalCoints = Mathf.Max(value, 0);
            PlayerPrefs.SetInt("totalCoints", _totalCoints);
            GameDataChanged();
        }
    }

    /// <summary>
    /// A single delegate that is null when nothing is listening, which GameDataChanged checks
    /// before calling it.
    /// </summary>
    public Action gameDataChanged;
    public bool noAds;
    /// <summary>
    /// File-time ticks in 100 ns units. These are 0 when never stored or unparsable, which makes
    /// the first time check pass.
    /// </summary>
    long freeCoinsDate;
    long randomCoinDate;
    int rateMeCount;
    public bool gameGotRated;

    [Header("Names")]
	public string mainMenuSceneName = "MainMenu";
	public string gameSceneName = "ParkingGame";

    public void SetCar(int value) {
        currentCarNumber = value;
        GameDataChanged();
    }

    public void AddMoney(int value)
    {
        totalmoney += value;
		// A negative value spends money and the total never drops below zero; for example, 100
		// plus -150 leaves 0.
		totalmoney = Mathf.Max(totalmoney,0);
		PlayerPrefs.SetInt ("totalmoney", totalmoney);
		GameDataChanged ();
    }

	public void GameDataChanged()
    {
        if (gameDataChanged != null)
        {
			gameDataChanged();
        }
    }
	protected override void Awake()
    {
        base.Awake();   
        Load();
        // Checks the daily top-up at once and then every 600 seconds while this object lives.
        InvokeRepeating("GetFreeCoints", 0f, 600f);
        // Runs after Load so the ad setting reflects the stored noAds flag.
        LoadingScreen.instance.EnableAd = !noAds;
	 }

	void GetFreeCoints()
	{
		// ToFileTime ticks share their unit with TimeSpan.TicksPerDay, so this means more than one
		// day since the last grant. The grant only tops up to 3: a balance of 1 becomes 3, while 5
		// stays 5, but the date is reset either way.
		if (freeCoinsDate + TimeSpan.TicksPerDay < DateTime.Now.ToFileTime())        {
			freeCoinsDate = DateTime.Now.ToFileTime();
			PlayerPrefs.SetString("freeCoinsDate", freeCoinsDate.ToString ());
            if (totalCoins < 3)
            {
                totalCoins = 3;
            }
        }
	}

	/// <summary>
	/// True once more than an hour has passed since the last AddFreeCoin and the balance is below
	/// 80.
	/// </summary>
	public bool LastTimeFreeCoin()
    {
        if (randomCoinDate + TimeSpan.TicksPerHour < DateTime.Now.ToFileTime() && totalCoins < 80)
        {
            return true;
        }
        return false;
    }

	public void AddFreeCoin()
    {
        // The time is recorded before the coin is added, so LastTimeFreeCoin returns false for the
        // next hour.
        randomCoinDate = DateTime.Now.ToFileTime();
        PlayerPrefs.SetString("randomCoinDate", randomCoinDate.ToString()) ;
        ++totalCoins;
    }

    public void Load()
    {
        // Falls back to an empty list when the deserializer yields null.
        purchasedCars = SerializeToString.XmlDeserializeFromString<List<int>> (PlayerPrefs.GetString ("PurchasedCars")) ?? new List<int>();
        currentCarNumber = PlayerPrefs.GetInt("currentCarNumber", 0);
		invertControls = PlayerPrefs.GetInt("invertControls", 0);
        totalmoney = PlayerPrefs.GetInt("totalmoney", 0);
        noAds = PlayerPrefs.GetInt("noAds", 0) == 1;
        // Goes through the setter, so the value is clamped, written back and announced before the
        // remaining fields are loaded.
        totalCoins = PlayerPrefs.GetInt("totalCoints", 5);
		// When the key is missing or not a number, TryParse leaves 0.
		long.TryParse(PlayerPrefs.GetString ("freeCoinsDate", string.Empty), out freeCoinsDate);
		long.TryParse(PlayerPrefs.GetString("randomCoinDate", string.Empty), out randomCoinDate);
        // Stored as the text "True" or "False"; it defaults to true when absent.
        bool.TryParse(PlayerPrefs.GetString("vibration", bool.TrueString), out vibration);
        gameGotRated = PlayerPrefs.GetInt("gameGotRated", 0) == 1;
        GameDataChanged();
    }

    /// <summary>
    /// The free-coin timestamps are not written here because they are saved at the moment they
    /// change.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetString("PurchasedCars", SerializeToString.XmlSerializeToString(purchasedCars));
        PlayerPrefs.SetInt("currentCarNumber", currentCarNumber);
        PlayerPrefs.SetInt("invertControls", invertControls);
        PlayerPrefs.SetInt("totalmoney", totalmoney);
        PlayerPrefs.SetInt("noAds", Convert.ToInt32(noAds));
        PlayerPrefs.SetInt("totalCoints", totalCoins);
        PlayerPrefs.SetString("vibration", vibration.ToString());
        PlayerPrefs.SetInt("gameGotRated", Convert.ToInt32(gameGotRated));
        GameDataChanged();
    }
}
