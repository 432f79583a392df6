/*
 * Stores high scores and achievement progress locally in PlayerPrefs, keyed by board or
 * achievement ID, and keeps its first instance alive across scene loads. The report methods write
 * only when the new value beats the stored one, so they never lower a value. The Set methods
 * overwrite whatever is there.
 */
using UnityEngine;

public class GameCenterWrapper : MonoBehaviour {
	public bool autoLoadOniPAD = true;
  public bool autoLoadOniPhone = false;
  public bool showDefaultAchievmentCompletionBanner = true;

  public string[] leaderboardsID;

  private static bool created = false;

  void Awake() {
    if(created) {
      Destroy(gameObject);
      return;
    }

    DontDestroyOnLoad(this);
    created = true;
  }

  public void Authenticate() {
  }

  public bool ReportScore(float iScore, string iBoard) {
    bool scoreReported = false;
    // Returns true only for a new best; an equal score is not written. A board with no stored
    // score reads as 0, so any positive first score counts.
    if(iScore > GetScore(iBoard)) {
      scoreReported = true;
      SetScore(iScore, iBoard);
    }

    return scoreReported;
  }

  public void SetScore(float iScore, string iBoard) {
    PlayerPrefs.SetFloat("GameCenter_Highscore_" + iBoard, iScore);
  }

  public float GetScore(string iBoard) {
    return PlayerPrefs.GetFloat("GameCenter_Highscore_" + iBoard, 0);
  }

  public bool IsAuthenticated() {
    return true;
  }

  public bool IsAuthenticating() {
    return false;
  }

  public void ShowLeaderboardGUI() {
    foreach(string board in leaderboardsID) {
      Debug.Log(board + ": " + GetScore(board));
    }
  }

  public void ShowAchievmentsGUI() {
  }

  public void ReportAchievmentProgress(string iAchievmentID, float iProgressCompleted) {
    // Achievements follow the same rule as scores: reported progress only ever goes up.
    if(iProgressCompleted > GetAchievmentProgress(iAchievmentID)) {
      SetAchievmentProgress(iAchievmentID, iProgressCompleted);
    }
  }

  public void SetAchievmentProgress(string iAchievmentID, float iProgressCompleted) {
    PlayerPrefs.SetFloat("GameCenter_Achievment_" + iAchievmentID, iProgressCompleted);
  }

  public float GetAchievmentProgress(string iAchievmentID) {
    return PlayerPrefs.GetFloat("GameCenter_Achievment_" + iAchievmentID, 0);
  }

  public bool IsAchievmentCompleted(string iAchievmentID) {
    // Progress is on a 0 to 100 scale, and any value of 100 or more counts as complete.
    return GetAchievmentProgress(iAchievmentID) >= 100.0f;
  }

  private void SyncAchievments() {
  }

  private void SyncLeaderboards() {
  }

  static private bool IsGameCenterEnabled() {
    return PlayerPrefs.GetInt("GameCenter_Enabled", 0) == 1;
  }

  static private void SetGameCenterEnabled(bool iValue) {
    PlayerPrefs.SetInt("GameCenter_Enabled", iValue ? 1 : 0);
  }
}
