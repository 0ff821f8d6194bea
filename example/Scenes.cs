/*
 * The scenes the scripts load, each built in code with just the objects, names, tags, layers and
 * fields that its scripts look up.
 */
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The MainMenu builder is passed as a delegate and is not run here. The other two calls
    /// register the remaining scenes. Host calls this after Engine.Reset and before checking
    /// HasScene, so a scene name given on the command line is only found once this has run.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("MainMenu", MainMenu);
        RegisterChakramGame();
        RegisterCharacter();
    }

    // The ring of seven worlds around the controller, the settings and link buttons on layer 8,
    // the social buttons on layer 9 and the music.
    static void MainMenu()
    {
        Camera camera = Build.MainCamera(new Vector3(0, 0, -12));
        Build.Clip(camera.gameObject, "CameraZoom", 1.5f);

        Music("MenuMusic").AddComponent<OneInstanceController>();

        GameObject worlds = Build.Object("Worlds", Vector3.zero, null);
        Build.Sound(worlds, "ButtonClick", 0.3f, false, false);
        MainMenuController menu = worlds.AddComponent<MainMenuController>();
        menu.WorldsOptions = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            // The step is 2π/7, so the seven worlds sit about 51.4° apart on a circle of radius 4
            // in the XZ plane. For i = 0 the angle is 0, giving (0, 0, -4): the world nearest the
            // camera at z = -12, and the same point as RestingPosition below.
            float angle = i * 2 * Mathf.PI / 7;
            // The world boxes go on layer 8, with the settings buttons; the social buttons use
            // layer 9.
            GameObject world = Build.Box("World" + (i + 1), new Vector3(4 * Mathf.Sin(angle), 0, -4 * (float)System.Math.Cos(angle)), new Vector3(2, 2, 0.5f), worlds.transform, 8);
            Vector3 p = world.transform.position;
            // Each child is offset by -0.3 in z, which puts it between its world box and the
            // camera. The two backgrounds have no offset and sit at the box's own position.
            Build.Text("Scores", p + new Vector3(0, -0.6f, -0.3f), world.transform, "");
            Build.Visible("Locked", p + new Vector3(0, 0, -0.3f), world.transform).renderer.material.mainTexture = Build.Texture("Lock");
            Build.Visible("RequiredScoresBar", p + new Vector3(0, -0.9f, -0.3f), world.transform);
            Build.Visible("LockedBackground", p, world.transform).renderer.material.mainTexture = Build.Texture("LockedBackground");
            Build.Visible("UnLockedBackground", p, world.transform).renderer.material.mainTexture = Build.Texture("UnLockedBackground");
            RandomParticlesController sparks = Build.Object("Sparks", p, world.transform).AddComponent<RandomParticlesController>();
            // The spark controller and the glow controller both read the same MainMenuController
            // settings key.
            sparks.SettingsKeyToEnable = MainMenuController.MusicSettingsKeyEffect;
            sparks.Particles = new ParticleSystem[3];
            // Each world gets three child spark systems, passed into the controller's array in
            // order 0 to 2.
            for (int k = 0; k < 3; k++) sparks.Particles[k] = Build.Particles(Build.Object("Spark" + k, p, sparks.transform), false);
            ParticlesSwitchController glow = Build.Object("Glow", p, world.transform).AddComponent<ParticlesSwitchController>();
            glow.SettingsKeyToEnable = MainMenuController.MusicSettingsKeyEffect;
            glow.Particles = Build.Particles(glow.gameObject, false);
            menu.WorldsOptions[i] = world;
        }
        // Five progress textures, Progress0 to Progress4, are handed to the controller.
        menu.ScoresTextures = new Texture[5];
        for (int i = 0; i < 5; i++) menu.ScoresTextures[i] = Build.Texture("Progress" + i);
        menu.RestingPosition = Build.Object("RestingPosition", new Vector3(0, 0, -4), null).transform;
        menu.NovaRef = Build.Visible("Nova", new Vector3(0, 0, -5), null);
        Build.Clip(menu.NovaRef, "Nova", 1);
        // The locked-particles object is made into a prefab first, and its particle system is
        // added afterwards on that returned object.
        menu.LockedParticleSystem = Build.Prefab(Build.Object("LockedParticles", Vector3.zero, null));
        Build.Particles(menu.LockedParticleSystem, true);

        // The names come from MainMenuController's own constants, so the boxes carry exactly the
        // names the controller looks up.
        string[] top = { MainMenuController.SoundButton, MainMenuController.MusicButton, MainMenuController.VibrationButton, MainMenuController.RateMeButton, MainMenuController.RemoveAddButton };
        string[] bottom = { MainMenuController.NormalGraphics, MainMenuController.MediumGraphics, MainMenuController.HDGraphics, MainMenuController.FaceBookPageButton, MainMenuController.TwitterPageButton };
        // x = -4.4 + 2.2·i gives columns at -4.4, -2.2, 0, 2.2 and 4.4. The top row sits at y =
        // 2.9 and the bottom row at y = -2.9, both at z = -6.
        for (int i = 0; i < 5; i++)
        {
            Build.Box(top[i], new Vector3(-4.4f + 2.2f * i, 2.9f, -6), new Vector3(1.5f, 0.8f, 0.2f), null, 8);
            Build.Box(bottom[i], new Vector3(-4.4f + 2.2f * i, -2.9f, -6), new Vector3(1.5f, 0.8f, 0.2f), null, 8);
        }
        // Both vibration marks share one spot, 0.4 above the VibrationButton at x = 0. At z = -6.2
        // they sit just in front of the buttons at z = -6.
        menu.VibrationOnRenderer = Check("VibrationOn", new Vector3(0, 3.3f, -6.2f));
        menu.VibrationOffRenderer = Check("VibrationOff", new Vector3(0, 3.3f, -6.2f));
        // The three quality checks sit 0.4 above the first three bottom buttons, at x = -4.4, -2.2
        // and 0.
        menu.NoramlCheckRendere = Check("LowQualityCheck", new Vector3(-4.4f, -2.5f, -6.2f));
        menu.MediumCheckRendere = Check("MediumQualityCheck", new Vector3(-2.2f, -2.5f, -6.2f));
        menu.HDCheckRendere = Check("HighQualityCheck", new Vector3(0, -2.5f, -6.2f));

        GameObject social = Build.Object("SocialButtons", Vector3.zero, null);
        social.AddComponent<MainMenuButtons>();
        // The social buttons are children of the object carrying MainMenuButtons, and they are on
        // layer 9.
        Build.Box("FaceBook_Button", new Vector3(-5.2f, 1.6f, -6), new Vector3(0.8f, 0.8f, 0.2f), social.transform, 9);
        Build.Box("Twitter_Button", new Vector3(5.2f, 1.6f, -6), new Vector3(0.8f, 0.8f, 0.2f), social.transform, 9);
    }

    /// <summary>
    /// Builds a visible object with the shared Check texture and returns its renderer for the menu
    /// to toggle.
    /// </summary>
    static Renderer Check(string name, Vector3 position)
    {
        Renderer check = Build.Visible(name, position, null).renderer;
        check.material.mainTexture = Build.Texture("Check");
        return check;
    }
}
