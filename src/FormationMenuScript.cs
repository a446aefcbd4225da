/*
 * One entry in the formation menu, shown either locked with a price or selectable. UpdateItem sets
 * its look and price from the unlock state. Action buys a locked entry when the local player has
 * enough coins or billetes; after a successful purchase it marks the entry unlocked, saves a
 * PlayerPrefs flag, refreshes the top bar and selects it. Select moves the shared highlight onto
 * this entry and stores it as the chosen formation.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class FormationMenuScript : MonoBehaviour {

    [SerializeField]
    GameObject buyZone;

    [SerializeField]
    int cost;

    [SerializeField]
    Text costText;

    public Image _campo;

    [SerializeField]
    Image SelectionItem;

    [SerializeField]
    bool locked;

    [SerializeField]
    GameSystem noCoinsWindow;

    public Text _titleText;

    public int formationIndex;

    public bool billetes;


    public void UpdateItem(bool unlocked) {

        if (!unlocked) {
            if (formationIndex == 0) {
                unlocked = true;
            }

            //coste
            buyZone.gameObject.SetActive(true);

            // Indices not listed, such as 0, keep the cost set in the inspector. Indices 12, 16,
            // 17, 18 and 22 switch the entry to billetes; this method sets billetes but never
            // clears it.
            switch (formationIndex) {
                case 1:
                    cost = 1000;
                    break;
                case 2:
                    cost = 3000;
                    break;
                case 3:
                    cost = 4500;
                    break;
                case 4:
                    cost = 6000;
                    break;
                case 5:
                    cost = 7500;
                    break;
                case 6:
                    cost = 9000;
                    break;
                case 7:
                    cost = 10500;
                    break;
                case 8:
                    cost = 5000;
                    break;
                case 9:
                    cost = 6000;
                    break;
                case 10:
                    cost = 7000;
                    break;
                case 11:
                    cost = 7000;
                    break;
                case 12:
                    cost = 500;
                    billetes = true;
                    break;
                case 13:
                    cost = 8000;
                    break;
                case 14:
                    cost = 9000;
                    break;
                case 15:
                    cost = 10000;
                    break;
                case 16:
                    cost = 600;
                    billetes = true;
                    break;
                case 17:
                    cost = 600;
                    billetes = true;
                    break;
                case 18:
                    cost = 2500;
                    billetes = true;
                    break;
                case 19:
                    cost = 12000;
                    break;
                case 20:
                    cost = 12000;
                    break;
                case 21:
                    cost = 15000;
                    break;
                case 22:
                    cost = 2500;
                    billetes = true;
                    break;
                case 23:
                    cost = 20000;
                    break;
            }

            // N0 formats with group separators and no decimals, so 10500 shows as 10,500 under an
            // English culture.
            costText.text = cost.ToString("N0");
            // A locked entry's image stops catching raycasts, and UpdateItem(true) turns this back
            // on.
            GetComponent<Image>().raycastTarget = false;
            locked = true;
        }
        else {
            //seleccionar
            buyZone.gameObject.SetActive(false);
            GetComponent<Image>().raycastTarget = true;
            locked = false;
        }
    }

    public void Action() {
        // An unlocked entry does nothing here.
        if (locked) {
            //comprar
            bool success = false;
            if (!billetes) {
                if (MultiplayerParams.Instance.localPlayer.GetPlayerCoins() >= cost) {


                    // Currency is removed only after UnlockFormation reports success, so a refused
                    // unlock costs nothing.
                    if (MultiplayerParams.Instance.localPlayer.UnlockFormation(formationIndex)) {
                        success = true;
                        MultiplayerParams.Instance.localPlayer.RemoveCoinsFromPlayer(cost);
                        if (DataSaver.Instance.rate.CheckShowWindow()) {
                            DataSaver.Instance.rate.ShowWindow();
                        }
                    }
                }
                else {
                    // The flag tells the window which currency ran short: true for coins, false
                    // for billetes.
                    noCoinsWindow.NotEnoughCurrency(true);
                }
            }
            else {
                if (MultiplayerParams.Instance.localPlayer.GetPlayerBilletes() >= cost) {
                    if (MultiplayerParams.Instance.localPlayer.UnlockFormation(formationIndex)) {
                        success = true;
                        MultiplayerParams.Instance.localPlayer.RemovebilletesFromPlayer(cost);
                    }
                }
                else {
                    noCoinsWindow.NotEnoughCurrency(false);
                }
            }

            if (success) {
                // UpdateItem(true) clears locked first, which Select requires before it will move
                // the highlight.
                UpdateItem(true);
                PlayerPrefs.SetInt("formationsUnlocked" + formationIndex, 1);
                TopBarScript.instance.UpdateBarData();
                Select();
            }
        }
       
    }

    public void Select() {
        // Locked entries are ignored, so this method can only store an unlocked formation as the
        // selection.
        if (!locked) {
            // Reparenting the highlight and zeroing its offsets makes its edges sit on its anchors
            // inside this entry.
            SelectionItem.transform.SetParent(transform);
            SelectionItem.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            SelectionItem.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            SelectionItem.GetComponent<RectTransform>().offsetMin = Vector2.zero;

            MultiplayerParams.Instance.localPlayer.SetFormationSelected(formationIndex);
        }
    }
}
