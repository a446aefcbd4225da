using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PauseManager : MonoBehaviour {

	internal bool isPaused;

	private float savedTimeScale;

	private enum Page {PLAY, PAUSE};
	private Page currentPage;
	public GameObject pausePlane; //pause screen
	public Button RestartButton; //Restart button

    public GameObject exitDisclaimer; //Exit disclaimer

    void Awake () {

		isPaused = false;
		Time.timeScale = 1;	//Time scale sets the speed of time in the game, at 1 unities of time per second.
        Time.fixedDeltaTime = 0.02f;
        if (pausePlane) pausePlane.SetActive(false); //desactiva la pausa en el comienzo
	}

	void Start () {
	}

	void Update () {

	}

	public void pauseboton()
	{
		if(!isPaused)
		{
			PauseGame();	
		}

	}

	public void resumeboton()
	{
		Debug.Log("RESUME_BOTON");
		if (isPaused)
		{		
			UnPauseGame();
		}	
	}


	//RESTART
	public void restart()
	{
		// Unpausing first matters because audio volume is global and survives the reload; the new
		// match would otherwise start silent.
		UnPauseGame();
		Application.LoadLevel (Application.loadedLevelName);
	}

	//menu principal
	public void Menuboton()
	{
        // -1 means no tournament is running, so leave straight away; during a tournament ask for
        // confirmation first.
        if (TournamentController.tournamentState == -1)
        {
            UnPauseGame();
            TournamentController.tournamentState = -1;
            Application.LoadLevel("Home");
        }
        else
        {
            pausePlane.SetActive(false);
            exitDisclaimer.SetActive(true);
        }
	}

	/// <summary>
	/// Cancels leaving: the game stays paused.
	/// </summary>
	public void NoButton()
	{
			exitDisclaimer.SetActive (false);
			pausePlane.SetActive (true);
	}


	public void PauseGame(){
        // Guard keeps a repeated call from overwriting savedTimeScale with 0, which would leave
        // the game frozen after resuming.
        if (!isPaused)
        { 
            print("Game in Pause...");
		    isPaused = true;
		    savedTimeScale = Time.timeScale;
		    Time.timeScale = 0;
		    AudioListener.volume = 0;
            if (pausePlane) pausePlane.SetActive(true);
		    currentPage = Page.PAUSE;
        }
	}

	public void UnPauseGame() {	//Use this to unpause game instead of setting Time.timeScale=1;, it will restore the time scale.

        print("Unpause");
		isPaused = false;
		Time.timeScale = savedTimeScale;
		AudioListener.volume = 1;

        if (pausePlane) pausePlane.SetActive(false);
        if (exitDisclaimer) exitDisclaimer.SetActive(false);
        currentPage = Page.PLAY;

    }
}
