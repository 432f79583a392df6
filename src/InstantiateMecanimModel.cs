/*
 * At start, creates the model through SharedFunctions.AttachPrefab and assigns the given
 * controller to the Animator on the returned object.
 */
using UnityEngine;

public class InstantiateMecanimModel : MonoBehaviour {
  public GameObject modelPrefab;
  public RuntimeAnimatorController modelAnimationController;

  private GameObject model;
  private Animator animator;

  void Start() {
    model = SharedFunctions.AttachPrefab(transform, modelPrefab);
    animator = model.GetComponent<Animator>();
    animator.runtimeAnimatorController = modelAnimationController;
  }
}
