/*
 * Drives a daily reward track of 21 slots, numbered 0 to 20, stored on the local player.
 * CheckDailyReward reads the collected count and the last claim day. When today's online day
 * differs from that day, or nothing has been claimed yet, it opens the reward window, marks
 * earlier slots as taken and enables the next one. Collect depends on the fields CheckDailyReward
 * set: it records today, pays the reward for the current slot and may then show an offer.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class DailyRewardsSetup : MonoBehaviour {


    [SerializeField]
    GameObject TheObject;

    [SerializeField]
    GameObject weekendOfferButton;

    [SerializeField]
    Transform TheParent;

    int lastSavedDayOfYear;
    int rewardsCollected;

    bool isWeekend;

    [SerializeField]
    GameSystem gs;

    public GameObject RateWindow;

    [SerializeField]
    GameObject[] offers;

    [SerializeField]
    GameObject weekendOffer;

    [SerializeField]
    Text timer;
    [SerializeField]
    Text buttonTimer;

    DateTime nextMonday;

    float lastSecond;

    // Use this for initialization
    void Start () {
    }
	
    public void CheckDailyReward() {

        if (MultiplayerParams.Instance.IsFirstSession()) {
            return;
        }

        Debug.Log("Checking daily reward.");

        rewardsCollected = MultiplayerParams.Instance.localPlayer.GetCurrentDailyReward();

        // A count above 20 means every slot from 0 to 20 has been claimed, so nothing is shown.
        if (rewardsCollected > 20) {
            return;
        }

        Debug.Log(rewardsCollected);

        lastSavedDayOfYear = MultiplayerParams.Instance.localPlayer.GetLastDay();

        if (lastSavedDayOfYear != GlobalDataTime.GetOnlineDateTime().DayOfYear || rewardsCollected == 0) {
            TheObject.SetActive(true);
            //for para encender recompensas ya obtenidas
            for (int i = 0; i < TheParent.transform.childCount; i++) {
                // Example: with 3 collected, children 0 to 2 turn on their fifth child and child 3
                // becomes the clickable one.
                if (i < rewardsCollected) {
                    TheParent.transform.GetChild(i).GetChild(4).gameObject.SetActive(true);
                }
                else if (i == rewardsCollected) {
                    TheParent.transform.GetChild(i).GetChild(0).gameObject.SetActive(true);
                    TheParent.transform.GetChild(i).GetComponent<Button>().interactable = true;
                }
            }
        }
        else if (isWeekend) {
            weekendOffer.transform.parent.gameObject.SetActive(true);
            weekendOffer.SetActive(true);
        }
    }

    public void Collect() {
        // The day and the count are set before the payout, whose save then keeps them.
        MultiplayerParams.Instance.localPlayer.SetLastDayAsToday();
        MultiplayerParams.Instance.localPlayer.AddDailyReward();

        // Every seventh slot (6, 13, 20) gives sobres. The other slots alternate between coins on
        // even slots and billetes on odd ones: slot 4 pays 100 + 2*50 = 200 coins, and slot 3 pays
        // 15 + 1*5 = 20 billetes.
        if ((rewardsCollected + 1) % 7 != 0) {
            if (rewardsCollected % 2 == 0) {
                int coins = 100 + ((rewardsCollected / 2) * 50);
                MultiplayerParams.Instance.localPlayer.AddCoinsToPlayer(coins, true);
            }
            else {
                int billetes = 15 + ((rewardsCollected / 2) * 5);
                MultiplayerParams.Instance.localPlayer.AddbilletesToPlayer(billetes);
            }
        }
        else {
            if (rewardsCollected == 6) {
                GetComponent<SobreOpeningManager>().AddNewSobre(2);
            }
            if (rewardsCollected == 13) {
                GetComponent<SobreOpeningManager>().AddNewSobre(4);
            }
            if (rewardsCollected == 20) {
                GetComponent<SobreOpeningManager>().AddNewSobre(6);
            }

        }

        if (lastSavedDayOfYear != 0) {
            if (!isWeekend) {

                // Day of year 45 gives 45 % 3 = 0; indices 0 to 2 are possible, so offers needs at
                // least three entries.
                int day = lastSavedDayOfYear % 3;

                offers[0].transform.parent.gameObject.SetActive(true);
                offers[day].SetActive(true);
            }
            else {
                weekendOffer.transform.parent.gameObject.SetActive(true);
                weekendOffer.SetActive(true);
            }
        }

        TheObject.SetActive(false);
    }

    /// <summary>
    /// Returns the next date strictly after from that falls on dayOfWeek, keeping the time of day.
    /// From a Monday asking for Monday, target becomes 1 + 7 = 8, so seven days are added.
    /// </summary>
    public DateTime NextMonday(DateTime from, DayOfWeek dayOfWeek) {
        int start = (int)from.DayOfWeek;
        int target = (int)dayOfWeek;
        if (target <= start) {
            target += 7;
        }
        return from.AddDays(target - start);
    }

}
