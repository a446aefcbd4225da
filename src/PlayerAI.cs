using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps both teams of a match: finds or creates the units, gives them their designs, formations,
/// rings and turn physics, and replays the remote player's shots online.
/// </summary>
public class PlayerAI : MonoBehaviour {

    public static GameObject[] playerTeam, player2Team;

    public static int playerFormation, player2Formation;

    /// <summary>
    /// The scene's P2 caps are CPU caps tagged "Opponent"; a match against a friend makes them
    /// human caps before any Start collects units by tag.
    /// </summary>
    void Awake() {
        playerFormation = MultiplayerParams.Instance.GetFormationP1();
        player2Formation = MultiplayerParams.Instance.GetFormationP2();

        if (MultiplayerParams.Instance.GetGameMode() == MultiplayerParams.GameMode.Friend) {
            GameObject[] units = GameObject.FindGameObjectsWithTag("Opponent");
            for (int i = 0; i < units.Length; i++) {
                units[i].tag = "Player_2";
                units[i].AddComponent<playerController>();
            }
        }
    }

    /// <summary>
    /// Offline the units are in the scene: missions and the tutorial place them from their
    /// layouts, the other modes move both teams into their formations. Online CreatePlayers does it.
    /// </summary>
    void Start() {
        if (GlobalGameManager.gameMode == MultiplayerParams.GameMode.Master) {
            return;
        }
        FetchUnits();
        if (GlobalGameManager.gameMode == MultiplayerParams.GameMode.OfflineMission || GlobalGameManager.gameMode == MultiplayerParams.GameMode.Tutorial) {
            PositionUnits();
        }
        else {
            ChangeFormationsStart();
        }
    }

    /// <summary>
    /// Online master only: instantiates both teams in their formations, P2 mirrored to the right,
    /// tells the other client to fetch them and starts the match.
    /// </summary>
    public void CreatePlayers() {
        for (int i = 0; i < 5; i++) {
            PhotonNetwork.Instantiate("MasterUnit", FormationManager.getPositionInFormation(playerFormation, i), Quaternion.Euler(Vector3.zero), 0);
        }
        for (int i = 0; i < 5; i++) {
            Vector3 pos = FormationManager.getPositionInFormation(player2Formation, i);
            PhotonNetwork.Instantiate("HostedUnit", new Vector3(-pos.x, pos.y, pos.z), Quaternion.Euler(Vector3.zero), 0);
        }
        FetchUnits();
        GameObject.Find("MP").GetComponent<MultiplayerLevelManager>().CanFetchUnits();
        StartCoroutine(GameObject.Find("_GameController").GetComponent<GlobalGameManager>().StartGame());
    }

    /// <summary>
    /// Collects both teams by tag and loads their designs. Safe to call again.
    /// </summary>
    public static void FetchUnits() {
        if (GlobalGameManager.gameMode == MultiplayerParams.GameMode.Master) {
            playerTeam = FindTeam("MasterPlayer");
            player2Team = FindTeam("HostedPlayer");
        }
        else {
            playerTeam = FindTeam("Player");
            player2Team = FindTeam(GlobalGameManager.gameMode == MultiplayerParams.GameMode.Friend ? "Player_2" : "Opponent");
        }
        LoadChapaDesign();
    }

    /// <summary>
    /// Online both clients must number the units alike, so they are ordered by view id, which
    /// follows the order of instantiation. Human caps learn their index for the shot RPC.
    /// </summary>
    static GameObject[] FindTeam(string tag) {
        GameObject[] team = GameObject.FindGameObjectsWithTag(tag);
        if (GlobalGameManager.gameMode == MultiplayerParams.GameMode.Master) {
            team = team.OrderBy(unit => unit.GetComponent<PhotonView>().viewID).ToArray();
        }
        for (int i = 0; i < team.Length; i++) {
            playerController unit = team[i].GetComponent<playerController>();
            if (unit) {
                unit.unitIndex = i;
            }
        }
        return team;
    }

    public static void LoadChapaDesign() {
        for (int i = 0; i < playerTeam.Length; i++) {
            playerTeam[i].GetComponent<UnitStatLoader>().LoadDesign(true);
        }
        for (int i = 0; i < player2Team.Length; i++) {
            player2Team[i].GetComponent<UnitStatLoader>().LoadDesign(false);
        }
    }

    public static void ActivateRbs() {
        foreach (GameObject unit in playerTeam.Concat(player2Team)) {
            Rigidbody rb = unit.GetComponent<Rigidbody>();
            rb.isKinematic = false;
            rb.detectCollisions = true;
        }
    }

    public static float GetEffectP1() {
        return playerTeam[0].GetComponent<UnitStatLoader>().GetEffectFactor();
    }

    public static float GetEffectP2() {
        return player2Team[0].GetComponent<UnitStatLoader>().GetEffectFactor();
    }

    /// <summary>
    /// Rings on for the side whose turn it is (roundTurn 1 is P1). CPU caps have none to switch:
    /// their rings follow the turn by themselves.
    /// </summary>
    public static void ActivateSelectionCircles(int roundTurn) {
        SetAuras(playerTeam, roundTurn == 1);
        if (GlobalGameManager.gameMode == MultiplayerParams.GameMode.Friend || GlobalGameManager.gameMode == MultiplayerParams.GameMode.Master) {
            SetAuras(player2Team, roundTurn == 0);
        }
    }

    /// <summary>
    /// Online only the local side shows rings: the master's caps on P1's turn, the other
    /// client's caps on P2's turn.
    /// </summary>
    public static void HandleSelectionCircles(int roundTurn) {
        SetAuras(playerTeam, PhotonNetwork.isMasterClient && roundTurn == 1);
        SetAuras(player2Team, !PhotonNetwork.isMasterClient && roundTurn == 0);
    }

    static void SetAuras(GameObject[] team, bool state) {
        for (int i = 0; i < team.Length; i++) {
            team[i].GetComponent<playerController>().ManageAura(state);
        }
    }

    /// <summary>
    /// The attacking side gets its plain bodies and its turn, the defending side its defence
    /// weighting.
    /// </summary>
    public static void TweakPhysics(int roundTurn) {
        GameObject[] attackers = roundTurn == 1 ? playerTeam : player2Team;
        GameObject[] defenders = roundTurn == 1 ? player2Team : playerTeam;
        for (int i = 0; i < attackers.Length; i++) {
            UnitStatLoader unitStat = attackers[i].GetComponent<UnitStatLoader>();
            unitStat.SetOriginalRigidbody();
            unitStat.SetTurn();
        }
        for (int i = 0; i < defenders.Length; i++) {
            defenders[i].GetComponent<UnitStatLoader>().SetDeffenseRigidbody();
        }
    }

    /// <summary>
    /// Replays the other player's shot on their own cap (P2 on the master, P1 on the other client).
    /// </summary>
    public static void RemoteShoot(Vector3 force, int unitIndex) {
        GameObject[] remoteTeam = PhotonNetwork.isMasterClient ? player2Team : playerTeam;
        remoteTeam[unitIndex].GetComponent<Rigidbody>().AddForce(force, ForceMode.Impulse);
        GameObject.Find("LevelHelpers").GetComponent<TurnManager>().PollRigidbodies();
    }

    public static void ApplyChapasChanges(ChapaTeam.Attributes p1, ChapaTeam.Attributes p2) {
        for (int i = 0; i < playerTeam.Length; i++) {
            playerTeam[i].GetComponent<UnitStatLoader>().SetAttributes(p1);
        }
        for (int i = 0; i < player2Team.Length; i++) {
            player2Team[i].GetComponent<UnitStatLoader>().SetAttributes(p2);
        }
    }

    /// <summary>
    /// Moves each unit of the team to its place in the formation within the given seconds, with
    /// collisions off on the way. side is 1 for P1 and -1 for P2, which mirrors the places to the
    /// right half.
    /// </summary>
    public IEnumerator changeFormation(GameObject[] team, int formation, float time, int side) {
        Vector3[] from = new Vector3[team.Length];
        Vector3[] to = new Vector3[team.Length];
        for (int i = 0; i < team.Length; i++) {
            from[i] = team[i].transform.position;
            Vector3 pos = FormationManager.getPositionInFormation(formation, i);
            to[i] = new Vector3(pos.x * side, pos.y, pos.z);
            Rigidbody rb = team[i].GetComponent<Rigidbody>();
            rb.velocity = Vector3.zero;
            rb.detectCollisions = false;
        }

        float beginTime = Time.time;
        float lerp = 0f;
        while (lerp < 1f) {
            yield return null;
            lerp = Mathf.Clamp01((Time.time - beginTime) / time);
            for (int i = 0; i < team.Length; i++) {
                team[i].transform.position = Vector3.Lerp(from[i], to[i], lerp);
            }
        }

        for (int i = 0; i < team.Length; i++) {
            team[i].GetComponent<Rigidbody>().detectCollisions = true;
        }
    }

    /// <summary>
    /// Both teams to their formations, at the start of a match in modes 0 to 2 and for a restart
    /// of the whole match.
    /// </summary>
    public void ChangeFormationsStart() {
        StartCoroutine(changeFormation(playerTeam, playerFormation, 0.6f, 1));
        StartCoroutine(changeFormation(player2Team, player2Formation, 0.6f, -1));
    }

    /// <summary>
    /// The formation picked in the match menu; it is taken at the next kick-off. Online it is the
    /// local side's and the other client is told.
    /// </summary>
    public void ChangeFormation(int formationIndex) {
        if (GlobalGameManager.gameMode == MultiplayerParams.GameMode.Master) {
            if (PhotonNetwork.isMasterClient) {
                playerFormation = formationIndex;
            }
            else {
                player2Formation = formationIndex;
            }
            GameObject.Find("MP").GetComponent<MultiplayerLevelManager>().PlayerChangedFormation(formationIndex);
        }
        else {
            playerFormation = formationIndex;
        }
    }

    /// <summary>
    /// Places the caps of a mission (mode 4) or of the tutorial step (mode 5) and stops them. In a
    /// mission the first myChapas entries are the player's caps, the last one is the ball
    /// (MultiplayerParams.GetBallPosition) and the ones between are opponents. Caps the layout
    /// does not use are switched off and left out of the teams.
    /// </summary>
    public void PositionUnits() {
        Vector3[] positions;
        int playerUnits;
        if (GlobalGameManager.gameMode == MultiplayerParams.GameMode.Tutorial) {
            TutorialManager tuto = GameObject.Find("_GameController").GetComponent<GlobalGameManager>().GetTuto();
            positions = new Vector3[] { tuto.GetPlayerPosition(), tuto.GetEnemyPosition() };
            playerUnits = 1;
        }
        else {
            TournamentScript.MissionChapas mission = MultiplayerParams.Instance.GetCurrentMission();
            positions = new Vector3[mission.ChapaPos.Length - 1];
            for (int i = 0; i < positions.Length; i++) {
                positions[i] = new Vector3(mission.ChapaPos[i].x, mission.ChapaPos[i].y, FormationManager.fixedZ);
            }
            playerUnits = mission.myChapas;
        }

        PlaceUnits(playerTeam, positions, 0, playerUnits);
        PlaceUnits(player2Team, positions, playerUnits, positions.Length - playerUnits);
        FetchUnits();
    }

    void PlaceUnits(GameObject[] team, Vector3[] positions, int first, int count) {
        for (int i = 0; i < team.Length; i++) {
            if (i < count) {
                team[i].transform.position = positions[first + i];
                team[i].GetComponent<Rigidbody>().velocity = Vector3.zero;
            }
            else {
                team[i].SetActive(false);
            }
        }
    }
}
