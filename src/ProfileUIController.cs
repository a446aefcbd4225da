/*
 * Fills the profile panel from the local player's data each time it is enabled, and handles
 * renaming. Stats, coins, billetes and the selected chapa's two design sprites are copied into the
 * UI. CheckInputText validates the text typed after EditNameButton. If the name passes and differs
 * from the stored one, it is saved, and the top bar and this panel are refreshed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileUIController : MonoBehaviour
{
	[Header("UI Reference")]
	[SerializeField]
	private Text name;
	[SerializeField]
	private Text coins;
	[SerializeField]
	private Text billetes;
	[SerializeField]
	private Text totalgames;
	[SerializeField]
	private Text wongames;
	[SerializeField]
	private Text goals;
	[SerializeField]
	private Text mode1;
	[SerializeField]
	private Text mode2;
	[SerializeField]
	private Text mode3;
	[SerializeField]
	private Image profilePic;
	[SerializeField]
	private Image designChapa;
	[SerializeField]
	private Image design2Chapa;
	[SerializeField]
	private Image cup1;
	[SerializeField]
	private Image cup2;
	[SerializeField]
	private Image cup3;
	[SerializeField]
	private InputField nameInput;

	[Space, Header("Script references")]
	[SerializeField]
	private ChapaMenuController chapasMenu;

	private void OnEnable()
	{
		UpdateData();
	}

	private void UpdateData()
	{
		PlayerData player = MultiplayerParams.Instance.localPlayer;
		
		name.text = player.GetPlayerName();
		coins.text = player.coins.ToString("N0");
		billetes.text = player.billetes.ToString("N0");

		totalgames.text = player.GetTotalGames().ToString();
		// Multiplying by 1.0f forces float division, so 3 wins out of 4 games reads "3 (75%)".
		wongames.text = player.GetWonGames().ToString() + " (" + ((1.0f * player.wongames / player.totalgames) * 100f).ToString("N0") + "%)";

		// With no wins or no games, the text is replaced by a plain "0" and no percentage is
		// shown.
		if(player.GetWonGames() == 0 || player.GetTotalGames() == 0)
		{
			wongames.text = "0";
		}

		goals.text = player.GetGoals().ToString();

		// The saved selected-chapa index is used directly as a position in the menu's chapa array.
		ChapaMenu selectedChapa = chapasMenu.ChapasArray[MultiplayerParams.Instance.localPlayer.GetSelectedChapa()];
		designChapa.sprite = selectedChapa._Design.sprite;
		design2Chapa.sprite = selectedChapa._Design2.sprite;
	}

	public void EditNameButton()
	{
		nameInput.text = MultiplayerParams.Instance.localPlayer.GetPlayerName();
		nameInput.ActivateInputField();
	}

	public void CheckInputText()
	{
		// Accepted names have 3 to 15 characters and contain no apostrophe, backslash or slash. A
		// name of 2 or fewer characters is only logged, with no notification to the player.
		if (nameInput.text.Length > 2)
		{
			if(nameInput.text.Contains("\'") || nameInput.text.Contains("\\") || nameInput.text.Contains("/") )
			{
				PhotonConnection.Instance.ShowNotification("Do not use special characters");
			}
			else
			{
				if (nameInput.text.Length > 15)
				{
					PhotonConnection.Instance.ShowNotification("Name is too long.");
					return;
				}

				if (nameInput.text != MultiplayerParams.Instance.localPlayer.GetPlayerName())
				{
					MultiplayerParams.Instance.localPlayer.SetPlayerName(nameInput.text);
					TopBarScript.instance.UpdatePlayerName();
					
					UpdateData();
				}
			}
		}
		else
		{
			Debug.Log ("NAME TOO SHORT");
		}
	}
}
