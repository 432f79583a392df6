/*
 * Keeps the sound, music and vibration toggles in static fields backed by PlayerPrefs. They are
 * loaded lazily on the first getter call, and every setter writes straight through. A missing key
 * reads as enabled, since each is read with a default of 1.
 */
using UnityEngine;

public class ApplicationSettings {
  static private bool isSettingsLoaded = false;
  static private bool isSoundsEnabled = true;
  static private bool isMusicEnabled = true;
  static private bool isVibrationEnabled = true;
  public ApplicationSettings() {
  }

  static public void LoadSettings() {
    if(isSettingsLoaded) {
      return;
    }
    // The flag is set before the reads, so later getters skip the lookup. A setter called before
    // any load writes PlayerPrefs, and the later load reads that same value back.
    isSettingsLoaded = true;
    
    // Any stored value other than 1 reads as disabled.
    isSoundsEnabled      = PlayerPrefs.GetInt("OptionsSound", 1) == 1;
    isMusicEnabled       = PlayerPrefs.GetInt("OptionsMusic", 1) == 1;
    isVibrationEnabled   = PlayerPrefs.GetInt("OptionsVibration", 1) == 1;
  }
  static public bool IsSoundsEnabled() {
    if(!isSettingsLoaded) {
      LoadSettings();
    }

    return isSoundsEnabled;
  }
  static public bool IsMusicEnabled() {
    if(!isSettingsLoaded) {
      LoadSettings();
    }
    
    return isMusicEnabled;
  }
  static public bool IsVibrationEnabled() {
    if(!isSettingsLoaded) {
      LoadSettings();
    }
    
    return isVibrationEnabled;
  }

  static public void SetSoundsEnabled(bool iValue) {
    isSoundsEnabled = iValue;
    PlayerPrefs.SetInt("OptionsSound", iValue ? 1 : 0);
  }

  static public void SetMusicEnabled(bool iValue) {
    isMusicEnabled = iValue;
    PlayerPrefs.SetInt("OptionsMusic", iValue ? 1 : 0);
  }

  static public void SetVibrationEnabled(bool iValue) {
    isVibrationEnabled = iValue;
    PlayerPrefs.SetInt("OptionsVibration", iValue ? 1 : 0);
  }
}
