/*
 * The talking character's scenes: Loader, Standard and HD (one layout; RecordingButtons reads "HD"
 * in the name) and Menu, whose objects are named after the scenes they load.
 */
using System.Collections;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Standard and HD are registered with the same builder, so both scenes get the identical
    /// layout.
    /// </summary>
    static void RegisterCharacter()
    {
        Engine.AddScene("Loader", Loader);
        Engine.AddScene("Standard", Character);
        Engine.AddScene("HD", Character);
        Engine.AddScene("Menu", Menu);
    }

    static void Loader()
    {
        Build.MainCamera(new Vector3(0, 0, -10));
        GameObject loader = Build.Object("Loader", Vector3.zero, null);
        loader.AddComponent<Animator>().enabled = false;
        Build.Sound(loader, "BoxOpen", 1, false, false);
        // The level names match the scene names registered above, and the two layer-9 boxes sit
        // left and right of centre as children of the loader.
        LevelsLoader levels = loader.AddComponent<LevelsLoader>();
        levels.StandardLevel = "Standard";
        levels.HDLevel = "HD";
        Build.Box("standard", new Vector3(-2.5f, 0, 0), new Vector3(3, 3, 1), loader.transform, 9);
        Build.Box("hd", new Vector3(2.5f, 0, 0), new Vector3(3, 3, 1), loader.transform, 9);
    }

    static void Menu()
    {
        Build.MainCamera(new Vector3(0, 0, -10));
        GameObject menu = Build.Object("Menu", Vector3.zero, null);
        Build.Sound(menu, "MenuSelect", 0.5f, false, false);
        menu.AddComponent<MeinMenu>();
        // Both boxes are on the default layer 0, unlike the layer-8 and layer-9 buttons of the
        // other scenes.
        Build.Box("Loader", new Vector3(-2.5f, 0, 0), new Vector3(3, 2, 1), null, 0);
        Build.Box("MainMenu", new Vector3(2.5f, 0, 0), new Vector3(3, 2, 1), null, 0);
        Build.Object("StartApp", Vector3.zero, null).AddComponent<StartAppBackAndHomePlugin>();
    }

    static AudioSource Voice(GameObject character, string clip)
    {
        // Each voice is a child object named after its clip, at the character's position, with a
        // one-second clip that neither plays on awake nor loops.
        return Build.Sound(Build.Object(clip, character.transform.position, character.transform), clip, 1, false, false);
    }

    // The character stands at the origin, seen from the camera at (0, 1, -6); its parts are on
    // layer 8, the recording and settings buttons on layer 9.
    static void Character()
    {
        Camera camera = Build.MainCamera(new Vector3(0, 1, -6));
        SaveListener listener = camera.gameObject.AddComponent<SaveListener>();
        Build.Sound(camera.gameObject, "record", 1, false, false);
        // The mixer is the main camera's own object, which already holds SaveListener and the
        // record sound; the mixed clip plays from a separate MixPlayer object.
        GameObject mixer = camera.gameObject;
        Mix mix = mixer.AddComponent<Mix>();
        mix.AudioSourceRef = Build.Sound(Build.Object("MixPlayer", Vector3.zero, null), "Mixed", 1, false, false);

        // Before the recording camera, so that the saved quality is set when ImageSeriesCreator starts.
        GameObject settings = Build.Object("Settings", Vector3.zero, null);
        // The recording camera shares the main camera's position, starts disabled and renders into
        // the 320 by 240 texture; the 640 by 480 texture, also with a 16-bit depth buffer, is only
        // handed to the settings.
        GameObject recorder = Build.Object("RecordingCamera", new Vector3(0, 1, -6), null);
        Camera recording = recorder.AddComponent<Camera>();
        recording.enabled = false;
        RenderTexture low = new RenderTexture(320, 240, 16), high = new RenderTexture(640, 480, 16);
        recording.targetTexture = low;

        GameObject body = Build.Object("Character", Vector3.zero, null);
        AudioSource speaker = Build.Sound(body, "Speaker", 1, false, false);
        speaker.pitch = 1.5f;
        // The clip Build.Sound attached is cleared, leaving an empty source with pitch 1.5 that
        // becomes ImageSeriesCreator's mic source below.
        speaker.clip = null;
        Animator anim = body.AddComponent<Animator>();
        string[] states = { "standing", "Idle1", "Idle2", "Idle3", "Idle4", "RightKick1", "RightKick2", "LeftKick1", "LeftKick2", "HeadPunch1", "HeadPunch2", "Fall", "jump", "SlapLeft", "SlapRight" };
        string[] events = { null, "Yawn", "Watch", "Zip", "Rayek", "LegHit", "LegHit", "LegHit", "LegHit", "FacePunsh", "FacePunsh", "FallAngryTalking", "Yahoo", "Slap", "Slap" };
        // States and events run in parallel and the index is the state id: state 5 is RightKick1
        // with event LegHit, and state 0, standing, has none. Ids 49, 60 and 100 are added without
        // an event.
        for (int i = 0; i < states.Length; i++) anim.AddState(i, states[i], events[i]);
        anim.AddState(49, "Listening");
        anim.AddState(60, "Talking");
        anim.AddState(100, "Hello");
        MainCharacter character = body.AddComponent<MainCharacter>();
        character.StartAppApplicationId = "standin-application";
        character.StartAppDeveloperId = "standin-developer";
        character.StartAudio = Voice(body, "Hello");
        // The one-second clip from Voice is replaced by a 2-second Hello clip.
        character.StartAudio.clip = AudioClip.Silent("Hello", 2);
        character.FallAudioSource = Voice(body, "FallAngryTalking");
        character.YawnAudioSource = Voice(body, "Yawn");
        character.SlapAudioSource = Voice(body, "Slap");
        character.FacePunshAudioSource = Voice(body, "FacePunch");
        character.YahooAudioSource = Voice(body, "Yahoo");
        character.ZipAudioSource = Voice(body, "Zip");
        character.Leg_Hit_1_AudioSource = Voice(body, "LegHit1");
        character.Leg_Hit_2_AudioSource = Voice(body, "LegHit2");
        character.WatchAudioSource = Voice(body, "Watch");
        character.ZeenAudioSource = Voice(body, "Zeen");
        character.RayekAudioSource = Voice(body, "Rayek");
        character.saveListener = listener;
        // Base and Choose are empty children at the origin; Choose is shared with
        // CharacterPosition, and Base is the shadow's SetPosition target.
        character.Base = Build.Object("Base", Vector3.zero, body.transform).transform;
        character.Choose = Build.Object("Choose", Vector3.zero, body.transform).transform;
        // Parts are built at world positions, which equal their positions relative to the body,
        // since the body stands at the origin.
        Build.Box("LeftLeg", new Vector3(-0.3f, -0.6f, 0), new Vector3(0.3f, 0.8f, 0.3f), body.transform, 8);
        Build.Box("RightLeg", new Vector3(0.3f, -0.6f, 0), new Vector3(0.3f, 0.8f, 0.3f), body.transform, 8);
        Build.Box("Body", new Vector3(0, 0.4f, 0), new Vector3(0.8f, 1.2f, 0.4f), body.transform, 8);
        Build.Box("LeftArm", new Vector3(-0.7f, 0.5f, 0), new Vector3(0.3f, 1, 0.3f), body.transform, 8);
        Build.Box("RightArm", new Vector3(0.7f, 0.5f, 0), new Vector3(0.3f, 1, 0.3f), body.transform, 8);
        GameObject head = Build.Box("Head", new Vector3(0, 1.4f, 0), new Vector3(0.7f, 0.7f, 0.5f), body.transform, 8);
        // Only the head gets a rigidbody, kinematic so physics does not move it.
        head.AddComponent<Rigidbody>().isKinematic = true;
        body.AddComponent<FallClip>().Head = head.transform;

        GameObject pitch = Build.Object("PitchFix", Vector3.zero, null);
        Build.Sound(pitch, "Speaker", 1, false, false).enabled = false;
        pitch.AddComponent<AndroidPitchProblem>();
        GameObject position = Build.Object("CharacterPosition", Vector3.zero, null);
        CharacterPosition keep = position.AddComponent<CharacterPosition>();
        keep.Character = body.transform;
        keep.Choose = character.Choose;
        GameObject shadow = Build.Visible("Shadow", new Vector3(0, -1, 0), null);
        shadow.AddComponent<SetPosition>().Target = character.Base;

        // The ground's top is at y -1.0, exactly where the leg boxes end, since each leg is
        // centred at -0.6 with height 0.8.
        GameObject ground = Build.Box("Ground", new Vector3(0, -1.2f, 0), new Vector3(6, 0.4f, 6), null, 0);
        ground.collider.isTrigger = true;
        ground.renderer.enabled = true;
        Build.Sound(ground, "GroundHit", 0.5f, false, false);
        GameObject birds = Build.Visible("Birds", new Vector3(0, 2.2f, 0), null);
        birds.renderer.material.mainTexture = Build.Texture("Birds");
        Build.Sound(birds, "Birds", 2.5f, false, true);
        // The same birds object is given to Ground here and to RecordingButtons below.
        ground.AddComponent<Ground>().Birds = birds;

        ImageSeriesCreator creator = recorder.AddComponent<ImageSeriesCreator>();
        creator.RecordingCamera = recording;
        creator.MicAudioSourceRef = speaker;
        creator.listener = listener;

        GameObject buttons = Build.Object("RecordingButtons", Vector3.zero, null);
        buttons.AddComponent<Animator>();
        RecordingButtons recordingButtons = buttons.AddComponent<RecordingButtons>();
        // The main menu name points at the Loader scene.
        recordingButtons.MainMenu = "Loader";
        recordingButtons.TimeOut = Build.Text("TimeOut", new Vector3(0, 2.5f, -3), buttons.transform, "").GetComponent<TextMesh>();
        recordingButtons.Progress = Build.Text("Progress", new Vector3(0, 2.2f, -3), buttons.transform, "").GetComponent<TextMesh>();
        recordingButtons.ErrorMessage = Build.Text("ErrorMessage", new Vector3(0, 1.9f, -3), buttons.transform, "").GetComponent<TextMesh>();
        recordingButtons.ErrorMessage.gameObject.SetActive(false);
        recordingButtons.ProgressContainer = Build.Object("ProgressContainer", Vector3.zero, buttons.transform);
        recordingButtons.ProgressBar = Build.Visible("ProgressBar", new Vector3(0, 2.4f, -3), recordingButtons.ProgressContainer.transform);
        recordingButtons.saveListener = listener;
        recordingButtons.Character = character;
        recordingButtons.Ground = ground;
        recordingButtons.Animations = new Animator[] { anim };
        recordingButtons.Loading = Build.Visible("Loading", new Vector3(0, 1, -4), buttons.transform);
        recordingButtons.Loading.renderer.material.mainTexture = Build.Texture("Loading");
        recordingButtons.Loading.SetActive(false);
        recordingButtons.MainCameraRef = camera;
        recordingButtons.RecordingCameraRef = recording;
        recordingButtons.Birds = birds;
        string[] names = { "Button-Record", "Button-Make", "Button-Cancel", "Button-Play", "Button-Share", "Button-FaceBook" };
        // Six buttons one unit apart from x -2.5 to 2.5 on layer 9; Button-Play, at index 3, lands
        // at x 0.5.
        for (int i = 0; i < names.Length; i++)
            Build.Box(names[i], new Vector3(-2.5f + i, -1.6f, -3), new Vector3(0.8f, 0.4f, 0.1f), buttons.transform, 9);
        // GameObject.Find searches active objects by name, and the Play button was just built,
        // active, under that name.
        recordingButtons.PlayButton = GameObject.Find("Button-Play");

        Animator settingsAnim = settings.AddComponent<Animator>();
        settingsAnim.AddState(0, "off");
        settingsAnim.AddState(1, "on");
        Build.Sound(settings, "SettingsClick", 0.3f, false, false);
        SettingsController quality = settings.AddComponent<SettingsController>();
        Build.Box("settings", new Vector3(2.5f, 2.6f, -3), new Vector3(0.5f, 0.5f, 0.1f), settings.transform, 9);
        // Low and High hold the renderers of their boxes, while Check and UnCheck are Diffuse
        // materials made in code with their own textures.
        quality.Low = Build.Box("low", new Vector3(1.8f, 2.0f, -3), new Vector3(0.6f, 0.4f, 0.1f), settings.transform, 9).renderer;
        quality.High = Build.Box("high", new Vector3(2.6f, 2.0f, -3), new Vector3(0.6f, 0.4f, 0.1f), settings.transform, 9).renderer;
        quality.Check = new Material(Shader.Find("Diffuse"));
        quality.Check.mainTexture = Build.Texture("Check");
        quality.UnCheck = new Material(Shader.Find("Diffuse"));
        quality.UnCheck.mainTexture = Build.Texture("UnCheck");
        // The render camera and both textures are the ones made with the recording camera, whose
        // target starts as the low texture.
        quality.RenderCamera = recording;
        quality.LowRenderTexture = low;
        quality.HighRenderTexture = high;

        Build.Object("StartApp", Vector3.zero, null).AddComponent<StartAppHomePlugin>();
    }
}

// The host's part of the fall clip: while the character is in its Fall state the head lies on the
// ground, as the clip's keyframes would put it.
public class FallClip : MonoBehaviour
{
    public Transform Head;
    /// <summary>
    /// Head's local position as it was at Start, put back whenever the Fall state ends.
    /// </summary>
    Vector3 Standing;
    /// <summary>
    /// Whether the head was last moved to its fallen spot; it starts false, matching a standing
    /// start.
    /// </summary>
    bool Fallen;

    void Start()
    {
        // Head must be assigned before Start; Character sets it in the same statement that adds
        // the component.
        Standing = Head.localPosition;
    }

    void Update()
    {
        // Polled every frame from the Animator on the same object, layer 0; Character adds that
        // Animator before FallClip.
        bool fall = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Fall");
        // The head is written only when the state changes, so it moves once on entering Fall, to
        // one unit right at y -1.1, and once back on leaving. With the head standing at (0, 1.4,
        // 0), entering Fall drops it 2.5 units.
        if (fall != Fallen) Head.localPosition = fall ? new Vector3(1, -1.1f, 0) : Standing;
        Fallen = fall;
    }
}
