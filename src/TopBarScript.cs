/*
 * Top menu bar showing the player's coins, money, name, profile picture and selected chapa design.
 * Other code reaches it through the static instance, which is set in Start. The shop shortcut
 * opens the shop animation and shows only the currency zone.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopBarScript : MonoBehaviour
{

    /// <summary>
    /// Assigned in Start, so it is null until this component's Start has run.
    /// </summary>
    public static TopBarScript instance;

    //PROFILE STUFF
    [SerializeField]
    Text coinsText;
    [SerializeField]
    Text moneyText;
    [SerializeField]
    Text playerName;

    [SerializeField]
    Image profile;
    [SerializeField]
    Image selectedChapa;

    [SerializeField]
    GameObject sobresZone;
    [SerializeField]
    GameObject offersZone;
    [SerializeField]
    GameObject currencyZones;

    // Use this for initialization
    void Start()
    {
        instance = this;
        UpdateBarData();
        UpdatePlayerName();
    }

    public void UpdateBarData()
    {
        // Each text is optional. A missing reference is skipped rather than written to. "N0"
        // formats with group separators and no decimals.
        if (coinsText != null)
        {
            coinsText.text = MultiplayerParams.Instance.localPlayer.GetPlayerCoins().ToString("N0");
        }
        if (moneyText != null)
        {
            moneyText.text = MultiplayerParams.Instance.localPlayer.GetPlayerBilletes().ToString("N0");
        }
    }
    public void UpdatePlayerName()
    {
        playerName.text = MultiplayerParams.Instance.localPlayer.GetPlayerName();
    }

    internal void SetProfilePic(Texture2D profilePic)
    {
        profile.sprite = TextureToSprite.ToSprite(profilePic);
    }

    internal void SetChapaDesign(Sprite design)
    {
        selectedChapa.sprite = design;
    }

    public void OpenShopShortcut(int page)
    {
        // Only fires the Shop trigger when layer 0 is not already in the ShopIn state, so repeated
        // taps do not retrigger it.
        if (!GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShopIn"))
        {
            GetComponent<Animator>().SetTrigger("Shop");
        }
       
        // The zones switch on every call, even when the shop was already open.
        sobresZone.SetActive(false);
        offersZone.SetActive(false);
        currencyZones.SetActive(true);
    }

    public void ExitGame()
    {
    }
}
