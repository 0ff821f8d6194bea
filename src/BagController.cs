/*
 * Handles hits on a hanging bag. Each chakram trigger hit vibrates and plays a sound. It scores if
 * a winning-item-tagged descendant exists and swaps the texture. After MaxHits hits the bag breaks
 * from its connection and falls under physics, and the game manager fades it. StartDestruction
 * performs the break once, with a given velocity. A static chain counter shared by all bags pays
 * bonuses on the second and third winning bags destroyed. SelectedWinningItem opens a timed prize
 * window that a hit claims, or it expires and tells the options menu.
 */
using UnityEngine;
using System.Collections;

public class BagController : MonoBehaviour {

	public GameObject ConnectionRef;
	public float FadingInterval = 2f;
	public float StartFading = 5f;
	public GameObject HitParticleSystemPref;
	public GameObject OneHitParticlePref;
	public GameObject OnGroundParticlePref;
	public int NormalScore = 20;
	public int PowerScore = 40;
	public int BonusScore_2Hits = 50;
	public int BonusScore_3Hits = 100;
	public float PowerScoreMagnitude = 95;
 	public int MaxHits = 2;
	int ActualHitsCount;
	public float HitAppliedForce = 1;
	public Texture[] HitTexture; 
	bool DoneOnGround;
	public Renderer RendererInChild;
	bool IsDestroyed;
	
	bool IsEnabled = true;
	
	bool WinningItemActive;
    bool GotTheItem;
    GameObject ItemEffect;
 
	public AudioClip WinItemAudioClip;
	public AudioClip TimeOutAudioClip;
	
	public GameObject DropInEffectPref;
	public GameObject WinItemEffectRef;
 	
	/// <summary>
	/// Static, so it is shared by every bag. Any bag's Start or NewChakramCreated zeroes it.
	/// </summary>
	static int HitChainsCount = 0;
	// Use this for initialization
	void Start () {
		HitChainsCount = 0;	
	}
	
	// Update is called once per frame
	void FixedUpdate () {
 	}
	
	void OnCollisionEnter(Collision TerrainMesh)
	{
		// Only the bag's first collision is handled, and all later contacts are ignored.
		if(!DoneOnGround)
		{
			DoneOnGround = true;
			if(TerrainMesh.transform.tag == Tags.ChakramTag)
			{
				ChangeTexture();
			
				if(!audio.isPlaying)
				{
					audio.volume  = 0.7f;
					audio.pitch = 1;
					audio.Play();
				}
			}
			else if(!audio.isPlaying)
			{
				if(TerrainMesh.transform.tag  == Tags.TerrainMeshTag)
				{
					Instantiate(OnGroundParticlePref, TerrainMesh.contacts[0].point+new Vector3(0, 0.3f, 0), Quaternion.identity);
					audio.volume  = 1;
				}
				else
				{
					Instantiate(OneHitParticlePref, TerrainMesh.contacts[0].point+new Vector3(0, 0.3f, 0), Quaternion.identity);
					audio.volume  = 0.2f;
				}
				
				audio.volume  = TerrainMesh.transform.tag  == Tags.TerrainMeshTag ? 1 : 0.2f;
				// A pitch of 0.7 deepens impacts with other objects, while chakram contacts use
				// pitch 1.
				audio.pitch = 0.7f;
				audio.Play();
			}
		}
	}
	public void DisableBagController()
	{
		IsEnabled = false;
	}
	void OnTriggerEnter(Collider Chakram)
	{
		// DisableBagController clears IsEnabled, which stops all chakram handling.
		if(Chakram.transform.tag == Tags.ChakramTag && IsEnabled)
		{
			SettingsController.Vibrate();
 			
 			ProcessWinningItem(Chakram.transform.position);
 
			if(!audio.isPlaying)
			{
				audio.volume  = 0.7f;
				audio.pitch = 1;
				audio.Play();
			}
			
  			// FindObjectWithTag searches all descendants recursively, so a winning-item tag at any
  			// depth lets the hit score.
  			if(SettingsController.FindObjectWithTag(this.transform, Tags.WinningItemTag))
			{
				Vector3 velocity = Chakram.rigidbody.velocity;
				
				GameManagerController GameManager = GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>();
				// A chakram speed of 100 (at least 95) earns PowerScore 40, while a speed of 50
				// earns NormalScore 20.
				GameManager.AddScore( velocity.magnitude >= PowerScoreMagnitude ? PowerScore : NormalScore, Chakram.transform.position);
 			}
			
  			Instantiate(OneHitParticlePref, Chakram.transform.position, Chakram.transform.rotation);
			ChangeTexture();
  
			// With MaxHits 2, the first hit raises the count to 1 and the bag stays. The second
			// raises it to 2 and breaks the bag.
			if(++ActualHitsCount >= MaxHits)
			{
				Transform target = this.transform.FindChild(Tags.TargetTag);
				if(target)
				{
					Destroy(target.gameObject);
				}
				
 				if(WinItemEffectRef != null)
				{
					Destroy(WinItemEffectRef);
				}
				
 				// Without a connection the bag keeps its parent and stays kinematic, and only its
 				// target child and effect are removed.
 				if(ConnectionRef != null)
				{
					ConnectionRef.GetComponent<ConnectionBreakerController>().SetBroken(true);
					this.transform.parent = null;
	 				this.collider.isTrigger = false;
					this.rigidbody.useGravity = true;
					this.rigidbody.isKinematic = false;
					// With mass 1, HitAppliedForce 1 and a chakram velocity of (10,0,0), the force
					// is (10,-500,0).
					this.rigidbody.AddForce((Chakram.rigidbody.velocity+Vector3.down*  ((this.rigidbody.mass*500)))*HitAppliedForce);
 					GameManagerController GameManager = GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>();
 					GameManager.StartFading(gameObject, StartFading, FadingInterval);
				}
			}
		}
	}
	
	void ChangeTexture()
	{
 		if(HitTexture.Length > 0)
		{
			if(renderer)
			{
				// Integer Random.Range excludes its upper bound, so any of the hit textures is chosen.
				renderer.material.mainTexture = HitTexture[Random.Range(0, HitTexture.Length)];
			}
			else if (RendererInChild)
			{
				RendererInChild.material.mainTexture = HitTexture[Random.Range(0, HitTexture.Length)];
			}
		}
	}
	
	public void StartDestruction(Vector3 Velocity)
	{
		// IsDestroyed makes the destruction run once, even if it is requested again.
		if(!IsDestroyed)
		{
			
			
			SettingsController.Vibrate();
			
 			ProcessWinningItem(transform.position);
			
			if(WinItemEffectRef != null)
			{
				Destroy(WinItemEffectRef);
			}
			IsDestroyed = true;
			if(!audio.isPlaying)
			{
				audio.volume  = 0.7f;
				audio.pitch = 1;
				audio.Play();
			}
			
  			if(SettingsController.FindObjectWithTag(this.transform, Tags.WinningItemTag))
			{
				// The full-break score is NormalScore times MaxHits, for example 20×2=40.
				GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>().AddScore(NormalScore*MaxHits, transform.position);
			}
			
			ProcessExtraBonus(transform.position);
			
  			Instantiate(OneHitParticlePref, transform.position, transform.rotation);
			ChangeTexture();
  
			Transform target = this.transform.FindChild(Tags.TargetTag);
			if(target)
			{
				Destroy(target.gameObject);
			}
			
 			 
			// A bag with no connection and zero velocity stays where it is. Otherwise it is
			// released to gravity and pushed by Velocity.
			if(ConnectionRef != null || Velocity.sqrMagnitude > 0)
			{
				this.transform.parent = null;
 				this.collider.isTrigger = false;
				this.rigidbody.useGravity = true;
				this.rigidbody.isKinematic = false;
				this.rigidbody.AddForce(Velocity);
 				GameManagerController GameManager = GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>();
				GameManager.StartFading(gameObject, StartFading, FadingInterval);
			}
			
		}
	}
	
	void ProcessExtraBonus(Vector3 Position)
	{
		if(SettingsController.FindObjectWithTag(this.transform, Tags.WinningItemTag))
		{
			// Counts winning bags destroyed since the last reset. The second pays BonusScore_2Hits
			// (50), the third pays BonusScore_3Hits (100), and later ones pay nothing.
			HitChainsCount++;
			if(HitChainsCount == 2)
			{
				GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>().AddBonusScore(BonusScore_2Hits, Position);
			}
			else if(HitChainsCount == 3)
			{
				GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>().AddBonusScore(BonusScore_3Hits, Position);
			}
		}
		 
	}
	
	public void NewChakramCreated()
	{
			HitChainsCount = 0;
	}
 	
	void ProcessWinningItem(Vector3 HitPosition)
	{
		if(WinningItemActive)
		{
			GotWinningItem(HitPosition);
		}
	}
	
	
	void GotWinningItem(Vector3 HitPosition)
	{
		if(WinningItemActive)
		{
			// Clearing WinningItemActive below makes a second hit and the timer's later
			// LostWinningItem call do nothing.
			GotTheItem = true;
			this.StopCoroutine("SelectedWinningItem");
			
 			StopWinningEffectParticleSystem();
 			WinningItemActive = false;
 			
			if(ItemEffect)
			{
				ItemEffect.audio.Stop();
				AudioSource.PlayClipAtPoint(WinItemAudioClip, ItemEffect.transform.position, 1);
			}
			Instantiate(DropInEffectPref, HitPosition, Quaternion.identity);
			GameObject UI = GameObject.FindGameObjectWithTag(Tags.OptionsMenuTag);
			if(UI)
			{
				UI.GetComponent<OptionsController>().GotWinningItem();
			}
		}
	}
	
	void StopWinningEffectParticleSystem()
	{
		if(ItemEffect)
		{
			ItemEffect.particleSystem.Clear();
			ItemEffect.particleSystem.enableEmission = false;
			ItemEffect.particleSystem.Stop();
		}
	}
	
	void LostWinningItem()
	{
		
 		if(WinningItemActive)
		{
			
			GotTheItem = false;
   			StopWinningEffectParticleSystem();
 			WinningItemActive = false;
  			
			if(ItemEffect)
			{
				ItemEffect.audio.Stop();
 			}
			GameObject UI = GameObject.FindGameObjectWithTag(Tags.OptionsMenuTag);
			if(UI)
			{
				UI.GetComponent<OptionsController>().LostWinningItem();
			}
		}
	}
	
	public IEnumerator SelectedWinningItem(GameObject ItemEffect)
	{
		// Ignored while a window is open or when no effect is given.
		if(!WinningItemActive && ItemEffect)
		{
			WinningItemActive = true;
			this.ItemEffect = ItemEffect;
			
			if(ItemEffect)
			{
				ItemEffect.audio.Play();
				ItemEffect.particleSystem.enableEmission = true;
				ItemEffect.particleSystem.Play();
			}
			
			
 			// The two waits add up to EffectInterval. With an interval of 5 seconds and a 1-second
 			// clip, the warning plays at 4 seconds and the item is lost at 5.
 			yield return new WaitForSeconds(WinningItemController.EffectInterval-TimeOutAudioClip.length);
			
			if(!GotTheItem)
			{
				if(ItemEffect)
				{
					AudioSource.PlayClipAtPoint(TimeOutAudioClip, ItemEffect.transform.position, 0.06f);
				}
			}
			yield return new WaitForSeconds(TimeOutAudioClip.length);
			
			// This does nothing if the item was already claimed.
			LostWinningItem();
		}
	}
}
