/*
 * Queues envelope packs (sobres) as they arrive, rolls their chapa indices and levels each one up
 * right away, then plays the opening animation for one pack at a time. AddNewSobre pushes an empty
 * roll list and the sobre number onto two parallel queues. UnlockChapas fills the newest list.
 * InitOpening drives the Animator and, through SetupChapas, fills the reveal slots from the front
 * list. OpenFinished pops the front of both queues and either starts the next pack or clears
 * isOpening. A sobre number gives the tier as number / 3 and the pack size as number % 3, which
 * maps to 1, 3 or 5 chapas.
 */
using Heyzap;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SobreOpeningManager : MonoBehaviour {


    /// <summary>
    /// Sobre numbers waiting to be shown, oldest first. Index 0 is the pack currently on screen.
    /// Start replaces whatever the inspector serialized with an empty list.
    /// </summary>
    [SerializeField]
    private List<int> SobresPorAbrir;

    /// <summary>
    /// True while a pack's animation is running. New packs added meanwhile only queue up and are
    /// started later by OpenFinished.
    /// </summary>
    private bool isOpening;

    Animator _controller;

    [SerializeField]
    private Image envelope;
    [SerializeField]
    private Image topPart;

    /// <summary>
    /// Four top-flap sprites per tier, laid out consecutively. Tier t uses entries t*4 to t*4+3.
    /// </summary>
    [SerializeField]
    private Sprite[] _topParts;
    /// <summary>
    /// One envelope body sprite per sobre number, indexed directly. Numbers 0 to 8 therefore need
    /// nine entries.
    /// </summary>
    [SerializeField]
    private Sprite[] _bodyParts;

    [SerializeField]
    private OpenSobreScript sobreOpenHelper;

    [SerializeField]
    GameObject shopActive;

    [SerializeField]
    GameSystem gSys;
    public bool isPurchasing = false;

    /// <summary>
    /// Rolled chapa indices, one inner list per queued pack, in the same order as SobresPorAbrir.
    /// Both queues must be pushed and popped together so that index 0 of each refers to the same
    /// pack.
    /// </summary>
    List<List<int>> UnlockedChapas = new List<List<int>>();

    /// <summary>
    /// The three counts split the chapa index space into consecutive bands: basic from 0, then
    /// rare, then epic. With 10, 6 and 4 the bands are 0-9, 10-15 and 16-19.
    /// </summary>
    [SerializeField]
    int chapasBasicasCount;
    [SerializeField]
    int chapasRareCount;
    [SerializeField]
    int chapasEpicasCount;

    [SerializeField]
    ChapaRefs[] referenciasChapas;

    /// <summary>
    /// UI references for one reveal slot. A 5-chapa pack writes to slots 0 to 4, so the array needs
    /// at least five entries.
    /// </summary>
    [System.Serializable]
    public struct ChapaRefs
    {
        public Text nameText;
        public Text levelText;
        public Text atkValueText;
        public Text defValueText;
        public Text effValueText;
        public Text newOrLevelText;
        public Image _base;
        public Image _design1;
        public Image _design2;
        public Image atkfiller;
        public Image deffiller;
        public Image efffiller;
        public Image rarityImg;
    }

    [SerializeField]
    ChapaMenuController chapasData;


	// Use this for initialization
	void Start () {
        // The Animator must sit on the same GameObject as this component.
        SobresPorAbrir = new List<int>();
        
        _controller = GetComponent<Animator>();
	}

	/// <summary>
	/// Appends rolled indices to the last inner list, so the caller must add that list first.
	/// Unity's integer Random.Range excludes its upper bound, so each roll stays inside its band.
	/// Sobre numbers outside 0 to 8 add nothing.
	/// </summary>
	public void UnlockChapas(int _sobreNumber)
	{
		Debug.Log("Sobre number:" + _sobreNumber);
		// A single-chapa basic pack gives the fixed index 10 during the first session instead of a
		// random basic roll.
		if (_sobreNumber == 0)
		{
			if (!MultiplayerParams.Instance.IsFirstSession())
				UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(0, chapasBasicasCount));
			else
				UnlockedChapas[UnlockedChapas.Count - 1].Add(10);
		}
		else if (_sobreNumber == 1)
		{
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(0, chapasBasicasCount));
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(0, chapasBasicasCount));
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(0, chapasBasicasCount));
		}
		else if (_sobreNumber == 2)
		{
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(0, chapasBasicasCount));
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(0, chapasBasicasCount));
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(0, chapasBasicasCount));
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(0, chapasBasicasCount));
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(0, chapasBasicasCount));
		}
		else if (_sobreNumber == 3)
		{
			// Rare band: from chapasBasicasCount up to, but not including, chapasBasicasCount +
			// chapasRareCount.
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(chapasBasicasCount, chapasBasicasCount + chapasRareCount));
		}
		else if (_sobreNumber == 4)
		{
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(chapasBasicasCount, chapasBasicasCount + chapasRareCount));
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(chapasBasicasCount, chapasBasicasCount + chapasRareCount));
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(chapasBasicasCount, chapasBasicasCount + chapasRareCount));
		}
		else if (_sobreNumber == 5)
		{
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(chapasBasicasCount, chapasBasicasCount + chapasRareCount));
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(chapasBasicasCount, chapasBasicasCount + chapasRareCount));
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(chapasBasicasCount, chapasBasicasCount + chapasRareCount));
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(chapasBasicasCount, chapasBasicasCount + chapasRareCount));
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(chapasBasicasCount, chapasBasicasCount + chapasRareCount));
		}
		else if (_sobreNumber == 6)
		{
			// Epic band starts after basic and rare. With counts 10, 6 and 4, the rolls fall in 16
			// to 19.
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(chapasBasicasCount + chapasRareCount, chapasBasicasCount + chapasRareCount + chapasEpicasCount));
		}
		else if (_sobreNumber == 7)
		{
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(chapasBasicasCount + chapasRareCount, chapasBasicasCount + chapasRareCount + chapasEpicasCount));
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(chapasBasicasCount + chapasRareCount, chapasBasicasCount + chapasRareCount + chapasEpicasCount));
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(chapasBasicasCount + chapasRareCount, chapasBasicasCount + chapasRareCount + chapasEpicasCount));
		}
		else if (_sobreNumber == 8)
		{
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(chapasBasicasCount + chapasRareCount, chapasBasicasCount + chapasRareCount + chapasEpicasCount));
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(chapasBasicasCount + chapasRareCount, chapasBasicasCount + chapasRareCount + chapasEpicasCount));
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(chapasBasicasCount + chapasRareCount, chapasBasicasCount + chapasRareCount + chapasEpicasCount));
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(chapasBasicasCount + chapasRareCount, chapasBasicasCount + chapasRareCount + chapasEpicasCount));
			UnlockedChapas[UnlockedChapas.Count - 1].Add(Random.Range(chapasBasicasCount + chapasRareCount, chapasBasicasCount + chapasRareCount + chapasEpicasCount));
		}

		// Every roll is levelled up immediately, including a duplicate index within the same pack,
		// which is passed to LevelUpChapa once per occurrence.
		for (int i = 0; i < UnlockedChapas[UnlockedChapas.Count - 1].Count; i++)
		{
			MultiplayerParams.Instance.localPlayer.LevelUpChapa(UnlockedChapas[UnlockedChapas.Count - 1][i]);
		}
	}
    /// <summary>
    /// The new list must be pushed before UnlockChapas runs, because UnlockChapas writes to the
    /// last list.
    /// </summary>
    public void AddNewSobre(int _sobreNumber)
    {
      

        //ADD CHAPAS
        UnlockedChapas.Add(new List<int>());
        UnlockChapas(_sobreNumber);

        SobresPorAbrir.Add(_sobreNumber);

        Debug.Log("SobreAdded:" + _sobreNumber);

        // When a pack is already opening, this one waits in the queue.
        if (!isOpening)
        {
            InitOpening(SobresPorAbrir[0]%3);
        }
    }

    /// <summary>
    /// amountChapas is the pack-size code 0, 1 or 2, taken from the sobre number modulo 3. The
    /// sprites are chosen from the front pack.
    /// </summary>
    void InitOpening(int amountChapas)
    {
        for (int i = 0; i < 4; i++)
        {
            // Integer division gives the tier. For sobre 7: 7 / 3 = 2, so entries 8 to 11 fill the
            // four opening steps.
            sobreOpenHelper.TopStepsSprites[i] = _topParts[SobresPorAbrir[0] / 3 * 4 + i];
        }

        envelope.sprite = _bodyParts[SobresPorAbrir[0]];
        topPart.sprite = _topParts[SobresPorAbrir[0] / 3 * 4];
        
       // Setting isOpening before the animator parameters keeps AddNewSobre from starting a second
       // opening in the meantime.
       isOpening = true;
        _controller.SetTrigger("Sobre");
        _controller.SetInteger("CantidadChapas", amountChapas);
        // Tells the animation whether the shop panel is currently active in the hierarchy.
        _controller.SetBool("SobreOpenFromShop", shopActive.activeInHierarchy);

        SetupChapas(amountChapas);
    }

    /// <summary>
    /// Finishes the front pack and moves on to the next queued one.
    /// </summary>
    public void OpenFinished()
    {
        Debug.Log("OpenFinished");
        // Both queues drop their front entry together, keeping them aligned.
        SobresPorAbrir.RemoveAt(0);
        //ResetChapas
        UnlockedChapas.RemoveAt(0);

        SFX.Instance.StopSFX();

        // The purchase flag is cleared for every finished pack, even when more packs are still
        // queued.
        isPurchasing = false;
        if (SobresPorAbrir.Count > 0)
        {
            InitOpening(SobresPorAbrir[0] % 3);
        }
        else
        {
            isOpening = false;
        }
    }

    /// <summary>
    /// Fills the reveal slots from UnlockedChapas[0], the pack on screen. Codes 0, 1 and 2 become
    /// 1, 3 and 5 slots, the same counts UnlockChapas rolled for that pack.
    /// </summary>
    void SetupChapas(int amountChapas)
    {
        int chapasToSetup = 0;
        if (amountChapas == 0)
            chapasToSetup = 1;

        if (amountChapas == 1)
            chapasToSetup = 3;

        if (amountChapas == 2)
            chapasToSetup = 5;

        for (int i = 0; i < chapasToSetup; i++)
        {
            // UnlockedChapas[0][i] is the chapa index; it also indexes ChapasArray and the
            // player's level store.
            int _chapaToSet = UnlockedChapas[0][i];
            ChapaMenu _chapaInfo = chapasData.ChapasArray[_chapaToSet];
            // Levels were already raised when the pack was added, so this reads the value after
            // this pack.
            int _chapaLevel = MultiplayerParams.Instance.localPlayer.GetChapaLevel(_chapaToSet);
            

            referenciasChapas[i]._design1.sprite = _chapaInfo._Design.sprite;
            referenciasChapas[i]._design2.sprite = _chapaInfo._Design2.sprite;
            referenciasChapas[i]._base.sprite = _chapaInfo._Base.sprite;

            // The stats shown come from GetChapaAttributes(0), not from the level read above.
            ChapaTeam.Attributes _currAttr = _chapaInfo.GetChapaAttributes(0);
            // Bars are scaled against 20. An attack of 10 fills half the bar.
            referenciasChapas[i].atkfiller.fillAmount = _currAttr.ataque / 20f;
            referenciasChapas[i].deffiller.fillAmount = _currAttr.defensa / 20f;
            referenciasChapas[i].efffiller.fillAmount = _currAttr.efecto / 20f;

            referenciasChapas[i].rarityImg.sprite = _chapaInfo._RarityImg.sprite;

            referenciasChapas[i].nameText.text = _chapaInfo.ChapaName;
            referenciasChapas[i].levelText.text = MultiplayerParams.Instance.localPlayer.GetChapaLevel(_chapaToSet).ToString();

            referenciasChapas[i].atkValueText.text = _currAttr.ataque.ToString();
            referenciasChapas[i].defValueText.text = _currAttr.defensa.ToString();
            referenciasChapas[i].effValueText.text = _currAttr.efecto.ToString();


            // A stored level of 1 is treated as a newly obtained chapa and also registers a
            // notification for it.
            if (_chapaLevel == 1)
            {
                referenciasChapas[i].newOrLevelText.text = "New!";

                MultiplayerParams.Instance.AddChapaNotifications(_chapaToSet);
            }
            else
            {
                referenciasChapas[i].newOrLevelText.text = "Level up!";
            }
            
            //Max Level text
            if (_chapaLevel == 10)
            {
                // This check runs after the new/level-up choice, so level 10 overwrites that text.
                referenciasChapas[i].newOrLevelText.text = "Max Level";
            }
        }

        // Called once after all slots are filled, whether or not any chapa was new.
        gSys.EnableNotifications();
    }
}
