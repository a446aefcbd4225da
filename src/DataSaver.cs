/*
 * Keeps the player's progress on disk and runs the interstitial ad flow at startup. One DataSaver
 * survives scene loads. Its Start moves a legacy PlayerSaveData file into the new
 * NewPlayerSaveData format, or loads the new file, or writes a first save. PlayerData is the live
 * profile held by MultiplayerParams.Instance.localPlayer, and many of its mutators save at once
 * through DataSaver.Instance. NewPlayerSaveData fills itself from that local player and from
 * DataSaver.Instance.rate, so the instance and its rate must be set before any save. For ads, an
 * AdMob interstitial is shown as soon as it loads and retried on failure, after which a Heyzap
 * fetch or a Tapdaq load follows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SaveGameFree;
using UnityEngine;
using Heyzap;
using SimpleJSON;
using GoogleMobileAds.Api;

/// <summary>
/// Singleton component. Awake must run before any PlayerData mutator saves, because those go
/// through Instance.
/// </summary>
public class DataSaver : MonoBehaviour
{
    /// <summary>
    /// The single snapshot that every SavePlayerData call overwrites and serializes; Start replaces
    /// it with the loaded file when one exists.
    /// </summary>
    public NewPlayerSaveData playerSaveData;
    private static DataSaver _instance;
    public bool _mustShowAd;
    /// <summary>
    /// Read by NewPlayerSaveData.SetRate on every save, so it must be non-null before
    /// SavePlayerData runs; Start assigns it on every branch before saving.
    /// </summary>
    public RateManager rate;
    private InterstitialAd interstitial;
    /// <summary>
    /// Counts AdMob reload attempts: the first failure reloads with the count at 0, and the fourth
    /// failure, seen with the count at 3, stops retrying, so at most four loads are made.
    /// </summary>
    private int adMobFetchCounter;
    private string filename = "gamesave";
    /// <summary>
    /// Legacy save name; a file under it is read once as PlayerSaveData and then deleted.
    /// </summary>
    private string oldFileName = "GEIMSEIF";

    public static DataSaver Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Only the first instance sets up the ad SDKs and the Saver callbacks. Callbacks are
    /// subscribed before Saver.InitializeDefault, so events raised during setup are already logged.
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
        {
            adMobFetchCounter = 0;
            MobileAds.Initialize("ADMOB_APP_ID");
            Tapdaq.AdManager.Init();
            _mustShowAd = true;
            _instance = this;
            DontDestroyOnLoad(gameObject);
            Saver.OnSaved += OnSavedData;
            Saver.OnLoaded += OnLoadedData;
            Tapdaq.TDCallbacks.TapdaqConfigLoaded += OnTapdaqConfigLoaded;
            Saver.InitializeDefault();
        }
        else if (_instance != this)
        {
            // Copies created when a scene with this object loads again are removed, so the ad
            // setup and the subscriptions happen once.
            Destroy(gameObject);
        }
    }

    private void OnDisable()
    {
        Saver.OnSaved -= OnSavedData;
        Saver.OnLoaded -= OnLoadedData;
        Tapdaq.TDCallbacks.TapdaqConfigLoaded -= OnTapdaqConfigLoaded;
    }

    private void OnTapdaqConfigLoaded()
    {
        Debug.Log("Tapdaq loaded");
        // More-apps content is requested only when the SDK reports itself initialised; otherwise
        // this is only logged.
        if (Tapdaq.AdManager.IsInitialised())
        {
            Tapdaq.AdManager.LoadMoreApps();
            Debug.Log("Tapdaq Initialized");
        }
        else
        {
            Debug.Log("Tapdaq not initialized");
        }
    }

    /// <summary>
    /// Save loading order: an old-format file is read into the local player, written in the new
    /// format and deleted, so the migration runs once. Otherwise the new file is loaded, and if no
    /// file exists, a first save is written from the default player.
    /// </summary>
    private void Start()
    {
        HeyzapAds.Start("HEYZAP_PUBLISHER_ID", 1);
        // A fresh snapshot gives SavePlayerData a target even when no file is loaded.
        playerSaveData = new NewPlayerSaveData();

        string path = Saver.GetFilePath(oldFileName, PathType.PersistentDataPath);
        if (File.Exists(path))
        {
            PlayerSaveData oldSaveData = Saver.Load<PlayerSaveData>(oldFileName, PathType.PersistentDataPath);
            // The old data goes straight into the local player; the snapshot stays at its defaults
            // until the save below refills it.
            MultiplayerParams.Instance.LoadLocalPlayer(oldSaveData);
            Debug.Log("Deleting Old DataSave...");
            File.Delete(path);
            // The legacy format has no rate, and SetRate reads this field during the save that
            // follows, so it is created first.
            rate = new RateManager(DateTime.UtcNow, false, false);
            SavePlayerData(ref MultiplayerParams.Instance.localPlayer);
        }
        else
        {
            path = Saver.GetFilePath(filename, PathType.PersistentDataPath);
            if (File.Exists(path))
            {
                playerSaveData = Saver.Load<NewPlayerSaveData>(filename, PathType.PersistentDataPath);
                MultiplayerParams.Instance.LoadLocalPlayer(playerSaveData);
                // A new-format file saved without a rate deserializes with this field null, so a
                // fresh RateManager is used instead.
                if (playerSaveData.rate != null)
                {
                    Debug.Log("Rate loaded");
                    rate = playerSaveData.rate.ToRateManager();
                }
                else
                {
                    rate = new RateManager(DateTime.UtcNow, false, false);
                }
            }
            else
            {
                Debug.Log("SaveFile not found");
                rate = new RateManager(DateTime.UtcNow, false, false);
                // With no file present, the default local player is written, so the next launch
                // takes the load branch.
                SavePlayerData(ref MultiplayerParams.Instance.localPlayer);
            }
        }

        // These UI updates run only after loading, so the name and rate they show come from the
        // saved data; the canvases are found by name, so renaming them breaks this.
        TopBarScript.instance.UpdatePlayerName();
        GameObject.Find("Canvas-TopBar").GetComponent<RateUIManager>().SetRate();
        GameObject.Find("Canvas-Main").GetComponent<GameSystem>().HideLoadingScreen();

        // The interstitial is requested only after loading, once the loading screen is hidden.
        interstitial = new InterstitialAd("ADMOB_INTERSTITIAL_UNIT_ID");
        interstitial.OnAdLoaded += HandleOnAdLoaded;
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        interstitial.OnAdOpening += HandleOnAdOpened;
        interstitial.OnAdClosed += HandleOnAdClosed;
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    /// <summary>
    /// Every successful load shows the ad at once; there is no separate step that decides when to
    /// show it.
    /// </summary>
    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        _mustShowAd = false;
        Debug.Log("HandleAdLoaded event received");
        interstitial.Show();
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleOnAdFailedToLoad: " + args.Message);
        // The counter is never reset here, so the retry limit covers the lifetime of this
        // interstitial.
        if (adMobFetchCounter < 3)
        {
            adMobFetchCounter++;
            AdRequest request = new AdRequest.Builder().Build();
            interstitial.LoadAd(request);
        }
        else
        {
            // Handlers are removed before Destroy, so the released ad raises nothing more here,
            // and Heyzap takes over as the fallback.
            interstitial.OnAdLoaded -= HandleOnAdLoaded;
            interstitial.OnAdFailedToLoad -= HandleOnAdFailedToLoad;
            interstitial.OnAdOpening -= HandleOnAdOpened;
            interstitial.OnAdClosed -= HandleOnAdClosed;
            interstitial.Destroy();
            HZInterstitialAd.Fetch();
        }
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        Debug.Log("HandleOnAdOpened");
        _mustShowAd = false;
        // Tells GameSystem that an ad is on screen.
        GameObject.Find("Canvas-Main").GetComponent<GameSystem>()._viewingAd = true;
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleOnAdClosed");
        // Same teardown as the give-up path. GameSystem is then asked to load a Tapdaq
        // interstitial with the argument "start".
        interstitial.OnAdLoaded -= HandleOnAdLoaded;
        interstitial.OnAdFailedToLoad -= HandleOnAdFailedToLoad;
        interstitial.OnAdOpening -= HandleOnAdOpened;
        interstitial.OnAdClosed -= HandleOnAdClosed;
        interstitial.Destroy();
        GameObject.Find("Canvas-Main").GetComponent<GameSystem>().LoadTapDaqInterstitial("start");
    }

    private void OnSavedData(object obj)
    {
        Debug.Log("Saved successfully: " + obj.ToString());
    }

    private void OnLoadedData(object obj)
    {
        Debug.Log("Loaded Successfully: " + obj.ToString());
    }

    /// <summary>
    /// Convenience overload for callers such as PlayerData mutators that have no reference to pass.
    /// </summary>
    public bool SavePlayerData()
    {
        return SavePlayerData(ref MultiplayerParams.Instance.localPlayer);
    }

    /// <summary>
    /// Only the name, chapa levels and formations come from playerData. Money, daily reward, last
    /// day and mission are read from MultiplayerParams.Instance.localPlayer by the Set methods, and
    /// the rate comes from this component. The selected chapa and formation go to PlayerPrefs, not
    /// to the file. It returns true even if the save fails.
    /// </summary>
    public bool SavePlayerData(ref PlayerData playerData)
    {
        playerSaveData.SetMoney();
        playerSaveData.playerName = playerData.GetPlayerName();

        List<int> chapas;
        // Both the getter and SetListaChapas copy the list, so the snapshot does not share lists
        // with the live player.
        playerData.GetAllChapas(out chapas);
        playerSaveData.SetListaChapas(chapas);

        List<bool> formations;
        playerData.GetAllFormations(out formations);
        playerSaveData.SetListaFormations(formations);

        playerSaveData.SetDailyReward();
        playerSaveData.SetLastDay();
        playerSaveData.SetMissionProgress();
        playerSaveData.SetRate();

        PlayerPrefs.SetInt("SelectedChapa", playerData.GetSelectedChapa());
        PlayerPrefs.SetInt("SelectedFormation", playerData.GetSelectedFormation());

        Saver.Save(playerSaveData, filename, PathType.PersistentDataPath);
        return true;
    }

    /// <summary>
    /// The local player is reset in memory either way, but the file is rewritten only if it exists;
    /// with no file, nothing is written until the next save.
    /// </summary>
    public void DeleteSaveData()
    {
        MultiplayerParams.Instance.localPlayer.DeleteAllProgress();
        string path = Saver.GetFilePath(filename, PathType.PersistentDataPath);
        if (File.Exists(path))
        {
            SavePlayerData(ref MultiplayerParams.Instance.localPlayer);
        }
    }
}

/// <summary>
/// Current save format, written by Saver. Chapa levels are a list indexed by chapa, and formations
/// are flags indexed by formation.
/// </summary>
[Serializable]
public class NewPlayerSaveData
{
	public List<int> chapas;
	public List<bool> formations;
	public bool _loggedwithfb;

    public int dailyReward;
    public int lastDay;
    public int mission;

    public int money;
    public int billetes;

    public SerializableRateManager rate;

    public string playerName = String.Empty;

	/// <summary>
	/// Leaves billetes at 0 and rate null; rate is filled only by SetRate during a save.
	/// </summary>
	public NewPlayerSaveData()
	{
		this.chapas = new List<int>();
		this.formations = new List<bool>();
		this._loggedwithfb = false;
        this.dailyReward = 0;
        this.lastDay = 0;
        money = mission = 0;
	}

	public NewPlayerSaveData(string name)
	{
		playerName = name;
        this.chapas = new List<int>();
		this.formations = new List<bool>();
		this._loggedwithfb = false;
        dailyReward = mission = money = 0;
	}

	public override string ToString()
	{
		return "Money: " + money;
	}

	public void SetListaChapas(List<int> listachapas)
	{
        this.chapas = new List<int>(listachapas);
	}

	public void SetListaFormations(List<bool> listaFormations)
	{
        this.formations = new List<bool>(listaFormations);
	}

    public void SetDailyReward()
    {
        this.dailyReward = MultiplayerParams.Instance.localPlayer.GetCurrentDailyReward();
    }
    public void SetLastDay()
    {
        this.lastDay = MultiplayerParams.Instance.localPlayer.GetLastDay();
    }

    /// <summary>
    /// Copies both currencies from the local player, not from the PlayerData being saved.
    /// </summary>
    public void SetMoney()
    {
        this.money = MultiplayerParams.Instance.localPlayer.GetPlayerCoins();
        this.billetes = MultiplayerParams.Instance.localPlayer.GetPlayerBilletes();
    }

    public void SetMissionProgress()
    {
        this.mission = MultiplayerParams.Instance.localPlayer.mission;
    }

    /// <summary>
    /// Needs DataSaver.Instance and its rate to be set; the wrapper is rebuilt on each save.
    /// </summary>
    public void SetRate()
    {
        rate = new SerializableRateManager(DataSaver.Instance.rate);
    }

}

/// <summary>
/// Legacy format, read only while Start migrates the old file.
/// </summary>
[Serializable]
public class PlayerSaveData
{
    public IntIntDictionary chapas;
    public List<bool> formations;
    public bool _loggedwithfb;
    public int dailyReward;
    public int lastDay;
    public List<bool> rewardsAvailable;
    public int mission;

    public int money;

    public string playerName = String.Empty;

    public PlayerSaveData()
    {
        this.chapas = new IntIntDictionary();
        this.formations = new List<bool>();
        this._loggedwithfb = false;
        this.dailyReward = 0;
        this.lastDay = 0;
        money = mission = 0;
        this.rewardsAvailable = new List<bool>();
    }

    public PlayerSaveData(string name)
    {
        playerName = name;
        this.chapas = new IntIntDictionary();
        this.formations = new List<bool>();
        this.rewardsAvailable = new List<bool>();
        this._loggedwithfb = false;
        dailyReward = mission = money = 0;
    }

    public override string ToString()
    {
        return "Last day: " + lastDay;
    }

    /// <summary>
    /// Keeps only nonzero levels, keyed by index; for example, [1, 0, 3] becomes {0: 1, 2: 3}.
    /// PlayerData.SetChapasUnlocked(IntIntDictionary) turns this back into a list.
    /// </summary>
    public void SetListaChapas(List<int> listachapas)
    {
        chapas = new IntIntDictionary();
        for (int i = 0; i < listachapas.Count; i++)
        {
            if (listachapas[i] != 0)
            {
                chapas.Add(i, listachapas[i]);
            }
        }
    }

    public void SetListaFormations(List<bool> listaFormations)
    {
        this.formations = new List<bool>(listaFormations);
    }

    public void SetRewardsAvailable(List<bool> rewards)
    {
        this.rewardsAvailable = new List<bool>(rewards);
    }
    public void SetDailyReward()
    {
        this.dailyReward = MultiplayerParams.Instance.localPlayer.GetCurrentDailyReward();
    }
    public void SetLastDay()
    {
        this.lastDay = MultiplayerParams.Instance.localPlayer.GetLastDay();
    }

    public void SetMoney()
    {
        this.money = MultiplayerParams.Instance.localPlayer.GetPlayerCoins();
    }

    public void SetMissionProgress()
    {
        this.mission = MultiplayerParams.Instance.localPlayer.mission;
    }






}

/// <summary>
/// Live profile of one player. The coin, billete, chapa, formation, reset and mission mutators
/// below save at once through DataSaver.Instance, while the plain setters do not.
/// </summary>
public class PlayerData
{
	public int id;
	public String name;
	public int coins;
	public int billetes;
	public int wongames;
	public int totalgames;
	public int goals;
	public int mission;

	private int selectedChapa;
	private int selectedFormation;
	private List<bool> unlockedFormations;
	private List<int> levelChapas;
	public bool _loggedWithfb;
    private int dailyReward;

    private int lastDay;

    /// <summary>
    /// Initial lengths of the chapa list (15) and the formation list (24) built by Init.
    /// </summary>
    int maxChapas;
    int maxFormations;
	/// <summary>
	/// An empty name becomes "Guest_" plus a random number from 0 to 799999. Coins are set to 500
	/// after being zeroed, so a new player starts with 500.
	/// </summary>
	public PlayerData (string name = "")
	{
        maxChapas = 15;
        maxFormations = 24;

		if (name == string.Empty) {
			this.name = "Guest_" + UnityEngine.Random.Range (0, 800000);
		} else {
			this.name = name;
		}
		this.selectedChapa = 0;
		this.selectedFormation = 0;

		coins = 0;
		billetes = 0;
		
		this._loggedWithfb = false;

	    coins = 500;

        Init();
	}
	/// <summary>
	/// int.Parse throws if any of these fields is not an integer. Init then resets chapa levels and
	/// formations to the defaults; the selection, daily reward and last day are left untouched.
	/// </summary>
	public void LoadFromJSON(JSONClass obj)
	{
		this.id = int.Parse(obj ["id"]);
		this.name = obj ["Name"];
		this.coins = int.Parse (obj ["Coins"]);
		this.billetes = int.Parse (obj ["Billetes"]);
		this.wongames =int.Parse (obj ["wongames"]);
		this.totalgames = int.Parse (obj ["totalgames"]);
		this.goals = int.Parse (obj ["goals"]);
		this.mission = int.Parse (obj ["mission"]);
		this._loggedWithfb = false;

        Init();

	}

	internal int GetCurrentDailyReward()
	{
		return this.dailyReward;
	}

    /// <summary>
    /// Replaces both lists: 15 chapas at level 0 except chapa 0 at level 1, and 24 formations
    /// locked except formations 0 and 1.
    /// </summary>
    void Init()
    {
        unlockedFormations = new List<bool>(maxFormations);
        levelChapas = new List<int>(maxChapas);

        for (int i = 0; i < maxChapas; i++)
        {
            this.levelChapas.Add(0);
        }

        for (int i = 0; i < maxFormations; i++)
        {
            this.unlockedFormations.Add(false);
        }

        this.levelChapas[0] = 1;
        this.unlockedFormations[0] = true;
        this.unlockedFormations[1] = true;
    }

    public string GetPlayerName()
    {
        return this.name;
    }

    public int GetSelectedChapa()
    {
        return this.selectedChapa;
    }

    public int GetSelectedFormation()
    {
        return this.selectedFormation;
    }

    public int GetPlayerCoins()
    {
        return this.coins;
    }

    public int GetPlayerBilletes()
    {
        return this.billetes;
    }

    public void GetAllChapas(out List<int> playerChapas)
    {
        playerChapas = new List<int>(levelChapas);
    }

    public void GetAllFormations(out List<bool> playerFormations)
    {
        playerFormations = new List<bool>(unlockedFormations);
    }

    /// <summary>
    /// Indexes past the end of the list count as level 0 rather than throwing.
    /// </summary>
    public int GetChapaLevel(int chapaIndex)
    {
        if (chapaIndex < this.levelChapas.Count)
        {
            return this.levelChapas[chapaIndex];
        }
        return 0;
    }

    /// <summary>
    /// Indexes the list directly, so selectedChapa must be below its length.
    /// </summary>
    public int GetSelectedChapaLevel()
    {
        return this.levelChapas[selectedChapa];
    }

    public bool IsFormationUnlocked(int formationIndex)
    {
        if (formationIndex < this.unlockedFormations.Count)
        {
            return this.unlockedFormations[formationIndex];
        }
        return false;
    }

    internal int GetDBIndex()
    {
        return id;
    }

    internal int GetMission()
    {
        return mission;
    }

    internal int GetLastDay()
    {
        return lastDay;
    }


    internal void SetDailyReward(int dailyReward)
    {
        this.dailyReward = dailyReward;
    }

    internal void SetLastDay(int lastDay)
    {
        this.lastDay = lastDay;
    }

    /// <summary>
    /// Stores the day of year (1 to 366) from the online clock, not the device clock.
    /// </summary>
    internal void SetLastDayAsToday()
    {
        this.lastDay = GlobalDataTime.GetOnlineDateTime().DayOfYear;
    }

    /// <summary>
    /// Gives a new guest name, sets every chapa to 0 and locks every formation, then unlocks
    /// formation 0 only. Coins, billetes, mission and the selected formation are kept. It does not
    /// save.
    /// </summary>
    internal void DeleteAllProgress()
    {
        this.name = "Guest_" + UnityEngine.Random.Range(0, 800000);
        for (int i = 0; i < this.levelChapas.Count; i++)
        {
            this.levelChapas[i] = 0;
        }

        for (int i = 0; i < this.unlockedFormations.Count; i++)
        {
            this.unlockedFormations[i] = false;
        }
        this.selectedChapa = 0;
        this.unlockedFormations[0] = true;

        this.lastDay = 0;
        this.dailyReward = 0;
    }

    /// <summary>
    /// The list grows to hold keys past its current length.
    /// </summary>
    internal void SetChapasUnlocked(IntIntDictionary chapas)
    {
        // For example, the pairs {0: 1, 17: 2} applied to a 15-entry list grow it to 18 entries,
        // with index 17 set to 2.
        foreach (KeyValuePair<int, int> chapa in chapas)
        {
            while (this.levelChapas.Count <= chapa.Key) this.levelChapas.Add(0);
            this.levelChapas[chapa.Key] = chapa.Value;
        }
    }

    /// <summary>
    /// The list length then follows the input rather than the 15 that Init builds.
    /// </summary>
    internal void SetChapasUnlocked(List<int> chapas)
    {
        this.levelChapas = new List<int>(chapas);
    }

    /// <summary>
    /// Starts at index 2, so the two default formations keep their values. It copies only indices
    /// below both lengths and never grows the list; a 10-entry input on 24 formations copies
    /// indices 2 to 9.
    /// </summary>
    internal void SetFormationsUnlocked(List<bool> formations)
    {
        int formationsAdded = 0;
        for (int i = 2; i < this.unlockedFormations.Count; i++)
        {
            if (i < formations.Count)
            {
                this.unlockedFormations[i] = formations[i];
                if(formations[i] == true)
                {
                    formationsAdded++;
                }
            }
        }
        Debug.Log("Formations added: " + formationsAdded);
    }

    public void SetPlayerName(string otherName)
	{
		this.name = otherName;
	}

	/// <summary>
	/// Refreshes the top bar but does not save.
	/// </summary>
	public void SetPlayerCoins(int newCoins)
	{
		this.coins = newCoins;
        TopBarScript.instance.UpdateBarData();
	}

	public void AddCoinsToPlayer(int addAmount, bool save = true)
	{
		this.coins += addAmount;
        TopBarScript.instance.UpdateBarData();

        if (save)
        {
            DataSaver.Instance.SavePlayerData();
        }
    }

    internal int GetTotalGames()
    {
        return totalgames;
    }

    internal int GetGoals()
    {
        return goals;
    }

    internal int GetWonGames()
    {
        return wongames;
    }

    /// <summary>
    /// Clamps at zero (300 minus 500 gives 0) and saves.
    /// </summary>
    public void RemoveCoinsFromPlayer(int amount)
	{
		this.coins -= amount;
		if (coins < 0)
		{
			this.coins = 0;
		}
        DataSaver.Instance.SavePlayerData();
    }

	public void AddbilletesToPlayer(int addAmount)
	{
		this.billetes += addAmount;
        TopBarScript.instance.UpdateBarData();
        DataSaver.Instance.SavePlayerData();
    }

	public void RemovebilletesFromPlayer(int amount)
	{
		this.billetes -= amount;
		if (billetes < 0)
		{
			this.billetes = 0;
		}
        DataSaver.Instance.SavePlayerData();
    }
		
	/// <summary>
	/// The selection goes to PlayerPrefs at once, the same key that SavePlayerData writes.
	/// </summary>
	public void SetChapaSelected(int newChapaIndex)
	{
		this.selectedChapa = newChapaIndex;
        PlayerPrefs.SetInt("SelectedChapa", selectedChapa);
	}

	/// <summary>
	/// An existing chapa goes up one level, to at most 10. An index past the end pads the list with
	/// zeros and sets that chapa to 1: with 15 entries, index 17 adds 3 entries. It returns true on
	/// both branches and always saves.
	/// </summary>
	public bool LevelUpChapa(int chapaIndex)
	{
		bool res;
		if(chapaIndex < levelChapas.Count)
		{
			if(levelChapas[chapaIndex] < 10)
			{
				levelChapas [chapaIndex]++;
			}
			res = true;
		}
		else
		{
			int addChapas = chapaIndex - levelChapas.Count+1;
			for(int i = 0; i < addChapas; i++)
			{
				levelChapas.Add (0);
			}
			levelChapas [chapaIndex]++;
			res = true;
		}
        DataSaver.Instance.SavePlayerData();
        return res;
	}

	public void SetFormationSelected(int newFormationIndex)
	{
		this.selectedFormation = newFormationIndex;
	}

	/// <summary>
	/// Returns false for an index past the list, which is never grown, but saves in both cases.
	/// </summary>
	public bool UnlockFormation(int formationIndex)
	{
		bool res;
		if(formationIndex < unlockedFormations.Count)
		{
			unlockedFormations[formationIndex] = true;
			res = true;
		}
		else
		{
			res = false;
		}
        DataSaver.Instance.SavePlayerData();
        return res;
	}

	public void SetDBIndex(int index)
	{
		this.id = index;
	}

	internal void SetPlayerBilletes(int newBilletes)
	{
		this.billetes = newBilletes;
        TopBarScript.instance.UpdateBarData();
	}

	/// <summary>
	/// Sets coins back to 500 and zeroes the other counters, every chapa level and the daily
	/// reward, and locks all formations but formation 0. Name, last day and selections are kept. It
	/// saves afterwards.
	/// </summary>
	internal void ResetProgress()
	{

	    this.coins = this.billetes = this.wongames = this.totalgames = this.goals = 0;
	    this.coins = 500;
		for(int i = 0; i < this.levelChapas.Count; i++)
		{
			this.levelChapas [i] = 0;
		}

		dailyReward = 0;

		for(int i = 0; i < this.unlockedFormations.Count; i++)
		{
			this.unlockedFormations [i] = false;
		}
		this.unlockedFormations [0] = true;

		mission = 0;


        DataSaver.Instance.SavePlayerData();

	
	}

	/// <summary>
	/// Unlike SetMission and AddDailyReward, this one saves at once.
	/// </summary>
	public void MissionComplete()
	{
		this.mission++;
        DataSaver.Instance.SavePlayerData();
	}

	public void SetMission(int mis)
	{
		this.mission=mis;
	}

	public void AddDailyReward()
	{
		dailyReward++;
	}
}
