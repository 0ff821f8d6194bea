/*
 * Drives a microphone-reactive character through the Animator's "State" integer, "Signal" float
 * and "Eye" float. A sound coroutine reads the mic clip in one-second chunks, gathers time while
 * chunks are loud, and once a quiet chunk follows enough loud time it plays the clip back, feeding
 * a per-window loudness average into "Signal" for lip movement. Update raycasts taps against layer
 * 8 colliders named after body parts to start timed animations, counts repeat taps into a jump,
 * and reads horizontal drags over the head as slaps. Start plays an intro clip before starting the
 * idle, eye, sound and ad coroutines and enabling Update. The flags IsAnimRunning,
 * IsIdleAnimationRunning, IsLipSync and IsDisableLipSync are shared between Update and these
 * coroutines; starting an animation stops the sound coroutine, and Update restarts it once the
 * animation's interval has elapsed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
public class MainCharacter : MonoBehaviour
{


    /// <summary>
    /// A sample whose magnitude reaches this value counts as loud, both when testing chunks and
    /// when measuring lip windows.
    /// </summary>
    public static float MinValue = 0.06f;
    public static int SamplesFrequency = 24000;
    public static int MinHighSamplesCount = 5;
    /// <summary>
    /// MicInterval is the length in seconds of each non-looping mic clip; at 24000 Hz a mono clip
    /// holds 480000 samples.
    /// </summary>
    public static int RecordingInterval = 60;
    public static int MicInterval = 20;
    public string StartAppDeveloperId;
    public string StartAppApplicationId;
    public string PublisherKey;
    public string AdMobUnitId;
    public float AddInterval = 180;
    public AudioSource StartAudio;
    public bool EnableIdleAnimations = true;
    /// <summary>
    /// The sound coroutine is started and stopped by this name, because StopCoroutine(string) only
    /// stops coroutines that were started with the same string.
    /// </summary>
    private string SoundMainCoroutine = "ProcessTestSoundCoroutine";
    public float TestSoundInterval = 1f;
    public static float AudioRecordTimer = 0;
    public static float AudioRecordInterval = 0.2f;
    public static int AudioRecordChunkChannels = 2;
    /// <summary>
    /// Static initializers run in textual order, so the three fields above are already set here:
    /// 0.2 × 24000 × 2 = 9600.
    /// </summary>
    public static int AudioRecordChunkSize = (int)(MainCharacter.AudioRecordInterval * MainCharacter.SamplesFrequency * MainCharacter.AudioRecordChunkChannels);
    /// <summary>
    /// The minimum loud time, in seconds, that must be collected before a quiet chunk triggers
    /// playback. Since loud time grows in steps of TestSoundInterval, one loud chunk is already
    /// enough.
    /// </summary>
    private float AcceptedRecordedSound = 0.3f;
    private string Mic = "Built-in Microphone";
    private string Signal = "Signal";

    /// <summary>
    /// Stays false until the intro coroutine finishes, so Update ignores input during the intro.
    /// </summary>
    bool EnableUpdate = false;

    private float PauseLipSyncInterval = 1;


    private string Standing = "standing";
    private string Listening = "Listening";
    /// <summary>
    /// Each lip window covers 0.05 s of audio: 0.05 × 24000 × channels samples, which is 1200 for a
    /// mono clip.
    /// </summary>
    private float LipSyncInterval = 0.05f;
    private float LipSyncCount = 40;


    private int bufferSize;
    private int numBuffers;
    private static AudioSource Speaker;



    private float ActiveInterval = 8;

    private string Eye = "Eye";
    public int IdleAnimsMax = 4;
    private string State = "State";
    public AudioSource RecordTape;

    private float IdleAnimWaitInterval = 15;

    public float Index1Interval = 9;
    public float Index2Interval = 4.2f;
    public float Index3Interval = 4.35f;
    public float Index4Interval = 4.16f;
    private float[] SamplesToPlay = null;

    private bool UserActive = true;
    
    /// <summary>
    /// These names must match the transforms of the layer 8 colliders that Update's raycast hits.
    /// </summary>
    private string LeftLeg = "LeftLeg";
    private string RightLeg = "RightLeg";
    private string Body = "Body";
    private string Head = "Head";
    private string LeftArm = "LeftArm";
    private string RightArm = "RightArm";

    private float StandingInterval = 0.05f;
    private float DoubleClickInterval = 1;
    public float Index5Interval = 1.0f;
    public float Index6Interval = 1.7f;
    public float Index7Interval = 1.7f;
    public float Index8Interval = 2.2f;
    public float IndexSlapInterval = 0.27f;
    public float HeadIndexInterval = 0.85f;


    public float IndexFallInterval = 6.6f;
    public float IndexJumpInterval = 1.1f;
    float RisingSpeed = 4;
    float DownSpeed = 1.4f;
    float Gravity = 9.8f;
		   
    private float JumpingMaxDistance = 0.2f;
    private bool IsLipSync;
    private bool IsStandingMode;
    private bool IsRising = true;
    private int samplesIndex;

    private int RecordedSoundInterval = 0;
    /// <summary>
    /// Seconds of loud chunks gathered since the last reset. It sets how long playback runs and
    /// feeds GetTrimDelay.
    /// </summary>
    private float HighRecordedSoundInterval = 0;

    /// <summary>
    /// The read position in the current mic clip, counted in interleaved samples. It returns to 0
    /// whenever a new recording starts or the sound coroutine is stopped.
    /// </summary>
    private long index = 0;

    private float delay = 0;
    private bool IsIdleAnimationRunning ;
    private bool StartListening = false;
    private bool StartLipSync;

    public float TrimFactor = 1;
    /// <summary>
    /// Holds state 100 for the intro clip's length, then returns to state 0 and waits one second.
    /// Only then does it start the other coroutines and allow Update to run.
    /// </summary>
    private IEnumerator StartAudioCoroutine()
    {
       
        anim.SetInteger(State, 100);
        StartAudio.Play();
        yield return new WaitForSeconds(StartAudio.clip.length);
        anim.SetInteger(State, 0);
        yield return new WaitForSeconds(1);
        if (EnableIdleAnimations)
        {
            StartCoroutine("CharacterIdleCoroutine"); 
        }
        StartCoroutine("ChangeEyeCoroutine");
        StartCoroutine(SoundMainCoroutine);
        StartCoroutine("ShowAdsCoroutine");
        EnableUpdate = true;
    }
    private bool ReceivedInput =false;
    private float ActiveTimer = 0;

    private Animator anim;

    private int MinState = 0;
    private int MaxState = 0;

    private float StateChangingTimer = 0;
    private float StateChangingInterval = 0;
    private float StandingTimer=0;
    private bool IsAnimSelected = false;

    private bool IsFalling = false;
    private float DoubleClickTimer = 0;
    private int counter = 0;
    private bool IsAnimRunning = false;

    private int ClicksCounter = 0;
    private float AcceleratedSpeed;
    private float JumpingDistance;
    private bool StartJumping = false;
    /// <summary>
    /// Every AddInterval seconds (180 by default) it shows an ad unless lip sync is disabled, and
    /// each pass sets the screen's sleep timeout to NeverSleep again.
    /// </summary>
    private IEnumerator ShowAdsCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(AddInterval);
            if (!IsDisableLipSync)
            {
                AdSystem.showAdd();
            }
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
    }
    /// <summary>
    /// Speaker holds this object's AudioSource so the static GetPitch can read it.
    /// MinAverageDistance is 0.15 inch in pixels: at 160 dpi that is 24, which equals the fallback
    /// used when dpi is unknown. Seeding the previous mouse x keeps the first drag delta from
    /// equalling the whole pointer x.
    /// </summary>
    void Start()
    {
        Speaker = audio;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        AdSystem.InitializeAdds( StartAppApplicationId , StartAppDeveloperId );

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        anim = GetComponent<Animator>();
        DefaultPosition = transform.position;
        MinAverageDistance = Screen.dpi > 0 ? 0.15f * Screen.dpi : 24 ;
        PreviousMouseXPositions = Input.mousePosition.x;
        StartCoroutine("StartAudioCoroutine");
    }

   
    private IEnumerator Test()
    {
        while (true)
        {
            StartMicRecording();
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Builds a new array with the existing samples first and the new ones after. For example, 3
    /// old and 2 new samples give an array of 5, with the new samples at positions 3 and 4. It then
    /// replaces SamplesToPlay and returns true.
    /// </summary>
    private bool AddSamples(float[] samples)
    {
        float[] rSamples = null;
        
        if (SamplesToPlay != null)
        {
            rSamples = new float[this.SamplesToPlay.Length + samples.Length];
        }
        else
        {
            rSamples = new float[samples.Length];
        }
        if (rSamples != null)
        {
            int r = 0, y = 0;
            for (long i = 0; i < rSamples.Length; i++)
            {
                if (SamplesToPlay != null && r < SamplesToPlay.Length)
                {
                    rSamples[i] = SamplesToPlay[r++];
                }
                else
                {
                    rSamples[i] = samples[y++];
                }
            }
            SamplesToPlay = rSamples;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Ends any running capture and destroys the old clip before starting a fresh non-looping
    /// MicInterval-second clip and rewinding index. If Start throws a UnityException, the clip is
    /// left null and index is not reset; the sound loop's null checks then skip its passes.
    /// </summary>
    private void StartMicRecording()
    {
        try
        {
            if (Microphone.IsRecording(this.Mic))
            {
                Microphone.End(Mic);
            }
            Destroy(audio.clip);
            audio.clip = null;
            audio.clip = Microphone.Start(Mic, false, MicInterval, SamplesFrequency);
            index = 0;
        }
        catch (UnityException)
        {
        }
    }
    /// <summary>
    /// Recording is blocked while an idle animation runs, or while a tap animation runs and the
    /// base layer is in neither the standing nor the Listening state. A running tap animation that
    /// has already reached standing does not block it.
    /// </summary>
    private bool CanRecord()
    {
        if ((!anim.GetCurrentAnimatorStateInfo(0).IsName(Standing) && (!anim.GetCurrentAnimatorStateInfo(0).IsName(Listening))) && IsAnimRunning )
        {
            return false;
        }
        else if(IsIdleAnimationRunning) 
        {
            return false;
        }
        return true;
    }
    private IEnumerator ProcessTestSoundCoroutine2()
    {
        yield return null;

        
    }
    private IEnumerator ProcessTestSoundCoroutine()
    {
        // Yields one frame before the first recording starts.
        yield return null;
        StartMicRecording();
        // The chunk size is fixed once from the first clip: 1 s × 24000 × channels, so 24000
        // samples for mono.
        long SamplesCount = (int)(TestSoundInterval * SamplesFrequency * (audio.clip != null ? audio.clip.channels : 1));
        for (; ; )
        {

            // While lip sync is disabled, the loop only polls once a second.
            if (IsDisableLipSync)
            {
                yield return new WaitForSeconds(1);
               continue;
            }
            // When recording is blocked, it drops the loud time and read position and stops the
            // mic. It then checks again after PauseLipSyncInterval and restarts the mic only if
            // recording is now allowed.
            if (!CanRecord())
            {
                index = 0;
                this.HighRecordedSoundInterval = 0;
                if (Microphone.IsRecording(Mic))
                {
                    Microphone.End(Mic);
                }

                yield return new WaitForSeconds(PauseLipSyncInterval);
                if (CanRecord())
                {
                    this.StartMicRecording();
                }
                else
                {
                    continue;
                }
            }
            // Waiting one chunk length gives the mic time to fill the samples about to be read.
            yield return new WaitForSeconds(TestSoundInterval);
            if (!CanRecord() || audio.clip == null)
            {
                continue;
            }
            
                long Counts = 0;
                
            if (audio.clip == null)
            {
                continue;
            }
            try
            {
                // A chunk is read only if it ends before the clip does. For a 480000-sample clip
                // that means index below 456000, so at most 19 chunks are read. After that Counts
                // stays 0, which acts as a quiet chunk.
                if (index + SamplesCount < (audio.clip.samples  * audio.clip.channels))
                {
                    float[] samples = new float[SamplesCount];
                    if (samples == null)
                    {
                        continue;
                    }
                    audio.clip.GetData(samples, (int)index);
                    index += SamplesCount;
                    for (long i = 0; i < SamplesCount; i++)
                    {
                        if (Mathf.Abs(samples[i]) >= MinValue)
                        {
                            Counts++;
                        }
                    }
                    samples = null;
                }
              
            }
            catch (UnityException)
            {
                continue;
            }
          
            
           
            
            // A chunk with fewer than MinHighSamplesCount (5) loud samples is quiet. A quiet chunk
            // after more than AcceptedRecordedSound of loud time leads to playback; otherwise the
            // mic is restarted to discard what was captured.
            if (Counts < MinHighSamplesCount)
            {
                if (this.HighRecordedSoundInterval > AcceptedRecordedSound)
                {
                    if (Microphone.IsRecording(Mic))
                    {
                        Microphone.End(Mic);
                    }
                   if (audio.clip == null)
                    {
                        continue;
                    }
                    // Polls every 0.1 s until the clip is ready to play before starting playback.
                    while (!audio.clip.isReadyToPlay)
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                    // Passes through state 49 for 0.3 s into state 60, with Signal cleared so the
                    // mouth starts closed.
                    anim.SetInteger(State, 49);
                    yield return new WaitForSeconds(0.3f);
                    anim.SetInteger(State, 60);

                   
                    anim.SetFloat(Signal, 0);

                    StartLipSync = true;
                    IsLipSync = true;
                    if (audio.clip == null)
                    {
                        continue;
                    }
                    audio.Play();
                    int lipindex = 0;
                    float LipsElapsedInterval = 0;
                    yield return new WaitForSeconds(delay);
                    if (audio.clip == null)
                    {
                        continue;
                    }

                    int LipsSamplesCount = (int)(LipSyncInterval * SamplesFrequency * audio.clip.channels);
                    bool IsClipLost = false;
                    while (StartLipSync)
                    {
                        // The sum of the loud magnitudes is divided by the whole window length, so
                        // quiet samples pull the value down. It is then scaled by 12 on Android or
                        // iPhone and by 6 elsewhere, and capped at 0.96. Example: 300 samples at
                        // 0.1 in a 1200-sample window give 30 / 1200 = 0.025, then × 6 = 0.15.
                        if (lipindex + LipsSamplesCount < (audio.clip.samples *audio.clip.channels))
                        {
                            float SignalAverage = 0;
                            int LipsCounts = 0;
                            float[] lipsSamples = new float[LipsSamplesCount];
                            audio.clip.GetData(lipsSamples, lipindex);
                            lipindex += LipsSamplesCount;
                            for (long i = 0; i < LipsSamplesCount; i++)
                            {
                                if (Mathf.Abs(lipsSamples[i]) >= MinValue)
                                {
                                    LipsCounts++;
                                    SignalAverage += Mathf.Abs(lipsSamples[i] );
                                }
                            }
                            SignalAverage /= LipsSamplesCount;
                            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                            {
                                SignalAverage *= 12;
                            }
                            else
                            {
                                SignalAverage *= 6;
                            }
                            lipsSamples = null;
                            LipsElapsedInterval += LipSyncInterval ;
                            float max = 0.96f;
                            anim.SetFloat(Signal, SignalAverage >= max ? max : SignalAverage);
                            yield return new WaitForSeconds(LipSyncInterval);
                            if (audio.clip == null)
                            {
                                IsClipLost = true;
                                break;
                            }

                            // Playback stops once elapsed window time reaches the loud time
                            // adjusted for pitch plus a trim delay. For 4 s of loud time at pitch
                            // 1: 4 / 1 + 1.5 = 5.5 s. At pitch 2: 4 × (0.5 × 2) / 2 + 1.5 = 3.5 s
                            // (both with TrimFactor 1).
                            float PlayingInterval = this.HighRecordedSoundInterval;
                            if (audio.pitch > 1)
                            {
                                PlayingInterval = this.HighRecordedSoundInterval * (0.5f * audio.pitch )/2 + GetTrimDelay();
                            }
                            else
                            {
                                PlayingInterval = this.HighRecordedSoundInterval / (audio.pitch) + GetTrimDelay();
                            }
                            if (LipsElapsedInterval >= PlayingInterval)
                            {
                                StartLipSync = false;
                                anim.SetInteger(State, 0);
                                audio.Stop();
                            }
                        }
                        else
                        {
                            // Reaching the end of the clip also ends playback.
                            StartLipSync = false;
                            anim.SetInteger(State, 0);
                            audio.Stop();
                        }
                    }
                    if (IsClipLost)
                    {
                        continue;
                    }
                    
                    // After playback it clears the lip-sync flag and starts a new recording from
                    // zero.
                    IsLipSync = false;
                    RecordedSoundInterval = 0;

                    this.StartMicRecording();
                    index = 0;
                    this.HighRecordedSoundInterval = 0;

                }
                else
                {
                    this.StartMicRecording();
                   
                    index = 0;
                    this.HighRecordedSoundInterval = 0;
                    RecordedSoundInterval = 0;

                }
                // Leaves the Listening state once a quiet chunk has been handled.
                if (StartListening)
                {
                    StartListening = false;
                    anim.SetInteger(State, 0);
                }
            }
            else
            {
                // On the first loud chunk it sets state 49 every 0.1 s until the Listening state
                // is reached or recording is blocked. The second counts only if recording is still
                // allowed. Each later loud chunk adds TestSoundInterval and keeps state 49 set.
                if (!StartListening)
                {
                    StartListening = true;
                    while (!anim.GetCurrentAnimatorStateInfo(0).IsName("Listening") && CanRecord() )
                    {
                        anim.SetInteger(State, 49);
                        yield return new WaitForSeconds(0.1f);
                    }
                   
                    if (CanRecord())
                    {
                        this.HighRecordedSoundInterval += TestSoundInterval;
                    }
                }
                else
                {
                    this.HighRecordedSoundInterval += TestSoundInterval ;
                    
                    anim.SetInteger(State, 49);
                }
                if (audio.clip == null)
                {
                    continue;
                }
            }

        } 
    }
       

    /// <summary>
    /// Maps loud time to a delay: over 10 s gives 3, over 5 s gives 2, over 3 s gives 1.5,
    /// otherwise 1, each multiplied by TrimFactor. For example, 6 s gives 2 × TrimFactor.
    /// </summary>
    private float GetTrimDelay()
    {
        float lTrimDelay = 1;
        if (this.HighRecordedSoundInterval > 10)
        {
            lTrimDelay = 3;
        }
        else if(this.HighRecordedSoundInterval > 5)
        {
            lTrimDelay = 2;
        }
        else if (this.HighRecordedSoundInterval > 3)
        {
            lTrimDelay = 1.5f;
        }

        return lTrimDelay * TrimFactor ;
    }
    /// <summary>
    /// Called from Update every frame. At the end of each ActiveInterval window (8 s), UserActive
    /// records whether any tap arrived during that window, and the record of input is cleared.
    /// </summary>
    private void ActiveCoroutine()
    {
        ActiveTimer += Time.deltaTime;
        if (ActiveTimer >= ActiveInterval)
        {
            ActiveTimer = 0;
            if (ReceivedInput)
            {
                UserActive = true;
            }
            else
            {
                UserActive = false;
            }
            ReceivedInput = false;
        }
    }

    /// <summary>
    /// Once a second it picks a random target in [0, 1] and moves Eye there linearly over about 3
    /// s, in 0.02 s steps of roughly 150 frames each.
    /// </summary>
    private IEnumerator ChangeEyeCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            if (IsDisableLipSync)
            {
                continue;
            }
            float previous = anim.GetFloat(Eye) ;
            float NewEye = UnityEngine.Random.Range(0f, 1f);
            float Timer = 0;
            float InterpInterval = 0.02f;
            float ChangeInterpInterval = 3f;
            while(Timer <= ChangeInterpInterval)
            {
                Timer += InterpInterval;
                float NewValue = previous + Timer/ChangeInterpInterval * (NewEye - previous);
                yield return new WaitForSeconds(InterpInterval);
                anim.SetFloat(Eye, NewValue);
            }
        }
    }
    /// <summary>
    /// Plays idle animations only while the user is inactive and lip sync is enabled. After each
    /// try, or when that condition fails, it waits IdleAnimWaitInterval (15 s).
    /// </summary>
    private IEnumerator CharacterIdleCoroutine()
    {
        while (true)
        {
            if (!UserActive && !this.IsDisableLipSync)
            {
                if (!IsAnimRunning && !IsLipSync)
                {
                    // The int overload of Random.Range excludes its upper bound, so this picks
                    // from 1 to IdleAnimsMax; with the default 4, that is states 1 to 4. A state
                    // with no matching case gets no wait and is cleared at once.
                    int index = UnityEngine.Random.Range(1, IdleAnimsMax + 1);
                    anim.SetInteger(State, index);
                    IsIdleAnimationRunning = true ;
                    switch (index)
                    {
                        case 1:
                            {
                                yield return new WaitForSeconds(Index1Interval);
                                break;
                            }
                        case 2:
                            {
                                yield return new WaitForSeconds(Index2Interval);
                                break;
                            }
                        case 3:
                            {
                                yield return new WaitForSeconds(Index3Interval);
                                break;
                            }
                        case 4:
                            {
                                yield return new WaitForSeconds(Index4Interval);
                                break;
                            }
                    }
                    IsIdleAnimationRunning = false;
                    // Returns to state 0 only if no tap animation or lip sync took over during the
                    // wait.
                    if (!IsAnimRunning && !IsLipSync)
                    {
                        anim.SetInteger(State, 0);
                    }
                }
                
               yield return new WaitForSeconds(IdleAnimWaitInterval);
            }
            else
            {
                yield return new WaitForSeconds(IdleAnimWaitInterval);
            }
        }
        
    }
    /// <summary>
    /// Releasing the mouse over any layer 8 collider during an idle animation ends it. State 0 is
    /// set and a tap animation is marked as running with a 2 s interval, so Update later resets to
    /// standing and restarts the sound coroutine.
    /// </summary>
    bool  IsUserCancelingIdleAnimation()
    {
        if (Input.GetMouseButtonUp(0) && IsIdleAnimationRunning)
        {
            RaycastHit Hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out Hit, float.PositiveInfinity, 1 << 8))
            {
                IsIdleAnimationRunning = false;
                IsAnimRunning = true;
                anim.SetInteger(State, 0); 
                StateChangingInterval = 2;
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }
    /// <summary>
    /// The order matters: activity tracking runs first, then an idle cancel ends the frame, then
    /// disabled lip sync ends the frame. Only after that is one layer 8 raycast made and shared by
    /// the hold and release checks.
    /// </summary>
    void Update()
    {

        if (!EnableUpdate)
        {
            return;
        }
        ActiveCoroutine();
        if (IsUserCancelingIdleAnimation())
        {
            return;
        }
        if (IsDisableLipSync)
        {
            return;
        }
        
        RaycastHit Hit;
        bool HitEvent = Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out Hit, float.PositiveInfinity, 1 << 8);
       // Holding the button over the head tests for a slap on every frame of the hold.
       if (Input.GetMouseButton(0) && IsIdleAnimationRunning == false && HitEvent )
            {

           if (Hit.transform.name == Head)
            {
                CheckFaceSlap();
            }
           }

       
        // Releasing the button over a body part starts that part's animation if none is running.
        if (Input.GetMouseButtonUp(0) && IsIdleAnimationRunning == false && HitEvent)
        {
            if (Hit.transform.name == LeftLeg)
            {
                ReceivedInput = true;
                if (!IsAnimRunning)
                {
                    IsAnimRunning = true;
                     MinState = 7;
                        MaxState = 9;
                        StateChangingTimer = 0;
                        StateChangingInterval = 1.17f;
                        // Leg taps also count toward the double tap in ProcessDoubleClick. While
                        // an animation runs, further leg taps still count unless a fall is
                        // playing.
                        ClicksCounter++;
                        // This returns 7 or 8. The interval comes from Index7Interval or
                        // Index8Interval, replacing the 1.17 set just above.
                        int i = UnityEngine.Random.Range(7, 9);
                        if(i == 7)
                        {
                            StateChangingInterval = Index7Interval;
                        }
                        else
                        {
                            StateChangingInterval = Index8Interval;
                        }
                        StopRecordingCoroutine();
                        anim.SetInteger(State, i);

                
                }
                else
                {
                    if (!IsFalling)
                    {
                        ClicksCounter++;
                    }
                }
            }
            else if (Hit.transform.name == RightLeg)
            {
                ReceivedInput = true;
                if (!IsAnimRunning)
                {
                    MinState = 5;
                    MaxState = 7;
                    StateChangingTimer = 0;
                    IsAnimRunning = true;
                    ClicksCounter++;
                    // This returns 5 or 6, and the interval is chosen to match.
                    int i = UnityEngine.Random.Range(5, 7);
                    if (i == 5)
                    {
                        StateChangingInterval = Index5Interval;
                    }
                    else
                    {
                        StateChangingInterval = Index6Interval;
                    }
                    StopRecordingCoroutine();
                    
                    anim.SetInteger(State, i);
                }
                else
                {
                    if (!IsFalling)
                    {
                        ClicksCounter++;
                    }
                }
            }
            else if (Hit.transform.name == Head)
            {
                if (!IsAnimRunning)
                {
                    StopRecordingCoroutine();
                    IsAnimRunning = true;
                    ReceivedInput = true;
                    MinState = 9;
                    MaxState = 11;

                    StateChangingInterval = HeadIndexInterval;
                    StateChangingTimer = 0;
                    // This returns state 9 or 10.
                    anim.SetInteger(State, UnityEngine.Random.Range(9, 11));
                }
                
            }
            else if (Hit.transform.name == Body)
            {
                if (!IsAnimRunning)
                {
                    MinState = 11;
                    MaxState = 11;

                    StateChangingInterval = IndexFallInterval;
                    StateChangingTimer = 0;
                    IsAnimRunning = true;
                    ReceivedInput = true;
                    // IsFalling stops leg taps from counting toward a jump during the fall.
                    IsFalling = true;
                    anim.SetInteger(State, 11);
                }
                
            }
            else if (Hit.transform.name == LeftArm)
            {
                
            }
            else if (Hit.transform.name == RightArm)
            {
                
            }
        }
        ProcessDoubleClick();
        // When the animation's interval elapses, it resets to standing and restarts the sound
        // coroutine. Stopping it first means only one string-started instance runs.
        if (IsAnimRunning)
        {
            StateChangingTimer += Time.deltaTime;
            if (StateChangingTimer >= StateChangingInterval)
            {
                IsAnimRunning = false;
                IsFalling = false;
                ResetStanding();
                StopRecordingCoroutine();
                StartCoroutine(SoundMainCoroutine);
            }
        }
    }
    float AverageDelta;
    float PreviousMouseXPositions = 0;
    private float MinAverageDistance;
    private Vector3 DefaultPosition;
    /// <summary>
    /// The drag average is sampled at the fixed timestep, not once per frame.
    /// </summary>
    void FixedUpdate()
    {
        UpdateDeltaTouch();
        ProcessJumping();
    }
    private void ResetStanding()
    {
         StandingTimer = 0;
        anim.SetInteger(State, 0);
    }
    /// <summary>
    /// Clicks are counted in fixed one-second windows that reset on the timer, not a sliding
    /// window. Clicks at 0.2 s and 0.7 s trigger a jump, but clicks at 0.9 s and 1.1 s fall in
    /// different windows and do not. Two clicks in a window set IsAnimRunning even if the jump
    /// state is already playing.
    /// </summary>
    private void ProcessDoubleClick()
    {
        DoubleClickTimer += Time.deltaTime;
        if (DoubleClickTimer >= DoubleClickInterval)
        {
            DoubleClickTimer = 0;
            ClicksCounter = 0;
        }
        else
        {
            if (ClicksCounter >= 2)
            {
                IsAnimRunning = true;
                ClicksCounter = 0;
                if (!anim.GetCurrentAnimatorStateInfo(0).IsName("jump"))
                {
                    MinState = 12;
                    MaxState = 12;

                    StateChangingInterval = IndexJumpInterval;
                    StateChangingTimer = 0;
                    anim.SetInteger(State, 12);
                    this.StartJumping = true;
                }
               
            }
        }
    }
    public Transform Base;
    public Transform Choose;
    private void ProcessJumping()
    {
    }
    /// <summary>
    /// Stops the sound coroutine by name and rewinds the read index; the microphone itself is not
    /// ended here.
    /// </summary>
    private void StopRecordingCoroutine()
    {
            this.StopCoroutine(SoundMainCoroutine);
            index = 0;
    }
    /// <summary>
    /// A drag to the left past MinAverageDistance sets state 13, and a drag to the right sets state
    /// 14, unless that slap state is already playing. The timing fields are reset in either case,
    /// which extends the current slap.
    /// </summary>
    private void CheckFaceSlap()
    {
        if (AverageDelta <= -MinAverageDistance)
        {
            
            MinState = 9;
            MaxState = 11;
            StateChangingInterval = IndexSlapInterval;
            StateChangingTimer = 0;
            if (!anim.GetCurrentAnimatorStateInfo(0).IsName("SlapLeft"))
            {
                IsAnimRunning = true;
                StopRecordingCoroutine();
                anim.SetInteger(State, 13);
            }
        }
        else if(AverageDelta >= MinAverageDistance)
        {
            MinState = 9;
            MaxState = 11;
            StateChangingInterval = IndexSlapInterval;
            StateChangingTimer = 0;
            if (!anim.GetCurrentAnimatorStateInfo(0).IsName("SlapRight"))
            {
                IsAnimRunning = true;
                StopRecordingCoroutine();
                anim.SetInteger(State, 14);
            }
            
        }
    }
    /// <summary>
    /// Each call halves the old average and adds half of the new x movement. Two moves of 40 px
    /// starting from 0 give 20, then 30.
    /// </summary>
    private void UpdateDeltaTouch()
    {
        AverageDelta = ((Input.mousePosition.x- this.PreviousMouseXPositions) + AverageDelta )/ 2;
        PreviousMouseXPositions = Input.mousePosition.x;
    }
    public AudioSource FallAudioSource;
    /// <summary>
    /// These public methods each play their assigned AudioSource. An unassigned field throws a
    /// NullReferenceException when its method is called.
    /// </summary>
    public void FallAngryTalking()
    {
        FallAudioSource.Play();
    }
    public AudioSource YawnAudioSource;
    public void Yawn()
    {
        YawnAudioSource.Play();
    }
    public AudioSource SlapAudioSource;
    public void Slap()
    {
        SlapAudioSource.Play();
    }
    public AudioSource FacePunshAudioSource;
    public void FacePunsh()
    {
       FacePunshAudioSource.Play();
    }
    public AudioSource YahooAudioSource;   
    public void Yahoo()
    {
        YahooAudioSource.Play();
    }
    public AudioSource ZipAudioSource;
    public void Zip()
    {
        ZipAudioSource.Play();
    }
    public AudioSource Leg_Hit_1_AudioSource;
    public AudioSource Leg_Hit_2_AudioSource;
    public void LegHit()
    {
        // Random.Range(0, 2) returns 0 or 1, so each leg-hit sound plays about half the time.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            Leg_Hit_1_AudioSource.audio.Play();
        }
        else
        {
            Leg_Hit_2_AudioSource.audio.Play();
        }
    }
    public AudioSource WatchAudioSource;
    public void Watch()
    {
        WatchAudioSource.Play();
    }
    public AudioSource ZeenAudioSource;
    public void Zeen()
    {
    }

    public AudioSource RayekAudioSource;
    public void Rayek()
    {
        RayekAudioSource.Play();
    }

    /// <summary>
    /// Stops playback and the intro and ends the mic. The flag pauses the sound loop, eye changes,
    /// idle animations, ads and Update's tap handling.
    /// </summary>
    public void DisableLipSync()
    {
        audio.Stop();
        this.StartAudio.Stop();
        this.IsDisableLipSync = true;
        Microphone.End(Mic);
    }
    /// <summary>
    /// Only clears the flag. The sound loop notices within its one-second poll.
    /// </summary>
    public void EnableLipSync()
    {
        this.IsDisableLipSync = false;
    }

    public SaveListener saveListener;

    public GUISkin Skin;
    private bool IsDisableLipSync;

    public GameObject DefaultCharacter;
    public GameObject RenderCharacter;
    private ArrayList SoundChunksList;
    private int TotalRecordedSoundSamples;
    private int sIndex;

    private bool IsRecordingState = false;
    private bool StartRecordingAudio = false;
    /// <summary>
    /// Because it is not named OnGUI, Unity does not call it as a GUI callback. Its buttons start
    /// frame and audio capture, build output, preview or cancel, and most of them switch the
    /// Animator off or on.
    /// </summary>
    private void OnGUItemp()
    {


        GUI.skin = this.Skin;
        if (GUI.Button(new Rect(0, 0, 100, 200), ImageSeriesCreator.GetCurrentStateCapturedFramesCount().ToString()))
        {
            saveListener.StartRecording();
            IsDisableLipSync = false;
            anim.enabled = true;
            ImageSeriesCreator.StartStateFramesRecording();
            IsRecordingState = true;
        }

        
        if (GUI.Button(new Rect(0 + 230, 0, 100, 200), "make" +((IsDisableLipSync? ""+ ImageSeriesCreator.GetCurrentStoredFramesCount(): ""))))
        {
            saveListener.StopRecordingAndMakeRecordingAudioAndFile();
            anim.enabled = false;
            WaitForRecordingStatus();
            ImageSeriesCreator.MakeVideo();
        }
        if (GUI.Button(new Rect(0 +340, 0, 100, 200), "direct" ))
        {
            anim.enabled = false;
            WaitForRecordingStatus();
            ImageSeriesCreator.StartFFmpegForAndroid(true);
        }
        if (GUI.Button(new Rect(0 + 230, 0 + 250, 100, 200), "preivew"))
        {
            saveListener.StopRecordingAndMakeRecordingAudioAndFile();
            anim.enabled = false;
            WaitForRecordingStatus();
            ImageSeriesCreator.StartFramesPreview();
        }

        if (GUI.Button(new Rect(0, 0 + 300, 100, 200), "cancel"))
        {
            saveListener.StopRecordingAndMakeRecordingAudioAndFile();
            IsDisableLipSync = false;
            anim.enabled = true;
            ImageSeriesCreator.CancelRecording();
            IsRecordingState = false;
        }
        if (IsDisableLipSync)
        {
            GUI.Button(new Rect(0 , 500, 400 , 50), "isRu:"+ ImageSeriesCreator.IsRunning() + " isEn" + ImageSeriesCreator.IsEncodedSuccessfully());
        }
        GUI.skin = null;
    }
    /// <summary>
    /// Pauses the sound loop through the disable flag and ends the mic.
    /// </summary>
    private void WaitForRecordingStatus()
    {
        IsDisableLipSync = true;
        Microphone.End(Mic);
    }
    /// <summary>
    /// Sets the enabled flag on every renderer of the target and of its children.
    /// </summary>
    private void SetVisible(GameObject Target, bool visible)
    {
        Renderer[] Renderers = Target.GetComponentsInChildren<Renderer>();
        foreach (Renderer it in Renderers)
        {
            it.enabled = visible;
        }
    }
    void ProcessRecordingTap()
    {
    }

    private void UpdateAndSaveRecordTape()
    {
    }

    /// <summary>
    /// On pause it stops the sound coroutine and the mic. On resume it clears the disable flag and
    /// stops the coroutine before starting it again, so only one instance runs.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        Debug.Log("uniy is pause :" + pause);
        
        if (pause)
        {
            this.StopCoroutine(SoundMainCoroutine);
            Microphone.End(Mic);
        }
        else
        {
            EnableLipSync();
            this.StopCoroutine(SoundMainCoroutine);
            this.StartCoroutine(SoundMainCoroutine);
        }
    }
    /// <summary>
    /// Reads the static Speaker, which is set in Start; before Start runs it is null.
    /// </summary>
    public static float GetPitch()
    {
        return MainCharacter.Speaker.pitch;
    }

}



/// <summary>
/// A holder for a single array of audio samples.
/// </summary>
class SoundSamplesContainer
{
    public float[] Samples;

}
