/*
 * Walks a first-session player through menu screens with a chain of windows. Start opens the first
 * window and moves TournamentController.tournamentState from -5 to -3. Each AdvanceStep call then
 * shows or hides windows, locks or unlocks buttons and scrolls for the current step, reports
 * progress and increments step. EndTracking resumes the chain at step 9 when the state is -1, and
 * step 11 marks the tutorial done.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialSetups : MonoBehaviour
{
	[SerializeField] private int step;
	[SerializeField] private GameObject[] windows;
	[SerializeField] private Text sobrePrice;
	[SerializeField] private ScrollRect[] scrolz;
	[SerializeField] private Button[] buttsToDisable;
	
	bool tutorialOn;
	
	private IEnumerator Start()
	{
		// Only the state value -5 starts the tutorial here. Any other value leaves tutorialOn
		// false, so AdvanceStep does nothing.
		if (MultiplayerParams.Instance.IsFirstSession() && TournamentController.tournamentState == -5)
		{
			windows[0].SetActive(true);
			
			// The first button is locked only after a half-second wait, with the window already
			// open.
			yield return new WaitForSeconds(.5f);
			
			buttsToDisable[0].interactable = false;
			tutorialOn = true;
			TournamentController.tournamentState = -3;
		}
	}
	public void AdvanceStep()
	{
		if (MultiplayerParams.Instance.IsFirstSession() && tutorialOn)
		{
			// Every accepted call, at any step, sets the price text to "FREE" half a second later.
			StartCoroutine(ChangePrice());
			
			// Step 2 has no branch, so that call only reports progress and increments step; steps
			// past 11 do the same.
			if (step == 0)
			{
				windows[0].SetActive(false);
				windows[1].SetActive(true);
				scrolz[0].enabled = false;
				buttsToDisable[1].interactable = false;
			}
			if (step == 1)
			{
				windows[0].SetActive(false);
				windows[1].SetActive(false);
				buttsToDisable[1].interactable = true;
			}
			if (step == 3)
			{
				windows[2].SetActive(true);
				buttsToDisable[2].interactable = false;
			}
			if (step == 4)
			{
				windows[2].SetActive(false);
				windows[3].SetActive(true);
				scrolz[1].enabled = false;
			}
			if (step == 5)
			{
				windows[3].SetActive(false);
				windows[4].SetActive(true);
			}
			if (step == 6)
			{
				windows[4].SetActive(false);
				windows[5].SetActive(true);
			}
			if (step == 7)
			{
				windows[5].SetActive(false);
				windows[6].SetActive(true);
			}
			if (step == 8)
			{
				windows[6].SetActive(false);
			}
			if (step == 9)
			{
				windows[7].SetActive(true);
			}
			if (step == 10)
			{
				windows[7].SetActive(false);
				windows[8].SetActive(true);
				buttsToDisable[3].interactable = false;
			}
			if (step == 11)
			{
				// Re-enables buttons 0, 2 and 3 and both scrolls; button 1 was already restored at
				// step 1.
				windows[8].SetActive(false);
				buttsToDisable[3].interactable = true;
				buttsToDisable[0].interactable = buttsToDisable[2].interactable = true;
				scrolz[0].enabled = scrolz[1].enabled = true;
				MultiplayerParams.Instance.TutorialDone();
			}
			
			MultiplayerParams.Instance.Tracking().AdvanceTuto();
			
			step++;
		}
	}

	private IEnumerator ChangePrice()
	{
		yield return new WaitForSeconds(.5f);
		
		sobrePrice.text = "FREE";
	}

	public void EndTracking()
	{
		if (MultiplayerParams.Instance.IsFirstSession() && TournamentController.tournamentState == -1)
		{
			MultiplayerParams.Instance.Tracking().SendTrackingEvents(2);
			
			tutorialOn = true;
			// Setting step to 9 skips the earlier windows. The AdvanceStep call then shows window
			// 7 and leaves step at 10.
			step = 9;
			AdvanceStep();
			Debug.Log("EndTracking");
		}
	}

	public bool IsTutorialOn()
	{
		return tutorialOn;
	}

	/// <summary>
	/// Hides every window, unlocks every button and scroll and sets the state to -1; it returns the step the
	/// player had reached.
	/// </summary>
	public int DeactivateTutorial()
	{
		for (int i = 0; i < windows.Length; i++)
		{
			
			windows[i].SetActive(false);
		}
		
		for (int i = 0; i < buttsToDisable.Length; i++)
		{

			buttsToDisable[i].interactable = true;
		}
		scrolz[0].enabled = scrolz[1].enabled = true;

		tutorialOn = false;
		
		TournamentController.tournamentState = -1;
		
		return step;
	}
}
