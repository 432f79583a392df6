/*
 * Keeps the player's progress in PlayerPrefs: candy, unlocked toys, the three tutorial flags, the
 * highscore and the lifetime totals. Every getter reads and every setter writes straight through.
 * A new player has no candy and sees each tutorial once, since a missing flag reads as enabled.
 */
using UnityEngine;

public class ToyBomberSettings {
  static public int GetCandy() {
    return PlayerPrefs.GetInt("Candy", 0);
  }

  static public void SetCandy(int iValue) {
    PlayerPrefs.SetInt("Candy", iValue);
  }

  static public bool IsToyUnlocked(string iToyID) {
    return PlayerPrefs.GetInt("ToyUnlocked_" + iToyID, 0) == 1;
  }

  static public void SetToyUnlocked(string iToyID, bool iValue) {
    PlayerPrefs.SetInt("ToyUnlocked_" + iToyID, iValue ? 1 : 0);
  }

  static public bool IsTutorialEnabled() {
    return PlayerPrefs.GetInt("TutorialEnabled", 1) == 1;
  }

  static public void SetTutorialEnabled(bool iValue) {
    PlayerPrefs.SetInt("TutorialEnabled", iValue ? 1 : 0);
  }

  static public bool IsCoinsTutorialEnabled() {
    return PlayerPrefs.GetInt("CoinsTutorialEnabled", 1) == 1;
  }

  static public void SetCoinsTutorialEnabled(bool iValue) {
    PlayerPrefs.SetInt("CoinsTutorialEnabled", iValue ? 1 : 0);
  }

  static public bool IsGemsTutorialEnabled() {
    return PlayerPrefs.GetInt("GemsTutorialEnabled", 1) == 1;
  }

  static public void SetGemsTutorialEnabled(bool iValue) {
    PlayerPrefs.SetInt("GemsTutorialEnabled", iValue ? 1 : 0);
  }

  static public float GetHighscore() {
    return PlayerPrefs.GetFloat("Highscore", 0);
  }

  static public int GetTotalBombsDropped() {
    return PlayerPrefs.GetInt("TotalBombsDropped", 0);
  }

  static public void SetTotalBombsDropped(int iValue) {
    PlayerPrefs.SetInt("TotalBombsDropped", iValue);
  }

  static public int GetTotalFlightDistance() {
    return PlayerPrefs.GetInt("TotalFlightDistance", 0);
  }

  static public void SetTotalFlightDistance(int iValue) {
    PlayerPrefs.SetInt("TotalFlightDistance", iValue);
  }

  static public int GetTotalStuffDestroyed() {
    return PlayerPrefs.GetInt("TotalStuffDestroyed", 0);
  }

  static public void SetTotalStuffDestroyed(int iValue) {
    PlayerPrefs.SetInt("TotalStuffDestroyed", iValue);
  }
}
