/*
 * Drives one formation button in the in-game formation menu. UpdateFormation records whether the
 * formation is unlocked. If it is locked, a buy zone shows a price picked by index, charged in
 * coins or in billetes. Select either applies the formation to the local player and the AI, or
 * tries to pay for it. A successful purchase marks the formation unlocked, stores that in
 * PlayerPrefs and then selects it.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameFormation : MonoBehaviour
{
	[SerializeField]
	private PlayerAI playerAI;
	[SerializeField]
	private GameObject buyZone;
	[SerializeField]
	private int cost;
	[SerializeField]
	private Text costText;
	[SerializeField]
	private Image selection;
	
	private bool unlocked;
	/// <summary>
	/// True when the price is charged in billetes instead of coins; only the cost table sets it.
	/// </summary>
	private bool billetes;
	
	private int formationIndex;

	public void UpdateFormation (bool unlocked, int index)
	{
		this.unlocked = unlocked;

		formationIndex = index;

		if (unlocked)
		{
			buyZone.SetActive(false);
			// The Image catches raycasts only while the formation is unlocked; the locked path
			// turns raycastTarget off below.
			GetComponent<Image>().raycastTarget = true;
		}
		else
		{
			if(formationIndex == 0 )
			{
				// Formation 0 is never locked: its buy zone is hidden below and Select selects it.
				this.unlocked = unlocked = true;
			}
			
			buyZone.SetActive(true);
			
			// Indices without a case, such as 0 or anything above 23, keep the serialized cost.
			// For example, index 3 costs 150 billetes and index 4 costs 3000 coins.
			switch(formationIndex)
			{
				case 1: cost = 1000;
					break;
				case 2: cost = 2000;
					break;
				case 3: cost = 150; billetes = true;
					break;
				case 4: cost = 3000;
					break;
				case 5: cost = 200; billetes = true;
					break;
				case 6: cost = 300; billetes = true;
					break;
				case 7: cost = 4000;
					break;
				case 8: cost = 5000;
					break;
				case 9: cost = 6000;
					break;
				case 10: cost = 350; billetes = true;
					break;
				case 11: cost = 7000;
					break;
				case 12: cost = 500; billetes = true;
					break;
				case 13: cost = 8000;
					break;
				case 14: cost = 9000;
					break;
				case 15: cost = 10000;
					break;
				case 16: cost = 600; billetes = true;
					break;
				case 17: cost = 600; billetes = true;
					break;
				case 18: cost = 2500; billetes = true;
					break;
				case 19: cost = 12000;
					break;
				case 20: cost = 12000;
					break;
				case 21: cost = 15000;
					break;
				case 22: cost = 2500; billetes = true;
					break;
				case 23: cost = 20000;
					break;
			}
			
			GetComponent<Image>().raycastTarget = false;
			costText.text = cost.ToString("N0");
			
			if (unlocked)
			{
				buyZone.SetActive(false);
				GetComponent<Image>().raycastTarget = true;
			}
		}
	}

	public void Select ()
	{
		if (unlocked)
		{
			// Reparenting the highlight and zeroing its position and offsets stretches it over
			// this button.
			selection.transform.SetParent(transform);
			selection.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			selection.GetComponent<RectTransform>().offsetMax = Vector2.zero;
			selection.GetComponent<RectTransform>().offsetMin = Vector2.zero;
			MultiplayerParams.Instance.localPlayer.SetFormationSelected (formationIndex);
			playerAI.ChangeFormation (formationIndex);
		}
		else
		{
			bool canUnlock = false;
			if(!billetes)
			{
				if(MultiplayerParams.Instance.localPlayer.GetPlayerCoins() >= cost)
				{
					// UnlockFormation is asked before any currency is taken. If it returns false,
					// nothing is charged, no notification appears and the formation stays locked.
					if (MultiplayerParams.Instance.localPlayer.UnlockFormation(formationIndex))
					{
						canUnlock = true;
						MultiplayerParams.Instance.localPlayer.RemoveCoinsFromPlayer(cost);
					}
				}
				else
				{
					PhotonConnection.Instance.ShowNotification("Not enough currency");
				}
			}
			else
			{
				if(MultiplayerParams.Instance.localPlayer.GetPlayerBilletes() >= cost)
				{
					if (MultiplayerParams.Instance.localPlayer.UnlockFormation(formationIndex))
					{
						canUnlock = true;
						MultiplayerParams.Instance.localPlayer.RemovebilletesFromPlayer(cost);
					}
				}
				else
				{
					PhotonConnection.Instance.ShowNotification("Not enough currency");
				}
			}
			if(canUnlock)
			{
				// Re-running UpdateFormation with true hides the buy zone and sets unlocked, so
				// the recursive Select takes the selection branch instead of buying again.
				UpdateFormation(true, formationIndex);
				PlayerPrefs.SetInt("formationsUnlocked" + formationIndex, 1);
				Select();
			}
			
		}
	}
}
