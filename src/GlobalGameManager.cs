using System.Collections;
#if UNITY_IOS
using UnityEngine.iOS;
using UnityEngine.SocialPlatforms.GameCenter;
#endif
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GlobalGameManager : MonoBehaviour
{
	#region Publics
	public static int gameMode;
	public static string player1Name = "Player 1";
	public static string player2Name = "Player 2";
	public static string cpuName = "CPU";
	public static int round;
	public static bool playersTurn;
	public static bool opponentsTurn;
	public static bool goalHappened;
	public static bool gameIsFinished;

	public bool gameHasBegun = false;

	public static float maxDistance = 3;
	public static float timeStepToAdvanceRound = 3.0f;

    public static int wins = 3;
    #endregion

    #region Private variables
    private bool _foulAvailable;
	private string remainingTime;
	private int seconds;
	private int minutes;

	private static int playerGoals;
	private static int opponentGoals;
	public static float gameTime;

	private GameObject playerAIController;
	private GameObject opponentAIController;
	private GameObject ball;
	private GameObject PauseBtn;

	public Image timeP1;
	public Image timeP2;

	public GameObject pausePanel;

	private InputManager input;
	#endregion

	public static int totalWins;

	private float initMatchTime;

	public int numeronivel;
	public Material campomaterial;
    public Material campomaterialexterior;
    public GameObject balonMaterial;
    public Texture[] texturascampos;
    public Color[] coloresExterior;
    public Texture[] texturasBalon;
	public int goalLimit = 5;

    //Multiplayer variables
    private bool _isMultiplayer;
	
	//Cheats
	private bool winGameCheat = false;
	public static bool canBeginGame = false;

	[SerializeField]
	private MultiplayerLevelManager mp;

	[SerializeField]
	private GameObject goalNotification;

	private float timeLeft = 20.0f;
	private float timeLeftopponent = 20.0f;
	private float timeLimit = 120.0f;

	public Color fullTimeColor;
	public Color halfTimeColor;
	public Color lowTimeColor;

	private BallRotator ballRotator;

	[Header("End game UI")]
	public ParticlePool particles;
	public GameObject victoryNotification;
	public Image statusBar1;
	public Image statusBar2;
	public Sprite victoryBar;
	public Sprite defeatBar;

	private TurnManager turnManager;

	[Space]
	[Header("Mission Mode UI")]
	public GameObject profileP2;
	public GameObject nameP2;
	public Text missionObjective;
	public Text separadorResultado;
	public GameObject missionGoal;
	public GameObject restartButton;
	public GameObject changeFormationButton;

	[Space]
	[Header("Retry Panel Stuff")]
	public GameObject retryMission;
	public GameObject shopPanel;
	public int retryPrice;
	public Text userBilletes;
	public Text retryPriceText;
	public Text retryDesc;
	public Text retryTitle;
	private int maxShots;
	public int currentShots;

	private bool _victoryRegistered;

	public Sprite alternativeBase;

	private Animator loadingAnim;

	public TutorialManager tuto;

	private bool _shouldShowAd;

	[Space]
	[Header("Notification References")]
	public GameObject notification;
	public Text notificationText;
	public Text timerText;

	[Space]
	[Header("Game References")]
	[SerializeField]
	private GameObject p1Objective;
	[SerializeField]
	private GameObject p2Objective;
	private InGameAdsManager _igam;

	private GameObject[] player2Team;
	private GameObject[] cpuTeam;

	
	// Called on the GameManager instance when the level loads
	void Awake()
	{
		Debug.Log("Awake");
		gameHasBegun = false;
		timerText.text = "- : --";
		_igam = GetComponent<InGameAdsManager>();
		_shouldShowAd = false;
		input = GetComponent<InputManager>();
		int fondos = UnityEngine.Random.Range(0, texturascampos.Length);
		campomaterial.mainTexture = texturascampos[fondos];
        campomaterialexterior.color = coloresExterior[fondos];
        int texturaBalon = UnityEngine.Random.Range(0 , texturasBalon.Length);
		balonMaterial.GetComponent<MeshRenderer>().material.mainTexture = texturasBalon[texturaBalon];
        numeronivel = PlayerPrefs.GetInt("numeronivel");
		if(SceneManager.GetActiveScene().name == "MultiplayerScene") {
			_isMultiplayer = true;
		} else {
			_isMultiplayer = false;
		}
		if(_isMultiplayer) {
			mp = GameObject.Find("MP").GetComponent<MultiplayerLevelManager>();
		}

		goalHappened = false;
		gameIsFinished = false;

		playerGoals = 0;
		opponentGoals = 0;
		gameTime = 0.0f;
		round = 1;
		timeLimit = 120.0f;

		seconds = 0;
		minutes = 0;

		canBeginGame = false;

		loadingAnim = GameObject.Find("LoadingScreenCanvas").GetComponent<Animator>();

		particles = GameObject.Find("Particles").GetComponent<ParticlePool>();
        goalLimit = MultiplayerParams.Instance.GetMatchGoals();
        if (goalLimit == 0)
        {
            goalLimit = 2;
        }
        else if (goalLimit >= 5)
        {
            goalLimit = 5;
        }
        if (MultiplayerParams.Instance.GetGameMode() == 2)
        {
            goalLimit = 2;
        }
		winGameCheat = false;
		if(SceneManager.GetActiveScene().name == "MultiplayerScene") {
			gameMode = MultiplayerParams.GameMode.Master;
		} else {
			gameMode = MultiplayerParams.Instance.GetGameMode();
		}

		turnManager = GameObject.Find("LevelHelpers").GetComponent<TurnManager>();

		playerAIController = GameObject.FindGameObjectWithTag("playerAI");
		opponentAIController = GameObject.FindGameObjectWithTag("opponentAI");
		ball = GameObject.FindGameObjectWithTag("ball");

		PauseBtn = GameObject.Find("Button ajustes");

		currentShots = 0;
		_victoryRegistered = false;
		if (gameMode == MultiplayerParams.GameMode.VsCpu || gameMode == 2) {
            playerOneName.text = player1Name;
            playerTwoName.text = cpuName;
            if (TournamentController.tournamentState >= 0)
            {
                retryPrice = TournamentController.tournamentState * 100;
            } else {
                retryPrice = 50;
            }
			retryTitle.text = "Try again!";
			retryDesc.text = "Don't lose your League progress and play again for only";
			retryPriceText.text = retryPrice.ToString("N0");
		} else if (gameMode == MultiplayerParams.GameMode.Friend) {
            playerOneName.text = player1Name;
            playerTwoName.text = player2Name;
        } else if (gameMode == MultiplayerParams.GameMode.Master) {
            if (PhotonNetwork.isMasterClient)
            {
                playerOneName.text = MultiplayerParams.Instance.localPlayer.GetPlayerName();
                playerTwoName.text = MultiplayerParams.Instance.GetOpponentName();
            }
            else
            {
                playerTwoName.text = MultiplayerParams.Instance.localPlayer.GetPlayerName();
                playerOneName.text = MultiplayerParams.Instance.GetOpponentName();
            }
			PhotonNetwork.automaticallySyncScene = false;
		} else if (gameMode == MultiplayerParams.GameMode.OfflineMission) {
			timerText.gameObject.SetActive(false);
			retryPrice = 300;
			retryPriceText.text = retryPrice.ToString("N0");
			profileP2.SetActive(false);
			nameP2.SetActive(false);
			changeFormationButton.SetActive(false);
			restartButton.SetActive(true);
			separadorResultado.text = "/";
			maxShots = MultiplayerParams.Instance.GetMissionMaxShots();
			missionObjective.text = "Score 1 goal in " + maxShots + " shots";
			missionObjective.gameObject.SetActive(true);
			missionGoal.SetActive(true);
		} else {
			tuto = new TutorialManager();
			profileP2.SetActive(false);
			nameP2.SetActive(false);
			changeFormationButton.SetActive(false);
			restartButton.SetActive(true);
			separadorResultado.text = "/";
			maxShots = 1;
			missionObjective.text = "Score 1 goal in " + maxShots + " shots";
			missionObjective.gameObject.SetActive(true);
			missionGoal.SetActive(true);
		}

		if (PlayerPrefs.HasKey("Music"))
		{
			int musicaInt = PlayerPrefs.GetInt("Music");
			Camera.main.GetComponent<AudioSource>().volume = musicaInt < 0 ? 0f : .25f;
		}
		else
		{
			Camera.main.GetComponent<AudioSource>().volume = .25f;
		}

        if ((float)Screen.width / Screen.height >= 1.3f && (float)Screen.width / Screen.height <= 1.4f)
        {
            Camera.main.orthographicSize = 16.5f;
        }
	}

	private IEnumerator LeaveAfterInterstitial() {
        loadingAnim.SetTrigger("Loading");
        yield return new WaitForSeconds (1);
		
        SceneManager.LoadScene("Home");
	}
	void manageGameModes() {
		if(gameMode == MultiplayerParams.GameMode.VsCpu) {
			PlayerAI.FetchUnits();
		}
	}

    internal TutorialManager GetTuto()
    {
        return tuto;
    }

    internal void CanInstancePlayers()
    {
        ball = PhotonNetwork.Instantiate("Ball", new Vector3(0.0f, -1, -0.5f), Quaternion.Euler(new Vector3(90.0f, 0.0f, 0.0f)), 0);
        playerAIController.GetComponent<PlayerAI>().CreatePlayers();
    }

	private IEnumerator  Start()
	{
		if(!_isMultiplayer) {
			turnManager.FetchRbs();
		}

		if(gameMode != MultiplayerParams.GameMode.Master) {
			manageGameModes();

			ball = GameObject.FindGameObjectWithTag("ball");
            ballRotator = ball.transform.GetChild(0).GetComponent<BallRotator>();
            yield return new WaitForSeconds(1.5f);
        }

        if (gameMode == MultiplayerParams.GameMode.OfflineMission) {
			ball.transform.position = MultiplayerParams.Instance.GetBallPosition();
        } else if (gameMode == MultiplayerParams.GameMode.Tutorial) {
            ball.transform.position = tuto.GetBallPosition();
        }
	}
    internal IEnumerator StartGame() {
        if (_isMultiplayer)
        {
            if (!PhotonNetwork.isMasterClient)
            {
                Debug.Log("Host StartGame()");
                ball = GameObject.FindGameObjectWithTag("ball");
            }
            else
            {
                Debug.Log("Master StartGame()");
            }
            mp.GameBegin();
            turnManager.FetchRbs();
        }
        else if (!gameHasBegun)
        {
            loadingAnim.SetTrigger("Loaded");
            ball = GameObject.FindGameObjectWithTag("ball");
        }
        _foulAvailable = true;
        canBeginGame = true;
        ballRotator = ball.transform.GetChild(0).GetComponent<BallRotator>();
        yield return new WaitForSeconds(0.5f);
        initMatchTime = Time.time;
        roundTurnManager();
        yield return new WaitForEndOfFrame();
        PlayerAI.ActivateRbs();
        ball.GetComponent<SphereCollider>().isTrigger = false;
        Debug.Log("Game begin!");
        gameHasBegun = true;
    }

    internal void AdFinished() {
        StartCoroutine(StartGame());
    }

    void Update()
	{
		if(!canBeginGame) {
			return;
		}

		if(!gameIsFinished) {
			manageGameStatus();
		}

		if (gameHasBegun && gameMode != MultiplayerParams.GameMode.OfflineMission && gameMode != MultiplayerParams.GameMode.Tutorial) {
			if (Time.time - initMatchTime >= timeLimit) {
                gameIsFinished = true;
                StartCoroutine(manageGameFinishState());
                SetTimerText();
                return;
			}

			if (playersTurn) {
				timeLeft -= Time.deltaTime;
                timeP1.fillAmount = timeLeft / 20.0f;
                if (timeP1.fillAmount <= 1 && timeP1.fillAmount > 0.5f)
                {
                    float colorTransitionFactor = Utils.MapInterval(timeP1.fillAmount, 0.5f, 1f, 0f, 1f);
                    timeP1.color = Color.Lerp(halfTimeColor, fullTimeColor, colorTransitionFactor);
                } else if (timeP1.fillAmount <= 0.5f && timeP1.fillAmount > 0.25f)
                {
                    float colorTransitionFactor = Utils.MapInterval(timeP1.fillAmount, 0.25f, 0.5f, 0f, 1f);
                    timeP1.color = Color.Lerp(lowTimeColor, halfTimeColor, colorTransitionFactor);
                } else
                {
                    timeP1.color = lowTimeColor;
                }
				
				if(timeLeft <= 0) {
					StartCoroutine(managePostShoot());
				}
			}
			else if (opponentsTurn) {
                timeLeftopponent -= Time.deltaTime;
                timeP2.fillAmount = timeLeftopponent / 20.0f;
                if (timeP2.fillAmount <= 1 && timeP2.fillAmount > 0.5f)
                {
                    float colorTransitionFactor = Utils.MapInterval(timeP2.fillAmount, 0.5f, 1f, 0f, 1f);
                    timeP2.color = Color.Lerp(halfTimeColor, fullTimeColor, colorTransitionFactor);
                }
                else if (timeP2.fillAmount <= 0.5f && timeP2.fillAmount > 0.25f)
                {
                    float colorTransitionFactor = Utils.MapInterval(timeP2.fillAmount, 0.25f, 0.5f, 0f, 1f);
                    timeP2.color = Color.Lerp(lowTimeColor, halfTimeColor, colorTransitionFactor);
                }
                else
                {
                    timeP2.color = lowTimeColor;
                }
				
				if(timeLeftopponent <= 0) {
					StartCoroutine(managePostShoot());
				}
			}

			SetTimerText();
		}
	}

    void roundTurnManager() {
		timeLeft = 20.0f;
		timeLeftopponent = 20.0f;
		if (gameIsFinished || goalHappened) return;

		int roundTurn = round % 2;

		if (gameMode != MultiplayerParams.GameMode.OfflineMission && gameMode != MultiplayerParams.GameMode.Tutorial) {
			if (roundTurn == 1)
			{
				p2Objective.SetActive(false);
				p1Objective.SetActive(true);
				opponentsTurn = false;
				playersTurn = true;
				ballRotator.SetUnitEffect(PlayerAI.GetEffectP1());
				Debug.Log("tu turno");

				timeP2.gameObject.SetActive(false);
				timeP1.gameObject.SetActive(true);

				if(!_isMultiplayer) {
					playerController.canShoot = true;
				} else {
					if(PhotonNetwork.isMasterClient) {
						playerController.canShoot = true;
					} else {
						playerController.canShoot = false;
					}
				}
				
				OpponentAI.opponentCanShoot = false;
			}
			else
			{
				p1Objective.SetActive(false);
				p2Objective.SetActive(true);
				playersTurn = false;
				ballRotator.SetUnitEffect(PlayerAI.GetEffectP2());
				opponentsTurn = true;

				timeP2.gameObject.SetActive(true);
				timeP1.gameObject.SetActive(false);

				Debug.Log("su turno");

				if(!_isMultiplayer) {
					if (gameMode == MultiplayerParams.GameMode.VsCpu || gameMode == 2) {
						playerController.canShoot = false;

						OpponentAI.opponentCanShoot = true;
						StartCoroutine(opponentAIController.GetComponent<OpponentAI>().shoot());
					} else {
						playerController.canShoot = true;
					}
				} else {
					if(PhotonNetwork.isMasterClient) {
						playerController.canShoot = false;
					} else {
						playerController.canShoot = true;
					}
				}
			}

			PlayerAI.ActivateSelectionCircles(roundTurn);
		} else {
			opponentsTurn = false;
			playersTurn = true;
			Debug.Log("tu turno");
			timeP2.gameObject.SetActive(false);
			timeP1.gameObject.SetActive(true);
			
			playerController.canShoot = true;
			OpponentAI.opponentCanShoot = false;
			
			PlayerAI.ActivateSelectionCircles(1);
			
			if (gameMode == MultiplayerParams.GameMode.Tutorial)
			{
				tuto.ShowTutorialStepAnimation();
			}
		}

		if(_isMultiplayer) {
			PlayerAI.HandleSelectionCircles(roundTurn);
		}

		if (gameMode == MultiplayerParams.GameMode.OfflineMission || gameMode == MultiplayerParams.GameMode.Tutorial) {
			playerController.canShoot = true;
			ballRotator.SetUnitEffect(PlayerAI.GetEffectP1());
			PlayerAI.TweakPhysics(1);
			_foulAvailable = true;
		} else {
			PlayerAI.TweakPhysics(roundTurn);
		}
	}

	internal void PassTurn() {
        Debug.Log("Passing turn...");
		if(_isMultiplayer) {
			if(PhotonNetwork.isMasterClient) {
				StartCoroutine(managePostShoot());
				mp.SendPassTurn();
			}
		} else {
			StartCoroutine(managePostShoot());
		}
	}

    public IEnumerator managePostShoot(string _shootBy = "")
    {
        playersTurn = opponentsTurn = false;

        input.ResetShot();
        yield return new WaitForEndOfFrame();

		if (!goalHappened)
        {
            if (gameMode != MultiplayerParams.GameMode.OfflineMission && gameMode != MultiplayerParams.GameMode.Tutorial) {
                switch (_shootBy)
                {
                    case "Player": //jugador1 dispara, permanece en cpu
                        round = 2;
                        break;
                    case "Player_2": //jugador2 dispara, permanece en m.v.p
                        round = 1; //cambia de turno
                        break;
                    case "Opponent": //cpu dispara, vuelve al player1
                        round = 1;//cambia de turno
                        break;
                    default:
                        if (round == 1)
                        {
                            round = 2;
                        }
                        else
                        {
                            round = 1;
                        }
                        break;
                }
                _foulAvailable = false;
                roundTurnManager();
            } else {
				if (gameMode == MultiplayerParams.GameMode.OfflineMission) {
					if (currentShots >= maxShots) {
						StartCoroutine(manageGameFinishState());
					} else {
						roundTurnManager();
					}
				} else {
					roundTurnManager();
					ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
					tuto.AddIntento();
					ball.transform.position = tuto.GetBallPosition();
					playerAIController.GetComponent<PlayerAI>().PositionUnits();
					yield return new WaitForSeconds(0.6f);
					PlayerAI.TweakPhysics(1);
					_foulAvailable = true;
				}
            }
        }
    }

    private void SetTimerText() {
		float timeLeft = timeLimit - (Time.time - initMatchTime);
		if (timeLeft >= 0) {
			int min = (int)timeLeft / 60;
			int sec = (int)timeLeft - (min * 60);
			timerText.text = min.ToString() + " : " + sec.ToString("00");
		} else {
			timerText.text = "0 : 00";
		}
    }

    public IEnumerator managePostGoal(string _goalBy)
    {
        if (!goalHappened && !gameIsFinished)
        {
            if (!_foulAvailable) {
				SFX.Instance.PlaySound(SFX.SoundType.GOAL);

				goalNotification.SetActive(false);
				yield return new WaitForEndOfFrame();
				goalNotification.SetActive(true);
				CameraShake.ShakeCamera(.85f);

				goalHappened = true;

				switch (_goalBy)
				{
					case "Player":
						playerGoals++;
						round = 2;
						break;
					case "Opponent":
						opponentGoals++;
						round = 1;
						break;
					case "TournamentDraw":
						round = Random.Range(1, 3);
						break;
					default:
						break;
				}

				if(playerGoals >= goalLimit || opponentGoals >= goalLimit || gameMode == MultiplayerParams.GameMode.OfflineMission) {
					gameIsFinished = true;
					StartCoroutine(manageGameFinishState());
					yield break;
				}

				if(_goalBy != "TournamentDraw") {
					Debug.Log("GOOOOL");
					yield return new WaitForSeconds(1);
				}
			} else {
				if (_foulAvailable) {
					goalHappened = true;
					if (gameMode == MultiplayerParams.GameMode.OfflineMission) {
						playerGoals++;
						gameIsFinished = true;
						StartCoroutine(manageGameFinishState());
						yield break;
					}
					else if (gameMode == MultiplayerParams.GameMode.Tutorial) {
						Debug.Log("GOLASO EN TUTORIAL");
						tuto.ContinueTutorial();

                        SFX.Instance.PlaySound(SFX.SoundType.GOAL);

                        goalNotification.SetActive(false);
                        yield return new WaitForEndOfFrame();
                        goalNotification.SetActive(true);
                        CameraShake.ShakeCamera(.85f);
                        yield return new WaitForSeconds(0.85f);
                        goalHappened = false;

                        if (!tuto.IsTutorialComplete())
						{
                            TutoNextStep();
                        }
                        else
                        {
                            TournamentController.tournamentState = -5;
                            gameIsFinished = true;
                            StartCoroutine(manageGameFinishState());
						}
						yield break;
						
					}
					if (round == 2) {
						round = 1;
					} else {
						round = 2;
					}

                    ShowNotification("Foul! Turn lost");
                    _foulAvailable = true;
                }
			}

			ball.GetComponent<SphereCollider>().isTrigger = true;
			ball.GetComponent<TrailRenderer>().enabled = false;
			ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
			ball.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
			yield return new WaitForEndOfFrame();
			ball.transform.position = new Vector3(0.0f, -1, -0.5f);
			ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
			ball.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
			yield return new WaitForSeconds(0.3f);
			ball.GetComponent<TrailRenderer>().enabled = true;


			StartCoroutine(playerAIController.GetComponent<PlayerAI>().changeFormation(PlayerAI.playerTeam, PlayerAI.playerFormation, 0.6f, 1));
			if (gameMode != MultiplayerParams.GameMode.Master) {
				if (gameMode == MultiplayerParams.GameMode.Friend) {
					StartCoroutine(playerAIController.GetComponent<PlayerAI>().changeFormation(PlayerAI.player2Team, PlayerAI.player2Formation, 0.6f, -1));
				} else {
					StartCoroutine(opponentAIController.GetComponent<OpponentAI>().changeFormation(PlayerAI.player2Formation, 0.6f));
				}
			} else {
				StartCoroutine(playerAIController.GetComponent<PlayerAI>().changeFormation(PlayerAI.player2Team, PlayerAI.player2Formation, 0.6f, -1));
			}

			yield return new WaitForSeconds(1.5f);

			ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
			ball.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
			goalHappened = false;
			_foulAvailable = true;
			ball.GetComponent<SphereCollider>().isTrigger = false;

            roundTurnManager();
        }
    }

    public void ShowNotification(string notificationText) {
        notification.SetActive(false);
        this.notificationText.text = notificationText;
        notification.SetActive(true);
        notification.GetComponent<Animation>().Play("onlineNotification");
    }

    private void TutoNextStep() {
		currentShots = 0;
        playerAIController.GetComponent<PlayerAI>().PositionUnits();
        ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
        ball.transform.position = tuto.GetBallPosition();
        roundTurnManager();
        _foulAvailable = true;
        return;
    }

    internal void GoalScored(int whoScored)
    {
        if(_isMultiplayer) {
            if (PhotonNetwork.isMasterClient)
            {
                StartCoroutine(managePostGoal(whoScored == 0 ? "Player" : "Opponent"));
                mp.SendGoalScored(whoScored);
            }
        } else {
            StartCoroutine(managePostGoal(whoScored == 0 ? "Player" : "Opponent"));
        }
	}

	public Text playerGoalsText;
	public Text opponentGoalsText;

	void manageGameStatus()
	{
		//Resultado lateral de partido

        if (gameMode != MultiplayerParams.GameMode.OfflineMission) {
			playerGoalsText.text = playerGoals.ToString();
            opponentGoalsText.text = opponentGoals.ToString();
        } else {
			playerGoalsText.text = currentShots.ToString();
			opponentGoalsText.text = maxShots.ToString();
		}
	}

	public Text playerOneName;
	public Text playerTwoName;

	IEnumerator manageGameFinishState()
	{
		gameHasBegun = false;
        if (gameMode != MultiplayerParams.GameMode.OfflineMission && gameMode != MultiplayerParams.GameMode.Tutorial) {
            playerGoalsText.text = playerGoals.ToString();
            opponentGoalsText.text = opponentGoals.ToString();
        } else {
			playerGoalsText.text = currentShots.ToString();
			opponentGoalsText.text = maxShots.ToString();
		}

        print("GAME IS FINISHED.");
        totalWins++;

        if (gameMode == MultiplayerParams.GameMode.VsCpu)
        {
            Debug.Log("TEST: Partido finalizado en modo player vs IA.");
            //end of the game
            if (playerGoals > goalLimit || playerGoals > opponentGoals || winGameCheat)
            {
                print("Player 1 is the winner!!");

                yield return new WaitForSeconds(1f);
                SFX.Instance.PlaySound(SFX.SoundType.VICTORY);
                particles.Victory();
                victoryNotification.SetActive(true);
				MultiplayerParams.Instance.SetMatchState(1);
			} else if (opponentGoals > goalLimit || opponentGoals > playerGoals)
            {
                yield return new WaitForSeconds(1f);
                SFX.Instance.PlaySound(SFX.SoundType.DEFEAT);
				victoryNotification.transform.GetChild(3).GetComponent<Text>().text = "DEFEAT";
				victoryNotification.SetActive(true);
				statusBar1.sprite = defeatBar;
				statusBar2.sprite = defeatBar;
				print("CPU is the winner!!");
				MultiplayerParams.Instance.localPlayer.RemoveCoinsFromPlayer(250);
				MultiplayerParams.Instance.SetMatchState(2);
			} else {
				yield return new WaitForSeconds(1f);
				SFX.Instance.PlaySound(SFX.SoundType.DEFEAT);
				victoryNotification.transform.GetChild(3).GetComponent<Text>().text = "DRAW";
				victoryNotification.SetActive(true);
				statusBar1.sprite = defeatBar;
                statusBar2.sprite = defeatBar;
                print("Draw!");
            }
			MultiplayerParams.Instance.CrossPromoMatchPlayed();
			StartCoroutine(LeaveGameAfter(5));
		} else if (gameMode == MultiplayerParams.GameMode.Friend) {
            Debug.Log("TEST: Partido finalizado en modo player VS player.");
            yield return new WaitForSeconds(1f);
			if (playerGoals == opponentGoals) {
				SFX.Instance.PlaySound(SFX.SoundType.DEFEAT);
				victoryNotification.transform.GetChild(3).GetComponent<Text>().text = "DRAW";
				victoryNotification.SetActive(true);
				statusBar1.sprite = defeatBar;
				statusBar2.sprite = defeatBar;
				print("Draw!");
			} else {
				SFX.Instance.PlaySound(SFX.SoundType.VICTORY);
				particles.Victory();
				victoryNotification.SetActive(true);
			}
			MultiplayerParams.Instance.CrossPromoMatchPlayed();
			StartCoroutine(LeaveGameAfter(5));
		} else if (gameMode == 2) {
            Debug.Log("TEST: Partido finalizado en modo torneo.");
            if (playerGoals > goalLimit || playerGoals > opponentGoals || winGameCheat)
            {
                TournamentController.won = true;
                winGameCheat = false;
                print("Player 1 is the winner!!");
				statusBar1.sprite = victoryBar;
				statusBar2.sprite = victoryBar;
				victoryNotification.transform.GetChild(3).GetComponent<Text>().text = "VICTORY";
				yield return new WaitForSeconds(1f);
                SFX.Instance.PlaySound(SFX.SoundType.VICTORY);
                particles.Victory();
                victoryNotification.SetActive(true);
                int playerWins = PlayerPrefs.GetInt("PlayerWins");
                playerWins++;
                PlayerPrefs.SetInt("PlayerWins", playerWins);
                numeronivel++;
                PlayerPrefs.SetInt("numeronivel", numeronivel);
                Debug.Log(numeronivel);
                _shouldShowAd = true;
				MultiplayerParams.Instance.CrossPromoMatchPlayed();
				StartCoroutine(LeaveGameAfter(5));
            }
            else if (opponentGoals > goalLimit || opponentGoals > playerGoals)
            {
                print("CPU is the winner!!");
                Debug.Log("TEST: Echar al jugador dentro de 3 seg");
				victoryNotification.transform.GetChild(3).GetComponent<Text>().text = "DEFEAT";
				statusBar1.sprite = defeatBar;
                statusBar2.sprite = defeatBar;
                yield return new WaitForSeconds(1f);
                SFX.Instance.PlaySound(SFX.SoundType.DEFEAT);
                victoryNotification.SetActive(true);
                StartCoroutine(ShowRetryMission());
            }
			else if (opponentGoals == playerGoals)
			{
				victoryNotification.transform.GetChild(3).GetComponent<Text>().text = "DRAW";
				statusBar1.sprite = defeatBar;
				statusBar2.sprite = defeatBar;
				yield return new WaitForSeconds(1f);
				SFX.Instance.PlaySound(SFX.SoundType.DEFEAT);
				victoryNotification.SetActive(true);
				StartCoroutine(ShowRetryMission());
			}
		} else if (gameMode == MultiplayerParams.GameMode.Master) {
            _shouldShowAd = true;
			if(!_victoryRegistered) {
				_victoryRegistered = true;
                MultiplayerParams.Instance.localPlayer.totalgames++;
                if (PhotonNetwork.isMasterClient)
                {
                    MultiplayerParams.Instance.localPlayer.goals += playerGoals;
                    if (playerGoals > opponentGoals)
                    {
                        MultiplayerParams.Instance.localPlayer.wongames++;
                        MultiplayerParams.Instance.localPlayer.AddCoinsToPlayer(MultiplayerParams.Instance.GetModePrize(), true);
                        yield return new WaitForSeconds(1f);
                        SFX.Instance.PlaySound(SFX.SoundType.VICTORY);
                        particles.Victory();
                        victoryNotification.SetActive(true);
                    }
                    else
                    {
						statusBar1.sprite = defeatBar;
						statusBar2.sprite = defeatBar;
						victoryNotification.transform.GetChild(3).GetComponent<Text>().text = "DEFEAT";
                        yield return new WaitForSeconds(1f);
                        SFX.Instance.PlaySound(SFX.SoundType.DEFEAT);
                        victoryNotification.SetActive(true);
                    }

                }
                else
                {
                    MultiplayerParams.Instance.localPlayer.goals += opponentGoals;
                    if (opponentGoals > playerGoals)
                    {
                        MultiplayerParams.Instance.localPlayer.wongames++;
                        MultiplayerParams.Instance.localPlayer.AddCoinsToPlayer(MultiplayerParams.Instance.GetModePrize(), true);
                        yield return new WaitForSeconds(1f);
                        SFX.Instance.PlaySound(SFX.SoundType.VICTORY);
                        particles.Victory();
                        victoryNotification.SetActive(true);
                        MultiplayerParams.Instance.AddGamePlayedThisSession();
                    }
                    else
                    {
						victoryNotification.transform.GetChild(3).GetComponent<Text>().text = "DEFEAT";
						statusBar1.sprite = defeatBar;
                        statusBar2.sprite = defeatBar;
                        yield return new WaitForSeconds(1f);
                        SFX.Instance.PlaySound(SFX.SoundType.DEFEAT);
                        victoryNotification.SetActive(true);
                    }
                }
                StartCoroutine(LeaveGameAfter(5));
            }
		} else if (gameMode == MultiplayerParams.GameMode.OfflineMission) {
			if (playerGoals > 0) {
				if (!_victoryRegistered) {
					if (_igam.GetPartidas() > 0) {
						MultiplayerParams.Instance.AddGamePlayedThisSession();
					}
					MultiplayerParams.Instance.AddGamePlayedThisSession();
					TournamentScript.missionDone = true;
					_victoryRegistered = true;
					MultiplayerParams.Instance.localPlayer.MissionComplete();
					particles.Victory();
					statusBar1.sprite = victoryBar;
					statusBar2.sprite = victoryBar;
					SFX.Instance.PlaySound(SFX.SoundType.VICTORY);
					victoryNotification.transform.GetChild(3).GetComponent<Text>().text = "VICTORY";
					victoryNotification.SetActive(true);
					StartCoroutine(LeaveGameAfter(5));
				}
			} else {
				TournamentController.tournamentState = -1;
				victoryNotification.transform.GetChild(3).GetComponent<Text>().text = "MISSION FAIL";
				victoryNotification.SetActive(true);
				statusBar1.sprite = defeatBar;
				statusBar2.sprite = defeatBar;
				StartCoroutine(ShowRetryMission());
			}
			MultiplayerParams.Instance.CrossPromoChallengePlayed();
		} else {
            tuto.SendTutorialEvents(1);
            SFX.Instance.PlaySound(SFX.SoundType.VICTORY);
            particles.Victory();
			statusBar1.sprite = victoryBar;
			statusBar2.sprite = victoryBar;
			victoryNotification.transform.GetChild(3).GetComponent<Text>().text = "VICTORY";
			victoryNotification.SetActive(true);
			StartCoroutine(LeaveGameAfter(5));
		}

		gameHasBegun = false;
	}

	public void UpdateBilletes() {
		userBilletes.text = MultiplayerParams.Instance.localPlayer.GetPlayerCoins().ToString("N0");
	}

    private IEnumerator ShowRetryMission() {
		UpdateBilletes();
		yield return new WaitForSeconds(1f);
        retryMission.SetActive(true);

        yield break;
    }

	public void Cancel() {
		if (gameMode == MultiplayerParams.GameMode.OfflineMission) {
			CancelOneMoreShot();
		} else {
			TournamentController.tournamentState = -2;
			retryMission.SetActive(false);
			ExpulseFromTournament();
		}
	}

	public void CancelOneMoreShot() {
		// Si no acepta, le mandamos el anuncio de la revancha, y a salir
		_igam.CheckChallengeAd();
	}

	public void RetryChallenge() {
		ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
		RetryMission();
		retryMission.SetActive(false);
		maxShots = MultiplayerParams.Instance.GetMissionMaxShots();
	}
        

	private IEnumerator RestartWholeMatch() {
		goalHappened = false;
		gameIsFinished = false;

		playerGoals = 0;
		opponentGoals = 0;
		gameTime = 0.0f;
		round = 1;
		seconds = 0;
		minutes = 0;
		gameHasBegun = false;
		canBeginGame = false;
		playerAIController.GetComponent<PlayerAI>().ChangeFormationsStart();
		victoryNotification.SetActive(false);

		yield return new WaitForSeconds (1.5f);
		ball.transform.position = new Vector3(0.0f, -1, -0.5f);
		StartCoroutine(StartGame());
	}

	public void AcceptOneMoreShot() {
		if (MultiplayerParams.Instance.localPlayer.GetPlayerCoins() >= retryPrice) {
			MultiplayerParams.Instance.localPlayer.RemoveCoinsFromPlayer(retryPrice);
			// Si acepta, modificamos los parametros de la mision para aumentar en 1 el num de intentos y cerramos el cartel
			if (gameMode == MultiplayerParams.GameMode.OfflineMission) {
				retryMission.SetActive(false);
				victoryNotification.SetActive(false);
				maxShots++;
				roundTurnManager();
				gameIsFinished = false;
			} else {
				retryMission.SetActive(false);
				StartCoroutine(RestartWholeMatch());
			}
		}
	}

    private void RetryMission() {
	currentShots = 0;
	if (tuto != null) {
		ball.transform.position = tuto.GetBallPosition();
	    playerAIController.GetComponent<PlayerAI>().PositionUnits();
	    tuto.AddIntento();
	} else {
	    ball.transform.position = MultiplayerParams.Instance.GetBallPosition();
	    playerAIController.GetComponent<PlayerAI>().PositionUnits();
	}
	    
        StartCoroutine(Restart());
    }

    private IEnumerator Restart() {
		yield return new WaitForSeconds(1.5f);
        victoryNotification.SetActive(false);
        roundTurnManager();
    }

    void ExpulseFromTournament() {
        Debug.Log("TEST: ELIMINADO DEL TORNEO");
        TournamentController.tournamentState = -1;
        StartCoroutine(LeaveGameAfter(1));
    }

	public void LeaveGameButton() {
		pausePanel.SetActive(true);
	}

	private IEnumerator LeaveGameAfter(float seconds) {
		if (victoryNotification.activeInHierarchy) {
			yield return new WaitForSeconds(1.3f);
		}
		if (_isMultiplayer) {
			if (!_victoryRegistered) {
				MultiplayerParams.Instance.localPlayer.totalgames++;
				MultiplayerParams.Instance.localPlayer.goals += PhotonNetwork.isMasterClient ? playerGoals : opponentGoals;
			}
			
			PhotonNetwork.LeaveRoom();
			PhotonNetwork.Disconnect();
		}
		loadingAnim.SetTrigger("Loading");
		yield return new WaitForSeconds(1);

		if (seconds - 2f > 0f)
			yield return new WaitForSeconds(seconds - 2f);

		SceneManager.LoadScene("Home");
	}

	public void LeaveGame(bool leaveornah) {
		if (leaveornah) {
			loadingAnim.SetTrigger("Loading");
			TournamentController.won = false;
			StartCoroutine(LeaveGameAfter(1));
			if (tuto != null) {
				TournamentController.tournamentState = -5;
				tuto.SendTutorialEvents(2);
			}
		} else {
			pausePanel.SetActive(false);
		}
	}

	public void WinGameNow() {
		winGameCheat = true;
		StartCoroutine(manageGameFinishState());
	}

	public void AcceptTutorial() {
		tuto.AcceptTutoStep();
	}

	void OnApplicationQuit() {
		if (tuto != null) {
			tuto.SendTutorialEvents(0);
		}
	}

	void OnApplicationPause(bool pause){
		if(pause && tuto != null){
			tuto.SendTutorialEvents(3);
		}
	}
}
