/*
 * Drives the game as a state machine. EnterState records the previous state, hides the views
 * through HideAll and then sets up the cameras, time scale, world generation, player and sound for
 * the new state. Each frame, Update hands off to the active view through UpdateState, and OnGUI
 * does the same for immediate-mode drawing. NewGame and Repairing do their setup and then call
 * EnterState(InGame) again, so afterwards prievousState holds the transitional state rather than
 * the one before it. Start must run first: it finds the shared services, initialises all six views
 * and enters MainMenu. Static helpers compute challenge distances and rewards and keep the gift
 * timer and gift tier in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;

public class MainController : MonoBehaviour
{
	/// <summary>
	/// Distance beyond which the main camera culls objects on the Buildings layer; it is applied in
	/// Start.
	/// </summary>
	private const float kBuildingsRenderDistance = 350;
	
	public enum State {
		MainMenu,
		InGame,
		PauseMenu,
		EndOfGame,
		NewGame,
		Repair,
		Repairing,
		ToyShop
	}
	
	public enum ChallengeType {
		None,
		Cannons
	}
	
	public Camera guiCamera;
	public Camera mainCamera;
	
	public GameObject scoreCounterGUI;
	
	public GameObject challengePlayerGUI;
	
	public AudioClip clickSound;
	
	public Player player;
	
	private State state;
	private State prievousState;
	
	private AdWrapper adWrapper;
	
	private GameCenterWrapper gameCenterWrapper;
	
	private bool isReceiveItemViewEnabled = false;
	
	/// <summary>
	/// Candy price of the next repair. NewGame resets it to 100 and each Repairing doubles it, so
	/// later prices in one run are 200, 400 and so on.
	/// </summary>
	private int repairCost = 100;
	
#region Views
	public MainMenuView mainMenuView;
	public PauseView pauseView;
	public EndGameView endGameView;
	public InGameView inGameView;
	public RepairView repairView;	
	public ToyShopView toyShopView;	
#endregion

#region Build-in references
	public GameObject gameCamera;
	public Transform gameCameraLookAt;
	public Transform gameCameraFov;
	public GameObject endGameAirplane;
	
	// Procedural generator
	WorldGenerator worldGenerator;

	// Sound
	public AudioClip propelerSound;
	[NonSerialized]
	public AudioSource propelerAudio;
#endregion

#region Reword stuff
	[NonSerialized]
	public ChallengeType challengeType = ChallengeType.Cannons;
#endregion

	public bool IsReceiveItemViewEnabled()
	{
		return isReceiveItemViewEnabled;
	}

	public int GetRepairCost()
	{
		return repairCost;
	}
	
	public State GetState()
	{
		return state;
	}

	public State GetPrievousState()
	{
		return prievousState;
	}

	void Start () {
		adWrapper = FindObjectOfType(typeof(AdWrapper)) as AdWrapper;
		gameCenterWrapper = FindObjectOfType(typeof(GameCenterWrapper)) as GameCenterWrapper;
		worldGenerator = FindObjectOfType(typeof(WorldGenerator)) as WorldGenerator;
		player = FindObjectOfType(typeof(Player)) as Player;
		
		// Sound
		propelerAudio = SharedFunctions.AttachAudioSource(this.gameObject, propelerSound, true, 0.15f);
		
		// Cut distant buildings for better performance
		float[] distances = new float[32];
		// layerCullDistances takes one entry per layer, 32 in all. Entries left at zero use the
		// camera's far clip plane, so only the Buildings layer is cut short.
		distances[LayerMask.NameToLayer("Buildings")] = kBuildingsRenderDistance;
		mainCamera.layerCullDistances = distances;
		
		mainMenuView.Init(this, guiCamera, clickSound, gameCenterWrapper, adWrapper, player);
		pauseView.Init(this, guiCamera, clickSound, gameCenterWrapper, adWrapper, player);
		endGameView.Init(this, guiCamera, clickSound, gameCenterWrapper, adWrapper, player);
		inGameView.Init(this, guiCamera, clickSound, gameCenterWrapper, adWrapper, player);
		repairView.Init(this, guiCamera, clickSound, gameCenterWrapper, adWrapper, player);
		toyShopView.Init(this, guiCamera, clickSound, gameCenterWrapper, adWrapper, player);
		
		// Entered last, because MainMenu calls ShowView and ClearPlayfield, which need the views
		// and the found services set up above.
		EnterState(State.MainMenu);
	}
	
	void Update ()
	{
		// Editor-only right-click screenshot, saved at four times the screen resolution.
		if (Input.GetMouseButtonDown(1) && Application.isEditor) {
			Application.CaptureScreenshot("2048_" + Time.realtimeSinceStartup + ".png", 4);
		}
		
		UpdateState();
	}
	
	void LateUpdate() {
		// The camera rig follows the player on Y and Z but stays at X 0, so sideways steering
		// moves the plane across the frame instead of moving the camera.
		gameCamera.transform.position = new Vector3(0, player.transform.position.y, player.transform.position.z);
		
		// The field of view comes from the local X position of gameCameraFov, so animating that
		// transform animates the zoom.
		mainCamera.fieldOfView = gameCameraFov.localPosition.x;
		
		mainCamera.transform.LookAt(gameCameraLookAt);
	}
	
	/// <summary>
	/// PauseMenu and Repair still draw the in-game view under their own views. NewGame and
	/// Repairing draw nothing here because they pass straight on to InGame.
	/// </summary>
	void OnGUI () {
		if (state == State.MainMenu) {
			mainMenuView.OnGUI();
		} else if (state == State.ToyShop) {
			toyShopView.OnGUI();
		} else if (state == State.InGame || state == State.PauseMenu || state == State.Repair) {
			inGameView.OnGUI();
		} else if (state == State.EndOfGame) {
			endGameView.OnGUI();
		}
	}
	
	public void EnterState(State iNewState)
	{
		prievousState = state;
		state = iNewState;
		
		// HideAll runs after state has been set, so its checks look at the state being entered.
		HideAll();
		
		switch (iNewState) {
		case State.MainMenu:
			SharedFunctions.LogFlurryEvent("EnterState_MainMenu");

			mainCamera.enabled = false;
			Time.timeScale = 1f;
			
			worldGenerator.enabled = false;
			
			ClearPlayfield();
			
			player.Disable();
			player.gameObject.SetActive(false);
			
			mainMenuView.ShowView();
			break;
			
		case State.InGame:
			SharedFunctions.LogFlurryEvent("EnterState_InGame");
			
			mainCamera.enabled = true;
			
			inGameView.ShowView();
			
			Time.timeScale = 1f;
			
			player.gameObject.SetActive(true);
			player.Enable();
			
			if (ApplicationSettings.IsSoundsEnabled()) {
				propelerAudio.Play();
			}
			break;
			
		case State.PauseMenu:
			SharedFunctions.LogFlurryEvent("EnterState_PauseMenu");
			
			pauseView.ShowView();

			player.Disable();
			
			propelerAudio.Stop();
			break;
			
		case State.EndOfGame:
			endGameAirplane.SetActive(true);
			
			gameCamera.GetComponent<Animation>().Play("endGame");
			
			inGameView.GiveRewards();
			
			SharedFunctions.LogFlurryEvent("EnterState_EndGame", "FlightDistance", Mathf.RoundToInt(player.GetFlightDistance()).ToString(), "CoinsCollected", player.GetCandyCollected().ToString());
			
			Time.timeScale = 1f;
			player.Disable();
			
			// The last argument flags a new distance record. It is true only when a stored
			// leaderboard distance exists (non-zero) and this flight matches or beats it. For
			// example, a stored 500 and a flight of 520 give true, while a stored 0 gives false.
			endGameView.ShowView(
				Mathf.CeilToInt(player.GetFlightDistance()),
				player.GetCandyCollected(), player.GetCandySpent(),
				gameCenterWrapper.GetScore("ToyBomber_FlightDistance_1") != 0.0f && player.GetFlightDistance() >= gameCenterWrapper.GetScore("ToyBomber_FlightDistance_1"));
			
			gameCenterWrapper.ReportScore(player.GetScore(), "ToyBomber_Highscore_1");
			gameCenterWrapper.ReportScore(player.GetCandyCollected(), "ToyBomber_CoinsCollected_1");
			gameCenterWrapper.ReportScore(player.GetBombsDropped(), "ToyBomber_BombsDropped");
			gameCenterWrapper.ReportScore(player.GetFlightDistance(), "ToyBomber_FlightDistance_1");
			
			// Adds this run's statistics to the lifetime totals. Distance is floored after the
			// sum, so a total of 1000 plus a flight of 123.7 gives 1123.
			ToyBomberSettings.SetTotalBombsDropped(ToyBomberSettings.GetTotalBombsDropped()  + player.GetBombsDropped());
			ToyBomberSettings.SetTotalFlightDistance(Mathf.FloorToInt(ToyBomberSettings.GetTotalFlightDistance() + player.GetFlightDistance()));
			ToyBomberSettings.SetTotalStuffDestroyed(ToyBomberSettings.GetTotalStuffDestroyed() + player.GetStuffDestroyed());
			
			propelerAudio.Stop();
			break;
			
		case State.NewGame:
			SharedFunctions.LogFlurryEvent("EnterState_NewGame");
			
			ClearPlayfield();
			
			worldGenerator.enabled = true;
			worldGenerator.WarmUp();
			
			Time.timeScale = 1f;
			gameCamera.GetComponent<Animation>().Play("idle");
			
			repairCost = 100;
			
			// While the tutorial is on, a run has no challenge.
			if (ToyBomberSettings.IsTutorialEnabled()) {
				challengeType = ChallengeType.None;
			} else {
				challengeType = ChallengeType.Cannons;
			}
			
			// Set-up only: control passes on to InGame, which turns on the camera, the player and
			// the sound.
			EnterState(State.InGame);
			break;
			
		case State.Repair:
			SharedFunctions.LogFlurryEvent("EnterState_Repair");
			
			Time.timeScale = 1f;

			repairView.ShowView();
			
			propelerAudio.Stop();
			break;
			
		case State.Repairing:
			SharedFunctions.LogFlurryEvent("EnterState_Repairing");
			
			Time.timeScale = 1f;
			// Doubled before the repair happens, so the next repair in this run costs twice what
			// this one did.
			repairCost *= 2;
			player.OnRepair();
			
			player.Enable();
			EnterState(State.InGame);
			
			if (ApplicationSettings.IsSoundsEnabled()) {
				propelerAudio.Play();
			}
			break;
			
		case State.ToyShop:
			SharedFunctions.LogFlurryEvent("EnterState_ToyShop");
			
			worldGenerator.enabled = false;
			
			ClearPlayfield();
			
			player.Disable();
			player.gameObject.SetActive(false);
			
			toyShopView.ShowView();
			
			propelerAudio.Stop();
			break;
		}
	}
	
	/// <summary>
	/// Repair also refreshes the score in the in-game view under the repair view. Repairing has
	/// nothing to update because it has already moved on to InGame.
	/// </summary>
	void UpdateState () {
		switch (state) {
		case State.MainMenu:
			mainMenuView.Update();
			break;
		case State.InGame:
			inGameView.Update();
			break;
		case State.PauseMenu:
			pauseView.Update();
			break;
		case State.EndOfGame:
			endGameView.Update();
			break;
		case State.Repair:
			repairView.Update();
			inGameView.UpdateScore();
			break;
		case State.Repairing:
			break;
		case State.ToyShop:
			toyShopView.Update();
			break;
		}
	}
	
	/// <summary>
	/// Resets the player and the in-game view, destroys every live bullet, explosion, cannon-ball
	/// explosion and bomb, empties the generated world and zeroes the cannon kill counter. This
	/// stops anything from one run from carrying into the menus or the next run.
	/// </summary>
	void ClearPlayfield()
	{
		player.Reset();
		inGameView.Reset();
		
		foreach(CannonBullet bullet in FindObjectsOfType(typeof(CannonBullet))) {
			Destroy(bullet.gameObject);
		}
		
		foreach(Explosion explosion in FindObjectsOfType(typeof(Explosion))) {
			Destroy(explosion.gameObject);
		}
		
		foreach(CannonBallExplosion explosion in FindObjectsOfType(typeof(CannonBallExplosion))) {
			Destroy(explosion.gameObject);
		}
		
		foreach(Bomb bomb in FindObjectsOfType(typeof(Bomb))) {
			Destroy(bomb.gameObject);
		}
		
		worldGenerator.Clear();
		
		Cannon.cannonsDestroyed = 0;
	}
	
	/// <summary>
	/// For PauseMenu, Repair and Repairing, the in-game HUD and the repair view stay visible and
	/// only the tutorial and pause button are hidden. EndOfGame keeps the HUD but hides the repair
	/// view. Every other state hides both.
	/// </summary>
	void HideAll() {
		mainMenuView.HideView();
		
		pauseView.HideView();
		endGameView.HideView();
		toyShopView.HideView();
		
		endGameAirplane.SetActive(false);
		
		if (state != State.PauseMenu && state != State.Repair && state != State.Repairing){
			if (state != State.EndOfGame){
				inGameView.HideView();
			}
			
			repairView.HideView();
		} else {
			inGameView.tutorialGUI.SetActive(false);
			inGameView.pauseButtonGUI.SetActive(false);
		}
	}
	
	/// <summary>
	/// Sending the app to the background during play opens the pause menu. In any other state the
	/// app is left as it was.
	/// </summary>
	void OnApplicationPause(bool pause){
		if (pause){
			if (state == State.InGame){
				EnterState(State.PauseMenu);
			}
		}
	}

	/// <summary>
	/// Takes the higher of the locally saved high score and the leaderboard score.
	/// </summary>
	public float GetHighscore(){
		return Mathf.Max(ToyBomberSettings.GetHighscore(), gameCenterWrapper.GetScore("ToyBomber_Highscore_1"));
	}
	
	/// <summary>
	/// Tier 0 needs 1 and tier n needs 10n, so tier 3 needs 30. Any challenge type other than
	/// Cannons gives 0.
	/// </summary>
	public static int GetChallengeDistance(ChallengeType iChallengeType, int iTier)
	{
		if (iChallengeType == ChallengeType.Cannons){
			return iTier == 0 ? 1 : 10*iTier;
		}
		return 0;
	}
	
	/// <summary>
	/// Sum of the per-tier distances up to iTier: n*(10+10n)/2 + 1. Tier 3 gives 3*40/2 + 1 = 61,
	/// which is 1+10+20+30. 10n(n+1) is always even, so the integer division drops nothing.
	/// </summary>
	public static int GetTotalChallengeDistance(ChallengeType iChallengeType, int iTier)
	{
		if (iChallengeType == ChallengeType.Cannons){
			return iTier == 0 ? 1 : (iTier*(10 + GetChallengeDistance(iChallengeType, iTier))/2) + 1; 
		}
		return 0;
	}
	
	/// <summary>
	/// 5 * 2^(tier+1), so tier 0 pays 10 and tier 2 pays 40.
	/// </summary>
	public static int GetChallengeReward(ChallengeType iChallengeType, int iTier)
	{
		if (iChallengeType == ChallengeType.Cannons){
			return 5*Mathf.RoundToInt(Mathf.Pow(2, iTier+1));
		}
		return 0;
	}
	
	public static void UpdateLastGiftTime()
	{
		PlayerPrefs.SetString("LastGiftTime", DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
	}
	
	/// <summary>
	/// When no time has been saved yet, the current time is saved first, so the first call returns
	/// about zero seconds.
	/// </summary>
	public static float GetTimeSinceLastGift()
	{
		string lastGiftTimeString = PlayerPrefs.GetString("LastGiftTime", string.Empty);
		if (lastGiftTimeString == string.Empty){
			UpdateLastGiftTime();
		}
		
		TimeSpan elapsed = DateTime.UtcNow.Subtract(DateTime.Parse(PlayerPrefs.GetString("LastGiftTime", DateTime.UtcNow.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture));
		return (float)elapsed.TotalSeconds;
	}
	
	public static int GetGiftTier()
	{
		// Starts at tier 1 when nothing has been saved.
		return PlayerPrefs.GetInt("GiftTier", 1);
	}
	
	public static void SetGiftTier(int iValue)
	{
		PlayerPrefs.SetInt("GiftTier", iValue);
	}
}
