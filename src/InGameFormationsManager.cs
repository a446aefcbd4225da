/*
 * Sets up the formation menu. Start shows the player's coin and billete totals, gives each
 * formation button its unlock state and index, and selects the saved formation. Player input is
 * switched off while the menu is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameFormationsManager : MonoBehaviour
{
	[SerializeField]
	private Text playerCoins, playerBillets;
	
	[SerializeField]
	private InGameFormation[] formations;

	[SerializeField]
	private InputManager input;

	private void Start()
	{
		playerCoins.text = MultiplayerParams.Instance.localPlayer.GetPlayerCoins().ToString("n0");
		playerBillets.text = MultiplayerParams.Instance.localPlayer.GetPlayerBilletes().ToString("n0");
		
		// The array position is used as the formation index, so the inspector order must match the
		// player data's numbering.
		for (int i = 0; i < formations.Length; i++)
		{
			formations[i].UpdateFormation(MultiplayerParams.Instance.localPlayer.IsFormationUnlocked(i), i);
		}
		
		formations[MultiplayerParams.Instance.localPlayer.GetSelectedFormation()].Select();
	}

	private void OnEnable()
	{	
		input.Deactivate();
	}

	private void OnDisable()
	{	
		input.Activate();
	}
}
