/*
 * Helpers shared by the scripts: attaching sounds and prefab instances, sound and vibration that
 * respect ApplicationSettings, analytics events, layers and rendering for whole hierarchies, and
 * numbers shown on digit renderers. A digit renderer shows digit d through its texture offset
 * d/10 on a strip of ten digits; the first renderer of an array holds the most significant digit.
 */
using UnityEngine;
using System.Collections.Generic;

public class SharedFunctions {
  static public AudioSource AttachAudioSource(GameObject iGameObject, AudioClip iClip, bool iLoop, float iVolume) {
    AudioSource source = iGameObject.AddComponent<AudioSource>();
    source.clip = iClip;
    source.loop = iLoop;
    source.volume = iVolume;
    source.playOnAwake = false;
    return source;
  }

  /// <summary>
  /// Instantiates the prefab as a child of iParent, at the parent's origin and rotation.
  /// </summary>
  static public GameObject AttachPrefab(Transform iParent, GameObject iPrefab) {
    GameObject instance = Object.Instantiate(iPrefab) as GameObject;
    instance.transform.parent = iParent;
    instance.transform.localPosition = Vector3.zero;
    instance.transform.localRotation = Quaternion.identity;
    return instance;
  }

  /// <summary>
  /// The iPad screens are 4:3.
  /// </summary>
  static public bool IsIPAD() {
    return Mathf.Abs((float)Screen.width / Screen.height - 4f / 3f) < 0.01f;
  }

  /// <summary>
  /// Takes the event name followed by parameter name and value pairs.
  /// </summary>
  static public void LogFlurryEvent(string iEventName, params string[] iParameters) {
    Dictionary<string, string> parameters = new Dictionary<string, string>();
    for(int i = 0; i + 1 < iParameters.Length; i += 2) {
      parameters[iParameters[i]] = iParameters[i + 1];
    }
    Prime31.FlurryAnalytics.logEvent(iEventName, parameters);
  }

  static public void PlayOneShot(AudioSource iSource, AudioClip iClip, float iVolume) {
    if(ApplicationSettings.IsSoundsEnabled()) {
      iSource.PlayOneShot(iClip, iVolume);
    }
  }

  /// <summary>
  /// Puts the named state at iTime seconds.
  /// </summary>
  static public void SampleAnimation(Animation iAnimation, string iName, float iTime) {
    iAnimation[iName].time = iTime;
  }

  static public void SetLayer(GameObject iGameObject, int iLayer) {
    foreach(Transform t in iGameObject.GetComponentsInChildren<Transform>()) {
      t.gameObject.layer = iLayer;
    }
  }

  static public void SetRenderingEnabled(GameObject iGameObject, bool iEnabled) {
    SetRenderingEnabled(iGameObject.GetComponentsInChildren<Renderer>(), iEnabled);
  }

  static public void SetRenderingEnabled(Renderer[] iRenderers, bool iEnabled) {
    foreach(Renderer r in iRenderers) {
      r.enabled = iEnabled;
    }
  }

  /// <summary>
  /// Shows iNumber on the digit renderers. iActivate turns their objects on; iHideLeadingZeros
  /// stops rendering the zeros before the first significant digit (the last digit always shows).
  /// Digits beyond the array's length are cut off at the front.
  /// </summary>
  static public void SplitDigit(int iNumber, Renderer[] iDigits, bool iActivate, bool iHideLeadingZeros) {
    int number = Mathf.Max(0, iNumber);
    for(int i = iDigits.Length - 1; i >= 0; i--) {
      int digit = number % 10;
      iDigits[i].material.mainTextureOffset = new Vector2(digit / 10f, 0);
      iDigits[i].enabled = !(iHideLeadingZeros && number == 0 && i < iDigits.Length - 1);
      if(iActivate) {
        iDigits[i].gameObject.SetActive(true);
      }
      number /= 10;
    }
  }

  static public void Vibrate() {
    if(ApplicationSettings.IsVibrationEnabled()) {
      Handheld.Vibrate();
    }
  }
}
