/*
 * Controls a thrown chakram, from aiming by pointer input to its in-flight behaviour until it is
 * replaced. A Main chakram waits in Update for the pointer release, judges the swipe speed and
 * fires with a rigidbody force; Sub chakrams stay attached until a second release on the Main one
 * calls StartFiring on them. Once StartAction is set, FixedUpdate runs the per-tick steps: swipe
 * sampling, lifetime and distance limits ending in Reload, delayed gravity with wind, rotation
 * freezing, optional homing, collider re-enabling and fading of the spin sound. Collisions store a
 * reflected direction and spawn a single explosion effect.
 */
using UnityEngine;
using System.Collections;

public class ChakramController : MonoBehaviour {
	public enum ChakramType {Main, Sub, NotForAction};
	public ChakramType Type;
	public float Speed = 5000;
	public float LevelLivingInterval = 12;
	public float FreezeRotationInterval = 2;
	public float ApplyGravityInterval = 1;
	public float LevelMaxDistance = 400;
	public float VelocityRotationSpeed = 180;
	public float AlloweInputArea = .3f;
	public float VerticalMaxAngle = 40;
	public float VerticalMinAngle = -40;
	public float HorizontalMaxAngle = 40;
	public float HorizontalMinAngle = -40;
	public float SpanDistance = 16;
	ArrayList TargetObjects = new ArrayList();
	Vector3 WindVelocity = Vector3.zero;
	string NewChakram = "NewChakramCreated";
	public Vector3 Velocity = Vector3.zero;
	Transform DefaultChakramPosition;
	Vector3 OriginalPosition;
	Vector3 StartForce;
	Vector3 PreviousMouseMove = Vector3.zero;
	bool StartAction;
	int ScreenHeight;
	float InputAreaHeight;
	bool IsFired;
	float AverageSpeed;
	public Transform[] SubChakrams;
	float CollisionSilenceTimer;
	public float SubChakramsCollisionSilience = .5f;
	public float SubPushFactor = .5f;
	bool StartMovingFinger;
	Vector3 TouchPreviousPosition = Vector3.zero;
	float ThrowingAverageSpeed;
	Vector3 ScreenChakramPosition = Vector3.zero;
	float ThrowSpanDistance = 170;
	float MinThrowSpeed = 70;
	float MinThrowAverageSpeed = 2;
	float ThrowInterval = 0.02f;
	float ThrowTimer;
	bool InFiringArea;
	public GameObject AnimationWithFlamingEffect;
	bool ChakramRotationAudioDone;
	float ChakramRotationAudioDefault = 1;
	float ChakramRotationLifeInterval;
	bool IsChildrenFired;
	bool IsDestroyed;
	public GameObject FiringParticlesPref;
	public GameObject Trail;
	public GameObject ExplosionEffectPref;
	float ApplyGravityTimer;
	float LevelLivingTimer;
	float FreezeRotationTimer;
	int counter;
	bool IsStartEffects;
	public bool EnableMagnetoMode;
	public float MagnetoRange = 15;
	GameObject SelectedMagnetoTarget;
	float ApplyMagnetoInterval = 1;
	float MagnetoTimer;
	public bool EnableDirection;
	/// <summary>
	/// Stays -1 unless SetChakramSelectedIndex is called; only a value of 0 or more is reported to
	/// OptionsController on firing.
	/// </summary>
	int ChakramIndex = -1;
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep ;
		DefaultChakramPosition = GameObject.FindGameObjectWithTag(Tags.ChakramPositionTag).transform;
		OriginalPosition = transform.position;
		UpdateAllowedArea ();
		// Unity needs mesh colliders on non-kinematic rigidbodies to be convex.
		if (collider.GetType() == typeof(MeshCollider))
			((MeshCollider)collider).convex = true;
		if (Type == ChakramType.Main)
			StartAction = true;
		else collider.enabled = false;
		InitializeMagnetoMode ();
		GameObject Wind = GameObject.FindGameObjectWithTag (Tags.WindTag);
		if(Wind)
			WindVelocity = Wind.GetComponent<WindDirection> ().UpdateWind ();
		SayNewChakramCreated ();
		// Thresholds scale with screen density: at 160 dpi the span is 169.6 px and the minimum
		// speed 68.8; when dpi is unknown (0) fixed values of 170 and 70 are used.
		ThrowSpanDistance = Screen.dpi > 0 ? Screen.dpi * 1.06f: 170;
		MinThrowSpeed = Screen.dpi > 0 ? Screen.dpi * .43f: 70;
		// Captured once, so ProcessInFiringArea measures the swipe from where the chakram sat at
		// start.
		ScreenChakramPosition = Camera.main.WorldToScreenPoint (transform.position);
	}
	void SayNewChakramCreated(){
		foreach(GameObject G in (GameObject[])FindObjectsOfType(typeof(GameObject)))
			G.BroadcastMessage(NewChakram, SendMessageOptions.DontRequireReceiver);
	}
	void InitializeMagnetoMode(){
		if (EnableMagnetoMode) {
			// Homing targets are collected once, from objects carrying a BagController or
			// ConnectionBreakerController; an object with both is listed twice.
			foreach (GameObject G in (GameObject[])FindObjectsOfType(typeof(GameObject))) {
				if (G) {
					if (G.GetComponent<BagController> ())
						TargetObjects.Add (G);
					if (G.GetComponent<ConnectionBreakerController> ())
						TargetObjects.Add (G);
				}
			}
		}
	}
	void UpdateAllowedArea( ){
		// Recomputed only when the screen height changes, such as on rotation; landscape uses dpi
		// times 0.05, portrait dpi times 0.1.
		if (Screen.height != ScreenHeight){
			ScreenHeight = Screen.height ;
			if(Screen.width >= Screen.height )
				SpanDistance = Screen.dpi > 0 ? Screen.dpi * .05f: 10 ;
			else
				SpanDistance = Screen.dpi > 0 ? Screen.dpi * .1f: 16;
			InputAreaHeight = AlloweInputArea * Screen.height ;
		}
	}

	void CheckVelocityLimits(){
		Velocity.y = Velocity.y >= VerticalMaxAngle ? VerticalMaxAngle : Velocity.y ;
		Velocity.y = Velocity.y <= VerticalMinAngle ? VerticalMinAngle : Velocity.y ;
		Velocity.x = Velocity.x >= HorizontalMaxAngle ? HorizontalMaxAngle : Velocity.x ;
		Velocity.x = Velocity.x <= HorizontalMinAngle ? HorizontalMinAngle : Velocity.x ;
	}
	void UpdateVelocity () {
		if(!IsFired) {
			if(PreviousMouseMove != Vector3.zero)
				AverageSpeed = (AverageSpeed + Vector3.Distance (Input.mousePosition, PreviousMouseMove))/2;
			PreviousMouseMove = Input.mousePosition;
		}
	}
	/// <summary>
	/// Acts only on Sub chakrams: it detaches them, adds a gravity-free rigidbody if none exists
	/// and copies the Main chakram's lifetime timer so they expire with it.
	/// </summary>
	public void StartFiring(Vector3 FiringVelocity, float Volume, float LevelLivingTimer){
		if (Type == ChakramType.Sub) {
			this.LevelLivingTimer = LevelLivingTimer;
			StartAction = true;
			IsFired = true;
			transform.parent = null;
			if(!rigidbody) {
				gameObject.AddComponent<Rigidbody>();
				rigidbody.useGravity = false;
				rigidbody.isKinematic = false;
			}
			Velocity = transform.forward;
			rigidbody.AddForce(FiringVelocity);
			audio.Stop();
			audio.volume = Volume;
			audio.Play();
			StartFiringEffects ();
		}
	}
	/// <summary>
	/// Near the chakram's screen position, or on the first call, the swipe state resets and
	/// InFiringArea is set. Beyond ThrowSpanDistance the pointer's movement is averaged every 0.02
	/// s, and an average of 2 px or less counts as a stalled swipe, so a release will not throw.
	/// </summary>
	void ProcessInFiringArea(){
		if (Vector3.Distance (ScreenChakramPosition, Input.mousePosition) >= ThrowSpanDistance &&
		    StartMovingFinger) {
			ThrowTimer += Time.deltaTime;
			if(ThrowTimer >= ThrowInterval){
				ThrowingAverageSpeed = (ThrowingAverageSpeed + Vector3.Distance (TouchPreviousPosition, Input.mousePosition))/2;
				ThrowTimer = 0;
				if(ThrowingAverageSpeed <= MinThrowAverageSpeed)
					InFiringArea = false;
				TouchPreviousPosition = Input.mousePosition;
			}
		} else {
			StartMovingFinger = true;
			InFiringArea = true;
			ThrowingAverageSpeed = 0;
			ThrowTimer = 0;
			TouchPreviousPosition = Input.mousePosition;
		}
	}
	void Update () {
		WorldsLevelsController.DebugKeys();
		// A second release after the Main chakram fires launches each Sub along its own forward
		// with StartForce.magnitude times SubPushFactor, such as 5000 times 0.5 giving 2500;
		// IsChildrenFired makes this happen once.
		if (IsFired && Type == ChakramType.Main &&
			!IsChildrenFired &&
			SubChakrams.Length > 0 && 
			Input.GetMouseButtonUp (0)) {
			foreach(Transform T in SubChakrams)
				T.GetComponent<ChakramController>().StartFiring(T.forward * (StartForce.magnitude * SubPushFactor), audio.volume, LevelLivingTimer);
			IsChildrenFired = true;
		}
		if (StartAction && !IsFired) {
			if(EnableDirection) {
				// In direction mode the chakram faces the ray through the pointer; otherwise it is
				// held still at DefaultChakramPosition until thrown.
				Velocity = Camera.main.ScreenPointToRay (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0)).direction.normalized;
				transform.forward = Velocity;
			}
			else {
				rigidbody.velocity = Vector3.zero;
				transform.position = DefaultChakramPosition.position ;
			}
			ProcessInFiringArea ();
			if (Input.GetMouseButtonUp(0)) {
				if(EnableDirection || InFiringArea){
					float ThrowSpeed;
					if(EnableDirection)
						ThrowSpeed = Speed;
					else
						ThrowSpeed = (AverageSpeed / SpanDistance) * Speed;
					if( ThrowSpeed >= MinThrowSpeed){
						Camera.main.animation.Play ("anim");
						StartFiringEffects();
						IsFired = true;
						InFiringArea = false;
						StartMovingFinger = false;
						// Aim is taken from the pointer at the moment of release.
						Velocity = Camera.main.ScreenPointToRay (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0)).direction.normalized;
						transform.forward = Velocity;
						StartForce = transform.forward * (ThrowSpeed >= Speed ? Speed : ThrowSpeed);
						rigidbody.AddForce (StartForce);
						// Volume uses the same ratio capped at 1, so 20 / 8 = 2.5 plays at full
						// volume.
						float Volume = (AverageSpeed / SpanDistance);
						audio.volume = Volume >= 1 ? 1 : Volume;
						audio.Play ();
						if(ChakramIndex >= 0)
						{
							GameObject Options = GameObject.FindGameObjectWithTag(Tags.OptionsMenuTag);
							Options.GetComponent<OptionsController>().ChakramIsFired(ChakramIndex);
						}
					}
				}
			}
		}
	}
	void ProcessChakramRotationSound(){
		if (AnimationWithFlamingEffect && IsFired && AnimationWithFlamingEffect.audio && !ChakramRotationAudioDone) {
			// Spin sound fades linearly over the gravity delay, reaching half its starting volume
			// at half of ApplyGravityInterval; the timer is advanced by
			// HandleChakram_Gravity_FreezeRotation.
			if (ApplyGravityTimer <= ApplyGravityInterval) {
				AnimationWithFlamingEffect.audio.volume = (1 - ApplyGravityTimer / ApplyGravityInterval) * ChakramRotationAudioDefault;
			} else {
				ChakramRotationAudioDone = true;
			}
		}
	} 
	void StartFiringEffects(){
		if(AnimationWithFlamingEffect){
			AnimationWithFlamingEffect.animation.Play();
			if((AnimationWithFlamingEffect.particleSystem != null)){
				AnimationWithFlamingEffect.particleSystem.enableEmission = true;
				AnimationWithFlamingEffect.particleSystem.Play();
			}
			if(AnimationWithFlamingEffect.audio) {
				AnimationWithFlamingEffect.audio.Play();
				// Remembers the starting volume that ProcessChakramRotationSound scales down.
				ChakramRotationAudioDefault = AnimationWithFlamingEffect.audio.volume;
			}
		}
		if(Trail)
			Trail.GetComponent<TrailRenderer>().enabled = true;
		if(FiringParticlesPref) {
			FiringParticlesPref.particleSystem.enableEmission = true;
			FiringParticlesPref.particleSystem.Play ();
		}
		// Removes the first object tagged TransformToFollowTag, then sends ChakramFired through
		// this chakram's own hierarchy.
		GameObject GameObjectToFollow = GameObject.FindGameObjectWithTag(Tags.TransformToFollowTag);
		Destroy (GameObjectToFollow);
		BroadcastMessage ("ChakramFired", gameObject, SendMessageOptions.DontRequireReceiver);
	}
	void Reload () {
		// The lifetime and distance checks can both call Reload in one tick; IsDestroyed makes the
		// second call do nothing. Only a Main chakram asks the game manager for a replacement.
		if (!IsDestroyed) {
			if (Type == ChakramType.Main) {
				GameObject GameManager = GameObject.FindGameObjectWithTag (Tags.GameManagerTag);
				GameManager.GetComponent<GameManagerController> ().CreateChakram ();
			}
			Destroy (gameObject);
			IsDestroyed = true;
		}
	}
	void HandleChakram_Gravity_FreezeRotation(){
		if (IsFired) {
			// For the first ApplyGravityInterval seconds after firing, gravity stays off and the
			// wind force is added each tick; after that gravity is on.
			if(ApplyGravityTimer <= ApplyGravityInterval ){
				rigidbody.useGravity = false;
				ApplyGravityTimer += Time.deltaTime;
				rigidbody.AddForce(WindVelocity);
			}else rigidbody.useGravity = true;
			if(FreezeRotationTimer <= FreezeRotationInterval ){
				// Forces the chakram to face Velocity for FreezeRotationInterval seconds after
				// firing, including directions set by collisions or homing.
				transform.forward = Velocity ;
				FreezeRotationTimer += Time.deltaTime;
			}
		}
	}
	void HandleChakramLiving(){
		if (IsFired) {
			// The chakram is replaced once its lifetime reaches LevelLivingInterval or it flies
			// farther than LevelMaxDistance from its start position.
			if(LevelLivingTimer >= LevelLivingInterval )
				Reload ();
			else LevelLivingTimer += Time.deltaTime;
			if(Vector3.Distance (OriginalPosition, transform.position) > LevelMaxDistance)
				Reload ();
		}
	}
	void FixedUpdate () {
		UpdateAllowedArea ();
		// Nothing here runs until StartAction is set: from Start for a Main chakram, from
		// StartFiring for a Sub.
		if (StartAction) {
			UpdateVelocity ();
			HandleChakramLiving ();
			HandleChakram_Gravity_FreezeRotation ();
			ProcessMagnetoMode ();
			ProcessDirection ();
			ProcessColliderActivation ();
			ProcessChakramRotationSound ();
		}
	}
	void ProcessColliderActivation(){
		if(!collider.enabled) {
			CollisionSilenceTimer += Time.deltaTime;
			if(CollisionSilenceTimer >= SubChakramsCollisionSilience)
				collider.enabled = true;
		}
	}
	void ProcessDirection(){
		if (EnableDirection && IsFired) {
			EnableDirection = false;
			// The "Direction" child is removed once, as soon as the chakram is fired.
			Destroy(transform.Find("Direction").gameObject);
		}
	}
	void OnCollisionEnter (Collision collision) {
		if (IsFired) {
			ContactPoint Contact = collision.contacts[0];
			// Only the first contact is used; the reflected direction is stored for rotation
			// freezing rather than applied to the rigidbody.
			Velocity = Vector3.Reflect (transform.forward, Contact.normal).normalized;
			StartCollisionEffect ();
		}
	}
	void StartCollisionEffect(){
		// At most one explosion per chakram, placed at the flaming effect when there is one.
		if(!IsStartEffects && ExplosionEffectPref){
			IsStartEffects = true;
			if(AnimationWithFlamingEffect !=null)
				Instantiate (ExplosionEffectPref, AnimationWithFlamingEffect.transform.position, AnimationWithFlamingEffect.transform.rotation);
			else 
				Instantiate (ExplosionEffectPref, transform.position, transform.rotation);
		}
	}
	void OnTriggerEnter (Collider c) {
		StartCollisionEffect ();
	}
	void ProcessMagnetoMode(){
		if (EnableMagnetoMode) {
			// With no target selected, the first tracked object within MagnetoRange is chosen;
			// once one is chosen, for ApplyMagnetoInterval seconds the velocity is turned toward
			// it each tick, and then homing switches off for good.
			if(SelectedMagnetoTarget){
				MagnetoTimer += Time.deltaTime;
				if(MagnetoTimer <= ApplyMagnetoInterval){
					// Only the direction changes; the magnitude keeps the current speed.
					Vector3 V1 = (SelectedMagnetoTarget.transform.position - transform.position).normalized * rigidbody.velocity.magnitude;
					rigidbody.velocity = V1;
					Velocity = V1.normalized;
				}else EnableMagnetoMode = false;
			}else{
				foreach(GameObject G in TargetObjects){
					if(G){
						if(Vector3.Distance (transform.position, G.transform.position) <= MagnetoRange){
							SelectedMagnetoTarget = G;
							break;
						}
					}
				}
			}
		}
	}
	public bool IsChakramFired() {
		return IsFired;
	}
	public void SetChakramSelectedIndex(int ChakramIndex){
		this.ChakramIndex = ChakramIndex;
	}
}
