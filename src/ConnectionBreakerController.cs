/*
 * Breaks a structure apart when a chakram's trigger touches it or when an explosion calls
 * StartDestruction. Connection parts get colliders and rigidbodies, are pushed by the hit
 * velocity, scheduled to fade and detached; targets are destroyed; then the structure object
 * itself is destroyed. Scoring runs alongside: a static chain counter awards bonus points on the
 * second and third winning-item hit, and a hit scores normal or power points by speed. A separate
 * timed coroutine makes the object a winning item for a while and reports a catch or a timeout to
 * the options menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConnectionBreakerController : MonoBehaviour
{
    public Transform[] ChildrenObjects;
    public float FadingInterval = 2;
    public float StartFading = 5;


    public GameObject BrokenAudioClipPref;
    public GameObject ParticlePref;


    /// <summary>
    /// Connection parts collected during destruction so they can be unparented before this object
    /// is destroyed.
    /// </summary>
    private ArrayList children = new ArrayList();
    /// <summary>
    /// Static, so the count is shared by every breaker in the scene; each instance's Start and
    /// NewChakramCreated reset it to zero.
    /// </summary>
    private static int HitChainsCount = 0;
    private  int NormalScore = 100;
    private  int PowerScore = 130;
    private  int BonusScore_2Hits = 100;
    private  int BonusScore_3Hits = 200;
    /// <summary>
    /// Hit speed at or above which PowerScore replaces NormalScore, e.g. speed 100 gives 130 points
    /// and speed 50 gives 100.
    /// </summary>
    private float PowerScoreForce = 95;
    private float BagHitForce = 500;
    private float PartHitForce = 50;


    /// <summary>
    /// Cleared by StartDestruction so explosion-driven breaks spawn no crash particles.
    /// </summary>
    private bool PlayDestructionEffect = true;
    public float BagHitAppliedForce = 1f;

    /// <summary>
    /// Set through SetBroken; while true, destruction awards no hit score.
    /// </summary>
    private bool IsBroken;
    /// <summary>
    /// Guards DestructionEngine so a second hit before the deferred Destroy takes effect does
    /// nothing.
    /// </summary>
    private bool IsDestroyed;
    
    private bool WinningItemActive;
    private bool GotTheItem;

    private GameObject ItemEffect;
    public AudioClip WinItemAudioClip;
    public AudioClip TimeOutAudioClip;
    public GameObject DropInEffectPref;
    public GameObject WinItemEffectRef;
    // Use this for initialization
    void Start()
    {
        HitChainsCount = 0;
    }

    void FixedUpdate()
    {
        
    }

    public void SetBroken(bool broken)
    {

        IsBroken = broken;
        if (broken)
        {
            // Once the structure counts as broken, the winning-item effect object is removed.
            Destroy(this.WinItemEffectRef);
        }
    }

    void OnTriggerEnter(Collider Chakram)
    {
       
        if (Chakram.tag == Tags.ChakramTag)
        {
            // The bonus is processed first at the chakram's position; DestructionEngine then uses
            // the chakram's velocity as the push on every part.
            ProcessExtraBonus(Chakram.transform.position);
            DestructionEngine(Chakram.rigidbody.velocity, Chakram.transform);
        }
    }

    

    private void StartCrashingParticleSystem(Transform Chakram)
    {
        GameObject.Instantiate(ParticlePref, Chakram.position, Chakram.rotation);
    }

    /// <summary>
    /// Unparenting the collected parts keeps them alive when this object is destroyed, since Unity
    /// destroys children together with their parent.
    /// </summary>
    private void ReleaseConnectionPartsTransform()
    {
        for (int i = 0; i < children.Count; i++)
        {
            ((Transform)children[i]).parent = null;
        }
    }

    /// <summary>
    /// Turns one connection part into a free physics body scheduled to fade, or destroys it if it
    /// is a target; objects with any other tag are left alone.
    /// </summary>
    private void SetPhysics_RemoveTargets(Transform Child, Vector3 Force)
    {
        if (Child.tag == Tags.ConnectionPartTag)
        {
            GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>().StartFading(Child.gameObject, StartFading, FadingInterval);
            children.Add(Child);
            // A BoxCollider or Rigidbody is added only when missing, then both are forced into a
            // solid, gravity-driven, non-kinematic state.
            if (Child.gameObject.collider == null)
                Child.gameObject.AddComponent<BoxCollider>();
            
            Child.collider.enabled = true;
            Child.collider.isTrigger = false;
            if (Child.gameObject.rigidbody == null)
                Child.gameObject.AddComponent<Rigidbody>();

            Child.rigidbody.useGravity = true;
            Child.rigidbody.isKinematic = false;
            
            // Parts heavier than 1 get an extra downward push scaled by mass, e.g. mass 2 and
            // force (0,0,10) give (0,-1000,10) times BagHitAppliedForce; lighter parts get the
            // force times 50.
            if (Child.rigidbody.mass > 1)
                Child.rigidbody.AddForce((Force + Vector3.down * (Child.rigidbody.mass * BagHitForce)) * BagHitAppliedForce);
            else
                Child.rigidbody.AddForce(Force * PartHitForce);

        }
        else if (Child.tag == Tags.TargetTag)
        {
            Destroy(Child.gameObject);
        }

    }
    /// <summary>
    /// Walks the whole hierarchy under Root depth-first, handling each child before its own
    /// descendants.
    /// </summary>
    private void SetChildrenPhysics_RemoveTargets(Transform Root, Vector3 Force)
    {

        foreach (Transform child in Root)
        {
            SetPhysics_RemoveTargets(child, Force);
            if (child.childCount > 0)
            {
                SetChildrenPhysics_RemoveTargets(child, Force);
            }
        }
    }


   

    /// <summary>
    /// The winning item is checked and the object marked destroyed first; then effects spawn, parts
    /// are freed and released, score is given, and the object is removed last.
    /// </summary>
    private void DestructionEngine(Vector3 Velocity, Transform Trans)
    {
        if (!IsDestroyed)
        {
            
            SettingsController.Vibrate();
            ProcessWinningItem(transform.position);
            IsDestroyed = true;
            GameObject.Instantiate(BrokenAudioClipPref, transform.position, transform.rotation);
            if (PlayDestructionEffect)
            {
                StartCrashingParticleSystem(Trans);

            }
            // Each listed object is handled itself plus all its descendants; with an empty
            // ChildrenObjects, the hierarchy under this transform is processed instead.
            if (ChildrenObjects.Length > 0)
            {
                foreach (Transform obj in ChildrenObjects)
                {

                    SetPhysics_RemoveTargets(obj, Velocity);
                    SetChildrenPhysics_RemoveTargets(obj, Velocity);

                }
            }
            else
            {
                SetChildrenPhysics_RemoveTargets(transform, Velocity);
            }

            ReleaseConnectionPartsTransform();

            // Hit score is given only when the structure is not broken and
            // SettingsController.FindObjectWithTag reports a winning-item tagged object under this
            // transform.
            if (!IsBroken && SettingsController.FindObjectWithTag(transform, Tags.WinningItemTag))
            {

               
                GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>().AddScore((Velocity.magnitude >= PowerScoreForce ? PowerScore : NormalScore), transform.position);


            }

            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Entry point for explosions: no crash particles are spawned, and this object's own position
    /// is used for the bonus.
    /// </summary>
    public void StartDestruction(Vector3 Velocity)
    {
        PlayDestructionEffect = false;
        ProcessExtraBonus(transform.position);
        DestructionEngine(Velocity, transform);
    }

   /// <summary>
   /// Only hits on structures holding a winning-item tagged object count. The second such hit in a
   /// chain adds 100 bonus, the third adds 200, and later hits add nothing.
   /// </summary>
   private void ProcessExtraBonus(Vector3 Position)
   {
       if (SettingsController.FindObjectWithTag(transform, Tags.WinningItemTag))
       {

       
           HitChainsCount++;


           if (HitChainsCount == 2)
               GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>().AddBonusScore(BonusScore_2Hits, Position);
           else if (HitChainsCount == 3)
               GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>().AddBonusScore(BonusScore_3Hits, Position);
       }
   }
   /// <summary>
   /// Restarts the shared chain so the next winning-item hit counts as the first again.
   /// </summary>
   public void NewChakramCreated()
   {
       HitChainsCount = 0;
   }

   void ProcessWinningItem(Vector3 HitPosition)
   {
       if (WinningItemActive)
           GotWinningItem(HitPosition);

   }

   /// <summary>
   /// Claiming the item stops the effect, plays the win clip at the effect's position, spawns the
   /// drop-in effect at the hit point and informs the options menu if one exists. Clearing
   /// WinningItemActive also makes a later LostWinningItem call do nothing.
   /// </summary>
   void GotWinningItem(Vector3 HitPosition)
   {
       if (WinningItemActive)
       {
           GotTheItem = true;
           this.StopCoroutine("SelectedWinningItem");
           
           StopWinningEffectParticleSystem();
               
           WinningItemActive = false;
           if (ItemEffect)
           {
               ItemEffect.audio.Stop();
               AudioSource.PlayClipAtPoint(WinItemAudioClip, ItemEffect.transform.position);
           }
           GameObject.Instantiate(DropInEffectPref, HitPosition, Quaternion.identity);
           GameObject obj = GameObject.FindGameObjectWithTag(Tags.OptionsMenuTag);
           if (obj)
               obj.GetComponent<OptionsController>().GotWinningItem();

       }
   }
   private void StopWinningEffectParticleSystem()
   {
       if (ItemEffect)
       {
           ItemEffect.particleSystem.Clear();
           ItemEffect.particleSystem.enableEmission = false;
           ItemEffect.particleSystem.Stop();

       }
   }
   /// <summary>
   /// Timeout path: the same shutdown as a catch, but without the win clip or drop-in effect, and
   /// the loss is reported to the options menu.
   /// </summary>
   void LostWinningItem()
   {
       if (WinningItemActive)
       {
           GotTheItem = false;
          
           StopWinningEffectParticleSystem();
           WinningItemActive = false;
           if (ItemEffect)
           {
               ItemEffect.audio.Stop();
              
           }
         
         
           GameObject obj = GameObject.FindGameObjectWithTag(Tags.OptionsMenuTag);
           if (obj)
               obj.GetComponent<OptionsController>().LostWinningItem();

       }
   }

   /// <summary>
   /// Starts only if no item is active and an effect object is given. The two waits add up to
   /// WinningItemController.EffectInterval, with the first leaving room for the timeout clip; e.g.
   /// an interval of 10 and a 2-second clip wait 8 seconds, then 2.
   /// </summary>
   public IEnumerator SelectedWinningItem(GameObject ItemEffect)
   {
       if (!WinningItemActive && ItemEffect)
       {

           WinningItemActive = true;
           this.ItemEffect = ItemEffect;
           if (ItemEffect)
           {
               ItemEffect.audio.Play();
               ItemEffect.particleSystem.enableEmission = true;
               ItemEffect.particleSystem.Play();


           }

           yield return new WaitForSeconds(WinningItemController.EffectInterval - TimeOutAudioClip.length);
           if (!GotTheItem && ItemEffect)
           {
               // The warning clip plays at volume 0.06 only if the item was not caught during the
               // first wait.
               AudioSource.PlayClipAtPoint(TimeOutAudioClip, ItemEffect.transform.position, 0.06f);

           }
           yield return new WaitForSeconds(TimeOutAudioClip.length);
           LostWinningItem();

       }
    }
}
