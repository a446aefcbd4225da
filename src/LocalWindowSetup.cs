/*
 * Drives the local match setup panel, where each side steps through caps and formations, skipping
 * any the local player has not unlocked, and copies each choice into the MultiplayerParams
 * singleton. Start seeds the first side and OnEnable seeds the second, each one below the saved
 * selection, then calls NextChapa and NextFormation. Those methods advance, wrap and call
 * themselves until they land on an unlocked entry. UpdateChapaInfo then fills that side's images
 * and texts. In VsCpu mode the second side shows placeholders, and GetP2Attributes and
 * GetFormationp2 pick its cap and formation at random when called.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalWindowSetup : MonoBehaviour
{
    /// <summary>
    /// Only used to call LoadLocal once GetP2Attributes has fixed a random CPU opponent.
    /// </summary>
    [SerializeField] private GameSystem gameSys;
    [SerializeField] private ChapaMenuController chapasData;
    [SerializeField] private FormationMenuController formationData;

    [SerializeField] private Image _chapaDesignP1, _chapaDesign2P1, _chapaBaseP1;
    [SerializeField] private Image _atkFillerP1, _defFillerP1, _effFillerP1, _LevelImgP1;
    [SerializeField] private Image _chapaDesignP2, _chapaDesign2P2, _chapaBaseP2;
    [SerializeField] private Image _atkFillerP2, _defFillerP2, _effFillerP2, _LevelImgP2;
    [SerializeField] private Image _formationImgP1,_formationImgP2;

    [SerializeField] private Text _chapaNameP1, _chapaLevelP1, _chapaAtkP1, _chapaDefP1, _chapEffP1;
    [SerializeField] private Text _chapaNameP2, _chapaLevelP2, _chapaAtkP2, _chapaDefP2, _chapEffP2;
    [SerializeField] private Text _formationTitleP1,_formationTitleP2;

    /// <summary>
    /// Indices into chapasData.ChapasArray for each side. They are serialized, but Start rewrites
    /// the first and, outside VsCpu, OnEnable rewrites the second. A value of -1 makes the next
    /// NextChapa call land on index 0.
    /// </summary>
    [SerializeField] private int currLocalChapaP1, currLocalChapaP2;
    /// <summary>
    /// Indices into formationData.FormacionesArray, kept the same way as the cap indices.
    /// </summary>
    [SerializeField] private int currFormationP1, currFormationP2;

    /// <summary>
    /// Indexed by each ChapaMenu's chapaRarity, so it needs one sprite for every rarity value in
    /// use.
    /// </summary>
    [SerializeField] private Sprite[] LevelImages;
    [SerializeField] private Button[] opponentButtons;
    [SerializeField] private Sprite randomChapa, randomFormation;
    /// <summary>
    /// Read from MultiplayerParams in OnEnable, and used to decide whether the second side is
    /// picked by hand or at random.
    /// </summary>
    private int gameMode;
    private int randomOpponentChapa;
    void Start()
    {
        // Any mode other than the two local ones is replaced by VsCpu, so this panel starts in a
        // CPU match by default.
        if(MultiplayerParams.Instance.GetGameMode() != MultiplayerParams.GameMode.VsCpu && MultiplayerParams.Instance.GetGameMode() != MultiplayerParams.GameMode.Friend)
        {
            MultiplayerParams.Instance.SetGameMode(MultiplayerParams.GameMode.VsCpu);
        }

        // The index is one below the stored selection because NextChapa increments before it
        // checks. The call at the end of Start therefore lands back on the index GetSelectedChapa
        // returned, if that cap is still unlocked.
        currLocalChapaP1 = MultiplayerParams.Instance.localPlayer.GetSelectedChapa() - 1; 
        currFormationP1 = MultiplayerParams.Instance.localPlayer.GetSelectedFormation() - 1;
        // A profile with cap 0 at level 0 gets it unlocked, so the skip loop in NextChapa has
        // something to stop on. Setting -1 makes the first call land exactly on 0.
        if (MultiplayerParams.Instance.localPlayer.GetChapaLevel(0) == 0)
        {
            MultiplayerParams.Instance.localPlayer.LevelUpChapa(0);
            currLocalChapaP1 = -1;
            currLocalChapaP2 = -1;
        }
        NextChapa(true);        
        NextFormation(true);       
    }



    /// <summary>
    /// Shows or hides the second side's selection buttons. When hiding them, it replaces that
    /// side's display with question marks and full bars.
    /// </summary>
    private void SetOpponentButtons(bool value)
    {
        for (int i = 0; i < opponentButtons.Length; i++)
        {
            opponentButtons[i].gameObject.SetActive(value);
        }

        if (!value)
        {
            _chapaDesignP2.sprite = randomChapa;           
            _formationImgP2.sprite = randomFormation;
            _formationTitleP2.text = "? - ? - ?";

            _chapaNameP2.text = "????";
            _chapaAtkP2.text = "?";
            _chapaDefP2.text = "?";
            _chapEffP2.text = "?";
            // A fill of 1 draws each bar at full length, the same as a value of 20 in
            // UpdateChapaInfo.
            _atkFillerP2.fillAmount = 1;
            _defFillerP2.fillAmount = 1;
            _effFillerP2.fillAmount = 1;
        }
    }

    void OnEnable()
    {
        gameMode = MultiplayerParams.Instance.GetGameMode();
        // Outside VsCpu the second player picks from the local player's own unlocked caps and
        // formations, starting from the same saved selection as the first player.
        if (gameMode != MultiplayerParams.GameMode.VsCpu)
        {
            currFormationP2 = MultiplayerParams.Instance.localPlayer.GetSelectedFormation() - 1;
            currLocalChapaP2 = MultiplayerParams.Instance.localPlayer.GetSelectedChapa() - 1;
            // The first enable comes before Start, so cap 0 is unlocked here too, or the search
            // below finds no unlocked cap.
            if (MultiplayerParams.Instance.localPlayer.GetChapaLevel(0) == 0)
            {
                MultiplayerParams.Instance.localPlayer.LevelUpChapa(0);
            }
            SetOpponentButtons(true);

            NextChapa(false);
            NextFormation(false);
        }else
        {
            SetOpponentButtons(false);
        }
    }

    /// <summary>
    /// Moves one side to the next unlocked cap, wrapping from the last index to 0, and calls itself
    /// until it finds a cap with a level above 0. With 5 caps and the index at 4, the increment
    /// gives 5, which wraps to 0. The recursion ends only if at least one cap is unlocked.
    /// </summary>
    public void NextChapa(bool P1)
    {
        if (P1)
        {
            currLocalChapaP1++;
            if (currLocalChapaP1 >= chapasData.ChapasArray.Length)
            {
                currLocalChapaP1 = 0;
            }
            if(MultiplayerParams.Instance.localPlayer.GetChapaLevel(currLocalChapaP1) > 0)
            {
                UpdateChapaInfo(P1);
            }else
            {
                NextChapa(P1);
            }
        }else
        {
            currLocalChapaP2++;
            if (currLocalChapaP2 >= chapasData.ChapasArray.Length)
            {
                currLocalChapaP2 = 0;
            }
            // The second side is also limited by the local player's levels, not by a separate
            // opponent profile.
            if (MultiplayerParams.Instance.localPlayer.GetChapaLevel(currLocalChapaP2) > 0)
            {
                UpdateChapaInfo(P1);
            }
            else
            {
                NextChapa(P1);
            }
        }
    }

    /// <summary>
    /// Copies the cap at the side's current index into that side's images and texts. It plays the
    /// Animation on the design image's parent, which must have one, and pushes the choice to
    /// MultiplayerParams.
    /// </summary>
    private void UpdateChapaInfo(bool isP1)
    {

        if (isP1)
        {
            ChapaMenu chapa = chapasData.ChapasArray[currLocalChapaP1];
            int level = MultiplayerParams.Instance.localPlayer.GetChapaLevel(currLocalChapaP1);
            // Attributes always come from entry 0 of the cap, whatever level is shown beside them.
            ChapaTeam.Attributes attributes = chapa.GetChapaAttributes(0);

            _chapaDesignP1.sprite = chapa._Design.sprite;
            _chapaDesign2P1.sprite = chapa._Design2.sprite;
            _chapaBaseP1.sprite = chapa._Base.sprite;
            // Bars treat 20 as a full value, so an attack of 10 gives a fill of 0.5.
            _atkFillerP1.fillAmount = attributes.ataque / 20f;
            _defFillerP1.fillAmount = attributes.defensa / 20f;
            _effFillerP1.fillAmount = attributes.efecto / 20f;
            _LevelImgP1.sprite = LevelImages[chapa.chapaRarity];
            _chapaNameP1.text = chapa.ChapaName;
            _chapaLevelP1.text = level.ToString();
            _chapaAtkP1.text = attributes.ataque.ToString();
            _chapaDefP1.text = attributes.defensa.ToString();
            _chapEffP1.text = attributes.efecto.ToString();

            _chapaDesignP1.transform.parent.GetComponent<Animation>().Play();

            // Only the first side is saved to the local player's profile. SelectAsCurrentChapa
            // also marks that cap in the cap menu.
            MultiplayerParams.Instance.localPlayer.SetChapaSelected(currLocalChapaP1);
            MultiplayerParams.Instance.SetChapaP1(chapa.GetChapaAttributes(0));
            MultiplayerParams.Instance.SetDesignP1(chapa._Base.sprite, chapa._Design.sprite, chapa._Design2.sprite);
            chapa.SelectAsCurrentChapa();
        }
        else
        {
            ChapaMenu chapa = chapasData.ChapasArray[currLocalChapaP2];
            int level = MultiplayerParams.Instance.localPlayer.GetChapaLevel(currLocalChapaP2);           
            ChapaTeam.Attributes attributes = chapa.GetChapaAttributes(0);

            _chapaDesignP2.sprite = chapa._Design.sprite;
            _chapaDesign2P2.sprite = chapa._Design2.sprite;
            _chapaBaseP2.sprite = chapa._Base.sprite;
            _atkFillerP2.fillAmount = attributes.ataque / 20f;
            _defFillerP2.fillAmount = attributes.defensa / 20f;
            _effFillerP2.fillAmount = attributes.efecto / 20f;
            _LevelImgP2.sprite = LevelImages[chapa.chapaRarity];
            _chapaNameP2.text = chapa.ChapaName;
            _chapaLevelP2.text = level.ToString();
            _chapaAtkP2.text = attributes.ataque.ToString();
            _chapaDefP2.text = attributes.defensa.ToString();
            _chapEffP2.text = attributes.efecto.ToString();

            _chapaDesignP2.transform.parent.GetComponent<Animation>().Play();

            // The second side is written only to MultiplayerParams, so the saved selection stays
            // unchanged.
            MultiplayerParams.Instance.SetOpponentChapa(currLocalChapaP2);
            MultiplayerParams.Instance.SetChapaP2(chapa.GetChapaAttributes(0));
            MultiplayerParams.Instance.SetDesignP2(chapa._Base.sprite, chapa._Design.sprite, chapa._Design2.sprite);
        }
    }

    /// <summary>
    /// Works like NextChapa in the other direction. An index below 0 wraps to the last one, so 0
    /// with 5 caps becomes 4, and locked caps are skipped the same way.
    /// </summary>
    public void PreviousChapa(bool P1)
    {
        if (P1)
        {
            currLocalChapaP1--;
            if (currLocalChapaP1 < 0)
            {
                currLocalChapaP1 = chapasData.ChapasArray.Length - 1;
            }
            if (MultiplayerParams.Instance.localPlayer.GetChapaLevel(currLocalChapaP1) > 0)
            {
                UpdateChapaInfo(P1);
            }
            else
            {
                PreviousChapa(P1);
            }
        }
        else
        {
            currLocalChapaP2--;
            if (currLocalChapaP2 < 0)
            {
                currLocalChapaP2 = chapasData.ChapasArray.Length - 1;
            }
            if (MultiplayerParams.Instance.localPlayer.GetChapaLevel(currLocalChapaP2) > 0)
            {
                UpdateChapaInfo(P1);
            }
            else
            {
                PreviousChapa(P1);
            }
        }
    }

    /// <summary>
    /// Follows the same walk as NextChapa but for formations, checking IsFormationUnlocked instead
    /// of a level. The first side is saved to the profile and to MultiplayerParams, the second only
    /// to MultiplayerParams.
    /// </summary>
    public void NextFormation(bool P1)
    {
        if (P1)
        {
            currFormationP1++;
            if (currFormationP1 >= formationData.FormacionesArray.Length)
            {
                currFormationP1 = 0;
            }
            if (MultiplayerParams.Instance.localPlayer.IsFormationUnlocked(currFormationP1))
            {
                FormationMenuScript formation = formationData.FormacionesArray[currFormationP1];
                _formationImgP1.sprite = formation._campo.sprite;
                _formationTitleP1.text = formation._titleText.text;
                MultiplayerParams.Instance.localPlayer.SetFormationSelected(currFormationP1);
                MultiplayerParams.Instance.SetFormationP1(currFormationP1);
                
            }else
            {
                NextFormation(P1);
            }
        }
        else
        {
            currFormationP2++;
            if (currFormationP2 >= formationData.FormacionesArray.Length)
            {
                currFormationP2 = 0;
            }
            if (MultiplayerParams.Instance.localPlayer.IsFormationUnlocked(currFormationP2))
            {
                FormationMenuScript formation = formationData.FormacionesArray[currFormationP2];
                _formationImgP2.sprite = formation._campo.sprite;
                _formationTitleP2.text = formation._titleText.text;
                MultiplayerParams.Instance.SetFormationP2(currFormationP2);
            }
            else
            {
                NextFormation(P1);
            }
        }
    }

    /// <summary>
    /// Backward counterpart of NextFormation, with the same wrap and skip rules.
    /// </summary>
    public void PreviousFormation(bool P1)
    {
        if (P1)
        {
            currFormationP1--;
            if (currFormationP1 < 0)
            {
                currFormationP1 = formationData.FormacionesArray.Length - 1;
            }
            if (MultiplayerParams.Instance.localPlayer.IsFormationUnlocked(currFormationP1))
            {
                FormationMenuScript formation = formationData.FormacionesArray[currFormationP1];
                _formationImgP1.sprite = formation._campo.sprite;
                _formationTitleP1.text = formation._titleText.text;
                MultiplayerParams.Instance.localPlayer.SetFormationSelected(currFormationP1);
                MultiplayerParams.Instance.SetFormationP1(currFormationP1);
            }
            else
            {
                PreviousFormation(P1);
            }
        }
        else
        {
            currFormationP2--;
            if (currFormationP2 < 0)
            {
                currFormationP2 = formationData.FormacionesArray.Length - 1;
            }
            if (MultiplayerParams.Instance.localPlayer.IsFormationUnlocked(currFormationP2))
            {
                FormationMenuScript formation = formationData.FormacionesArray[currFormationP2];
                _formationImgP2.sprite = formation._campo.sprite;
                _formationTitleP2.text = formation._titleText.text;
                MultiplayerParams.Instance.SetFormationP2(currFormationP2);
            }
            else
            {
                PreviousFormation(P1);
            }
        }
    }

    /// <summary>
    /// Reads the cap at the first side's current index, so the result follows the panel's current
    /// choice.
    /// </summary>
    internal ChapaTeam.Attributes GetP1Attributes()
    {
        ChapaMenu chapa = chapasData.ChapasArray[currLocalChapaP1];
        return chapa.GetChapaAttributes(0);
    }

    /// <summary>
    /// Outside VsCpu it returns the second side's current cap. In VsCpu each call rolls a new
    /// random opponent, writes it to MultiplayerParams and then calls gameSys.LoadLocal.
    /// </summary>
    internal ChapaTeam.Attributes GetP2Attributes()
    {
        ChapaMenu chapa;
        if (gameMode != MultiplayerParams.GameMode.VsCpu)
        {
            chapa = chapasData.ChapasArray[currLocalChapaP2];
        }       
        else
        {        
            // Random.Range with int arguments excludes the upper bound, so any index of the array
            // can come up, locked or not. The loop rerolls until the index differs from the first
            // side's cap, which needs at least two caps to end.
            randomOpponentChapa = Random.Range(0, chapasData.ChapasArray.Length);
            while (randomOpponentChapa == currLocalChapaP1)
            {
                randomOpponentChapa = Random.Range(0, chapasData.ChapasArray.Length);
            }
            chapa = chapasData.ChapasArray[randomOpponentChapa];
            
            MultiplayerParams.Instance.SetOpponentChapa(randomOpponentChapa);
            // MultiplayerParams receives entry 1 of the cap's attributes, while the caller
            // receives entry 0.
            MultiplayerParams.Instance.SetChapaP2(chapa.GetChapaAttributes(1));
            MultiplayerParams.Instance.SetDesignP2(chapa._Base.sprite, chapa._Design.sprite, chapa._Design2.sprite);
            gameSys.LoadLocal();
        }
        return chapa.GetChapaAttributes(0);
    }

    public int GetLocalChapaP1()
    {
        return currLocalChapaP1;
    }

    public int GetLocalChapaP2()
    {
        return currLocalChapaP2;
    }

    public int GetFormationP1()
    {
        return currFormationP1;
    }

    /// <summary>
    /// Outside VsCpu it returns the second side's index. In VsCpu it returns a new random formation
    /// index on each call, with no unlock check and nothing stored, so two calls can differ.
    /// </summary>
    public int GetFormationp2()
    {
        if (gameMode != MultiplayerParams.GameMode.VsCpu)
        {
            return currFormationP2;
        }else
        {
            int randomFormation = Random.Range(0, formationData.FormacionesArray.Length);
            return randomFormation;
        }
    }
}
