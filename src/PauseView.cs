/*
 * Shows the pause menu by freezing game time with Time.timeScale at zero, then stepping its
 * fadein, idle and fadeout clips by hand from real time. The private State records which clip is
 * being sampled. pauseStartTime is reset at each switch, so each clip is sampled from its own
 * start. A click on the continue button during Idle starts the fadeout, and once that clip's
 * normalized time reaches 1, the controller is sent back to the InGame state.
 */
using UnityEngine;

/// <summary>
/// The gui associated with the pause menu.
/// </summary>
[System.Serializable]
public class PauseView : BaseView
{
	/// <summary>
	/// Differntiate the pause menu gui animation states so that we know when to call
	/// the exit function in "mainController".
	/// </summary>
	private enum State
	{
		/// <summary>
		/// Ordered FadeIn, then Idle, then FadeOut. The continue button is accepted only in Idle.
		/// </summary>
		FadeIn, Idle, FadeOut
	}
    
	/// <summary>
	/// The pause menu gui prefab.
	/// </summary>
	public GameObject pauseMenuGUI;
    /// <summary>
    /// The button to continue the game.
    /// </summary>
    public Renderer continueButton;
    /// <summary>
    /// The continue button flash.
    /// </summary>
    public Renderer continueButtonFlash;
    /// <summary>
    /// The continue button flash node.
    /// </summary>
    public Transform continueButtonFlashNode;
    

    /// <summary>
    /// The state.
    /// </summary>
    private State state;
    /// <summary>
    /// The point in realtime when the animation started.
    /// </summary>
    private float pauseStartTime;

	/// <summary>
	/// Run once, start of the game. Do NOT use this if you need to reset stuff when 
	/// the player comes back to the main menu - use internalShowView() for that.
	/// </summary>
	protected override void internalInit ()
	{
	}
    
	/// <summary>
	/// Run once at the startup of the GUI scene.
	/// </summary>
	protected override void internalShowView ()
	{
        // enable gui
		pauseMenuGUI.SetActive (true);
        // Real time is recorded because game time stops on the next line. Every clip is then
        // sampled from the real seconds elapsed since this mark.
        pauseStartTime = Time.realtimeSinceStartup;
        Time.timeScale = 0.0f;

        // start fadein animation
        pauseMenuGUI.GetComponent<Animation> ().Play ("fadein");
        // Playing fadein does not advance it at zero time scale; the manual sampling in
        // internalUpdate moves it forward.
        state = State.FadeIn;
	}

	/// <summary>
	/// Run once at the end of the GUI scene.
	/// </summary>
	protected override void internalHideView ()
	{
		// disable gui
		pauseMenuGUI.SetActive (false);
	}
	
	/// <summary>
	/// Run every frame.
	/// </summary>
	protected override void internalUpdate ()
    {
        // get if the mouse click hit the button, if so initiate the outro state
        Ray ray = guiCamera.ScreenPointToRay (Input.mousePosition);

        // update intro state
        if(state == State.FadeIn)
            SharedFunctions.SampleAnimation (pauseMenuGUI.GetComponent<Animation>(), "fadein", 
                Time.realtimeSinceStartup - pauseStartTime);

        // update intro state
        if (state == State.FadeIn && 
            pauseMenuGUI.GetComponent<Animation> () ["fadein"].normalizedTime >= 1.0f) {
            // On switching to idle, the start mark is reset so the idle clip is sampled from its
            // beginning.
            pauseMenuGUI.GetComponent<Animation> ().Play ("idle");

            // update state variables
            pauseStartTime = Time.realtimeSinceStartup;
            state = State.Idle;
        }

        // update idle state
        if (state == State.Idle)
            SharedFunctions.SampleAnimation (pauseMenuGUI.GetComponent<Animation>(), "idle", 
                Time.realtimeSinceStartup - pauseStartTime);

        // update outro state
        if (state == State.FadeOut)
            SharedFunctions.SampleAnimation (pauseMenuGUI.GetComponent<Animation>(), "fadeout", 
                Time.realtimeSinceStartup - pauseStartTime);

        // pulsating continue button
        continueButtonFlash.material.mainTextureOffset = new Vector2 (-continueButtonFlashNode.localPosition.x, 0);

        // get if the mouse click hit the button, if so initiate the outro state
        if (state == State.Idle && 
		    Input.GetMouseButtonDown (0)) {
            // A click is only accepted in Idle, so tapping during the fade-in or a running
            // fade-out cannot restart the fadeout.
            if (continueButton.GetComponent<Renderer> ().bounds.IntersectRay (ray)) {
                // log event
                SharedFunctions.LogFlurryEvent ("PauseMenu_ContinueClick");

                // The finished fade-in time is reset to zero, so the next pause does not see it
                // already at 1 and jump straight to Idle.
                pauseMenuGUI.GetComponent<Animation> () ["fadein"].normalizedTime = 0.0f;
                pauseMenuGUI.GetComponent<Animation> ().Play ("fadeout");
                state = State.FadeOut;
                // Restarting the mark makes the fadeout sample from zero, so its normalized time
                // climbs to 1 over the clip's length.
                pauseStartTime = Time.realtimeSinceStartup;

                // play sound
                SharedFunctions.PlayOneShot (mainController.GetComponent<AudioSource> (), clickSound, 1.0f);
            }
        }

        // check the outro animation for the gui prefab
        if (state == State.FadeOut && pauseMenuGUI.GetComponent<Animation> () ["fadeout"].normalizedTime >= 1.0f) {
            // inform mainController that we have been playing the exit animation and are now ready to continue
            mainController.EnterState (MainController.State.InGame);
        }
	}
}
