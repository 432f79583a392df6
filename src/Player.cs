/*
 * Moves the plane forward each frame, steers it from device tilt and keeps the current run's
 * score, distance, candy and bomb counts. A collision with anything that is not a bomb calls
 * OnHit, which sets health to zero and asks MainController for the Repair state. If OnRepair does
 * not arrive within kRepairTime seconds, Update calls OnDie and the controller switches to
 * EndOfGame. After a repair the collider stays off and hits are ignored for kHealingTime seconds.
 * MainController calls Reset, Enable and Disable as it changes state, and Disable stops Update by
 * disabling the component.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	
	private const float kInitialSpeed = 50.0f;
	
	private const float kHorizontalRotationSpeed = 18.0f;
	private const float kGyroSmoother = 5.0f;
	
	private const float kCameraPositionOffsetY = 47.0f;
	private const float kCameraPositionOffsetZ = -65.0f;
	
	private const float kCameraLookOffsetY = 24.0f;
	
	private const float kMaxPositionX = 40.0f;

	private const float kRepairTime = 3.0f;
	private const float kHealingTime = 3.0f;
	
	/// <summary>
	/// The target marker is placed at this offset from the plane each frame: below it and slightly
	/// ahead.
	/// </summary>
	private static Vector3 kTargetOffset = new Vector3(0f, -48.5f, 10f);
	
	public GameObject aeroplanePrefab;
	public GameObject bombPrefab;

	public GameObject explosionPrefab;
	public GameObject crashExplosionPrefab;
	
	public GameObject target;
	
	public AudioClip bombFallSound;
	public AudioClip crashSound;
	
	public GameObject smokePrefab;
	public GameObject healPrefab;
	public GameObject healGemPrefab;
	
	public AudioClip repairSound;
	
	private AudioSource crashAudio;
	
	private GameObject aeroplane;
	
	MainController mainController;
	
	private float speed;
	
	private float score;
	private int candyCollected;
	private int candySpent;
	private int stuffDestroyed;
	private int bombsDropped;
	private float flightDistance;
	
	private float leftTimeToRepair;
	private float leftTimeToHeal;
	
	Transform smokeDummy;
	Transform fxDummy;
	
	GameObject bomberHeal;
	
	ParticleSystem aeroplaneHitSmoke ;
	
	bool isFirstBombDropReported = false ;
	
	/// <summary>
	/// The code here only ever sets this to 0 or 100, and IsAlive only tests whether it is above
	/// zero.
	/// </summary>
	float health = 100.0f;
	
	/// <summary>
	/// Static, so it is shared across instances and readable through GetPlayTime. Reset puts it
	/// back to zero.
	/// </summary>
	static float playTime = 0f;

	void Awake () {
		aeroplane = SharedFunctions.AttachPrefab(transform, aeroplanePrefab);
		mainController = FindObjectOfType(typeof(MainController)) as MainController;
		
		speed = kInitialSpeed;
		
		smokeDummy = aeroplane.transform.FindChild("DummySmoke");
		fxDummy = aeroplane.transform.FindChild("DummySpriteFX");
		
		aeroplaneHitSmoke = SharedFunctions.AttachPrefab(smokeDummy, smokePrefab).GetComponent<ParticleSystem>();
		
		crashAudio = SharedFunctions.AttachAudioSource(gameObject, crashSound, false, 1f);
	}
	
	void Update () {
		if (crashAudio.isPlaying){
			// Crash sound volume follows the time scale, so a time scale of 0.5 gives half volume.
			crashAudio.volume = Time.timeScale;
		}
		
		playTime += Time.deltaTime;
		
		// When the healing window ends, the heal particles stop and the effect is detached so it
		// stays in place. The collider comes back on, and the plane can be hit again.
		if (leftTimeToHeal > 0){
			leftTimeToHeal -= Time.deltaTime;
			if (leftTimeToHeal <= 0){
				if (bomberHeal != null){
					foreach(ParticleSystem ps in bomberHeal.GetComponentsInChildren<ParticleSystem>()){
						ps.Stop();
					}
					bomberHeal.transform.parent = null;
					bomberHeal.GetComponentInChildren<Animation>().Stop();
				}
				
				GetComponent<Collider>().enabled = true;
			}
		}
		
		// Once the repair animation finishes, the plane goes back to idle so that
		// KinematicBehavior sets the steering directly again.
		if (aeroplane.GetComponent<Animation>()["repair"].normalizedTime >= 1f) {
			aeroplane.GetComponent<Animation>().Play("idle");
		}
		
		// The plane moves and scores until the destroy animation has played through. At speed 50,
		// each second adds 5 to the score and 7.5 to the distance.
		if (aeroplane.GetComponent<Animation>()["destroy"].normalizedTime < 1f) {
			transform.Translate(0f, 0f, speed*Time.deltaTime);
			score += speed*Time.deltaTime*0.1f;
			flightDistance += speed*Time.deltaTime*0.15f;
		}
		
		if (!IsAlive()){
			leftTimeToRepair -= Time.deltaTime;
			
			if (leftTimeToRepair < 0){
				OnDie();
			}
		}
		
		if (IsAlive()){
			KinematicBehavior();
		}
		
		if (target.activeSelf) {
			UpdateTarget();
		}
	}
	
	public void Reset()
	{
		speed = kInitialSpeed;
		
		score = 0;
		candyCollected = 0;
		candySpent = 0;
		stuffDestroyed = 0;
		bombsDropped = 0;
		flightDistance = 0;

		health = 100f;
		playTime = 0f;
		transform.position = new Vector3(0f, transform.position.y, 0f);
		transform.rotation = Quaternion.identity;
		
		GetComponent<Collider>().enabled = true;
		
		leftTimeToHeal = 0f;
		
		aeroplane.GetComponent<Animation>().Stop();
		aeroplane.GetComponent<Animation>().Play("idle");
		
		target.SetActive(true);
		target.GetComponent<Animation>().Play("idle");
		
		aeroplaneHitSmoke.Stop();
	}
	
	void KinematicBehavior()	{
		// Tilt sets both the target bank and the target X. An acceleration.x of 0.4 gives a gyro
		// value of -0.5, a target angle of 25 degrees and a target X of 75, which the clamp below
		// cuts to 40.
		float angle = Mathf.LerpAngle (transform.eulerAngles.z, GetGyroHorizontal()*kInitialSpeed*(-1), Time.deltaTime*kGyroSmoother);
		float positionX = Mathf.Lerp (transform.position.x, GetGyroHorizontal()*150.0f*(-1), Time.deltaTime*kGyroSmoother*0.4f);

		positionX = Mathf.Clamp (positionX, -kMaxPositionX, kMaxPositionX);
		
		// While the idle animation plays, the rotation and position are set outright. During other
		// animations, such as repair, they blend toward the target.
		if (aeroplane.GetComponent<Animation>().IsPlaying("idle")) {
			transform.rotation = Quaternion.Euler (0f, 0f, angle);
			transform.position = new Vector3(positionX, transform.position.y, transform.position.z);
		} else {
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, 0f, angle), Time.deltaTime*100f);
			transform.position = Vector3.Lerp(transform.position, new Vector3(positionX, transform.position.y, transform.position.z), Time.deltaTime*100f);
		}
	}
	
	float GetGyroHorizontal(){
		// Scales sideways acceleration by -1.25, so 0.8 becomes -1.0.
		return -1.25f*Input.acceleration.x;
	}
	
	void UpdateTarget()
	{
		target.transform.position = transform.position + kTargetOffset;
		
		// After a bomb drop, the marker goes back to idle once its destroy animation has finished.
		if (target.GetComponent<Animation>().IsPlaying("destroy") && target.GetComponent<Animation>()["destroy"].normalizedTime >= 1f) {
			target.GetComponent<Animation>().Play("idle");
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		// The plane's own bombs never count as hits, nothing counts while the plane is already
		// down, and the check below ignores hits while it is healing.
		if (collision.collider.gameObject.layer != LayerMask.NameToLayer("Bombs") && IsAlive())
		{
			if (leftTimeToHeal > 0){
				return;
			}
			
			OnHit();
			
			Destroy(collision.collider.gameObject);
			
			// Only bullets and explosions spawn an extra explosion at the plane. The object that
			// was hit is destroyed either way.
			if (collision.collider.gameObject.layer == LayerMask.NameToLayer("EnemyBullets") ||
			collision.collider.gameObject.layer == LayerMask.NameToLayer("Explosion")) {
				Instantiate(explosionPrefab, transform.position, explosionPrefab.transform.rotation);
			}
		}
	}
	
	void OnDie() {
		
		Instantiate(crashExplosionPrefab, fxDummy.position, explosionPrefab.transform.rotation);
		
		mainController.EnterState(MainController.State.EndOfGame);
	}
	
	void OnHit(){
		leftTimeToRepair = kRepairTime;
		health = 0f;
		
		GetComponent<Collider>().enabled = false;
		
		if (!aeroplane.GetComponent<Animation>().IsPlaying("destroy")){
			aeroplane.GetComponent<Animation>().Play("destroy");
		}
		
		target.SetActive(false);
		
		if (ApplicationSettings.IsSoundsEnabled()){
			crashAudio.Play();
		}
		
		SharedFunctions.Vibrate();
		
		aeroplaneHitSmoke.Play();
		
		// Ends by asking the controller for the Repair state, which shows the repair view while
		// the kRepairTime countdown in Update runs.
		mainController.EnterState(MainController.State.Repair);
	}
	
	/// <summary>
	/// Runs when the controller enters Repairing. It restores health and starts the kHealingTime
	/// window, during which the collider stays off.
	/// </summary>
	public void OnRepair()
	{
		leftTimeToHeal = kHealingTime;
		health = 100;
		
		aeroplane.GetComponent<Animation>().CrossFade("repair", 0.5f);
		
		aeroplaneHitSmoke.Stop();
		
		bomberHeal = SharedFunctions.AttachPrefab(fxDummy, healPrefab);
		// The heal effect is destroyed one second after healing ends, giving the detached
		// particles time to fade.
		Destroy(bomberHeal, kHealingTime + 1);
		
		target.SetActive(true);
		
		SharedFunctions.PlayOneShot(GetComponent<AudioSource>(), repairSound, 0.1f);
		
		crashAudio.Stop();
	}
	
	public float GetScore(){
		return score;
	}
	
	public int GetCandySpent(){
		return candySpent;
	}
	
	public int GetCandyCollected(){
		return candyCollected;
	}
	
	public int GetStuffDestroyed(){
		return stuffDestroyed;
	}
	
	public int GetBombsDropped(){
		return bombsDropped;
	}
	
	public float GetFlightDistance(){
		return flightDistance;
	}
	
	/// <summary>
	/// Candy goes through OnReceiveCandy so the doubler applies to it. The score is not doubled.
	/// </summary>
	public void OnDestruction(int iScore, int iCandy){
		OnReceiveCandy(iCandy);
		score += iScore;
		stuffDestroyed++;
	}
	
	public void OnReceiveCandy(int iCandy){
		// With CoinDoubler unlocked, 5 candy adds 10 both to the saved balance and to this run's
		// total.
		ToyBomberSettings.SetCandy(ToyBomberSettings.GetCandy() + (ToyBomberSettings.IsToyUnlocked("CoinDoubler") ? iCandy*2 : iCandy));
		candyCollected += (ToyBomberSettings.IsToyUnlocked("CoinDoubler") ? iCandy*2 : iCandy);
	}
	
	public void OnSpentCandy(int iCandy){
		ToyBomberSettings.SetCandy(ToyBomberSettings.GetCandy() - iCandy);
		candySpent += iCandy;
	}
	
	public bool IsAlive(){
		return health > 0.0f;
	}
	
	public static float GetPlayTime(){
		return playTime;
	}
	
	public void DropBomb() {
		if (!isFirstBombDropReported)
		{
			SharedFunctions.LogFlurryEvent("InGame_FirstBombDrop");
			isFirstBombDropReported = true ;
		}
		
		// The bomb is spawned at the plane's X and Z, at the height of the FX point, and pushed
		// down and forward.
		GameObject bomb = Instantiate (bombPrefab, new Vector3(transform.position.x, fxDummy.position.y, transform.position.z), Quaternion.identity) as GameObject;
		bomb.GetComponent<Rigidbody>().AddForce(new Vector3(0, -5000, 2000));
		// The marker plays its destroy animation, and UpdateTarget returns it to idle afterwards.
		target.GetComponent<Animation>().Play("destroy");
		
		SharedFunctions.PlayOneShot(GetComponent<AudioSource>(), bombFallSound, 0.3f);
		
		bombsDropped++;
	}
	
	/// <summary>
	/// Stops Update and hides the target marker. The crash sound is paused rather than stopped so
	/// that Enable can resume it.
	/// </summary>
	public void Disable()
	{
		enabled = false;
		
		crashAudio.Pause();

		target.SetActive(false);
	}
	
	public void Enable()
	{
		target.SetActive(true);
		
		enabled = true;
		
		// If the plane is still down when re-enabled, its crash sound starts again.
		if (ApplicationSettings.IsSoundsEnabled() && !IsAlive()){
			crashAudio.Play();
		}
	}
}
