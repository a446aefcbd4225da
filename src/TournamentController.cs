/*
 * Runs a 16-cap knockout cup over several scene loads: each visit draws or narrows the bracket,
 * paints it into four UI tiers and hands the player's next match to MultiplayerParams before the
 * loading screen. The static tournamentState and won carry progress; with won set, Start and
 * OnEnable step one round forward, otherwise a new draw begins. Bracket data passes through a
 * TournamentSaver object that PlayButton fills and Start reads back. Each narrowing step advances
 * the player, picks the other winners by coin flip, and ShowTournamentProgress repaints every tier
 * reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TournamentController : MonoBehaviour
{
    /// <summary>
    /// Surviving caps of the current round in bracket order, where slots 2k and 2k+1 meet; it
    /// shrinks 16, 8, 4, 2 as each narrowing method removes the losers by value.
    /// </summary>
    public List<int> indicesTorneo = new List<int>();

    [SerializeField] private Button playButton;
    [SerializeField] private Button cancelButton;

    [SerializeField]
    private ChapaMenuController chapasController;
    [SerializeField]
    private FormationMenuController formacionesController;

    [SerializeField]
    private TournamentScript tournamentScript;

    [SerializeField] private GameObject octavosObj;
    [SerializeField] private GameObject cuartosObj;
    [SerializeField] private GameObject semisObj;
    [SerializeField] private GameObject finalObj;
    [SerializeField] private int playerChapa;
    /// <summary>
    /// Static so that, together with won, it survives the scene reload around each match; a state
    /// above 3 makes Start award the next mission.
    /// </summary>
    public static int tournamentState = -1;
    //-1 NO INICIADO
    // 0 Octavos
    // 1 Cuartos
    // 2 Semis
    // 3 Final
    // 4 VICTORY

    [SerializeField] private Image[] P1Pool;

    [SerializeField]
    private Text rewardText;

    /// <summary>
    /// Cap indices shown in each bracket tier and saved through TournamentSaver; on the first round
    /// the octavos tier is taken from randomArray instead.
    /// </summary>
    public int[] banderas_Octavos = new int[16];
    public int[] banderas_Cuartos = new int[8];
    public int[] banderas_Semis = new int[4];
    public int[] banderas_Final = new int[2];

    /// <summary>
    /// Player's slot in indicesTorneo for each round, indexed by tournamentState, so PlayButton and
    /// CancelButton can find the player and the paired opponent.
    /// </summary>
    public int[] indice_player_position = new int[4];
    private bool saverCreated = false;

    bool didStart = false;
    public Image cupImage;
    public GameObject tournamentSaver;
    public GameSystem gameSystem;

    /// <summary>
    /// Sixteen distinct cap indices from the latest draw; ShowTournamentProgress paints octavos
    /// from it only while tournamentState is below 1.
    /// </summary>
    private int[] randomArray;
    private Image currChapa;
    private int currReward;
    /// <summary>
    /// Read by Start and OnEnable: true moves the bracket one round forward, false starts over;
    /// Start clears it after advancing so one win advances once.
    /// </summary>
    public static bool won;

    void Awake()
    {
        // Raised to 1 here, before Start reads the mission for the cup tier and reward.
        if (MultiplayerParams.Instance.localPlayer.GetMission() == 0)
        {
            MultiplayerParams.Instance.localPlayer.SetMission(1);
        }
    }

    void Start()
    {
        randomArray = new int[16];

        var mission = MultiplayerParams.Instance.localPlayer.GetMission();
        // Cup tier is (mission - 1) / 10 + 1, capped at 6; for example mission 25 gives tier 3 and
        // cups[2], and mission 10 tier 1.
        var upgrade = (mission - 1) / 10;
        upgrade++;

        if(upgrade > 6)
        {
            upgrade = 6;
        }

        currReward = tournamentScript.GetTournamentReward();
        cupImage.sprite = tournamentScript.cups[upgrade - 1];
        rewardText.text = currReward.ToString("N0");

        playerChapa = MultiplayerParams.Instance.localPlayer.GetSelectedChapa();

        // Without a win this is a new cup at state 0 and the inspector-assigned saver is
        // destroyed; after a win the round advances and the flag is consumed.
        if (!won)
        {
            tournamentState = 0;

            if (tournamentSaver != null)
            {
                saverCreated = false;
                Destroy(tournamentSaver);
            }
        }
        else
        {
            tournamentState += 1;
            won = false;
        }

        // State 4 means the final was won, so the mission counter moves on each time Start sees
        // it.
        if (tournamentState > 3)
        {
            MultiplayerParams.Instance.localPlayer.SetMission(mission + 1);
        }

        // A TournamentSaver found by name carries the bracket of the match just played; its list
        // is copied element by element, while the arrays are shared by reference.
        if (GameObject.Find("TournamentSaver") != null)
        {
            saverCreated = true;
            tournamentSaver = GameObject.Find("TournamentSaver");
        }

        if (saverCreated)
        {
            TournamentSaver saver = tournamentSaver.GetComponent<TournamentSaver>();
            banderas_Octavos = saver.octavos;
            banderas_Cuartos = saver.cuartos;
            banderas_Semis = saver.semis;
            banderas_Final = saver.final;

            indicesTorneo = new List<int>();

            for (int i = 0; i < saver.indicesTorneo.Count; i++)
            {
                indicesTorneo.Add(saver.indicesTorneo[i]);
            }

            indice_player_position = saver.indice_player_position;
        }

        // ResetTournament empties indicesTorneo, so at state 0 ShowTournamentProgress finds fewer
        // than 16 entries and draws a new bracket even when a saver was read.
        if (tournamentState <= 0)
        {
            ResetTournament();
        }

        ShowTournamentProgress();

        didStart = true;
    }

    /// <summary>
    /// Narrows the bracket for the current round and paints every tier reached so far; later tiers
    /// are hidden and the button labels switch from START and CANCEL to CONTINUE and SURRENDER, or
    /// to Reward at state 4.
    /// </summary>
    public void ShowTournamentProgress()
    {
        Debug.Log("ShowTournamentProgresss" + tournamentState);
        switch (tournamentState)
        {
            case 0:
                Debug.Log("TEST: FASE DEL TORNEO: Octavos");
                // A full 16-entry list means OnEnable already drew this bracket, so it is kept
                // rather than redrawn.
                if (indicesTorneo.Count != 16)
                {
                    Debug.Log("TEST: NUEVO TORNEO, NUEVO SORTEO");
                    RandomizeTournament();
                }

                cuartosObj.SetActive(false);
                semisObj.SetActive(false);
                finalObj.SetActive(false);
                break;

            case 1:
                Debug.Log("TEST: FASE DEL TORNEO: Cuartos de final");

                playButton.GetComponentInChildren<Text>().text = "CONTINUE";
                cancelButton.GetComponentInChildren<Text>().text = "SURRENDER";

                // Removes the round-of-16 losers from indicesTorneo, which must still hold the 16
                // entries restored from the saver.
                CuartosRandomized();

                semisObj.SetActive(false);
                finalObj.SetActive(false);

                cuartosObj.SetActive(true);
                octavosObj.SetActive(true);
                break;

            case 2:

                playButton.GetComponentInChildren<Text>().text = "CONTINUE";
                cancelButton.GetComponentInChildren<Text>().text = "SURRENDER";

                SemisRandomized();

                finalObj.SetActive(false);

                semisObj.SetActive(true);
                cuartosObj.SetActive(true);
                octavosObj.SetActive(true);
                break;

            case 3:

                playButton.GetComponentInChildren<Text>().text = "CONTINUE";
                cancelButton.GetComponentInChildren<Text>().text = "SURRENDER";

                FinalRandomized();

                finalObj.SetActive(true);

                semisObj.SetActive(true);
                cuartosObj.SetActive(true);
                octavosObj.SetActive(true);
                break;

            case 4:

                playButton.GetComponentInChildren<Text>().text = "Reward";

                cancelButton.gameObject.SetActive(false);

                finalObj.SetActive(true);

                semisObj.SetActive(true);
                cuartosObj.SetActive(true);
                octavosObj.SetActive(true);
                break;
        }

        // Repaints each tier from its banderas array once the round is past it; octavos uses
        // randomArray until state 1, since the first draw lives only there and in the saver. Tiers
        // use their first 8, 4 and 2 children, so octavosObj needs 16.
        for (int i = 0; i < octavosObj.transform.childCount; i++)
        {
            if (tournamentState < 1)
            {
                octavosObj.transform.GetChild(i).GetComponent<Image>().sprite = chapasController.ChapasArray[randomArray[i]]._Design.sprite;
            }
            else
            {
                octavosObj.transform.GetChild(i).GetComponent<Image>().sprite = chapasController.ChapasArray[banderas_Octavos[i]]._Design.sprite;
            }

            if (i < 8 && tournamentState >= 1)
            {
                cuartosObj.transform.GetChild(i).GetComponent<Image>().sprite = chapasController.ChapasArray[banderas_Cuartos[i]]._Design.sprite;
            }

            if (i < 4 && tournamentState >= 2)
            {
                semisObj.transform.GetChild(i).GetComponent<Image>().sprite = chapasController.ChapasArray[banderas_Semis[i]]._Design.sprite;
            }

            if (i < 2 && tournamentState >= 3)
            {
                finalObj.transform.GetChild(i).GetComponent<Image>().sprite = chapasController.ChapasArray[banderas_Final[i]]._Design.sprite;
            }
        }
    }

    /// <summary>
    /// Ends the cup: pays out, plays the win animation on the parent's Animator and returns the
    /// state to not started.
    /// </summary>
    private void WonTournament()
    {
        cancelButton.gameObject.SetActive(false);
        StartCoroutine(WaitForCoin());
        transform.parent.GetComponent<Animator>().SetTrigger("TournamentWon");
        tournamentState = -1;
    }

    /// <summary>
    /// Pays the reward in five parts, 0.2 s apart, counting the label down; the last part takes
    /// what integer division leaves, so a reward of 1,003 pays 200 four times and then 203.
    /// </summary>
    IEnumerator WaitForCoin()
    {
        int remainingReward = currReward;

        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(0.2f);
            // P1Pool needs at least five images, one revealed per payment.
            P1Pool[i].gameObject.SetActive(true); 

            int part = i < 4 ? currReward / 5 : remainingReward;
            MultiplayerParams.Instance.localPlayer.AddCoinsToPlayer(part, true);


            remainingReward -= part;
            rewardText.text = remainingReward.ToString("N0");
        }

        // After the last payment the rating check coroutine from DataSaver runs.
        StartCoroutine(DataSaver.Instance.rate.StartCeck());
    }

    /// <summary>
    /// Draws 16 distinct caps from indices 0 to 31 into randomArray, appends them to indicesTorneo,
    /// makes sure the player's selected cap is among them and marks its slot with a ScaleAnimator.
    /// </summary>
    void RandomizeTournament()
    {
        Debug.Log("RAAAAANDOOOOMIZZZZZZZAAAAAAOOOOOOOO");

        playButton.GetComponentInChildren<Text>().text = "START";
        cancelButton.GetComponentInChildren<Text>().text = "CANCEL";

        bool contains = false;

        bool isMatch = false;

        for (int i = 0; i < randomArray.Length; i++)
        {
            randomArray[i] = -1;
        }

        for (int i = 0; i < randomArray.Length; i++)
        {

            // The generator is reseeded from the clock before each slot.
            UnityEngine.Random.InitState((int)DateTime.Now.Ticks);

            int r = UnityEngine.Random.Range(0, 32);

            // The slot holds r before the scan, so the first draw always matches itself and is
            // redrawn; the loop ends once a draw matches no slot, giving an unused value. With 32
            // values for 16 slots a free one always exists.
            randomArray[i] = r;

            isMatch = false;

            do
            {
                for (int j = 0; j < randomArray.Length; j++)
                {
                    isMatch = randomArray[j] == r;
                    if (isMatch) { break; }
                }

                if (!isMatch)
                {
                    randomArray[i] = r;
                }

                else
                {
                    r = UnityEngine.Random.Range(0, 32);
                }

            } while (isMatch == true);
        }

        for (int i = 0; i < octavosObj.transform.childCount; i++)
        {
            octavosObj.transform.GetChild(i).GetComponent<Image>().sprite = chapasController.ChapasArray[randomArray[i]]._Design.sprite;
            // Appending assumes indicesTorneo starts empty, as ResetTournament leaves it, so entry
            // i matches slot i.
            indicesTorneo.Add(randomArray[i]);

            if (indicesTorneo[i] == MultiplayerParams.Instance.localPlayer.GetSelectedChapa())
            {
                contains = true;
                indice_player_position[0] = i;
            }
        }

        if (!contains)
        {
            // Integer Range excludes its maximum, so the player replaces the cap in a slot from 0
            // to 8.
            int r = UnityEngine.Random.Range(0, 9);
            randomArray[r] = MultiplayerParams.Instance.localPlayer.GetSelectedChapa();
            indicesTorneo[r] = MultiplayerParams.Instance.localPlayer.GetSelectedChapa();
            indice_player_position[0] = r;
        }

        octavosObj.transform.GetChild(indice_player_position[0]).gameObject.AddComponent<ScaleAnimator>();
    }

    /// <summary>
    /// Plays the round of 16: in the player's pair the opponent is eliminated, in other pairs a
    /// coin flip picks the loser. Losers are removed by value, which works because entries are
    /// distinct, and survivors keep their order, so the winner of pair k lands at index k. Example:
    /// player at 5 meets 4, slot 4 is removed and the player moves to index 2.
    /// </summary>
    int[] CuartosRandomized()
    {
        int[] ganadores = new int[8];
        int chapaIndex = indicesTorneo.IndexOf(playerChapa);
        int chapaEnemigoIndex = 0;
        if (chapaIndex % 2 == 0)
        {
            chapaEnemigoIndex = chapaIndex + 1;
        }
        else
        {
            chapaEnemigoIndex = chapaIndex - 1;
        }

        List<int> indexToRemove = new List<int>();

        int coinFlip;

        for (int i = 0; i < 16; i += 2)
        {
            if (i == chapaIndex || i == chapaEnemigoIndex)
            {
                indexToRemove.Add(chapaEnemigoIndex);
            }
            else
            {
                // Rounding a float in [0, 1] gives 0 or 1: 0 eliminates the even slot, 1 the odd
                // one.
                coinFlip = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 1f));

                if (coinFlip == 0)
                {
                    indexToRemove.Add(i);
                }
                else
                {
                    indexToRemove.Add(i + 1);
                }
            }
        }

        int[] ganadoresRandomizados = new int[8];

        for (int i = 0; i < 8; i++)
        {
            // Values are read before any removal, since removing shifts the later indices.
            ganadoresRandomizados[i] = indicesTorneo[indexToRemove[i]];
        }

        for (int i = 0; i < 8; i++)
        {
            indicesTorneo.Remove(ganadoresRandomizados[i]);
        }

        for (int i = 0; i < 8; i++)
        {
            cuartosObj.transform.GetChild(i).GetComponent<Image>().sprite = chapasController.ChapasArray[indicesTorneo[i]]._Design.sprite;
            banderas_Cuartos[i] = indicesTorneo[i];
        }

        indice_player_position[1] = indicesTorneo.IndexOf(playerChapa); 

        // The pulse marks the player's new slot; CancelButton removes it from this tier.
        cuartosObj.transform.GetChild(indice_player_position[1]).gameObject.AddComponent<ScaleAnimator>();

        return ganadores;
    }

    /// <summary>
    /// Same narrowing as CuartosRandomized on the eight quarterfinalists, leaving four in
    /// indicesTorneo and banderas_Semis.
    /// </summary>
    int[] SemisRandomized()
    {
        int[] ganadores = new int[4];
        int chapaIndex = indicesTorneo.IndexOf(playerChapa);
        int chapaEnemigoIndex = 0;

        if (chapaIndex % 2 == 0)
        {
            chapaEnemigoIndex = chapaIndex + 1;
        }
        else
        {
            chapaEnemigoIndex = chapaIndex - 1;
        }

        List<int> indexToRemove = new List<int>();

        int coinFlip;

        for (int i = 0; i < 8; i += 2)
        {
            if (i == chapaIndex || i == chapaEnemigoIndex)
            {
                indexToRemove.Add(chapaEnemigoIndex);
            }
            else
            {
                coinFlip = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 1f));

                if (coinFlip == 0)
                {
                    indexToRemove.Add(i);
                }
                else
                {
                    indexToRemove.Add(i + 1);
                }
            }
        }

        int[] ganadoresRandomizados = new int[4];

        for (int i = 0; i < 4; i++)
        {
            ganadoresRandomizados[i] = indicesTorneo[indexToRemove[i]];
        }

        for (int i = 0; i < 4; i++)
        {
            indicesTorneo.Remove(ganadoresRandomizados[i]);
        }

        for (int i = 0; i < 4; i++)
        {
            semisObj.transform.GetChild(i).GetComponent<Image>().sprite = chapasController.ChapasArray[indicesTorneo[i]]._Design.sprite;
            banderas_Semis[i] = indicesTorneo[i];
        }

        indice_player_position[2] = indicesTorneo.IndexOf(playerChapa);

        semisObj.transform.GetChild(indice_player_position[2]).gameObject.AddComponent<ScaleAnimator>();

        return ganadores;
    }

    /// <summary>
    /// Same narrowing on the four semifinalists; the two finalists also go into the returned array.
    /// </summary>
    int[] FinalRandomized()
    {
        int[] ganadores = new int[2];

        int chapaIndex = indicesTorneo.IndexOf(playerChapa);
        int chapaEnemigoIndex = 0;
        if (chapaIndex % 2 == 0)
        {
            chapaEnemigoIndex = chapaIndex + 1;
        }
        else
        {
            chapaEnemigoIndex = chapaIndex - 1;
        }

        List<int> indexToRemove = new List<int>();

        int coinFlip;

        for (int i = 0; i < 4; i += 2)
        {
            if (i == chapaIndex || i == chapaEnemigoIndex)
            {
                indexToRemove.Add(chapaEnemigoIndex);
            }
            else
            {
                coinFlip = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 1f));

                if (coinFlip == 0)
                {
                    indexToRemove.Add(i);
                }
                else
                {
                    indexToRemove.Add(i + 1);
                }
            }
        }

        int[] ganadoresRandomizados = new int[2];

        for (int i = 0; i < 2; i++)
        {
            ganadoresRandomizados[i] = indicesTorneo[indexToRemove[i]];
        }

        for (int i = 0; i < 2; i++)
        {
            indicesTorneo.Remove(ganadoresRandomizados[i]);
        }

        for (int i = 0; i < 2; i++)
        {
            ganadores[i] = indicesTorneo[i];
            finalObj.transform.GetChild(i).GetComponent<Image>().sprite = chapasController.ChapasArray[indicesTorneo[i]]._Design.sprite;
            banderas_Final[i] = indicesTorneo[i];
        }

        indice_player_position[3] =  indicesTorneo.IndexOf(playerChapa);

        finalObj.transform.GetChild(indice_player_position[3]).gameObject.AddComponent<ScaleAnimator>();

        return ganadores;
    }

    /// <summary>
    /// Paints the semis children from the given cap indices; the array needs one entry per child.
    /// </summary>
    void ActivateSemis(int[] vencedoresCuartos)
    {
        semisObj.gameObject.SetActive(true);
        for (int i = 0; i < semisObj.transform.childCount; i++)
        {
            semisObj.transform.GetChild(i).GetComponent<Image>().sprite = chapasController.ChapasArray[vencedoresCuartos[i]]._Design.sprite;
        }
    }

    void ActivateFinal(int[] vencedoresSemis)
    {
        semisObj.transform.GetChild(0).GetComponent<Image>().sprite = chapasController.ChapasArray[vencedoresSemis[0]]._Design.sprite;
        semisObj.transform.GetChild(0).GetComponent<Image>().sprite = chapasController.ChapasArray[vencedoresSemis[1]]._Design.sprite;
    }

    /// <summary>
    /// Before the final is won, stores the bracket in a TournamentSaver and sets up the next match
    /// against the player's paired slot; at state 4 it pays out instead.
    /// </summary>
    public void PlayButton()
    {
        if(tournamentState < 4)
        {
            // A state of -1 after a cancel is treated as the first round, so
            // indice_player_position gets a valid index.
            if(tournamentState < 0)
            {
                tournamentState = 0;
            }

            int chapaIndex = indice_player_position[tournamentState];
            int chapaEnemigoIndex = 0;
            if (chapaIndex % 2 == 0)
            {
                Debug.Log("TournamentState" + tournamentState);
                chapaEnemigoIndex = indice_player_position[tournamentState] + 1;
            }
            else
            {
                Debug.Log("TournamentState" + tournamentState);
                chapaEnemigoIndex = indice_player_position[tournamentState] - 1;
            }

            if (tournamentSaver == null)
            {
                tournamentSaver = new GameObject("TournamentSaver");
                tournamentSaver.AddComponent<TournamentSaver>();
            }

            TournamentSaver saver = tournamentSaver.GetComponent<TournamentSaver>();

            // At state 0 the draw exists only in randomArray, so that becomes the saved octavos
            // tier.
            if (tournamentState == 0)
            {
                saver.octavos = randomArray;
            }
            else
            {
                saver.octavos = banderas_Octavos;
            }

            saver.cuartos = banderas_Cuartos;

            saver.semis = banderas_Semis;

            saver.final = banderas_Final;

            // The list is copied, while the arrays around it are shared by reference with this
            // component.
            saver.indicesTorneo = new List<int>();
            for (int i = 0; i < indicesTorneo.Count; i++)
            {
                saver.indicesTorneo.Add(indicesTorneo[i]);
            }

            saver.indice_player_position = indice_player_position;

            // indicesTorneo[chapaEnemigoIndex] is the opponent's cap; the paired slot is +1 for
            // even and -1 for odd indices, so slot 6 meets 7.
            MultiplayerParams.Instance.SetOpponentChapa(indicesTorneo[chapaEnemigoIndex]);
            MultiplayerParams.Instance.SetChapaP1(GetAttributes(playerChapa));
            MultiplayerParams.Instance.SetFormationP1(MultiplayerParams.Instance.localPlayer.GetSelectedFormation());

            // Below mission 30 the opponent plays with cap 0's attributes but keeps its own look;
            // from mission 30 on it uses its own attributes.
            if(MultiplayerParams.Instance.localPlayer.GetMission() < 30)
            {
                MultiplayerParams.Instance.SetChapaP2(GetAttributes(0));
            }
            else
            {
                MultiplayerParams.Instance.SetChapaP2(GetAttributes(indicesTorneo[chapaEnemigoIndex]));
            }

            

            MultiplayerParams.Instance.SetDesignP1(chapasController.ChapasArray[playerChapa]._Base.sprite, chapasController.ChapasArray[playerChapa]._Design.sprite, chapasController.ChapasArray[playerChapa]._Design2.sprite);
            MultiplayerParams.Instance.SetDesignP2(chapasController.ChapasArray[indicesTorneo[chapaEnemigoIndex]]._Base.sprite, chapasController.ChapasArray[indicesTorneo[chapaEnemigoIndex]]._Design.sprite, chapasController.ChapasArray[indicesTorneo[chapaEnemigoIndex]]._Design2.sprite);
            MultiplayerParams.Instance.SetGameMode(2);
            // Integer Range gives an opponent formation from 0 to 19.
            MultiplayerParams.Instance.SetFormationP2(UnityEngine.Random.Range(0, 20));

            gameSystem.ShowLoadingScreen();
        }
        else
        {
            WonTournament();
        }

    }

    /// <summary>
    /// Waits duration seconds, then loads LocalScene by name, which must be in the build settings.
    /// </summary>
    IEnumerator LoadLocalScene(float duration)
    {
        yield return new WaitForSeconds(duration);

        SceneManager.LoadScene("LocalScene");
    }

    /// <summary>
    /// Looks up the attributes of cap index chapaIndex in chapasController.ChapasArray.
    /// </summary>
    internal ChapaTeam.Attributes GetAttributes(int chapaIndex)
    {
        var chapa = chapasController.ChapasArray[chapaIndex];

        return chapa.GetChapaAttributes();
    }

    /// <summary>
    /// Clears the bracket and refreshes cup, reward and player cap; it leaves randomArray and
    /// tournamentState alone, so callers set the state and draw afterwards. Here mission 25 gives
    /// 25 / 10 + 1, tier 3.
    /// </summary>
    public void ResetTournament()
    {
        Debug.Log("TEST: Reseteando torneo.");
        var mission = MultiplayerParams.Instance.localPlayer.GetMission();
        var upgrade = mission / 10;
        upgrade++;

        if (upgrade > 6)
        {
            upgrade = 6;
        }

        currReward = tournamentScript.GetTournamentReward();
        cupImage.sprite = tournamentScript.cups[upgrade - 1];
        rewardText.text = currReward.ToString("N0");

        playerChapa = MultiplayerParams.Instance.localPlayer.GetSelectedChapa();

        indicesTorneo = new List<int>();

        banderas_Octavos = new int[16]; 
        banderas_Cuartos = new int[8];
        banderas_Semis = new int[4];
        banderas_Final = new int[2];

        cancelButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Leaves the cup: clears won, plays the parent's Tournament animation, removes the player's
    /// pulse from the current round's tier and resets the state to -1.
    /// </summary>
    public void CancelButton()
    {
        won = false;
        transform.parent.GetComponent<Animator>().SetTrigger("Tournament");

        switch (tournamentState)
        {
            case -1:
                Destroy(octavosObj.transform.GetChild(indice_player_position[0]).GetComponent<ScaleAnimator>());
                break;

            case 0:
                Destroy(octavosObj.transform.GetChild(indice_player_position[0]).GetComponent<ScaleAnimator>());
                break;

            case 1:
                Destroy(cuartosObj.transform.GetChild(indice_player_position[1]).GetComponent<ScaleAnimator>());
                break;

            case 2:
                Destroy(semisObj.transform.GetChild(indice_player_position[2]).GetComponent<ScaleAnimator>());
                break;

            case 3:
                Destroy(finalObj.transform.GetChild(indice_player_position[3]).GetComponent<ScaleAnimator>());
                break;
        }

        tournamentState = -1;
    }

    /// <summary>
    /// OnEnable also runs before Start on first activation, so didStart limits this to later
    /// re-enables.
    /// </summary>
    void OnEnable()
    {
        if (didStart)
        {
            playerChapa = MultiplayerParams.Instance.localPlayer.GetSelectedChapa();

            if (!won)
            {
                tournamentState = -1;
            }
            else
            {
                tournamentState += 1;
            }

            // A new cup is reset before the draw, since RandomizeTournament appends to
            // indicesTorneo; with 16 entries present, ShowTournamentProgress keeps this draw.
            if (tournamentState <= 0)
            {
                ResetTournament();
                RandomizeTournament();
                tournamentState = 0;
                ShowTournamentProgress();
            }
        }
    }
}
