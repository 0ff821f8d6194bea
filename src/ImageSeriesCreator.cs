/*
 * Records a gameplay clip and hands it to an Android encoder. While recording, CaptureFramesStates
 * snapshots the pose of every active object and whether each renderer is enabled, into frames at
 * FramesPerSecond, until MaxPendingFrames is reached. Preview replays those snapshots in Update
 * with the recorded sound. MakeVideo then restores one snapshot per frame in LateUpdate, and
 * OnPostRender saves the rendered result as a numbered PNG and frees the snapshot. When every
 * snapshot is written, StartEncoder passes paths and a frame rate to the Java class. Almost all
 * state is static and shared by every instance and the static entry points.
 */
using UnityEngine;
using System;

public class ImageSeriesCreator : MonoBehaviour
{
    static AudioSource MicAudioSource;
    public AudioSource MicAudioSourceRef;
    public SaveListener listener;

    static bool grabStates = false;
    static int count;
    static string ImagesPath, ImagesPattern, AudioInput, OutPutVideoPath, GalleryPath;
    static string ImageFormat = ".png";
    static string TalkingGuy = "TalkingArabs";
    /// <summary>
    /// Start overwrites this with 30 before any interval or capacity is derived from it.
    /// </summary>
    static int FramesPerSecond = 20;

    public Camera RecordingCamera;
    static Camera RecordingCameraRef;
    static RenderTexture RenderTextureRef;

    static int PreviewFrameIndex = 0;
    static float PreviewFrameTimer = 0, PreviewFrameInterval;
    static bool IsAudioPlayed = false;
    static WWW SoundFile;
    static SaveListener RecordedListener;

    /// <summary>
    /// Handshake flag: ProcessEnterCreationMode sets it after applying a snapshot and OnPostRender
    /// clears it after writing that frame, so only one snapshot is applied per rendered frame.
    /// </summary>
    static bool IsStoringFrame = false;
    static int FrameToStoreIndex = 0;
    static int AlreadyStoredFramesIndex = 0;

    static bool IsPreview = false;
    static int DefaultCaptureFrameRate;
    static bool StartAudioRecording = false;

    static bool EnterCreationMode = false;
    static bool IsOffScreenDone = false;

    /// <summary>
    /// MaxPendingFrames is the capacity of frames; FrameInterval is the seconds between snapshots.
    /// </summary>
    static int MaxPendingFrames, CapturedFramesCount;
    static float FrameInterval, FrameTimer;

    static FrameData[] frames;
    /// <summary>
    /// CurrentFrameStateIndex counts the snapshots captured so far and is the next free slot in
    /// frames.
    /// </summary>
    static int CurrentFrameStateIndex, StoredFrames;

    private int post;

    // Use this for initialization
    void Start()
    {
        RecordingCameraRef = this.GetComponent<Camera>();
        RenderTextureRef = RecordingCameraRef.targetTexture;

        MicAudioSource = this.MicAudioSourceRef;
        RecordedListener = this.listener;

        FramesPerSecond = 30;

        // If RecordingInterval were 10, capacity would be 10 × 30 = 300 snapshots, taken about
        // every 0.033 s.
        MaxPendingFrames = MainCharacter.RecordingInterval * FramesPerSecond;
        CapturedFramesCount = 0;
        FrameInterval = 1f / FramesPerSecond;
        FrameTimer = 0;
        
        PreviewFrameInterval = 1f / FramesPerSecond;

        // Allocated once; later recordings reuse the array, and ResetSettings only rewinds the
        // indices.
        frames = new FrameData[MaxPendingFrames];
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // LateUpdate runs after every Update, so snapshots catch objects after they have moved
        // this frame, and restored poses are in place before the camera renders.
        CaptureFramesStates();

        ProcessEnterCreationMode();
    }

    void Update()
    {
        ProcessPreviewState();
    }

    private static void ProcessPreviewState()
    {
        // Nothing happens until at least one snapshot exists.
        if (CurrentFrameStateIndex > 0)
        {
            if (IsPreview)
            {
                // The recorded sound starts only once per preview run.
                if (!IsAudioPlayed)
                {
                    IsAudioPlayed = true;
                    RecordedListener.PlayRecordedSound();
                }

                PreviewFrameTimer += Time.deltaTime;
                // The timer is reset to 0 rather than reduced by the interval, so any time past
                // the interval is dropped.
                if (PreviewFrameTimer >= PreviewFrameInterval)
                {
                    PreviewFrameTimer = 0;
                    SetFrameState(PreviewFrameIndex++);
                    // The preview runs to frames.Length, the full capacity, even when fewer were
                    // captured; SetFrameState skips empty slots.
                    if (PreviewFrameIndex >= frames.Length)
                    {
                        IsPreview = false;
                        RecordedListener.Clean();
                    }
                }
            }
            else
            {
                // Outside preview, the playback state is rewound so the next preview starts from
                // snapshot 0 with fresh audio.
                IsAudioPlayed = false;
                PreviewFrameTimer = 0;
                PreviewFrameIndex = 0;
                SoundFile = null;
            }
        }
    }

    private static void CaptureFramesStates()
    {
        if (grabStates)
        {
            // Capture stops itself when the array is full.
            if (CurrentFrameStateIndex < MaxPendingFrames)
            {
                FrameTimer += Time.deltaTime;
                if (FrameTimer >= FrameInterval)
                {
                    FrameTimer = 0;
                    FrameData State = new FrameData();

                    // FindObjectsOfType returns only active objects, so inactive ones are neither
                    // recorded nor restored.
                    State.TargetObject = FindObjectsOfType<GameObject>();
                    State.Position = new Vector3[State.TargetObject.Length];
                    State.LocalPosition = new Vector3[State.TargetObject.Length];
                    State.Rotation = new Quaternion[State.TargetObject.Length];
                    State.LocalRotation = new Quaternion[State.TargetObject.Length];
                    State.Renderers = FindObjectsOfType<Renderer>();
                    State.RenderersState = new bool[State.Renderers.Length];
                    for (int i = 0; i < State.Renderers.Length; i++)
                        State.RenderersState[i] = State.Renderers[i].enabled;

                    for (int i = 0; i < State.TargetObject.Length; i++)
                    {
                        State.Position[i] = State.TargetObject[i].transform.position;
                        State.Rotation[i] = State.TargetObject[i].transform.rotation;
                        // Local pose is stored only for parented objects; roots keep zero local
                        // values, and SetFrameState uses their world pose instead.
                        if (State.TargetObject[i].transform.parent != null)
                        {
                            State.LocalPosition[i] = State.TargetObject[i].transform.localPosition;
                            State.LocalRotation[i] = State.TargetObject[i].transform.localRotation;
                        }
                    }

                    frames[CurrentFrameStateIndex] = State;
                    CurrentFrameStateIndex++;
                }
            }
            else
            {
                grabStates = false;
                Debug.Log("frames done");
            }
        }
    }

    private static void SetFrameState(int frameIndex)
    {
        if (frames[frameIndex] != null)
        {
            if (frames[frameIndex].TargetObject != null)
            {
                int Index = 0;
                // Index advances even for destroyed objects so it stays aligned with the parallel
                // Position and Rotation arrays.
                foreach (GameObject Object in frames[frameIndex].TargetObject)
                {
                    if (Object != null)
                    {
                        // The parent is checked at replay time, so an object reparented since
                        // capture uses the other pose set.
                        if (Object.transform.parent == null)
                        {
                            Object.transform.position = frames[frameIndex].Position[Index];
                            Object.transform.rotation = frames[frameIndex].Rotation[Index];
                        }
                        else
                        {
                            Object.transform.localPosition = frames[frameIndex].LocalPosition[Index];
                            Object.transform.localRotation = frames[frameIndex].LocalRotation[Index];
                        }
                    }

                    Index++;
                }
            }

            // Restores each renderer's enabled flag by index from RenderersState.
            if (frames[frameIndex].Renderers != null)
                for (int i = 0; i < frames[frameIndex].Renderers.Length; i++)
                    frames[frameIndex].Renderers[i].enabled = frames[frameIndex].RenderersState[i];
        }
    }

    private static void ProcessEnterCreationMode()
    {
        if (EnterCreationMode)
        {
            if (FrameToStoreIndex < CurrentFrameStateIndex)
            {
                // Applies the next snapshot only after OnPostRender has written the previous frame
                // and advanced FrameToStoreIndex.
                if (!IsStoringFrame)
                {
                    SetFrameState(FrameToStoreIndex);
                    IsStoringFrame = true;
                }
            }
            else
            {
                // Once every captured snapshot has been rendered, the camera is turned off and the
                // encoder is started.
                EnterCreationMode = false;
                RecordingCameraRef.enabled = false;
                StartEncoder();
            }
        }
    }

    private static void CleanFilesFrames()
    {
        // Deletes every .png directly in persistentDataPath, not only files this class wrote.
        System.IO.DirectoryInfo Dir = new System.IO.DirectoryInfo(Application.persistentDataPath + "/");
        System.IO.FileInfo[] FilesInfo = Dir.GetFiles("*.png");

        foreach (System.IO.FileInfo Info in FilesInfo)
        {
            if (Info.Exists)
                Info.Delete();
        }
    }

    public static void SetInformation()
    {
        DateTime DT = DateTime.Now;

        AudioInput = Application.persistentDataPath + "/fileinput.wav";
        ImagesPath = Application.persistentDataPath + "/image";
        // The %d pattern matches the numbered file names OnPostRender writes (image0.png,
        // image1.png, …).
        ImagesPattern = Application.persistentDataPath + "/image%d.png";

        AndroidJavaClass AJC = AndroidJC.GetInterface();

        GalleryPath = AJC.GetStatic<string>("ExternalStorage");
        AJC.SetStatic<string>("ImagesPattern", ImagesPattern);
        System.IO.Directory.CreateDirectory(GalleryPath + "/" + TalkingGuy);
        string Separator = "-";
        // The file name joins the current second, minute, hour, day, month and year with "-"
        // inside the TalkingGuy folder under the external storage path read from Java.
        OutPutVideoPath = GalleryPath + "/" + TalkingGuy + "/" + TalkingGuy + DT.Second + Separator + DT.Minute + Separator + DT.Hour + Separator + DT.Day + Separator + DT.Month + Separator + DT.Year + ".mp4";
        AJC.SetStatic<string>("VideoOutput", OutPutVideoPath);
    }

    /// <summary>
    /// Rewinds all counters; slots in frames are not cleared here and are overwritten by new
    /// captures.
    /// </summary>
    private static void ResetSettings()
    {
        FrameTimer = 0;
        CapturedFramesCount = 0;
        StoredFrames = 0;
        CurrentFrameStateIndex = 0;
        FrameToStoreIndex = 0;
        AlreadyStoredFramesIndex = 0;
        count = 0;
    }

    /// <summary>
    /// Stops capture and rendering; playback begins on the next Update if any snapshot exists.
    /// </summary>
    public static void StartFramesPreview()
    {
        IsStoringFrame = false;
        EnterCreationMode = false;
        grabStates = false;
        IsPreview = true;
    }

    /// <summary>
    /// Begins a new capture at slot 0, overwriting earlier snapshots as new ones arrive.
    /// </summary>
    public static void StartStateFramesRecording()
    {
        IsOffScreenDone = false;
        IsStoringFrame = false;
        EnterCreationMode = false;
        IsPreview = false;

        ResetSettings();

        grabStates = true;
        StartAudioRecording = true;
    }

    private static void ProcessAudioRecording()
    {
    }

    /// <summary>
    /// Stops every mode, discards all snapshots and deletes the PNG files; it depends on Start
    /// having set RecordingCameraRef.
    /// </summary>
    public static void CancelRecording()
    {
        IsOffScreenDone = false;
        count = 0;
        IsPreview = false;
        StartAudioRecording = false;
        grabStates = false;
        RecordingCameraRef.enabled = false;
        EnterCreationMode = false;
        CleanPendingFrames();
        CleanFilesFrames();
    }

    public static bool IsOffScreenRenderingDone()
    {
        return IsOffScreenDone;
    }

    public static string GetVideoOutputPath()
    {
        return OutPutVideoPath;
    }

    /// <summary>
    /// Both indices return to 0 and old PNGs are deleted, so rendering starts from the first
    /// captured snapshot and writes image0.png onward. Snapshots must still be present, which
    /// preview leaves intact.
    /// </summary>
    public static string MakeVideo()
    {
        IsOffScreenDone = false;
        SetInformation();
        count = 0;
        IsPreview = false;
        StartAudioRecording = false;
        FrameToStoreIndex = 0;
        AlreadyStoredFramesIndex = 0;
        RecordingCameraRef.enabled = true;
        grabStates = false;
        EnterCreationMode = true;
        CleanFilesFrames();
        return OutPutVideoPath;
    }

    public static float StateRecordingProgress()
    {
        // Capture progress from 0 to 1, for example 150 / 300 = 0.5.
        return (float)CurrentFrameStateIndex / MaxPendingFrames;
    }

    public static int StateRecordingCurrentFrame()
    {
        return FrameToStoreIndex;
    }

    public static int GetMaxFramesCount()
    {
        return MaxPendingFrames;
    }

    public static int GetTotalCapturedFramesCount()
    {
        return CurrentFrameStateIndex;
    }

    private static void StartEncoder()
    {
        StartFFmpegForAndroid(true);
        // Rendering is reported as done once the encoder thread has been requested.
        IsOffScreenDone = true;
    }

    public static bool StartFFmpegForAndroid(bool HasAudio)
    {
        AndroidJavaClass AJC = AndroidJC.GetInterface();

        if (AJC != null)
        {
            // Frame rate is the number of frames stored divided by the recorded sound's play
            // length, for example 300 frames over 12 s gives 25.00.
            float FPS = ((float)GetCurrentStoredFramesCount() / SaveListener.PlayInterval());

            AJC.SetStatic<string>("FramesPerSecond", FPS.ToString("0.00"));
            AJC.SetStatic<string>("TargetFramesPerSecond", FramesPerSecond.ToString());
            AJC.SetStatic<string>("AudioInput", SaveListener.GetRecordPath());

            AJC.CallStatic("StartRecordingThread");
        }

        // Returns false on both paths.
        return false;
    }

    public static bool IsRunning()
    {
        AndroidJavaClass AJC = AndroidJC.GetInterface();
        // Reads a static boolean from the Java interface class; IsEncodedSuccessfully does the
        // same with the "IsEncodded" field.
        return AJC.GetStatic<bool>("IsRunning");
    }

    public static bool IsEncodedSuccessfully()
    {
        AndroidJavaClass AJC = AndroidJC.GetInterface();
        return AJC.GetStatic<bool>("IsEncodded");
    }

    public static int GetCurrentStateCapturedFramesCount()
    {
        return CurrentFrameStateIndex;
    }

    public static int GetCurrentStoredFramesCount()
    {
        return FrameToStoreIndex;
    }

    private static void CleanPendingFrames()
    {
        // Empties every slot up to capacity so the snapshots can be collected.
        for (int i = 0; i < MaxPendingFrames; i++)
            if (frames[i] != null)
            {
                frames[i].data = null;
                frames[i].texture = null;
                frames[i].TargetObject = null;
                frames[i].Position = null;
                frames[i].Rotation = null;
                frames[i] = null;
            }
    }

    private static void StorePendingFrames()
    {
        for (int i = 0; i <= CurrentFrameStateIndex; i++)
        {
            System.IO.File.WriteAllBytes(ImagesPath + i + ImageFormat, frames[i].data);
        }

        CleanPendingFrames();
    }

    /// <summary>
    /// Runs after this object's camera renders; while a snapshot is pending, the render texture
    /// area is read into a texture, PNG-encoded and written.
    /// </summary>
    public void OnPostRender()
    {
        if (IsStoringFrame)
        {
            FrameTimer = 0;
            Texture2D MyTexture2D = new Texture2D(RenderTextureRef.width, RenderTextureRef.height, TextureFormat.RGB24, false);

            if (MyTexture2D)
            {
                MyTexture2D.ReadPixels(new Rect(0, 0, RenderTextureRef.width, RenderTextureRef.height), 0, 0);
                MyTexture2D.Apply();
                byte[] PNG_Data = MyTexture2D.EncodeToPNG();
                DestroyImmediate(MyTexture2D);
                MyTexture2D = null;

                if (PNG_Data != null)
                {
                    // AlreadyStoredFramesIndex advances only on success, so file numbers stay
                    // contiguous for the %d pattern even when a frame is missed.
                    System.IO.File.WriteAllBytes(ImagesPath + AlreadyStoredFramesIndex + ImageFormat, PNG_Data);
                    AlreadyStoredFramesIndex++;
                }
                else
                    Debug.Log("missed frame");

                PNG_Data = null;
            }
            else
                Debug.Log("missed frame");

            // The applied snapshot is released right after use, so a second MakeVideo would have
            // no data for it.
            if (frames[FrameToStoreIndex] != null)
            {
                frames[FrameToStoreIndex].TargetObject = null;
                frames[FrameToStoreIndex].LocalPosition = null;
                frames[FrameToStoreIndex].Position = null;
                frames[FrameToStoreIndex].Rotation = null;
                frames[FrameToStoreIndex].LocalRotation = null;
                frames[FrameToStoreIndex] = null;
            }

            // Advances even after a missed frame, so it counts attempts; StartFFmpegForAndroid
            // uses it for the frame rate.
            FrameToStoreIndex++;

            IsStoringFrame = false;
        }
    }
}

/// <summary>
/// One captured frame: TargetObject lines up by index with Position, Rotation and their local
/// forms, and Renderers lines up with RenderersState.
/// </summary>
class FrameData
{
    public byte[] data;
    public Texture2D texture;
    public GameObject[] TargetObject;
    public Quaternion[] Rotation;
    public Vector3[] Position;
    public Quaternion[] LocalRotation;
    public Vector3[] LocalPosition;
    public bool[] RenderersState;
    public Renderer[] Renderers;
}
