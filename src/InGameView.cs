/*
 * Drives the in-game overlay. Each frame, internalUpdate calls UpdateScore, ends the tutorial when
 * its clip finishes, and sends a click either to the pause menu or to DropBomb. UpdateScore
 * redraws distance and candy only when they change, steps the challenge panel through the
 * ChallengeState cycle one tier at a time, detects when the stored best flight distance is passed,
 * and recharges the bomb charges. Challenge and record rewards reach the player through
 * OnReceiveCandy, and GiveRewards pays any reward still pending. Reset clears the per-round tier,
 * record flag and charges, and EndGameView hides parts of this GUI and calls UpdateScore when the
 * round ends.
 */
using UnityEngine;

[System.Serializable]
public class InGameView : BaseView
{
    // GUI
    public GameObject scoreCounterGUI;
    public GameObject pauseButtonGUI;
    public GameObject tutorialGUI;
    public GameObject challengePlayerGUI;
    public GameObject bombGUI;

    public Renderer[] distanceDigits;
    public Renderer[] candyDigits;

    public Renderer[] challengeDistanceDigits;
    public Renderer[] challengeRewardDigits;
    public Renderer challengeBlueBar;
    public GameObject challengeRuller;

    public GameObject distanceIcon;
    public GameObject distanceRecordIcon;
    public Renderer distanceRecordProgressBar;
    public AudioClip distanceRecordSound;
    public Renderer[] distanceRecordRewardDigits;
    /// <summary>
    /// Set once per round when the stored best is passed, so the record sound, clip and reward fire
    /// only once; Reset clears it.
    /// </summary>
    private bool distanceRecordReceived = false;
    /// <summary>
    /// Candy reward held from the moment the record is passed until the icon swap pays it, then
    /// zeroed.
    /// </summary>
    private int distanceReward;

    public Renderer buttonBombActive;
    public Renderer[] buttonBombSlots;
    public Texture2D bombSlotActiveTexture;
    public Texture2D bombSlotInactiveTexture;
    public ParticleSystem[] buttonBombSlotsEffects;
    public AudioClip[] coinCounterSounds;

    public AudioClip distanceTierCompleteSound;

    public ParticleSystem candySparkle;

    // Logic
    private int lastDistance = -1;
    private int lastCandy = -1;

    /// <summary>
    /// Tap area of the pause button, computed once in internalInit.
    /// </summary>
    private Bounds pauseButtonColliderBounds;

    /// <summary>
    /// Index of the current challenge goal, passed to the MainController challenge lookups and
    /// advanced after each completed flip.
    /// </summary>
    private int challengeTier = 0;

    public ChallengeState challengeState = ChallengeState.None;

    /// <summary>
    /// The panel cycles None, Intro, Idle, Flip, Outro, and then from Outro back to Intro for the
    /// next tier.
    /// </summary>
    public enum ChallengeState
    {
        None,
        Intro,
        Idle,
        Flip,
        Outro,
    }

    /// <summary>
    /// Charges are a float so they can refill gradually; only the whole part can be spent on bombs.
    /// </summary>
    private float availableBombs = 4f;
    private float maxBombs = 4f;

    #region BaseView implementation

    protected override void internalInit()
    {
        pauseButtonColliderBounds = pauseButtonGUI.GetComponent<Renderer>().bounds;
        // Bounds.Expand grows the size by the given amount, so adding the extents makes the tap
        // area 1.5 times the drawn button on each axis.
        pauseButtonColliderBounds.Expand(pauseButtonColliderBounds.extents);
    }

    protected override void internalShowView()
    {
        scoreCounterGUI.SetActive(true);
        pauseButtonGUI.SetActive(true);
        challengePlayerGUI.SetActive(true);
        tutorialGUI.SetActive(ToyBomberSettings.IsTutorialEnabled());

        // Replaces the line above: the challenge panel is shown only when a challenge type is set.
        challengePlayerGUI.SetActive(mainController.challengeType != MainController.ChallengeType.None);
        challengeRuller.SetActive(false);
        bombGUI.SetActive(true);
        buttonBombActive.transform.localPosition = Vector3.zero;

        for (int i = 0; i < buttonBombSlots.Length;i++)
        {
            // Slots from maxBombs onward are hidden. A slot gets the active texture only for whole
            // charges, so 2.7 charges light slots 0 and 1.
            buttonBombSlots[i].gameObject.SetActive(i < maxBombs);
            buttonBombSlots[i].material.mainTexture = i + 1 <= Mathf.Floor(availableBombs) ? bombSlotActiveTexture : bombSlotInactiveTexture;
        }

        SharedFunctions.SplitDigit(Mathf.CeilToInt(player.GetFlightDistance()), distanceDigits, false, true);
        SharedFunctions.SplitDigit(ToyBomberSettings.GetCandy(), candyDigits, false, true);
        // Starts the counter at the current total, so showing the view does not trigger a
        // count-up.
        lastCandy = ToyBomberSettings.GetCandy();

        if (ToyBomberSettings.IsTutorialEnabled() && !tutorialGUI.GetComponent<Animation>().isPlaying)
        {
            tutorialGUI.GetComponent<Animation>().Play();
        }

        pauseButtonGUI.SetActive(!ToyBomberSettings.IsTutorialEnabled());

        // The highscore clip animates only the ScoreCounterDummy subtree and sits on layer 1, so
        // it plays over the other score counter clips without stopping them.
        scoreCounterGUI.GetComponent<Animation>()["highscore"].AddMixingTransform(scoreCounterGUI.transform.Find("ScoreCounterDummy"), true);
        scoreCounterGUI.GetComponent<Animation>()["highscore"].layer = 1;
    }

    protected override void internalHideView()
    {
        scoreCounterGUI.SetActive(false);
        pauseButtonGUI.SetActive(false);
        tutorialGUI.SetActive(false);
        challengePlayerGUI.SetActive(false);
        bombGUI.SetActive(false);
    }

    protected override void internalUpdate()
    {
        Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);

        UpdateScore();

        pauseButtonGUI.SetActive(!ToyBomberSettings.IsTutorialEnabled());

        if (ToyBomberSettings.IsTutorialEnabled() && tutorialGUI.GetComponent<Animation>()[tutorialGUI.GetComponent<Animation>().clip.name].normalizedTime >= 1f)
        {
            ToyBomberSettings.SetTutorialEnabled(false);
            tutorialGUI.SetActive(false);
        }

        // Read as (left click while the pause button is visible and its tap area is hit) or
        // Escape. Any other left or right click drops a bomb, so a pause tap never drops one;
        // while the tutorial runs, the pause button is hidden and every click drops a bomb.
        if (Input.GetMouseButtonDown(0) && pauseButtonGUI.activeSelf && pauseButtonColliderBounds.IntersectRay(ray) || Input.GetKeyDown(KeyCode.Escape))
        {
            SharedFunctions.LogFlurryEvent("InGame_PauseClick");
            SharedFunctions.PlayOneShot(mainController.GetComponent<AudioSource>(), clickSound, 1f);
            mainController.EnterState(MainController.State.PauseMenu);
        }
        else if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            DropBomb();
        }
    }

    #endregion

    public void UpdateScore()
    {
        // Challenge progress is counted in destroyed cannons, not in flight distance.
        float dist = Cannon.cannonsDestroyed;

        if (challengePlayerGUI.activeSelf)
        {
            // The bar fills by the share of the current tier already covered. With a total of 30,
            // a tier length of 10 and 25 cannons destroyed, 5 remain, so the offset is
            // -0.5*(1-0.5) = -0.25; at the goal it reaches -0.5.
            challengeBlueBar.material.mainTextureOffset = new Vector2(-0.5f * (1 - (MainController.GetTotalChallengeDistance(mainController.challengeType, challengeTier) - dist) / MainController.GetChallengeDistance(mainController.challengeType, challengeTier)), 0f);
        }

        if (lastDistance != Mathf.RoundToInt(player.GetFlightDistance()))
        {
            lastDistance = Mathf.RoundToInt(player.GetFlightDistance());
            SharedFunctions.SplitDigit(lastDistance, distanceDigits, false, true);

            if (distanceIcon.activeSelf)
            {
                // Record bar offset goes from 0 toward -0.5 as flight distance approaches the
                // stored best. It is updated only while the plain distance icon shows, that is,
                // before the record is passed.
                distanceRecordProgressBar.material.mainTextureOffset = new Vector2(-0.5f * player.GetFlightDistance() / gameCenterWrapper.GetScore("ToyBomber_FlightDistance_1"), 0f);
            }
        }

        // The counter moves one step at a time, and each step waits for the previous getcandy clip
        // to finish.
        if (lastCandy != ToyBomberSettings.GetCandy() && !scoreCounterGUI.GetComponent<Animation>().IsPlaying("getcandy"))
        {
            if (lastCandy > ToyBomberSettings.GetCandy())
            {
                lastCandy = ToyBomberSettings.GetCandy();
            }
            else
            {
                // A lower total snaps the counter down at once; otherwise it climbs by a third of
                // the gap, at least 1. From 100 toward 130, the steps reach 110, 116, 120, 123,
                // 125, and then rise by 1.
                lastCandy += Mathf.FloorToInt(Mathf.Max(1, (ToyBomberSettings.GetCandy() - lastCandy) / 3));
            }
            SharedFunctions.SplitDigit(lastCandy, candyDigits, false, true);
            // Sparkle and clip speed follow the gap left after this step, clamped between 1 and 3.
            candySparkle.playbackSpeed = Mathf.Clamp(ToyBomberSettings.GetCandy() - lastCandy, 1f, 3f);
            scoreCounterGUI.GetComponent<Animation>()["getcandy"].speed = Mathf.Clamp(ToyBomberSettings.GetCandy() - lastCandy, 1f, 3f);
            candySparkle.Play();
            SharedFunctions.PlayOneShot(mainController.GetComponent<AudioSource>(), coinCounterSounds[Random.Range(0, coinCounterSounds.Length)], 0.2f);
            scoreCounterGUI.GetComponent<Animation>().Play("getcandy");
        }

        if (challengePlayerGUI.activeSelf)
        {
            // Starts a tier's intro when the panel is fresh (no clip playing and state None) or
            // when the previous tier's outro has ended or stopped, and shows that tier's goal and
            // reward.
            if (!challengePlayerGUI.GetComponent<Animation>().isPlaying && challengeState == ChallengeState.None ||
                (challengeState == ChallengeState.Outro && 
                ((challengePlayerGUI.GetComponent<Animation>()["outro"].normalizedTime >= 1) || !challengePlayerGUI.GetComponent<Animation>().IsPlaying("outro"))))
            {
                challengePlayerGUI.GetComponent<Animation>().Play("intro");
                challengeState = ChallengeState.Intro;
                SharedFunctions.SplitDigit(MainController.GetChallengeDistance(mainController.challengeType, challengeTier), challengeDistanceDigits, false, true);
                SharedFunctions.SplitDigit(MainController.GetChallengeReward(mainController.challengeType, challengeTier), challengeRewardDigits, false, true);
            }
        }

        if (challengePlayerGUI.activeSelf && challengeState == ChallengeState.Intro)
        {
            if (challengePlayerGUI.GetComponent<Animation>()["intro"].normalizedTime >= 1f || !challengePlayerGUI.GetComponent<Animation>().IsPlaying("intro"))
            {
                challengePlayerGUI.GetComponent<Animation>().Play("idle");
                challengeState = ChallengeState.Idle;
            }
        }

        // A tier is complete once destroyed cannons reach its total challenge distance.
        if (challengePlayerGUI.activeSelf && challengeState == ChallengeState.Idle &&
            dist >= MainController.GetTotalChallengeDistance(mainController.challengeType, challengeTier))
        {
            challengePlayerGUI.GetComponent<Animation>().Play("flip");
            challengeState = ChallengeState.Flip;

            SharedFunctions.PlayOneShot(mainController.GetComponent<AudioSource>(), distanceTierCompleteSound, 1f);
        }

        if (challengePlayerGUI.activeSelf && challengeState == ChallengeState.Flip)
        {
            if (challengePlayerGUI.GetComponent<Animation>()["flip"].normalizedTime >= 1f || !challengePlayerGUI.GetComponent<Animation>().IsPlaying("flip"))
            {
                // The reward is looked up with the current tier before challengeTier moves on to
                // the next goal.
                challengePlayerGUI.GetComponent<Animation>().Play("outro");
                challengeState = ChallengeState.Outro;
                GiveRewardForChallenge();
                challengeTier++;
            }
        }

        // Runs only in the InGame state, once per round, and only when a best is stored; a best of
        // zero never triggers it.
        if (mainController.GetState() == MainController.State.InGame && !distanceRecordReceived && 
            gameCenterWrapper.GetScore("ToyBomber_FlightDistance_1") != 0f && player.GetFlightDistance() >= gameCenterWrapper.GetScore("ToyBomber_FlightDistance_1"))
        {
            SharedFunctions.PlayOneShot(mainController.GetComponent<AudioSource>(), distanceRecordSound, 1f);
            distanceRecordReceived = true;
            scoreCounterGUI.GetComponent<Animation>().Play("highscore");
            
            SharedFunctions.SplitDigit(player.GetCandyCollected(), distanceRecordRewardDigits, false, true);
            // The record reward equals the candy collected so far this round.
            distanceReward = player.GetCandyCollected();

            SharedFunctions.LogFlurryEvent("InGame_Highscore", "Highscore", Mathf.RoundToInt(player.GetFlightDistance()).ToString());
        }

        // At 45% of the highscore clip, the icons swap and the reward is paid. Hiding distanceIcon
        // keeps this from running twice.
        if (distanceRecordReceived && distanceIcon.activeSelf && scoreCounterGUI.GetComponent<Animation>()["highscore"].normalizedTime >= 0.45f)
        {
            distanceIcon.SetActive(false);
            distanceRecordIcon.SetActive(true);
            GiveRewardForDistanceRecord();
        }

        // Recharges 0.625 charges per second, one bomb every 1.6 seconds, capped at maxBombs.
        float previousBombs = availableBombs;
        if (availableBombs < maxBombs)
        {
            availableBombs = Mathf.Min(maxBombs, availableBombs + Time.deltaTime * 0.625f);
        }

        // When the whole part rises, the effect of the slot just filled plays: going from 1.98 to
        // 2.01 plays effect 1.
        if (Mathf.Floor(availableBombs) > Mathf.Floor(previousBombs))
        {
            buttonBombSlotsEffects[Mathf.FloorToInt(availableBombs - 1)].Play();
        }

        // Mathf.Lerp clamps its factor, so the active button slides and scrolls only below one
        // charge. At 0.25 charges it sits at y = -15; at one or more charges it sits at 0.
        buttonBombActive.transform.localPosition = new Vector3(0f, -20f * Mathf.Lerp(1f, 0f, availableBombs), 0f);
        buttonBombActive.material.mainTextureOffset = new Vector2(0f, -1f * Mathf.Lerp(1f, 0f, availableBombs));
        for (int i = 0; i < buttonBombSlots.Length; i++)
        {
            buttonBombSlots[i].material.mainTexture = i + 1 <= Mathf.Floor(availableBombs) ? bombSlotActiveTexture : bombSlotInactiveTexture;
        }
    }

    public void Reset()
    {
        if (ToyBomberSettings.IsTutorialEnabled())
        {
            tutorialGUI.GetComponent<Animation>().Stop();
        }

        challengeState = ChallengeState.None;
        challengeTier = 0;

        distanceRecordReceived = false;
        // The plain distance icon shows only when a best is stored; otherwise the record icon
        // shows.
        distanceIcon.SetActive(gameCenterWrapper.GetScore("ToyBomber_FlightDistance_1") != 0f);
        distanceRecordIcon.SetActive(!distanceIcon.activeSelf);

        availableBombs = maxBombs;
    }

    public void OnGUI()
    {
    }

    private void GiveRewardForChallenge()
    {
        player.OnReceiveCandy(MainController.GetChallengeReward(mainController.challengeType, challengeTier));
    }

    private void GiveRewardForDistanceRecord()
    {
        // Zeroing after payment makes a second call pay nothing, so GiveRewards can call this
        // without a check.
        player.OnReceiveCandy(distanceReward);
        distanceReward = 0;
    }

    public void GiveRewards()
    {
        // A tier caught in its flip has not been paid yet, because payment happens when the flip
        // clip ends.
        if (challengeState == ChallengeState.Flip)
        {
            GiveRewardForChallenge();
        }
        GiveRewardForDistanceRecord();
    }

    public void DropBomb()
    {
        // Needs one whole charge. Subtracting 1 keeps the fraction, so 2.4 charges become 1.4.
        if (availableBombs >= 1f)
        {
            player.DropBomb();
            availableBombs--;
        }
    }
}
