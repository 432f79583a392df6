/*
 * Spawns ball prefabs on a timer. The ball type is chosen by weighted chance, and the spawn point
 * by how far it is from existing balls and from objects with the avoidable tags. Update advances
 * an internal clock; once nextSpawnTime has passed and the ball count is below maxBalls, it picks
 * a point and a type, instantiates the ball and schedules the next spawn. Balls are counted by
 * their prefab's tag, among objects that have no parent. Reset and ClearBalls restart the clock
 * and the delay ramp.
 */
using UnityEngine;

public class BallSpawner : MonoBehaviour {
  public string[] avoidableTags;
  public BallInfo[] ballInfo;
  public Transform[] ballSpawnPoint;

  public int maxBalls = 100;
  public float initialBallAppearTime = 3.0f;
  public float finalBallAppearTime = 3.0f;
  public float minBallAppearTime = 0.25f;
  public float initialToFinalTime;
  public bool randomAppearTime;

  private float currentInitialToFinalTime;

  private float nextSpawnTime;
  private float time;

  void Start() {
    // Update reads only the normalised values, so they have to be set before the first spawn.
    NormalizeChances();
  }
	
	void Update() {
    time += Time.deltaTime;

    // This ramp timer is capped at initialToFinalTime and sets how far the delay has moved from
    // its initial to its final value.
    currentInitialToFinalTime = Mathf.Min(currentInitialToFinalTime + Time.deltaTime, initialToFinalTime);

    if(nextSpawnTime <= time && NumBalls() < maxBalls) {
      Transform spawnPoint = GetSpawnPoint();
      // With no point available, the method returns before rescheduling, so it tries again every
      // frame.
      if(spawnPoint == null) {
        return;
      }

      // totalProbability counts down from 1 by each normalised chance, and entry i is picked when
      // p falls in its slice. With chances 0.5 and 0.5, p = 0.7 picks entry 0 (0.7 >= 0.5). If
      // that type is at its maxBalls limit, entry 1 is tried next (0.7 >= 0). If no entry spawns,
      // the next spawn is still scheduled.
      float p = Random.value;
      float totalProbability = 1.0f;

      for(int i = 0; i < ballInfo.Length; i++) {
        totalProbability -= ballInfo[i].GetNormalizedChance();
        if((p >= totalProbability)) {
          // A maxBalls of -1 means this type has no limit of its own.
          if(ballInfo[i].maxBalls == -1 || NumBalls(ballInfo[i].prefab.tag) < ballInfo[i].maxBalls) {
            Instantiate(ballInfo[i].prefab, spawnPoint.position, ballInfo[i].prefab.transform.rotation);
            break;
          }
        }
      }

      if(randomAppearTime) {
        nextSpawnTime = time + Random.Range(initialBallAppearTime, finalBallAppearTime);
      } else {
        // Example: with delays of 3 and 1 and a ramp of 60, after 30 s the delay is 2. A ramp time
        // of zero uses the final delay at once.
        nextSpawnTime = time + Mathf.Lerp(initialBallAppearTime, finalBallAppearTime, (initialToFinalTime == 0.0f) ? 1.0f : (currentInitialToFinalTime / initialToFinalTime));
      }
    }
  }

  /// <summary>
  /// Counting is done per entry, so entries that share a tag each add that tag's objects.
  /// </summary>
  int NumBalls() {
    int n = 0;
    foreach(BallInfo info in ballInfo) {
      foreach(GameObject obj in GameObject.FindGameObjectsWithTag(info.prefab.tag)) {
        if(obj.transform.parent == null) {
          n++;
        }
      }
    }

    return n;
  }

  int NumBalls(string iTag) {
    int n = 0;
    foreach(BallInfo info in ballInfo) {
      if(info.prefab.tag == iTag) {
        foreach(GameObject obj in GameObject.FindGameObjectsWithTag(info.prefab.tag)) {
          if(obj.transform.parent == null) {
            n++;
          }
        }
      }
    }

    return n;
  }

  public void ClearBalls() {
    foreach(BallInfo info in ballInfo) {
      foreach(GameObject obj in GameObject.FindGameObjectsWithTag(info.prefab.tag)) {
        if(obj.transform.parent == null) {
          Destroy(obj);
        }
      }
    }

    Reset();
  }

  void NormalizeChances() {
    float total = 0.0f;

    foreach(BallInfo info in ballInfo) {
      // The weight is chance times localChance. If every weight is zero, each normalised chance
      // becomes NaN and the pick loop spawns nothing.
      total = total + info.chance * info.localChance;
    }

    foreach(BallInfo info in ballInfo) {
      info.SetNormalizedChance((info.chance * info.localChance)/total);
    }
  }

  /// <summary>
  /// Updates every entry whose name matches, then renormalises all the weights.
  /// </summary>
  public void SetLocalChance(string iBallName, float iNewLocalChance) {
    foreach(BallInfo info in ballInfo) {
      if(info.name == iBallName) {
        info.localChance = iNewLocalChance;
      }
    }

    NormalizeChances();
  }

  public void Reset() {
    currentInitialToFinalTime = 0.0f;

    nextSpawnTime = 0.0f;
    time = 0.0f;
  }

  float GetMinimumDistanceToSpawnPoint(Vector3 iSpawnPoint) {
    // When there is nothing to avoid, every point keeps this large distance, so all points get
    // equal weight.
    float minDistance = 100000f;
    foreach(BallInfo info in ballInfo) {
      foreach(GameObject obj in GameObject.FindGameObjectsWithTag(info.prefab.tag)) {
        if(obj.transform.parent == null) {
          float d = Vector3.Distance(iSpawnPoint, obj.transform.position);
          if(d <= minDistance) {
            minDistance = d;
          }
        }
      }
    }

    // Objects with an avoidable tag count whether or not they have a parent.
    foreach(string tag in avoidableTags) {
      foreach(GameObject obj in GameObject.FindGameObjectsWithTag(tag)) {
        float d = Vector3.Distance(iSpawnPoint, obj.transform.position);
        if(d <= minDistance) {
          minDistance = d;
        }
      }
    }

    return minDistance;
  }

  float[] GetNormalizedSpawnPointChance() {
    if(ballSpawnPoint.Length == 0) {
      return null;
    }

    float[] spawnPointDistance = new float[ballSpawnPoint.Length];
    for(int i = 0; i < ballSpawnPoint.Length; i++) {
      // Raising the distance to the fourth power strongly favours far points: distances 1 and 2
      // give weights 1 and 16, so the farther point is picked 16 times in 17.
      spawnPointDistance[i] = Mathf.Pow(GetMinimumDistanceToSpawnPoint(ballSpawnPoint[i].position), 4f);
    }

    float totalDistance = 0.0f;
    foreach(float d in spawnPointDistance) {
      totalDistance += d;
    }

    for(int i = 0; i < spawnPointDistance.Length; i++) {
      spawnPointDistance[i] = spawnPointDistance[i] / totalDistance;
    }

    return spawnPointDistance;
  }

  Transform GetSpawnPoint() {
    float p = Random.value;
    float totalNormalizedDistance = 0.0f;
    float[] normalizedChance = GetNormalizedSpawnPointChance();

    if(normalizedChance == null) {
      return null;
    }

    for(int i = 0; i < normalizedChance.Length; i++) {
      totalNormalizedDistance += normalizedChance[i];
      // The != 0 check skips leading points with zero weight. If every weight is zero, the sums
      // are NaN and null is returned.
      if(p <= totalNormalizedDistance && totalNormalizedDistance != 0) {
        return ballSpawnPoint[i];
      }
    }

    return null;
  }

  [System.Serializable]
  public class BallInfo {
    public string name;
    public GameObject prefab;
    public float chance;

    private float normalizedChance;

    public float localChance = 1.0f;
    public int maxBalls = -1;

    public float GetNormalizedChance() {
      return normalizedChance;
    }

    public void SetNormalizedChance(float iNormalizedChance) {
      normalizedChance = iNormalizedChance;
    }
  }
}
