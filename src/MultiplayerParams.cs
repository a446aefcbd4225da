using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Settings of the next match and the local player, shared by every scene. The instance is made
/// on first use on a kept object, so it exists before any Awake asks for it; a fresh world makes a
/// fresh one.
/// </summary>
public class MultiplayerParams : MonoBehaviour
{
    /// <summary>
    /// Game mode values: 0 against the computer, 1 two players on one device, 2 tournament, 3
    /// online, 4 offline mission, 5 tutorial match.
    /// </summary>
    public static class GameMode
    {
        public const int VsCpu = 0;
        public const int Friend = 1;
        public const int Master = 3;
        public const int OfflineMission = 4;
        public const int Tutorial = 5;
    }

    /// <summary>
    /// The three sprites a cap is drawn with.
    /// </summary>
    public struct ChapaDesign
    {
        public Sprite baseSprite;
        public Sprite design;
        public Sprite design_2;
    }

    private static MultiplayerParams _instance;

    public PlayerData localPlayer;
    public ChapaDesign designP1;
    public ChapaDesign designP2;

    private int gameMode;
    private ChapaTeam.Attributes chapaP1, chapaP2;
    private int formationP1, formationP2;
    private int opponentChapa;
    private string opponentName = "";
    private int matchGoals;
    private int modeFee;
    private Region region;
    private TournamentScript.MissionChapas currentMission;
    private bool firstSession;
    private TutorialTracking tracking;
    private List<int> newChapas = new List<int>();
    private int matchState;
    private int crossPromoMatches, crossPromoChallenges;
    private int gamesThisSession;

    /// <summary>
    /// The engine's null check also catches an instance destroyed with its world, so a new one is
    /// made then.
    /// </summary>
    public static MultiplayerParams Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject holder = new GameObject("MultiplayerParams");
                DontDestroyOnLoad(holder);
                _instance = holder.AddComponent<MultiplayerParams>();
                _instance.localPlayer = new PlayerData();
            }
            return _instance;
        }
    }

    public int GetGameMode()
    {
        return gameMode;
    }

    public void SetGameMode(int mode)
    {
        gameMode = mode;
    }

    public void SetChapaP1(ChapaTeam.Attributes attributes)
    {
        chapaP1 = attributes;
    }

    public void SetChapaP2(ChapaTeam.Attributes attributes)
    {
        chapaP2 = attributes;
    }

    public ChapaTeam.Attributes GetChapaP1()
    {
        return chapaP1;
    }

    public ChapaTeam.Attributes GetChapaP2()
    {
        return chapaP2;
    }

    public void SetDesignP1(Sprite baseSprite, Sprite design, Sprite design2)
    {
        designP1 = new ChapaDesign { baseSprite = baseSprite, design = design, design_2 = design2 };
    }

    public void SetDesignP2(Sprite baseSprite, Sprite design, Sprite design2)
    {
        designP2 = new ChapaDesign { baseSprite = baseSprite, design = design, design_2 = design2 };
    }

    public void SetFormationP1(int formation)
    {
        formationP1 = formation;
    }

    public void SetFormationP2(int formation)
    {
        formationP2 = formation;
    }

    public int GetFormationP1()
    {
        return formationP1;
    }

    public int GetFormationP2()
    {
        return formationP2;
    }

    /// <summary>
    /// A cap index; the match swaps the opponent's base sprite when it equals the local selection.
    /// </summary>
    public void SetOpponentChapa(int chapaIndex)
    {
        opponentChapa = chapaIndex;
    }

    public int GetOpponentChapa()
    {
        return opponentChapa;
    }

    public void SetOpponentName(string name)
    {
        opponentName = name;
    }

    public string GetOpponentName()
    {
        return opponentName;
    }

    /// <summary>
    /// 0 leaves the match at its default of 2 goals.
    /// </summary>
    public void SetMatchGoals(int goals)
    {
        matchGoals = goals;
    }

    public int GetMatchGoals()
    {
        return matchGoals;
    }

    /// <summary>
    /// Each player stakes fee, and the winner takes both stakes.
    /// </summary>
    public void SetOnlineMode(OnlineMode mode, int fee, Region region)
    {
        modeFee = fee;
        this.region = region;
    }

    public int GetModeFee()
    {
        return modeFee;
    }

    public int GetModePrize()
    {
        return modeFee * 2;
    }

    public Region GetRegion()
    {
        return region;
    }

    public void SetCurrentMission(TournamentScript.MissionChapas mission)
    {
        currentMission = mission;
    }

    public TournamentScript.MissionChapas GetCurrentMission()
    {
        return currentMission;
    }

    public int GetMissionMaxShots()
    {
        return currentMission.maxShots;
    }

    /// <summary>
    /// The last position of the mission, at the depth of the kickoff spot.
    /// </summary>
    public Vector3 GetBallPosition()
    {
        TournamentScript.ChapasPos ball = currentMission.ChapaPos[currentMission.ChapaPos.Length - 1];
        return new Vector3(ball.x, ball.y, -0.5f);
    }

    public bool IsFirstSession()
    {
        return firstSession;
    }

    public void SetFirstSession(bool value)
    {
        firstSession = value;
    }

    public void TutorialDone()
    {
        firstSession = false;
    }

    /// <summary>
    /// One tracker for the whole session, as it counts the steps.
    /// </summary>
    public TutorialTracking Tracking()
    {
        if (tracking == null)
        {
            tracking = new TutorialTracking();
        }
        return tracking;
    }

    /// <summary>
    /// Readies the tutorial match: the mode goes to 5 before the match reads it, and both sides
    /// get a cap from the Home catalogue so the units have stats and sprites.
    /// </summary>
    public void SetUpTutorial()
    {
        SetGameMode(GameMode.Tutorial);

        ChapaMenuController catalogue = FindObjectOfType<ChapaMenuController>();
        if (catalogue != null)
        {
            int mine = localPlayer.GetSelectedChapa();
            ChapaMenu myChapa = catalogue.ChapasArray[mine];
            SetChapaP1(myChapa.GetChapaAttributes(0));
            SetDesignP1(myChapa._Base.sprite, myChapa._Design.sprite, myChapa._Design2.sprite);

            int other = (mine + 1) % catalogue.ChapasArray.Length;
            ChapaMenu opChapa = catalogue.ChapasArray[other];
            SetOpponentChapa(other);
            SetChapaP2(opChapa.GetChapaAttributes(0));
            SetDesignP2(opChapa._Base.sprite, opChapa._Design.sprite, opChapa._Design2.sprite);
        }
    }

    /// <summary>
    /// The selected cap and formation live only in PlayerPrefs.
    /// </summary>
    public void LoadPlayerPrefsStuff()
    {
        localPlayer.SetChapaSelected(PlayerPrefs.GetInt("SelectedChapa"));
        localPlayer.SetFormationSelected(PlayerPrefs.GetInt("SelectedFormation"));
    }

    /// <summary>
    /// Old save format. Fields are written directly, as the top bar and the saver may not be
    /// ready yet.
    /// </summary>
    public void LoadLocalPlayer(PlayerSaveData data)
    {
        localPlayer.SetPlayerName(data.playerName);
        localPlayer.coins = data.money;
        localPlayer.SetChapasUnlocked(data.chapas);
        localPlayer.SetFormationsUnlocked(data.formations);
        localPlayer.SetDailyReward(data.dailyReward);
        localPlayer.SetLastDay(data.lastDay);
        localPlayer.SetMission(data.mission);
        localPlayer._loggedWithfb = data._loggedwithfb;
        LoadPlayerPrefsStuff();
    }

    public void LoadLocalPlayer(NewPlayerSaveData data)
    {
        localPlayer.SetPlayerName(data.playerName);
        localPlayer.coins = data.money;
        localPlayer.billetes = data.billetes;
        localPlayer.SetChapasUnlocked(data.chapas);
        localPlayer.SetFormationsUnlocked(data.formations);
        localPlayer.SetDailyReward(data.dailyReward);
        localPlayer.SetLastDay(data.lastDay);
        localPlayer.SetMission(data.mission);
        localPlayer._loggedWithfb = data._loggedwithfb;
        LoadPlayerPrefsStuff();
    }

    /// <summary>
    /// The catalogue removes an index when that cap is selected, so the same live list is given
    /// out, and each cap is listed once.
    /// </summary>
    public List<int> GetNewChapasNotifications()
    {
        return newChapas;
    }

    public void AddChapaNotifications(int chapaIndex)
    {
        if (!newChapas.Contains(chapaIndex))
        {
            newChapas.Add(chapaIndex);
        }
    }

    /// <summary>
    /// 0 nothing pending, 1 won against the computer, 2 lost against the computer.
    /// </summary>
    public void SetMatchState(int state)
    {
        matchState = state;
    }

    public int GetMatchState()
    {
        return matchState;
    }

    public void CrossPromoMatchPlayed()
    {
        crossPromoMatches++;
    }

    public void CrossPromoChallengePlayed()
    {
        crossPromoChallenges++;
    }

    public void AddGamePlayedThisSession()
    {
        gamesThisSession++;
    }
}

/// <summary>
/// The online game mode; equal to MultiplayerParams.GameMode.Master.
/// </summary>
public static class GameMode
{
    public const int P2P = 3;
}

/// <summary>
/// The online modes VSWindow passes: 2 for the 100 and 1000 stakes, 3 for the 5000 stake.
/// </summary>
public enum OnlineMode
{
    Standard = 2,
    HighStakes = 3
}

/// <summary>
/// The region of an online mode card, shown by its logo.
/// </summary>
public enum Region
{
    Brazil = 0,
    Europe = 1,
    USA = 2
}
