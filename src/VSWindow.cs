/*
 * Drives the two-player matchmaking screen for a coin bet. SetGameMode sets the fee, prize and
 * logo for a mode and registers the online settings. If the local player can afford the fee, it
 * also starts matchmaking. OnEnable starts cycling the searching text. Each UpdateWindow call runs
 * the action for the current step and then increments it: step 0 stops the dots and calls itself
 * again after 0.8 s, step 1 reveals the coins, and step 2 loads the level. While step is 2, Update
 * animates both fees flowing into the pot, then calls UpdateWindow.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class VSWindow : MonoBehaviour {

	/// <summary>
	/// Counts UpdateWindow calls since setup; Update acts only while it equals 2.
	/// </summary>
	public int step = 0;
	/// <summary>
	/// Set to prize by SetGameMode; Update compares the pot with quarters of it to pick the pot
	/// sprite.
	/// </summary>
	public int PlayersGold;
	private int CurrentPlayersGold;
	private int joinedGold;

	public Text CupTitle;
	public Text StatusText;
	public Text P1Name;
	public Text P2Name;
	public Text P1Gold;
	public Text P2Gold;
	public Text JoinedGoldAmount;
	public Image P1Picture;
	public Image P2Picture;
	public Image P1Chapa;
	public Image P2Chapa;
	public Image GoldZone;
	public Image LoadingCircle;
	public Image[] P1Pool;
	public Image[] P2Pool;
	private bool[] CoinsBool;

	public Button CancelButton;

	public float animSpeed = 0.5f;

	public Sprite[] CoinsStates;

	/// <summary>
	/// Transfer progress from 0 to 1, advanced by Time.deltaTime * animSpeed, so the transfer takes
	/// 1 / animSpeed seconds (2 s at the default 0.5).
	/// </summary>
	private float lerp;

	private int fee;
	private int prize;

	[SerializeField] private Animator TopBarAnimator;
	[SerializeField] private Transform dotsParent;
	[SerializeField] private Animator mainCanvasAnimator;

	[Header("Audio Source reference")]
	[SerializeField] private AudioSource mainAudioSource;
	[SerializeField] private AudioClip mainMusic;
	[SerializeField] private AudioClip matchMakingMusic;	

	[Header("VS Window UI reference")]
	[SerializeField] private Image vsLogo;
	public Sprite brazilLogo;
	public Sprite europeLogo;
	public Sprite usaLogo;

	private int dotCount=0;

	void OnEnable(){
		step = 0;
		lerp = 0;
		TopBarAnimator.SetTrigger("HideTopBar");

		if (step == 0) {
			InvokeRepeating ("RandomDotOn", 0f, 0.5f);	
		}
	}

	internal void LoadOpponent() {
		// The master client is shown as P1 and the other client as P2, but the chapa sprites come
		// from designP1 and designP2 either way.
		if (PhotonNetwork.isMasterClient) {
			P1Name.text = MultiplayerParams.Instance.localPlayer.GetPlayerName ();
			P2Name.text = MultiplayerParams.Instance.GetOpponentName ();
		} else {
			P2Name.text = MultiplayerParams.Instance.localPlayer.GetPlayerName ();
			P1Name.text = MultiplayerParams.Instance.GetOpponentName ();
		}

		P1Chapa.sprite = MultiplayerParams.Instance.designP1.design;
		P2Chapa.sprite = MultiplayerParams.Instance.designP2.design;
	}

	/// <summary>
	/// Runs every 0.5s; dotCount cycles 0..3, adding one trailing dot per tick.
	/// </summary>
	void RandomDotOn(){
		// Random.Range with ints excludes its upper bound, so any child can be picked; dotsParent
		// needs at least one child.
		dotsParent.GetChild (UnityEngine.Random.Range(0,dotsParent.childCount)).GetComponent<Animation> ().Play ();

		if (dotCount == 0)
			StatusText.text = "Searching for rival";

		if (dotCount == 1)
			StatusText.text = "Searching for rival.";

		if (dotCount == 2)
			StatusText.text = "Searching for rival..";

		if (dotCount == 3) {
			StatusText.text = "Searching for rival...";
			// Set to -1 so the increment below brings it back to 0.
			dotCount = -1;
		}
		dotCount++;

	}

	void OnDisable(){
		// OnEnable starts the search dots again.
		CancelInvoke ("RandomDotOn");
		if (mainAudioSource != null) {
			mainAudioSource.clip = mainMusic;
			mainAudioSource.Play ();
		}
	}
		
	void Update(){

		if (step == 2) {

			if (CurrentPlayersGold > 0) {

				lerp += Time.deltaTime * animSpeed;

				// On completion the totals snap to their end values, so the next frame's
				// CurrentPlayersGold check falls through to UpdateWindow.
				if (lerp >= 1){
					CurrentPlayersGold = 0;
					joinedGold = prize;

					// Indexes both pools by P1Pool's length, so P2Pool must be at least as long.
					for (int i = 0; i < P1Pool.Length; i++) {
						P1Pool [i].GetComponent<CoinMovingScript> ().cantReset = true;
						P2Pool [i].GetComponent<CoinMovingScript> ().cantReset = true;
					}

				}else{
					// Example: fee 1000, animSpeed 0.5, after 1 s lerp is 0.5, giving 500 per
					// player and 1000 in the pot.
					CurrentPlayersGold = Mathf.RoundToInt(Mathf.Lerp(fee,0,lerp));
					joinedGold = Mathf.RoundToInt(Mathf.Lerp(0,prize,lerp));

					// With prize 2000, a pot under 500 shows state 0, 500–999 state 1, 1000–1499
					// state 2, and 1500 or more state 3.
					if (joinedGold < PlayersGold*0.25f)
						GoldZone.sprite = CoinsStates [0];

					if (joinedGold >= PlayersGold*0.25f && joinedGold < PlayersGold*0.5f)
						GoldZone.sprite = CoinsStates [1];

					if (joinedGold >= PlayersGold*0.5f && joinedGold < PlayersGold*0.75f)
						GoldZone.sprite = CoinsStates [2];

					if (joinedGold >= PlayersGold*0.75f)
						GoldZone.sprite = CoinsStates [3];		
				}

				P1Gold.text = CurrentPlayersGold.ToString("N0");
				P2Gold.text = CurrentPlayersGold.ToString("N0");
				JoinedGoldAmount.text = joinedGold.ToString("N0");
			} else {
				// Runs step 2's action, LoadLevel, and leaves step at 3, which stops this
				// animation. If CurrentPlayersGold is already 0, this happens at once.
				UpdateWindow ();
			}
		}
	}

	/// <summary>
	/// Reveals coins 0 to 2 in pairs, 0.2 s apart; each pool needs at least three entries.
	/// </summary>
	IEnumerator WaitForCoin(){

		yield return new WaitForSeconds (0.2f);
		P1Pool [0].gameObject.SetActive (true);
		P2Pool [0].gameObject.SetActive (true);

		yield return new WaitForSeconds (0.2f);
		P1Pool [1].gameObject.SetActive (true);
		P2Pool [1].gameObject.SetActive (true);

		yield return new WaitForSeconds (0.2f);
		P1Pool [2].gameObject.SetActive (true);
		P2Pool [2].gameObject.SetActive (true);

	}

	IEnumerator WaitForPlayers(){

		yield return new WaitForSeconds (0.8f);
		UpdateWindow ();
	}

	IEnumerator LoadLevel(){
		yield return new WaitForSeconds (1.5f);
		PhotonConnection.Instance.ReadyToLoadLevel ();
	}

	public void UpdateWindow(){
		if (step == 0) {
			// WaitForPlayers calls back after 0.8s, when step is 1, to reveal the coins. The rival
			// is found, so the search dots stop.
			CancelInvoke ("RandomDotOn");
			StartCoroutine (WaitForPlayers ());
			this.transform.parent.gameObject.GetComponent<Animator> ().SetTrigger ("Online2");
		} else if (step == 1) {
			StartCoroutine (WaitForCoin ());
			StatusText.gameObject.SetActive (false);
		} else if (step == 2) {
			StartCoroutine (LoadLevel ());
			Debug.Log ("hehe");
		}
		step++;

		// Step 2 is reached only through the step 1 branch, so the pot animation in Update starts
		// from zero.
		if (step == 2) {
			lerp = 0;
		}
	}


	public void SetGameMode(int mode){

		// Modes 0 and 1 use online mode 2 and mode 2 uses 3; any other value leaves fee and logo
		// unchanged.
		int realMode = 2;

		switch (mode) {
		case 0:
			fee = 100;
			vsLogo.sprite = brazilLogo;
			break;
		case 1:
			fee = 1000;
			vsLogo.sprite = europeLogo;
			break;
		case 2:
			fee = 5000;
			realMode = 3;
			vsLogo.sprite = usaLogo;
			break;
		}

		// Both players pay the fee into the pot, so it holds twice the fee, e.g. 5000 becomes
		// 10000.
		prize = fee*2;

		MultiplayerParams.Instance.SetGameMode (GameMode.P2P);
		// The raw mode value is cast to Region, while the OnlineMode cast uses realMode.
		MultiplayerParams.Instance.SetOnlineMode ((OnlineMode)realMode, fee, (Region)mode);
		// Matchmaking and the display reset happen only if the local player has at least the fee.
		// Otherwise only a notification is shown.
		if (MultiplayerParams.Instance.localPlayer.GetPlayerCoins () >= fee) {
			
			PhotonConnection.Instance.TryPlayMode (realMode);

			CurrentPlayersGold = fee;
			step = 0;

			P1Gold.text = fee.ToString("N0");
			P2Gold.text = fee.ToString("N0");
			JoinedGoldAmount.text = "0";
			joinedGold = 0;
			PlayersGold = prize;

			mainCanvasAnimator.SetTrigger ("Online2");
		} else {
			PhotonConnection.Instance.ShowNotification ("You don't have enough coins to bet!");
		}
	}
}
