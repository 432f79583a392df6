/*
 * Shows the mid-flight repair button. internalShowView decides once per showing whether the player
 * can pay the repair cost in candy, and that cached canRepair flag steers every frame of
 * internalUpdate. When the repair can't be afforded, the button is left unrendered and any left or
 * right click drops a bomb through player. Otherwise, a left click on the button or its gem at
 * normal time scale calls OnRepair, and any other click drops a bomb through inGameView.
 */
using UnityEngine;
using System;

/// <summary>
/// The gui associated with the game.
/// </summary>
[Serializable]
public class RepairView : BaseView
{
	/// <summary>
	/// The repair button gui prefab.
	/// </summary>
	public GameObject repairButtonGUI;
    /// <summary>
    /// The renderer for the repair button.
    /// </summary>
    public Renderer repairButton;
    /// <summary>
    /// The renderer for the gem on the repair button.
    /// </summary>
    public Renderer repairButtonGem;
    /// <summary>
    /// The repair bar.
    /// </summary>
    public Renderer repairBar;
    /// <summary>
    /// The repair bar dummy.
    /// </summary>
    public Transform repairBarDummy;
    /// <summary>
    /// The digits for the amount of candies needed to heal.
    /// </summary>
    public Renderer[] healCostDigits, healCostOne, healCostTwo, healCostThree, healCostFour, healCostFive, healCostSix;
	/// <summary>
	/// The tutorial arrows.
	/// </summary>
	public GameObject[] tutorialElements;


	/// <summary>
	/// Run once, start of the game. Do NOT use this if you need to reset stuff when 
	/// the player comes back to the main menu - use internalShowView() for that.
	/// </summary>
	protected override void internalInit ()
	{
	}

    /// <summary>
    /// Whether the player can afford the repair.
    /// </summary>
    private bool canRepair = true;

	/// <summary>
	/// Run once at the startup of the GUI scene.
	/// </summary>
	protected override void internalShowView ()
	{
		// check if the player can afford the repair
        canRepair = ToyBomberSettings.GetCandy ()>= mainController.GetRepairCost() && mainController.GetRepairCost() < 1000000;

        // show tutorial
        foreach (var obj in tutorialElements) {
            // Each tutorial element is shown only while the gems tutorial is enabled.
            obj.SetActive (ToyBomberSettings.IsGemsTutorialEnabled ());
        }

        // make sure the repairbutton is active
        SharedFunctions.SetRenderingEnabled (repairButtonGUI, true);

		// start fadein animation
        repairButtonGUI.GetComponent<Animation>().Play();

        // adjust visibility
        SharedFunctions.SetRenderingEnabled(repairButtonGUI, canRepair);

        // log
        if (canRepair) {
            // The cost digits are written only when the repair is affordable, because otherwise
            // the button is not rendered.
            SharedFunctions.LogFlurryEvent ("RepairView_WithCandies", 
                "RepairCost", mainController.GetRepairCost().ToString());
            UpdateHealCostDigits ();
        } else {
            SharedFunctions.LogFlurryEvent ("RepairView_WithoutCandies", 
                "RepairCost", mainController.GetRepairCost().ToString());
        }
	}

	/// <summary>
	/// Run once at the end of the GUI scene.
	/// </summary>
	protected override void internalHideView ()
	{
        // Only rendering is turned off; the tutorial elements keep the state set in
        // internalShowView.
        HideAll ();

		// stop repairButton animation
        repairButtonGUI.GetComponent<Animation>().Stop();
    }

	/// <summary>
	/// Hides all meshrenderers in the GUI.
	/// </summary>
	private void HideAll ()
	{
        SharedFunctions.SetRenderingEnabled (repairButtonGUI, false);
	}
	
	/// <summary>
	/// Run every frame.
	/// </summary>
	protected override void internalUpdate ()
    {
        // if the player cannot afford the repair
        if (!canRepair)
        {
            // Without enough candy, this screen only passes left and right clicks on as bomb
            // drops. Everything after the return is skipped.
            if (Input.GetMouseButtonDown(0) ||
                Input.GetMouseButtonDown(1))
            {
                player.DropBomb();
            }

            // ignore everything else after this
            return;
        }

        // check for intersection with mouse and renderers
        Ray ray = guiCamera.ScreenPointToRay (Input.mousePosition);

        // sync the red rectangle showing the current progress in the game
        repairBar.material.SetTextureOffset ("_MainTex", new Vector2 (repairBarDummy.localPosition.x, 0));

        // if the repairbutton gets pressed while the game is running
        if (Time.timeScale==1 && Input.GetMouseButtonDown (0)) {
            // A hit on either the button or its gem counts as a press. Candy is checked again at
            // press time, and if it falls short, the click drops a bomb instead.
            if (repairButton.bounds.IntersectRay (ray) ||
                repairButtonGem.bounds.IntersectRay (ray)) {
                // only repair if the player has enough candies
                if (ToyBomberSettings.GetCandy() >= mainController.GetRepairCost())
                {
                    // repair the airplane
                    OnRepair();
                }
                else
                {
                    // A press on the button without enough candy behaves like a click anywhere
                    // else and drops a bomb.
                    mainController.inGameView.DropBomb();
                }
            }
            else
            {
                mainController.inGameView.DropBomb();
            }
        } 
        else if (Input.GetMouseButtonDown (0) || Input.GetMouseButtonDown (1)) {
            // Right clicks, and left clicks while time is scaled, never trigger the repair and
            // always drop a bomb.
            mainController.inGameView.DropBomb ();
        }
    }

    /// <summary>
    /// Updates the heal cost digits.
    /// </summary>
    private void UpdateHealCostDigits ()
    {
        // hide all digits
        SharedFunctions.SetRenderingEnabled(healCostDigits, false);
        
        // weird way of splitting a number into its digits
        if (mainController.GetRepairCost() < 10) {
            // Exactly one digit set is chosen by the cost's width: a cost of 47 falls below 100
            // and uses healCostTwo. Any cost of 100000 or more uses healCostSix, which canRepair
            // limits to below 1000000.
            SharedFunctions.SetRenderingEnabled(healCostOne, true);
            SharedFunctions.SplitDigit(mainController.GetRepairCost(), healCostOne, true, true);
        } else if (mainController.GetRepairCost() < 100) {
            SharedFunctions.SetRenderingEnabled(healCostTwo, true);
            SharedFunctions.SplitDigit(mainController.GetRepairCost(), healCostTwo, true, true);
        } else if (mainController.GetRepairCost() < 1000) {
            SharedFunctions.SetRenderingEnabled(healCostThree, true);
            SharedFunctions.SplitDigit(mainController.GetRepairCost(), healCostThree, true, true);
        } else if (mainController.GetRepairCost() < 10000) {
            SharedFunctions.SetRenderingEnabled(healCostFour, true);
            SharedFunctions.SplitDigit(mainController.GetRepairCost(), healCostFour, true, true);
        } else if (mainController.GetRepairCost() < 100000) {
            SharedFunctions.SetRenderingEnabled(healCostFive, true);
            SharedFunctions.SplitDigit(mainController.GetRepairCost(), healCostFive, true, true);
        } else {
            SharedFunctions.SetRenderingEnabled(healCostSix, true);
            SharedFunctions.SplitDigit(mainController.GetRepairCost(), healCostSix, true, true);
        }
    }

    /// <summary>
    /// Raises the repair event. Also pushes the user into the repairing state.
    /// </summary>
    public void OnRepair()
    {
        // Spends the cost first, then moves the controller to Repairing. The first repair also
        // turns the gems tutorial off, which hides its elements on the next showing.
        player.OnSpentCandy(mainController.GetRepairCost());
        mainController.EnterState(MainController.State.Repairing);

        // disable the tutorial flag after the first repair
        ToyBomberSettings.SetGemsTutorialEnabled (false);
        
        // log
        SharedFunctions.LogFlurryEvent ("RepairView_Repaired", "RepairCost", mainController.GetRepairCost().ToString());
    }
}
