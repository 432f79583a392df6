/*
 * Runs the end-of-round results as a chain of animation clips on the results GUI, each started
 * once the previous clip has reached its end and its counter is done. ShowView seeds the two
 * counters and starts the medal roll-in. Each frame, internalUpdate draws distance and candy
 * through UpdateDigits, advances whichever stage clip is playing and eases the active counter
 * toward its target. Distance counts up during the medal stage and candy during the cookies stage,
 * which is skipped when the balance did not rise; both paths end by entering the main menu state,
 * and a tap snaps the running counter to its target.
 */
using UnityEngine;

[System.Serializable]
public class EndGameView : BaseView
{
    // EndGame
    public GameObject endGameGUI;

    public GameObject[] distanceRecord;
    public GameObject[] distanceNotRecord;

    public Renderer[] distanceDigits9;
    public Renderer[] distanceDigits99;
    public Renderer[] distanceDigits999;
    public Renderer[] distanceDigits9999;
    public Renderer[] distanceDigits99999;

    public Renderer[] coinsDigits9;
    public Renderer[] coinsDigits99;
    public Renderer[] coinsDigits999;
    public Renderer[] coinsDigits9999;
    public Renderer[] coinsDigits99999;
    public Renderer[] coinsDigits999999;

    public AudioClip medalRollinSound;
    public AudioClip medalRolloutSound;

    public AudioClip cookiesRollinSound;
    public AudioClip cookiesRolloutSound;

    public AudioClip scoreGainSound;
    public AudioClip cookieGainSound;

    /// <summary>
    /// Displayed distance, kept as a float so Lerp can move it by fractions each frame until it is
    /// snapped to scoreFinal.
    /// </summary>
    private float score;
    private int scoreFinal;
    
    /// <summary>
    /// Displayed candy count, eased toward candysFinal in the same way.
    /// </summary>
    private float candys;
    private int candysFinal;

    #region BaseView implementation

    protected override void internalInit()
    {
    }

    public void ShowView(int iFlightDistance, int iCandyCollected, int iCandySpent, bool iIsHighscore)
    {
        ShowView();

        foreach (GameObject go in distanceRecord)
        {
            go.SetActive(iIsHighscore);
        }

        foreach (GameObject go in distanceNotRecord)
        {
            go.SetActive(!iIsHighscore);
        }

        endGameGUI.SetActive(true);
        
        scoreFinal = iFlightDistance;
        candysFinal = ToyBomberSettings.GetCandy();

        score = 0f;
        // Candy starts at the balance before the round: the total minus candy collected plus candy
        // spent. With a total of 150, 40 collected and 10 spent, it starts at 120 and counts up to
        // 150. If collected equals spent, start equals target and the cookies stage is skipped.
        candys = ToyBomberSettings.GetCandy() - iCandyCollected + iCandySpent;

        mainController.inGameView.UpdateScore();
        mainController.inGameView.challengePlayerGUI.SetActive(false);
        mainController.inGameView.bombGUI.SetActive(false);
        
        // Moves the highscore clip to layer 0 (InGameView puts it on layer 1), so the Play on the
        // next line, which stops clips in its own layer, also stops it.
        mainController.inGameView.scoreCounterGUI.GetComponent<Animation>()["highscore"].layer = 0;
        mainController.inGameView.scoreCounterGUI.GetComponent<Animation>().Play("candyRollout");

        endGameGUI.GetComponent<Animation>().Play("medalRollin");
        
        SharedFunctions.PlayOneShot(mainController.GetComponent<AudioSource>(), medalRollinSound, 0.5f);
    }

    protected override void internalHideView()
    {
        endGameGUI.SetActive(false);
        endGameGUI.GetComponent<Animation>().Stop();
    }

    protected override void internalUpdate()
    {
        // Deactivates the two widest digit groups of each counter every frame before the current
        // values are drawn into the group that fits them.
        DisableDigits(distanceDigits9999, distanceDigits99999);
        DisableDigits(coinsDigits99999, coinsDigits999999);

        UpdateDigits(Mathf.RoundToInt(score), distanceDigits9, distanceDigits99, distanceDigits999, distanceDigits9999, distanceDigits99999, distanceDigits99999);
        UpdateDigits(Mathf.RoundToInt(candys), coinsDigits9, coinsDigits99, coinsDigits999, coinsDigits9999, coinsDigits99999, coinsDigits999999);

        // The medal stage ends only when the roll-in clip is done and distance equals scoreFinal
        // exactly. The counting block further down does the snap in an earlier frame, so the
        // rollout starts on the following frame.
        if (endGameGUI.GetComponent<Animation>().IsPlaying("medalRollin") && endGameGUI.GetComponent<Animation>()["medalRollin"].normalizedTime >= 1f && score == scoreFinal)
        {
            endGameGUI.GetComponent<Animation>().Play("medalRollout");
            mainController.inGameView.scoreCounterGUI.GetComponent<Animation>().Play("distanceRollout");
            SharedFunctions.PlayOneShot(mainController.GetComponent<AudioSource>(), medalRolloutSound, 0.5f);     
        }

        // After the medal rollout, the next step depends on whether candy still has to count up:
        // if it does, the cookies stage starts; otherwise the check below returns to the menu.
        if (endGameGUI.GetComponent<Animation>().IsPlaying("medalRollout") && endGameGUI.GetComponent<Animation>()["medalRollout"].normalizedTime >= 1f
            && (candysFinal - candys > 0))
        {
            endGameGUI.GetComponent<Animation>().Play("cookiesRollin");
            SharedFunctions.PlayOneShot(mainController.GetComponent<AudioSource>(), cookiesRollinSound, 0.5f);
        }

        if (endGameGUI.GetComponent<Animation>().IsPlaying("medalRollout") && endGameGUI.GetComponent<Animation>()["medalRollout"].normalizedTime >= 1f
            && (candysFinal - candys <= 0))
        {
            mainController.EnterState(MainController.State.MainMenu);
        }

        if (endGameGUI.GetComponent<Animation>().IsPlaying("cookiesRollin") && endGameGUI.GetComponent<Animation>()["cookiesRollin"].normalizedTime >= 1f)
        {
            endGameGUI.GetComponent<Animation>().Play("cookiesIdle");
        }

        // The cookies stage ends on exact equality, which only the snap in the counting block
        // below produces.
        if (endGameGUI.GetComponent<Animation>().IsPlaying("cookiesIdle") && candys == candysFinal)
        {
            endGameGUI.GetComponent<Animation>().Play("cookiesRollout");
            mainController.inGameView.scoreCounterGUI.GetComponent<Animation>().Play("cookiesRollout");
            SharedFunctions.PlayOneShot(mainController.GetComponent<AudioSource>(), cookiesRolloutSound, 0.5f);
        }

        if (endGameGUI.GetComponent<Animation>().IsPlaying("cookiesRollout") && endGameGUI.GetComponent<Animation>()["cookiesRollout"].normalizedTime >= 1f)
        {
            mainController.EnterState(MainController.State.MainMenu);
        }

        // Eases distance by deltaTime*4 of the remaining gap each frame. From 0 toward 250 at a
        // deltaTime of 0.016, the first step reaches 16. Lerp never lands exactly on the target,
        // so the value is snapped once its rounded value matches, or on a tap, letting the
        // equality check above pass. A tick sound plays each time the rounded value changes.
        if (endGameGUI.GetComponent<Animation>().IsPlaying("medalRollin") && endGameGUI.GetComponent<Animation>()["medalRollin"].normalizedTime >= 1f)
        {
            int lastScoreVal = Mathf.RoundToInt(score);
            score = Mathf.Lerp(score, scoreFinal, Time.deltaTime * 4f);
            if (lastScoreVal != Mathf.RoundToInt(score))
            {
                SharedFunctions.PlayOneShot(mainController.GetComponent<AudioSource>(), scoreGainSound, 0.35f);
            }
            if (Mathf.RoundToInt(score) == scoreFinal || Input.GetMouseButtonDown(0))
            {
                score = scoreFinal;
            }
        }

        if (endGameGUI.GetComponent<Animation>().IsPlaying("cookiesIdle"))
        {
            int lastCandyVal = Mathf.RoundToInt(candys);
            // While candy counts, the idle clip runs at double speed. The counting uses the same
            // ease, sound and snap scheme with a factor of 3.
            endGameGUI.GetComponent<Animation>()["cookiesIdle"].speed = 2f;
            candys = Mathf.Lerp(candys, candysFinal, Time.deltaTime * 3f);
            if (lastCandyVal != Mathf.RoundToInt(candys))
            {
                SharedFunctions.PlayOneShot(mainController.GetComponent<AudioSource>(), cookieGainSound, 0.5f);
            }
            if (Mathf.RoundToInt(candys) == candysFinal || Input.GetMouseButtonDown(0))
            {
                candys = candysFinal;
            }
        }
    }

    /// <summary>
    /// Draws iNumber into the digit group that matches its decimal width, so 4321 goes to
    /// iDigits9999. Negative values fall into the first branch, and values of 1,000,000 or more
    /// match no branch and draw nothing.
    /// </summary>
    public static void UpdateDigits(int iNumber, Renderer[] iDigits9, Renderer[] iDigits99, Renderer[] iDigits999, Renderer[] iDigits9999, Renderer[] iDigits99999, Renderer[] iDigits999999)
    {
        if (iNumber < 10)
        {
            SharedFunctions.SplitDigit(iNumber, iDigits9, true, true);
        }
        else if (iNumber < 100)
        {
            SharedFunctions.SplitDigit(iNumber, iDigits99, true, true);
        }
        else if (iNumber < 1000)
        {
            SharedFunctions.SplitDigit(iNumber, iDigits999, true, true);
        }
        else if (iNumber < 10000)
        {
            SharedFunctions.SplitDigit(iNumber, iDigits9999, true, true);
        }
        else if (iNumber < 100000)
        {
            SharedFunctions.SplitDigit(iNumber, iDigits99999, true, true);
        }
        else if (iNumber < 1000000)
        {
            SharedFunctions.SplitDigit(iNumber, iDigits999999, true, true);
        }
    }

    public static void DisableDigits(Renderer[] iDigits1, Renderer[] iDigits2)
    {
        foreach (Renderer r in iDigits1)
        {
            r.gameObject.SetActive(false);
        }
        foreach (Renderer r in iDigits2)
        {
            r.gameObject.SetActive(false);
        }
    }

    #endregion

    public void OnGUI()
    {
    }
}
