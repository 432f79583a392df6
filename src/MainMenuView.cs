/*
 * Drives the main menu. On show it turns on the menu objects and picks intro or idle animations
 * based on the state the controller came from. It also fills in the best-distance digits, the gift
 * tier digits, and the sound, vibration and shop-badge visuals. Each frame, internalUpdate passes
 * the seconds since the last gift to the gift animator, moves the gift cover, switches finished
 * intro clips to idle, and hit-tests one mouse ray against each button's bounds. Taking the gift
 * is only possible in the giftIdle animator state; it pays the current tier in candy, then raises
 * the tier. OnGUI draws the shop badge count and the gift countdown text.
 */
using UnityEngine;

/// <summary>
/// Updates the main menu view and the main menu GUI view.
/// </summary>
/// 
[System.Serializable]
public class MainMenuView : BaseView
{
    /// <summary>
    /// The background camera.
    /// </summary>
    public Camera backgroundCamera;
    /// <summary>
    /// The main menu GUI prefab.
    /// </summary>
    public GameObject mainMenuGUI;
    /// <summary>
    /// The play button.
    /// </summary>
    public Renderer playButton;
    /// <summary>
    /// The play button flash.
    /// </summary>
    public Renderer playButtonFlash;
    /// <summary>
    /// The play button flash node.
    /// </summary>
    public Transform playButtonFlashNode;
    /// <summary>
    /// The toy shop button.
    /// </summary>
    public Renderer toyShopButton;
    /// <summary>
    /// The game center button.
    /// </summary>
    public Renderer gameCenterButton;
    /// <summary>
    /// The sounds enabled texture.
    /// </summary>
    public Texture2D soundsEnabledTexture;
    /// <summary>
    /// The sounds disabled texture.
    /// </summary>
    public Texture2D soundsDisabledTexture;
    /// <summary>
    /// The vibration enabled texture.
    /// </summary>
    public Texture2D vibrationEnabledTexture;
    /// <summary>
    /// The vibration disabled texture.
    /// </summary>
    public Texture2D vibrationDisabledTexture;
    /// <summary>
    /// The sound button.
    /// </summary>
    public Renderer soundButton;
    /// <summary>
    /// The vibration button.
    /// </summary>
    public Renderer vibrationButton;
    /// <summary>
    /// The tutorial toy shop.
    /// </summary>
    public GameObject tutorialToyShop;
    /// <summary>
    /// The distance digits of the longest flown distance.
    /// </summary>
    public Renderer[] distanceDigits9, distanceDigits99, distanceDigits999, distanceDigits9999, distanceDigits99999;
    /// <summary>
    /// The airplane prefab.
    /// </summary>
    public GameObject airplanePrefab;
    /// <summary>
    /// The background.
    /// </summary>
    public GameObject background;
    /// <summary>
    /// The light.
    /// </summary>
    public GameObject light;
    /// <summary>
    /// The rollin sound.
    /// </summary>
    public AudioClip rollin;
    /// <summary>
    /// The plane intro sound.
    /// </summary>
    public AudioClip planeIntro;
    /// <summary>
    /// The main menu camera.
    /// </summary>
    public GameObject mainMenuCamera;
    /// <summary>
    /// The airplane node.
    /// </summary>
    public Transform airplaneNode;
    /// <summary>
    /// The button in front of the airplane.
    /// </summary>
    public Collider buttonAirplane;
    /// <summary>
    /// The label showing the number of unseen toys available in the toy shop.
    /// </summary>
    public LabelViewSkinned shopItemsAvailableBadgeLabel;
    /// <summary>
    /// The game object holding the shopItemsAvailableBadge.
    /// </summary>
    public GameObject shopItemsAvailableBadge;
    /// <summary>
    /// The gift gui.
    /// </summary>
    public GameObject giftGUI;
    /// <summary>
    /// The animator for the gift gui.
    /// </summary>
    public Animator giftGUIAnimator;
    /// <summary>
    /// The gift digits of x9.
    /// </summary>
    public Renderer[] giftDigits9;
    /// <summary>
    /// The gift digits of xx9
    /// </summary>
    public Renderer[] giftDigits99;
    /// <summary>
    /// The gift digits of xxx9
    /// </summary>
    public Renderer[] giftDigits999; 
    /// <summary>
    /// The gift digits of xxxx9
    /// </summary>
    public Renderer[] giftDigits9999;
    /// <summary>
    /// The icons within the gift countdown wheel.
    /// </summary>
    public Renderer giftCoinPlusIcon, giftIcon;
    /// <summary>
    /// The gift background.
    /// </summary>
    public GameObject giftBackground;
    /// <summary>
    /// The timer until the next gift is available.
    /// </summary>
    public LabelViewSkinned giftCountdownLabel;
    /// <summary>
    /// The button to take the gift.
    /// </summary>
    public Renderer giftButton;
    /// <summary>
    /// Cover over the gift countdown wheel, slid along local z each frame from 23.6 at zero seconds
    /// since the last gift to -23.6 at 120 seconds.
    /// </summary>
    public Transform giftMask;
    /// <summary>
    /// The gift take effect.
    /// </summary>
    public ParticleSystem giftTakeEffect;
    /// <summary>
    /// The gift take sound.
    /// </summary>
    public AudioClip giftTakeSound;



    /// <summary>
    /// The airplane instance.
    /// </summary>
    private GameObject airplane;
    /// <summary>
    /// Run once, start of the game. Do NOT use this if you need to reset stuff when 
    /// the player comes back to the main menu - use internalShowView() for that.
    /// </summary>
    protected override void internalInit ()
    {
        // slow down the awkward idle camera animation
        background.GetComponent<Animation> () ["idle"].speed = 0.1f;
        // The intro clip is slowed to a tenth as well, so the end-of-intro check in internalUpdate
        // (normalizedTime reaching 1) takes ten times the clip's length.
        mainMenuCamera.GetComponent<Animation> () ["idle"].speed = 0.1f;
        mainMenuCamera.GetComponent<Animation> () ["intro"].speed = 0.1f;

        // The airplane is instantiated once here and then only toggled by the show and hide
        // methods, so it must exist before internalShowView first runs.
        airplane = SharedFunctions.AttachPrefab (airplaneNode, airplanePrefab);
        SharedFunctions.SetLayer (airplane, LayerMask.NameToLayer ("Default"));
    }

    /// <summary>
    /// Run once at the startup of the GUI scene.
    /// </summary>
    protected override void internalShowView ()
    {
        // enable gui
        mainMenuGUI.SetActive (true);
        // These objects are all turned off again in internalHideView, so each showing has to turn
        // them back on.
        background.SetActive (true);
        backgroundCamera.gameObject.SetActive (true);
        airplane.SetActive (true);
        light.SetActive (true);

        // set gift gui
        giftGUI.SetActive (!ToyBomberSettings.IsCoinsTutorialEnabled ());
        // The animator parameter is set before any state is played, so that transitions from the
        // chosen state already see the current time since the last gift.
        giftGUIAnimator.SetFloat ("TimeSinceLastGift", MainController.GetTimeSinceLastGift ());

        // Coming back from the toy shop skips the menu intro; any other previous state replays the
        // GUI and gift intros with the roll-in sound.
        if (mainController.GetPrievousState () == MainController.State.ToyShop) {
            // return from toyshop
            mainMenuGUI.GetComponent<Animation> ().Play ("idle");
            // 120 seconds is the gift interval used throughout this view. For example, at 130
            // seconds the wheel opens on giftIdle, ready to tap, while at 45 seconds it resumes
            // the countdown.
            giftGUIAnimator.Play (MainController.GetTimeSinceLastGift () >= 120f ? "giftIdle" : "countdown");
        } else {
            // return from the main menu
            giftGUIAnimator.Play ("intro");
            mainMenuGUI.GetComponent<Animation> ().Play ("intro");

            // play sound
            SharedFunctions.PlayOneShot (mainController.GetComponent<AudioSource> (), rollin, 0.3f);
        }

        // Only the return from a finished game plays the camera intro. The propeller sound for
        // that path starts later in internalUpdate, when the intro ends.
        if (mainController.GetPrievousState () == MainController.State.EndOfGame) {
            // return after a game
            mainMenuCamera.GetComponent<Animation> ().Play ("intro");

            // play sound
            SharedFunctions.PlayOneShot (mainController.GetComponent<AudioSource> (), planeIntro, 0.15f);

            // do not show banner, gemstutorial covers all small ads
            if (!ToyBomberSettings.IsCoinsTutorialEnabled () || mainController.toyShopView.GetNumberOfItemsAvailableToBuy () == 0)
                adWrapper.ShowBanner (true);
        } else {
            // return from telling of a game
            mainMenuCamera.GetComponent<Animation> ().Play ("idle");

            // re-initialize the propeler sounds
            if (ApplicationSettings.IsSoundsEnabled ())
                mainController.propelerAudio.Play ();
        }
        
        // set misc
        playButtonFlash.material.mainTextureOffset = Vector2.zero;
        // Both toggle textures are rebuilt from the stored settings on each showing, so a change
        // made elsewhere is reflected here.
        soundButton.GetComponent<Renderer> ().material.mainTexture = ApplicationSettings.IsSoundsEnabled () ? soundsEnabledTexture : soundsDisabledTexture;
        vibrationButton.GetComponent<Renderer> ().material.mainTexture = ApplicationSettings.IsVibrationEnabled () ? vibrationEnabledTexture : vibrationDisabledTexture;
        // The badge is shown for one or more items available to buy, but never while the gems
        // tutorial is enabled.
        shopItemsAvailableBadge.SetActive (mainController.toyShopView.GetNumberOfItemsAvailableToBuy () >= 1 && !ToyBomberSettings.IsGemsTutorialEnabled ());
        // The shop tutorial appears only when the gems tutorial is off, the coins tutorial is on
        // and at least one item is available.
        tutorialToyShop.SetActive (!ToyBomberSettings.IsGemsTutorialEnabled () && ToyBomberSettings.IsCoinsTutorialEnabled () && !(mainController.toyShopView.GetNumberOfItemsAvailableToBuy () < 1));


        // set the longest distance
        EndGameView.DisableDigits (distanceDigits9999, distanceDigits99999);
        // The best distance comes from the stored leaderboard score, rounded to an int. The 4- and
        // 5-digit sets are disabled first so that a shorter number leaves none of them showing.
        EndGameView.UpdateDigits (Mathf.RoundToInt (gameCenterWrapper.GetScore("ToyBomber_FlightDistance_1")),
            distanceDigits9, distanceDigits99, distanceDigits999, distanceDigits9999, distanceDigits99999, distanceDigits99999);

        // set the current tier
        EndGameView.DisableDigits (giftDigits9, giftDigits99);
        // All four gift digit sets are turned off before the tier is written, so only the set that
        // UpdateDigits enables stays visible.
        EndGameView.DisableDigits (giftDigits999, giftDigits9999);
        EndGameView.UpdateDigits (MainController.GetGiftTier (),  
            giftDigits9, giftDigits99, giftDigits999, giftDigits9999, giftDigits9999, giftDigits9999);
    }

    /// <summary>
    /// Run once at the end of the GUI scene.
    /// </summary>
    protected override void internalHideView ()
    {
        // disable gui
        mainMenuGUI.SetActive (false);
        // Jumping the gift animator to Hidden clears any running intro, countdown or outro, so the
        // next showing starts from the state chosen in internalShowView.
        giftGUIAnimator.Play ("Hidden");	// reset all actions
        background.SetActive (false);
        backgroundCamera.gameObject.SetActive (false);
        airplane.SetActive (false);
        light.SetActive (false);

        // stop the gift take effect
        giftTakeEffect.Stop ();
        // Clear after Stop removes particles still alive, so a half-finished effect does not
        // reappear when the menu is shown again.
        giftTakeEffect.Clear ();
    }

    /// <summary>
    /// Run every frame.
    /// </summary>
    protected override void internalUpdate ()
    {
        // pulsating play button
        playButtonFlash.material.mainTextureOffset = new Vector2 (-playButtonFlashNode.localPosition.x, 0);

        // check for intersection with mouse and renderers
        Ray ray = guiCamera.ScreenPointToRay (Input.mousePosition);

        // update the gift gui
        if (giftGUI.activeSelf) {
            // set the time since the last gift was taken
            giftGUIAnimator.SetFloat ("TimeSinceLastGift", MainController.GetTimeSinceLastGift ());

            // set the icons within the countdown wheel
            giftCoinPlusIcon.GetComponent<Renderer> ().enabled = 
            giftGUIAnimator.GetCurrentAnimatorStateInfo (0).IsName ("outro");
            // The wheel background shows only in the intro, countdown and countdownEnd states. The
            // coin-plus icon shows only during outro, and the gift icon is hidden then.
            giftBackground.SetActive (
                giftGUIAnimator.GetCurrentAnimatorStateInfo (0).IsName ("intro") ||
                giftGUIAnimator.GetCurrentAnimatorStateInfo (0).IsName ("countdown") ||
                giftGUIAnimator.GetCurrentAnimatorStateInfo (0).IsName ("countdownEnd"));
            giftIcon.GetComponent<Renderer> ().enabled = !giftGUIAnimator.GetCurrentAnimatorStateInfo (0).IsName ("outro");

            // set the cover
            giftMask.localPosition = new Vector3 (0, 0,
                Mathf.Lerp (23.6f, -23.6f, MainController.GetTimeSinceLastGift () / 120f));

            // update its current tier 
            if (giftGUIAnimator.GetCurrentAnimatorStateInfo (0).IsName ("intro")) {
                // While the gift intro plays, the tier digits are rewritten every frame, which
                // picks up the tier raised by a gift taken earlier.
                EndGameView.DisableDigits (giftDigits9, giftDigits99);
                EndGameView.DisableDigits (giftDigits999, giftDigits9999);
                EndGameView.UpdateDigits (MainController.GetGiftTier (),  
                    giftDigits9, giftDigits99, giftDigits999, giftDigits9999, giftDigits9999, giftDigits9999);
            }
        }

        // update the intro animation when going from a level to the main menu
        if (mainMenuCamera.GetComponent<Animation> ().IsPlaying ("intro") &&
            mainMenuCamera.GetComponent<Animation> () ["intro"].normalizedTime >= 1.0f) {
            // Once the slowed camera intro reaches its end, it hands over to idle and the
            // propeller sound starts, the same as the non-game return path in internalShowView.
            mainMenuCamera.GetComponent<Animation> ().Play ("idle");

            // re-initialize the propeler sounds
            if (ApplicationSettings.IsSoundsEnabled ())
                mainController.propelerAudio.Play ();
        }

        // update the intro animation for the main menu gui
        if (mainMenuGUI.GetComponent<Animation> ().IsPlaying ("intro") &&
            mainMenuGUI.GetComponent<Animation> () ["intro"].normalizedTime >= 1.0f) {
            // The menu GUI switching to idle is what unlocks the play, shop and airplane buttons,
            // since those checks require the idle clip to be playing.
            mainMenuGUI.GetComponent<Animation> ().Play ("idle");
        }

        // show gift gui
        if (giftGUI.activeSelf) {
            // The gift can only be taken in giftIdle, so taps during the countdown, intro or outro
            // are ignored.
            if (giftGUIAnimator.GetCurrentAnimatorStateInfo (0).IsName ("giftIdle") &&
                Input.GetMouseButtonDown (0)) {
                if (giftButton.bounds.IntersectRay (ray)) {
                    // log event
                    SharedFunctions.LogFlurryEvent ("MainMenu_GiftClick", "GiftTier", MainController.GetGiftTier().ToString());


                    // play sound
                    SharedFunctions.PlayOneShot (mainController.GetComponent<AudioSource> (), giftTakeSound, 1.0f);

                    // start outro animation of the gift gui
                    giftGUIAnimator.Play ("outro");

                    // update the game stats
                    ToyBomberSettings.SetCandy (ToyBomberSettings.GetCandy () + MainController.GetGiftTier ());
                    // Candy is paid from the tier before it is incremented. At tier 3, candy rises
                    // by 3 and the tier becomes 4; the banner condition below then sees the new
                    // tier.
                    MainController.UpdateLastGiftTime ();
                    MainController.SetGiftTier (MainController.GetGiftTier () + 1);

                    // start take effect
                    giftTakeEffect.Play ();

                    // update the number of new items badge
                    shopItemsAvailableBadge.SetActive (mainController.toyShopView.GetNumberOfItemsAvailableToBuy () >= 1 && !ToyBomberSettings.IsGemsTutorialEnabled ());

                    // show the banner once the player has taken a few gifts
                    if (MainController.GetGiftTier () > 10)
                        adWrapper.ShowBanner (true);
                }
            }
        }

        // if the button gets pressed and the main menu has not transitioned to a different state
        if (mainMenuGUI.GetComponent<Animation> ().IsPlaying ("idle") && Input.GetMouseButtonDown (0)) {
            // The play button, like the toy shop and airplane buttons, only reacts while the menu
            // GUI's idle clip plays, so clicks during the intro do nothing.
            if (playButton.GetComponent<Renderer> ().bounds.IntersectRay (ray)) {
                // log event
                SharedFunctions.LogFlurryEvent ("MainMenu_PlayClick");

                // play sound
                SharedFunctions.PlayOneShot (mainController.GetComponent<AudioSource> (), clickSound, 1.0f);

                // start new game
                mainController.EnterState (MainController.State.NewGame);
            }
        }

        // if the button gets pressed and the main menu has not transitioned to a different state
        if (mainMenuGUI.GetComponent<Animation> ().IsPlaying ("idle") && Input.GetMouseButtonDown (0)) {
            // The toy shop is entered through the controller's state change. Returning from it
            // later takes the ToyShop branch in internalShowView.
            if (toyShopButton.GetComponent<Renderer> ().bounds.IntersectRay (ray)) {
                // log event
                SharedFunctions.LogFlurryEvent ("MainMenu_ToyShopClick");

                // play sound
                SharedFunctions.PlayOneShot (mainController.GetComponent<AudioSource> (), clickSound, 1.0f);

                // open the toy shop
                mainController.EnterState (MainController.State.ToyShop);
            }
        }

        // The leaderboard button has no idle-clip check, so it also responds while the menu intro
        // is playing.
        if (Input.GetMouseButtonDown (0)) {
            if (gameCenterButton.GetComponent<Renderer> ().bounds.IntersectRay (ray)) {
                // log event
                SharedFunctions.LogFlurryEvent ("MainMenu_GameCenterClick");

                // play sound
                SharedFunctions.PlayOneShot (mainController.GetComponent<AudioSource> (), clickSound, 1.0f);

                // show the leaderboard
                gameCenterWrapper.ShowLeaderboardGUI ();
            }   
        }

        if (mainMenuGUI.GetComponent<Animation> ().IsPlaying ("idle") && Input.GetMouseButtonDown (0)) {
            // Tapping the airplane starts a new game, exactly like the play button.
            if (buttonAirplane.bounds.IntersectRay (ray)) {
                // log event
                SharedFunctions.LogFlurryEvent ("MainMenu_AirplaneClick");

                // play sound
                SharedFunctions.PlayOneShot (mainController.GetComponent<AudioSource> (), clickSound, 1.0f);

                // start new game
                mainController.EnterState (MainController.State.NewGame);
            }   
        }

        if (Input.GetMouseButtonDown (0)) {
            // The sound toggle writes the inverted setting first, then reads it back for the
            // texture and propeller, so all three agree.
            if (soundButton.GetComponent<Renderer> ().bounds.IntersectRay (ray)) {
                // Log
                SharedFunctions.LogFlurryEvent ("OptionsMenu_SoundsClick");

                // invert flag
                ApplicationSettings.SetSoundsEnabled (!ApplicationSettings.IsSoundsEnabled ());
                soundButton.GetComponent<Renderer> ().material.mainTexture = ApplicationSettings.IsSoundsEnabled () ? soundsEnabledTexture : soundsDisabledTexture;

                // play sound
                SharedFunctions.PlayOneShot (mainController.GetComponent<AudioSource> (), clickSound, 1.0f);

                // start or stop the propeler sound
                if (ApplicationSettings.IsSoundsEnabled ())
                    mainController.propelerAudio.Play ();
                else    
                    mainController.propelerAudio.Stop ();
            }
        }
        if (Input.GetMouseButtonDown (0)) {
            // Besides a ray hit, the vibration button must be active in the hierarchy. The device
            // vibrates right after the toggle, as feedback.
            if (vibrationButton.GetComponent<Renderer> ().bounds.IntersectRay (ray) && vibrationButton.gameObject.activeSelf) {
                // Log
                SharedFunctions.LogFlurryEvent ("OptionsMenu_VibrationClick");

                // invert flag
                ApplicationSettings.SetVibrationEnabled (!ApplicationSettings.IsVibrationEnabled ());
                vibrationButton.GetComponent<Renderer> ().material.mainTexture = ApplicationSettings.IsVibrationEnabled () ? vibrationEnabledTexture : vibrationDisabledTexture;

                // vibrate
                SharedFunctions.Vibrate ();

                // play sound
                SharedFunctions.PlayOneShot (mainController.GetComponent<AudioSource> (), clickSound, 1.0f);
            }
        }

        // Quit app if the back-button is pressed
        if (Input.GetKeyDown (KeyCode.Escape)) {
            // Unity maps the Android back button to KeyCode.Escape, so pressing back on the main
            // menu exits the app.
            Application.Quit ();
        }
    }

    /// <summary>
    /// Draws the text labels each GUI pass. The shop badge uses the same conditions as in
    /// internalShowView.
    /// </summary>
    public void OnGUI ()
    {
        // if there are new toys to see
        if (mainController.toyShopView.GetNumberOfItemsAvailableToBuy () >= 1 && !ToyBomberSettings.IsGemsTutorialEnabled())
            shopItemsAvailableBadgeLabel.OnGUI (guiCamera, 
                mainController.toyShopView.GetNumberOfItemsAvailableToBuy () >= 9 ? "9" : mainController.toyShopView.GetNumberOfItemsAvailableToBuy ().ToString ());

        // draw the countdown label, do not show if we are in the outro state of the giftGUI animation
        if (MainController.GetTimeSinceLastGift () < 120f) {
            // The countdown text is drawn only before 120 seconds, and not while the outro plays,
            // so it disappears as soon as a gift is taken.
            if (!giftGUIAnimator.GetCurrentAnimatorStateInfo (0).IsName ("outro")) {
                // update the gift countdown
                int minutesUntilNextGift = Mathf.FloorToInt (
                    (120f - MainController.GetTimeSinceLastGift ()) / 60);
                // The remaining time is split into minutes and seconds. At 75.4 seconds elapsed,
                // 44.6 seconds remain, giving 0 minutes and floor(44.6) = 44, so the label reads
                // "0:44". At 10 seconds elapsed it reads "1:50".
                int secondsUntilNextGift = Mathf.FloorToInt (
                    120f - MainController.GetTimeSinceLastGift () - 60 * minutesUntilNextGift);
                // Seconds under ten get a leading zero: 4.5 seconds remaining gives "0:04".
                giftCountdownLabel.OnGUI (guiCamera, minutesUntilNextGift.ToString () + (secondsUntilNextGift < 10 ? ":0" : ":") + secondsUntilNextGift.ToString ());
            }
        }
    }
}
