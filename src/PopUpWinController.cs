/*
 * Shows a win reward window and pays its coins in a short animation. The reward is 500 unless
 * RewardedAdCompleted raises it to 1000. Collect locks both buttons and starts AddCoins. AddCoins
 * pays the reward a tenth at a time while fading the coin image, then stops the particles and
 * hides the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopUpWinController : MonoBehaviour
{
	public GameObject popUpWindow;
	public GameObject loadAd;

	[Space, Header("UI References")]
	public Image coinsImage;
	public Sprite coins500;
	public Sprite coins1000;
	public Text rewardText;
	public Button collectButton;
	public Button adButton;
	public ParticleSystem moneyParticles;

	private int _currReward;
	private float _animationTime = 1f;
	private float _timeStep = .1f;

	public void ShowRewardWindow()
	{
		popUpWindow.SetActive(true);
	}

	private void Awake()
	{
		popUpWindow.SetActive(false);
		_currReward = 500;
	}

	public void Collect()
	{
		// Both buttons are locked first, so the reward cannot be collected twice or raised by the
		// ad mid-payout.
		adButton.interactable = false;
		collectButton.interactable = false;
		
		StartCoroutine(AddCoins());
	}

	public void RewardedAdCompleted()
	{
		_currReward = 1000;
		rewardText.text = "You have earned 1000 coins!";
		coinsImage.sprite = coins1000;
		adButton.interactable = false;
	}

	private IEnumerator AddCoins()
	{
		moneyParticles.Play();

		float alpha = 1;
		coinsImage.color = new Color(1,1,1,alpha);

		// Each pass pays a tenth of the reward: 50 for 500 and 100 for 1000. The image alpha drops
		// by the same tenth on each pass.
		int stepCoins = (int)(_currReward * _timeStep);
		int remainingCoins = _currReward;

		for (float step = 0f; step <= 1f; step += _timeStep)
		{
			// The second argument, which saves, is true on the last step, when no more than one
			// step is left to pay.
			if(remainingCoins <= stepCoins)
			{
				MultiplayerParams.Instance.localPlayer.AddCoinsToPlayer(stepCoins, true);
			}
			else
			{
				MultiplayerParams.Instance.localPlayer.AddCoinsToPlayer(stepCoins, false);
			}

			remainingCoins -= stepCoins;

			alpha -= _timeStep;
			coinsImage.color = new Color(1,1,1,alpha);

			yield return new WaitForSeconds(_timeStep);
		}

		yield return new WaitForEndOfFrame();
		
		moneyParticles.Stop();

		// The window stays up briefly after the particles stop, then closes.
		yield return new WaitForSeconds(.2f);

		popUpWindow.SetActive(false);
	}
}
