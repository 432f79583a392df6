/*
 * Tracks one touch finger: the world point under it, the object it drags and a short history of
 * recent positions used to turn the drag into a fling. SetPosition queues the previous position
 * with a timestamp. Update drops samples older than 0.1 s and moves the dragged object. Release
 * applies the resulting velocity as an impulse, then clears the finger.
 */
using UnityEngine;
using System.Collections;

public class FingerData {
  public GameObject attachedGO;
  public GameObject hits;

  private const float kMaxPositionIterpolationTime = 0.1f;

  public int fingerID = -1;
  public TouchPhase touchPhase;

  private Vector3 position;

  private Queue positionData;

  public void Attach(GameObject iAttachedGO) {
    attachedGO = iAttachedGO;
  }

  public void Release(float iMaxForce = float.PositiveInfinity) {
    if(attachedGO != null) {
      // The 2D movement maps onto the X and Z axes with no vertical part, and is capped at
      // iMaxForce while keeping its direction. The body's velocity is zeroed first, so the fling
      // alone sets its motion.
      Vector3 netForce = new Vector3(FingerMovementForce().x, 0.0f, FingerMovementForce().y);
      if(netForce.magnitude > iMaxForce) {
        netForce = netForce.normalized * iMaxForce;
      }

      attachedGO.GetComponent<Rigidbody>().velocity = Vector3.zero;
      attachedGO.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
      attachedGO.GetComponent<Rigidbody>().AddForce(netForce, ForceMode.Impulse);
      attachedGO = null;
    }

    hits = null;
    fingerID = -1;

    if(positionData != null)
      positionData.Clear();

  }

  public void Update() {
    if(attachedGO != null) {
      // Only X and Z follow the finger; the object keeps its own height.
      attachedGO.transform.position = new Vector3(position.x, attachedGO.transform.position.y, position.z);
    }

    if((positionData != null) && (positionData.Count > 1)) {
      // At least one sample is always kept, so FingerMovementForce has a reference point.
      while(((Time.time - ((PositionData)positionData.Peek()).time) > kMaxPositionIterpolationTime) && positionData.Count > 1) {
        positionData.Dequeue();
      }
    }
  }

  public Vector2 FingerMovementForce() {
    if((positionData == null) || (positionData.Count <= 0)) {
      return Vector2.zero;
    }

    PositionData p = (PositionData)positionData.Peek();
    // Velocity is measured from the oldest kept sample: moving 0.5 units in X over 0.1 s gives (5,
    // 0).
    Vector2 force = new Vector2(position.x, position.z) - new Vector2(p.position.x, p.position.z);
    return force / (Time.time - p.time);
  }

  public void OnTouchBegan() {
    if(positionData != null) {
      positionData.Clear();
    }
  }

  public void SetPosition(Vector3 iNewPosition) {
    if(positionData == null) {
      positionData = new Queue();
    }

    // The queued value is the old position. On a new touch, FingerManager calls OnTouchBegan after
    // this, which throws away the stale point from the previous touch.
    positionData.Enqueue(new PositionData(position));
    position = iNewPosition;
  }

  public Vector3 GetPosition() {
    return position;
  }

  private class PositionData
  {
    public Vector3 position;
    public float time;

    public PositionData (Vector3 iPosition) {
      position = iPosition;
      time = Time.time;
    }
  }
}
