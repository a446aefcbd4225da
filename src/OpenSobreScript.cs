/*
 * Drives the pack-opening sequence: each StepUp moves to the next top-part sprite, and the third
 * step plays the open animation, triggers the top bar and moves the tutorial on during a first
 * session. OnEnable resets the pack and starts AutoOpen, which performs the three steps itself
 * after six seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OpenSobreScript : MonoBehaviour {

    public Sprite[] TopStepsSprites;
    [SerializeField]
    private int step;
    [SerializeField]
    private Image TopPart, TutFinger;

    [SerializeField]
    private Animator TopBarAnimator;

    [SerializeField]
    private TutorialSetups tutScript;

    /// <summary>
    /// The rest position is captured on the first enable only, so every later enable restores it
    /// after the animation has moved the part.
    /// </summary>
    private Vector3 topStartPos, topStartRot;
    private bool isTransSetup;

    private void OnEnable()
    {
        if (!isTransSetup)
        {
            topStartPos = TopPart.transform.localPosition;
            topStartRot = TopPart.transform.localEulerAngles;
            isTransSetup = true;
        }
        step = 0;
        TopPart.transform.localScale = Vector3.one;
        TopPart.sprite = TopStepsSprites[0];
        TopPart.transform.localPosition = topStartPos;
        TopPart.transform.localEulerAngles = topStartRot;
        TutFinger.gameObject.SetActive(true);
        StartCoroutine(AutoOpen());
    
    }

	public void StepUp (int clickedStep)
    {
		// Only the expected step counts, so out-of-order taps and AutoOpen calls for steps already
		// done do nothing.
		if(clickedStep == step)
        {
            SFX.Instance.PlaySound(SFX.SoundType.PACKOPEN);
            // step + 1 reaches 3, so TopStepsSprites needs at least four entries.
            TopPart.sprite = TopStepsSprites[step+1];
            if (step == 2)
            {
                SFX.Instance.PlaySound(SFX.SoundType.PACKANIMATION);
                TopPart.GetComponent<Animation>().Play();
                TopBarAnimator.SetTrigger("Sobre");
                TutFinger.gameObject.SetActive(false);
                StopCoroutine(AutoOpen());

                if (MultiplayerParams.Instance.IsFirstSession())
                {
                    tutScript.AdvanceStep();
                }
            }
            step++;
        }
	}

    private IEnumerator AutoOpen()
    {
        yield return new WaitForSeconds(6.0f);
        StepUp(0);
        yield return new WaitForSeconds(.2f);
        StepUp(1);
        yield return new WaitForSeconds(.2f);
        StepUp(2);
    }

}
