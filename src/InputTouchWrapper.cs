/*
 * Gives touch-style input. In the editor it fakes one touch with finger ID 0 from the left mouse
 * button.
 */
using UnityEngine;

public class InputTouchWrapper {
  public static int GetTouchCount() {
    return Application.isEditor ? 1 : Input.touchCount;
  }

  public static int GetFingerID(int iTouchNumber) {
    return Application.isEditor ? 0 : Input.touches[iTouchNumber].fingerId;
  }

  public static Vector2 GetPosition(int iTouchNumber) {
    return (Application.isEditor ? (Input.GetMouseButton(0) ? new Vector2(Input.mousePosition.x, Input.mousePosition.y) : Vector2.zero) : Input.touches[iTouchNumber].position);
  }

  public static TouchPhase GetPhase(int iTouchNumber) {
    if(Application.isEditor) {
      if(Input.GetMouseButtonDown(0)) {
        return TouchPhase.Began;
      } else if(Input.GetMouseButtonUp(0)) {
        return TouchPhase.Ended;
      }

      // In the editor, an idle mouse reports Canceled every frame at position zero, and
      // FingerManager treats that as a release.
      return (Input.GetMouseButton(0) ? TouchPhase.Moved : TouchPhase.Canceled);
    } else {
      return Input.touches[iTouchNumber].phase;
    }
  }
}
