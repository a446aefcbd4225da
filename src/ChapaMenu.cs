/*
 * Drives one card of the chapa catalog. UpdateData receives the card's level and array index,
 * fills the name, level, stat texts and bars from GetChapaAttributes, greys the card with
 * GreyScaleMat at level 0, sets the button label and computes the price. Select works only on
 * owned cards: it moves the shared selection frame here, clears this card's new-chapa notification
 * and stores it as the selected chapa in PlayerPrefs, the local player and the top bar.
 * GetChapaAttributes turns type, rarity and level into attack, defence and effect. UpdateData has
 * to run before Select, since index and level come from it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChapaMenu : MonoBehaviour
{
    /// <summary>
    /// Three types favour one stat and three favour a pair, and GetChapaAttributes gives the
    /// favoured stats the higher ranges.
    /// </summary>
    private enum CHAPATYPE { ATAQUE, DEFENSA, EFECTO, ATDE, ATEF, DEFECTO }

    public string ChapaName;
    public int chapaRarity = 0;
    /// <summary>
    /// The base stats are returned only when no table entry applies: a negative opponentLevel, or a
    /// rarity other than 0, 1 or 2.
    /// </summary>
    [Range(1, 17)]
    public int baseAtk;
    [Range(1, 17)]
    public int baseDef;
    [Range(1, 17)]
    public int baseEff;

    [SerializeField]
    private Text NameText;
    [SerializeField]
    private Text LevelText;
    [SerializeField]
    private Text AtkText;
    [SerializeField]
    private Text DefText;
    [SerializeField]
    private Text EffText;
    [SerializeField]
    private Text BuyButtonText;
    [SerializeField]
    private Image AtkFiller;
    [SerializeField]
    private Image DefFiller;
    [SerializeField]
    private Image EffFiller;
    [SerializeField]
    private Image catalogNotification;
    /// <summary>
    /// 0 means not owned: the card is greyed, its button reads BUY and Select ignores it. 10 is the
    /// top level: the button reads MAX. LEVEL and ShowBuyDialogue does nothing.
    /// </summary>
    [Range(0,10)]
    [SerializeField]
    private int level;

    /// <summary>
    /// _Base, _Design and _Design2 get the grey material while the card is unowned, and _Design's
    /// sprite goes to the top bar on selection.
    /// </summary>
    public Image _Base;
    public Image _Design;
    public Image _Design2;
    public Image _Light;

    public Image _RarityImg;

    [SerializeField]
    private Material GreyScaleMat;

    /// <summary>
    /// A single frame shared by the cards, moved onto whichever card is selected.
    /// </summary>
    [SerializeField]
    private Image SelectionItem;

    [SerializeField]
    private CHAPATYPE type;
    /// <summary>
    /// Position of the card in ChapasArray, also used as the key for the player's level, the saved
    /// selection and the notification entries.
    /// </summary>
    public int index;

    /// <summary>
    /// Set by UpdateData from the current level.
    /// </summary>
    public int price;
    public void UpdateData(int lvl, int ind)
    {
        index = ind;
        level = lvl;
        NameText.text = ChapaName;
        LevelText.text = level.ToString();

        ChapaTeam.Attributes attributes = GetChapaAttributes();
        AtkText.text = attributes.ataque.ToString();
        DefText.text = attributes.defensa.ToString();
        EffText.text = attributes.efecto.ToString();

        // The bars treat 20 as the top stat value; with float division, attack 10 fills half the
        // bar and attack 20 fills all of it.
        AtkFiller.fillAmount = attributes.ataque / 20f;
        DefFiller.fillAmount = attributes.defensa / 20f;
        EffFiller.fillAmount = attributes.efecto / 20f;

        // Owned cards lose the grey material, so their images draw normally.
        if (level > 0)
        {
            _Design.GetComponent<Image>().material = null;
            _Design2.GetComponent<Image>().material = null;
            _Base.GetComponent<Image>().material = null;
            AtkFiller.material = null;
            DefFiller.material = null;
            EffFiller.material = null;
            // Owned cards below level 10 offer an upgrade; at 10 the button shows only the max
            // label.
            if(level >= 10)
            {
                BuyButtonText.text = "MAX. LEVEL";
            }
            else
            {
                BuyButtonText.text = "UPGRADE";
            }
        }
        else
        {
            // Unowned cards draw their images and bars with the grey material.
            _Design.GetComponent<Image>().material = GreyScaleMat;
            _Design2.GetComponent<Image>().material = GreyScaleMat;
            _Base.GetComponent<Image>().material = GreyScaleMat;
            AtkFiller.material = GreyScaleMat;
            DefFiller.material = GreyScaleMat;
            EffFiller.material = GreyScaleMat;
            BuyButtonText.text = "BUY";
        }

        // Cost grows by 1500 per level: buying at level 0 costs 1500 and upgrading from level 3
        // costs 6000. At level 10 a price of 16500 is still stored, though ShowBuyDialogue no
        // longer opens.
        price = 1500 * (level + 1);
    }

    public void Select()
    {
        // Unowned cards cannot be selected, so nothing changes for them.
        if(level > 0)
        {
            // There is only one selection frame, so reparenting it moves it off the card selected
            // before. Zero anchored position and offsets stretch it over this card, and the scale
            // makes it slightly larger.
            SelectionItem.transform.SetParent(transform);
            SelectionItem.transform.localScale = new Vector3(1.1f, 1.05f, 1.1f);
            SelectionItem.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            SelectionItem.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            SelectionItem.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            // Hides this card's sixth child by its hierarchy index, so reordering the children
            // changes what gets hidden.
            transform.GetChild(5).gameObject.SetActive(false);

            // This card's index is dropped from the new-chapas notifications; when none are left,
            // the catalog notification icon is hidden too.
            MultiplayerParams.Instance.GetNewChapasNotifications().Remove(index);
            if(MultiplayerParams.Instance.GetNewChapasNotifications().Count == 0)
            {
                catalogNotification.gameObject.SetActive(false);
            }
            SelectAsCurrentChapa();
        }
    }

    public void SelectAsCurrentChapa()
    {
        // The choice is saved under the SelectedChapa key, passed to the local player and shown in
        // the top bar with this card's design sprite.
        PlayerPrefs.SetInt("SelectedChapa", index);
        MultiplayerParams.Instance.localPlayer.SetChapaSelected(index);
        TopBarScript.instance.SetChapaDesign(_Design.sprite);
    }

    /// <summary>
    /// With opponentLevel 0 the stats come from this card's own level. A positive value computes
    /// stats for that level instead, and a negative value returns the base stats. MapInterval maps
    /// level 1..10 linearly onto each range; for example a rarity 0 attack cap at level 10 gets
    /// attack 10, and at level 1 it gets attack 2.
    /// </summary>
    public ChapaTeam.Attributes GetChapaAttributes(int opponentLevel = 0)
    {
        ChapaTeam.Attributes att = new ChapaTeam.Attributes();

        // Start from the base values. Every matching branch below overwrites all three, so the
        // base values remain only when no branch matches.
        int atk = baseAtk, def = baseDef, eff = baseEff;
        // At level 0 the input is below the mapped range of 1..10, so the result depends on how
        // MapInterval treats out-of-range input.
        if(opponentLevel == 0)
        {
            // In each single-stat type the main stat's range sits above the others: rarity 0 uses
            // 2..10 against 1..8, rarity 1 uses 6..12 against 4..10 and rarity 2 uses 12..20
            // against 10..18. The pair types narrow this, for example to 2..9 and 1..9 against
            // 1..8 at rarity 0.
            switch (type)
            {
                // An ATAQUE card of rarity 2 at level 1 starts at attack 12, with defence and
                // effect at 10.
                case CHAPATYPE.ATAQUE:
                    if (chapaRarity == 0)
                    {
                        atk = Utils.MapInterval(level, 1, 10, 2, 10);
                        def = Utils.MapInterval(level, 1, 10, 1, 8);
                        eff = Utils.MapInterval(level, 1, 10, 1, 8);
                    }
                    else if(chapaRarity == 1)
                    {
                        atk = Utils.MapInterval(level, 1, 10, 6, 12);
                        def = Utils.MapInterval(level, 1, 10, 4, 10);
                        eff = Utils.MapInterval(level, 1, 10, 4, 10);
                    }
                    else if(chapaRarity == 2)
                    {
                        atk = Utils.MapInterval(level, 1, 10, 12, 20);
                        def = Utils.MapInterval(level, 1, 10, 10, 18);
                        eff = Utils.MapInterval(level, 1, 10, 10, 18);
                    }
                    break;
                // At rarity 0 and level 10, with level 10 mapping to the top of each range, a
                // DEFENSA card gets defence 10 and attack and effect 8.
                case CHAPATYPE.DEFENSA:
                    if (chapaRarity == 0)
                    {
                        def = Utils.MapInterval(level, 1, 10, 2, 10);
                        atk = Utils.MapInterval(level, 1, 10, 1, 8);
                        eff = Utils.MapInterval(level, 1, 10, 1, 8);
                    }
                    else if(chapaRarity == 1)
                    {
                        def = Utils.MapInterval(level, 1, 10, 6, 12);
                        atk = Utils.MapInterval(level, 1, 10, 4, 10);
                        eff = Utils.MapInterval(level, 1, 10, 4, 10);
                    }
                    else if(chapaRarity == 2)
                    {
                        def = Utils.MapInterval(level, 1, 10, 12, 20);
                        atk = Utils.MapInterval(level, 1, 10, 10, 18);
                        eff = Utils.MapInterval(level, 1, 10, 10, 18);
                    }
                    break;
                case CHAPATYPE.EFECTO:
                    if (chapaRarity == 0)
                    {
                        eff = Utils.MapInterval(level, 1, 10, 2, 10);
                        def = Utils.MapInterval(level, 1, 10, 1, 8);
                        atk = Utils.MapInterval(level, 1, 10, 1, 8);
                    }
                    else if (chapaRarity == 1)
                    {
                        eff = Utils.MapInterval(level, 1, 10, 6, 12);
                        def = Utils.MapInterval(level, 1, 10, 4, 10);
                        atk = Utils.MapInterval(level, 1, 10, 4, 10);
                    }
                    else if (chapaRarity == 2)
                    {
                        eff = Utils.MapInterval(level, 1, 10, 12, 20);
                        def = Utils.MapInterval(level, 1, 10, 10, 18);
                        atk = Utils.MapInterval(level, 1, 10, 10, 18);
                    }
                    break;
                // At rarity 1 and level 1, an ATDE card starts at attack 5, defence 5 and effect
                // 4.
                case CHAPATYPE.ATDE:
                    if(chapaRarity == 0)
                    {
                        atk = Utils.MapInterval(level, 1, 10, 2, 9);
                        def = Utils.MapInterval(level, 1, 10, 1, 9);
                        eff = Utils.MapInterval(level, 1, 10, 1, 8);
                    }
                    else if(chapaRarity == 1)
                    {
                        atk = Utils.MapInterval(level, 1, 10, 5, 11);
                        def = Utils.MapInterval(level, 1, 10, 5, 11);
                        eff = Utils.MapInterval(level, 1, 10, 4, 10);
                    }
                    else if(chapaRarity == 2)
                    {
                        atk = Utils.MapInterval(level, 1, 10, 11, 19);
                        def = Utils.MapInterval(level, 1, 10, 11, 19);
                        eff = Utils.MapInterval(level, 1, 10, 10, 18);
                    }
                    break;
                case CHAPATYPE.ATEF:
                    if (chapaRarity == 0)
                    {
                        atk = Utils.MapInterval(level, 1, 10, 2, 9);
                        def = Utils.MapInterval(level, 1, 10, 1, 8);
                        eff = Utils.MapInterval(level, 1, 10, 1, 9);
                    }
                    else if (chapaRarity == 1)
                    {
                        atk = Utils.MapInterval(level, 1, 10, 5, 11);
                        def = Utils.MapInterval(level, 1, 10, 4, 10);
                        eff = Utils.MapInterval(level, 1, 10, 5, 11);
                    }
                    else if (chapaRarity == 2)
                    {
                        atk = Utils.MapInterval(level, 1, 10, 12, 19);
                        def = Utils.MapInterval(level, 1, 10, 10, 18);
                        eff = Utils.MapInterval(level, 1, 10, 10, 19);
                    }
                    break;
                // DEFECTO favours defence and effect, and attack gets the lowest range.
                case CHAPATYPE.DEFECTO:
                    if (chapaRarity == 0)
                    {
                        atk = Utils.MapInterval(level, 1, 10, 1, 8);
                        def = Utils.MapInterval(level, 1, 10, 2, 9);
                        eff = Utils.MapInterval(level, 1, 10, 1, 9);
                    }
                    else if (chapaRarity == 1)
                    {
                        atk = Utils.MapInterval(level, 1, 10, 4, 10);
                        def = Utils.MapInterval(level, 1, 10, 5, 11);
                        eff = Utils.MapInterval(level, 1, 10, 5, 11);
                    }
                    else if (chapaRarity == 2)
                    {
                        atk = Utils.MapInterval(level, 1, 10, 10, 18);
                        def = Utils.MapInterval(level, 1, 10, 11, 19);
                        eff = Utils.MapInterval(level, 1, 10, 11, 19);
                    }
                    break;
            }
        }
        else if(opponentLevel > 0)
        {
            switch (type)
            {
                case CHAPATYPE.ATAQUE:
                    if (chapaRarity == 0)
                    {
                        atk = Utils.MapInterval(opponentLevel, 1, 10, 2, 10);
                        def = Utils.MapInterval(opponentLevel, 1, 10, 1, 8);
                        eff = Utils.MapInterval(opponentLevel, 1, 10, 1, 8);
                    }
                    else if (chapaRarity == 1)
                    {
                        atk = Utils.MapInterval(opponentLevel, 1, 10, 6, 12);
                        def = Utils.MapInterval(opponentLevel, 1, 10, 4, 10);
                        eff = Utils.MapInterval(opponentLevel, 1, 10, 4, 10);
                    }
                    else if (chapaRarity == 2)
                    {
                        atk = Utils.MapInterval(opponentLevel, 1, 10, 12, 20);
                        def = Utils.MapInterval(opponentLevel, 1, 10, 10, 18);
                        eff = Utils.MapInterval(opponentLevel, 1, 10, 10, 18);
                    }
                    break;
                case CHAPATYPE.DEFENSA:
                    if (chapaRarity == 0)
                    {
                        def = Utils.MapInterval(opponentLevel, 1, 10, 2, 10);
                        atk = Utils.MapInterval(opponentLevel, 1, 10, 1, 8);
                        eff = Utils.MapInterval(opponentLevel, 1, 10, 1, 8);
                    }
                    else if (chapaRarity == 1)
                    {
                        def = Utils.MapInterval(opponentLevel, 1, 10, 6, 12);
                        atk = Utils.MapInterval(opponentLevel, 1, 10, 4, 10);
                        eff = Utils.MapInterval(opponentLevel, 1, 10, 4, 10);
                    }
                    else if (chapaRarity == 2)
                    {
                        def = Utils.MapInterval(opponentLevel, 1, 10, 12, 20);
                        atk = Utils.MapInterval(opponentLevel, 1, 10, 10, 18);
                        eff = Utils.MapInterval(opponentLevel, 1, 10, 10, 18);
                    }
                    break;
                case CHAPATYPE.EFECTO:
                    if (chapaRarity == 0)
                    {
                        eff = Utils.MapInterval(opponentLevel, 1, 10, 2, 10);
                        def = Utils.MapInterval(opponentLevel, 1, 10, 1, 8);
                        atk = Utils.MapInterval(opponentLevel, 1, 10, 1, 8);
                    }
                    else if (chapaRarity == 1)
                    {
                        eff = Utils.MapInterval(opponentLevel, 1, 10, 6, 12);
                        def = Utils.MapInterval(opponentLevel, 1, 10, 4, 10);
                        atk = Utils.MapInterval(opponentLevel, 1, 10, 4, 10);
                    }
                    else if (chapaRarity == 2)
                    {
                        eff = Utils.MapInterval(opponentLevel, 1, 10, 12, 20);
                        def = Utils.MapInterval(opponentLevel, 1, 10, 10, 18);
                        atk = Utils.MapInterval(opponentLevel, 1, 10, 10, 18);
                    }
                    break;
                case CHAPATYPE.ATDE:
                    if (chapaRarity == 0)
                    {
                        atk = Utils.MapInterval(opponentLevel, 1, 10, 2, 9);
                        def = Utils.MapInterval(opponentLevel, 1, 10, 1, 9);
                        eff = Utils.MapInterval(opponentLevel, 1, 10, 1, 8);
                    }
                    else if (chapaRarity == 1)
                    {
                        atk = Utils.MapInterval(opponentLevel, 1, 10, 5, 11);
                        def = Utils.MapInterval(opponentLevel, 1, 10, 5, 11);
                        eff = Utils.MapInterval(opponentLevel, 1, 10, 4, 10);
                    }
                    else if (chapaRarity == 2)
                    {
                        atk = Utils.MapInterval(opponentLevel, 1, 10, 11, 19);
                        def = Utils.MapInterval(opponentLevel, 1, 10, 11, 19);
                        eff = Utils.MapInterval(opponentLevel, 1, 10, 10, 18);
                    }
                    break;
                case CHAPATYPE.ATEF:
                    if (chapaRarity == 0)
                    {
                        atk = Utils.MapInterval(opponentLevel, 1, 10, 2, 9);
                        def = Utils.MapInterval(opponentLevel, 1, 10, 1, 8);
                        eff = Utils.MapInterval(opponentLevel, 1, 10, 1, 9);
                    }
                    else if (chapaRarity == 1)
                    {
                        atk = Utils.MapInterval(opponentLevel, 1, 10, 5, 11);
                        def = Utils.MapInterval(opponentLevel, 1, 10, 4, 10);
                        eff = Utils.MapInterval(opponentLevel, 1, 10, 5, 11);
                    }
                    else if (chapaRarity == 2)
                    {
                        atk = Utils.MapInterval(opponentLevel, 1, 10, 12, 19);
                        def = Utils.MapInterval(opponentLevel, 1, 10, 10, 18);
                        eff = Utils.MapInterval(opponentLevel, 1, 10, 10, 19);
                    }
                    break;
                case CHAPATYPE.DEFECTO:
                    if (chapaRarity == 0)
                    {
                        atk = Utils.MapInterval(opponentLevel, 1, 10, 1, 8);
                        def = Utils.MapInterval(opponentLevel, 1, 10, 2, 9);
                        eff = Utils.MapInterval(opponentLevel, 1, 10, 1, 9);
                    }
                    else if (chapaRarity == 1)
                    {
                        atk = Utils.MapInterval(opponentLevel, 1, 10, 4, 10);
                        def = Utils.MapInterval(opponentLevel, 1, 10, 5, 11);
                        eff = Utils.MapInterval(opponentLevel, 1, 10, 5, 11);
                    }
                    else if (chapaRarity == 2)
                    {
                        atk = Utils.MapInterval(opponentLevel, 1, 10, 10, 18);
                        def = Utils.MapInterval(opponentLevel, 1, 10, 11, 19);
                        eff = Utils.MapInterval(opponentLevel, 1, 10, 11, 19);
                    }
                    break;
            }
        }

        // Values are copied as computed. The Range(1, 20) on Attributes is only an Inspector limit
        // and does not clamp them here.
        att.ataque = atk;
        att.defensa = def;
        att.efecto = eff;

        return att;
    }

    /// <summary>
    /// Opens only below the top level. The ChapaBuyer object is looked up by name on every call and
    /// receives this card.
    /// </summary>
    public void ShowBuyDialogue()
    {
        if(level < 10)
        {
            GameObject.Find("ChapaBuyer").GetComponent<ChapaBuyer>().ShowWindowWith(this);
        }
    }
}
