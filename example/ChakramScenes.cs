/*
 * The chakram game's scenes: World1 to World7, every level "W-L" (one layout serves them all;
 * the levels of worlds 2 to 7 also hold the hazards and the dressing) and Premium.
 */
using UnityEngine;

public static partial class Scenes
{
    static void RegisterChakramGame()
    {
        // Worlds are numbered from 1 to the length of WorldsLevelsCount, and their level counts
        // are read at index w - 1, so the array is zero-based while the ids built by GetWorldId
        // and GetLevelId start at one.
        for (int w = 1; w <= WorldsLevelsController.WorldsLevelsCount.Length; w++)
        {
            // A fresh copy on each pass gives each delegate its own world number; a for loop has a
            // single loop variable, so a delegate capturing w would see only the value it holds
            // after the loop ends.
            int world = w;
            Engine.AddScene(WorldsLevelsController.GetWorldId(world), delegate { World(world); });
            for (int l = 1; l <= WorldsLevelsController.WorldsLevelsCount[w - 1]; l++)
            {
                // Copied for the same reason as world, so each level scene builds its own level.
                int level = l;
                Engine.AddScene(WorldsLevelsController.GetLevelId(world, level), delegate { Level(world, level); });
            }
        }
        Engine.AddScene("Premium", Premium);
    }

    static GameObject Music(string clip)
    {
        // Used for a world's map music: the object carries the game manager tag, like a level's
        // GameManager, and its 60-second clip plays on awake and loops.
        GameObject music = Build.Object("Music", Vector3.zero, null);
        music.tag = Tags.GameManagerTag;
        Build.Sound(music, clip, 60, true, true);
        return music;
    }

    static GameObject ParticlesPrefab(string name)
    {
        // The particle system goes onto the object Engine.Prefab returns, which is also what
        // callers store; it plays on awake and does not loop.
        GameObject g = Build.Prefab(Build.Object(name, Vector3.zero, null));
        Build.Particles(g, true);
        return g;
    }

    // The world's levels in a grid, each with its Texture, Score and Lock.
    static void World(int world)
    {
        Build.MainCamera(new Vector3(0, 0, -10));
        Music("WorldMusic");
        GameObject loader = Build.Object("LevelsLoader", Vector3.zero, null);
        Build.Sound(loader, "LevelClick", 0.3f, false, false);
        WorldLevelsLoaderController controller = loader.AddComponent<WorldLevelsLoaderController>();
        controller.WorldNumber = world;
        controller.LockedParticleSystem = ParticlesPrefab("LockedParticles");
        controller.Textures = new Texture[5];
        // Indices 0 to 4 hold the textures named LevelProgress0 to LevelProgress4, so the array
        // position and the name suffix agree.
        for (int i = 0; i < 5; i++) controller.Textures[i] = Build.Texture("LevelProgress" + i);
        // The level count comes from the same table RegisterChakramGame reads, so the boxes built
        // here match the level scenes registered for this world.
        int count = WorldsLevelsController.WorldsLevelsCount[world - 1];
        controller.Levels = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            // Five columns three units apart from x -6 to 6, and rows two units apart going down
            // from y 3; for i 7, i % 5 is 2 and i / 5 is 1, giving (0, 1, 0).
            Vector3 p = new Vector3(-6 + 3 * (i % 5), 3 - 2 * (i / 5), 0);
            // Each box is named by its level id and put on layer 8 with the other tappable
            // objects; its Texture, Score and Lock children sit 0.1, 0.2 and 0.3 nearer the camera
            // at z -10, so the lock is nearest.
            GameObject level = Build.Box(WorldsLevelsController.GetLevelId(world, i + 1), p, new Vector3(1.6f, 1.6f, 0.2f), null, 8);
            Build.Visible("Texture", p + new Vector3(0, 0, -0.1f), level.transform);
            Build.Text("Score", p + new Vector3(0, -0.5f, -0.2f), level.transform, "");
            Build.Visible("Lock", p + new Vector3(0, 0, -0.3f), level.transform).renderer.material.mainTexture = Build.Texture("Lock");
            controller.Levels[i] = level;
        }
        // The loading overlay lies halfway to the camera, carries the loading tag and starts with
        // its renderer off, so it stays hidden until that renderer is enabled.
        GameObject loading = Build.Visible("Loading", new Vector3(0, 0, -5), null);
        loading.tag = Tags.LoadingTag;
        loading.renderer.enabled = false;
        loading.renderer.material.mainTexture = Build.Texture("Loading");

        GameObject invitation = Build.Box("FaceBookInvitation", new Vector3(7, -4, -1), new Vector3(1.5f, 0.8f, 0.2f), null, 8);
        invitation.AddComponent<Animator>();
        Build.Sound(invitation, "InvitationClick", 0.3f, false, false);
        FaceBookInvitation invite = invitation.AddComponent<FaceBookInvitation>();
        // The bonus effect is a child placed 0.7 above the invitation button, with its own texture
        // and sound.
        invite.BonusEffectRef = Build.Visible("InvitationBonus", new Vector3(7, -3.3f, -1), invitation.transform);
        invite.BonusEffectRef.renderer.material.mainTexture = Build.Texture("Bonus");
        Build.Sound(invite.BonusEffectRef, "BonusItems", 0.5f, false, false);
        // Deactivated only after its texture and sound are attached, so the effect starts hidden
        // but fully built.
        invite.BonusEffectRef.SetActive(false);
    }

    static void Premium()
    {
        Build.MainCamera(new Vector3(0, 0, -10));
        GameObject premium = Build.Object("Premium", Vector3.zero, null);
        Build.Sound(premium, "PremiumClick", 0.3f, false, false);
        premium.AddComponent<PremiumController>();
        Build.Box("Escape", new Vector3(-3, -2, 0), new Vector3(2, 1, 0.2f), null, 8);
        Build.Box("GoPremium", new Vector3(3, -2, 0), new Vector3(2, 1, 0.2f), null, 8);
        Build.Object("StartApp", Vector3.zero, null).AddComponent<StartAppBackPlugin>();
    }

    static string NextLevelId(int world, int level)
    {
        // Within a world the next level follows; after a world's last level comes level 1 of the
        // next world, and after the last world "MainMenu". For a world with 12 levels, (w, 12)
        // gives the id of (w + 1, 1).
        if (level < WorldsLevelsController.WorldsLevelsCount[world - 1]) return WorldsLevelsController.GetLevelId(world, level + 1);
        if (world < WorldsLevelsController.WorldsLevelsCount.Length) return WorldsLevelsController.GetLevelId(world + 1, 1);
        return "MainMenu";
    }

    // Seen from the camera at (0, 2, -10): the chakram waits at its position just below it, the
    // bags hang at z 0 with their chains above, and two chains stand in one line of fire.
    static void Level(int world, int level)
    {
        Camera camera = Build.MainCamera(new Vector3(0, 2, -10));
        Build.Clip(camera.gameObject, "anim", 0.5f);
        // World 1 levels have no hazards, dressing or path line; every later world has all three,
        // as this one flag is passed to Chakram, Options, Hazards and Dressing.
        bool hazards = world > 1;

        GameObject manager = Build.Object("GameManager", Vector3.zero, null);
        manager.tag = Tags.GameManagerTag;
        // The level music lives on the GameManager object itself, a 60-second clip that plays on
        // awake and loops.
        Build.Sound(manager, "LevelMusic", 60, true, true);
        GameManagerController game = manager.AddComponent<GameManagerController>();
        game.LevelId = WorldsLevelsController.GetLevelId(world, level);
        game.NextLevelId = NextLevelId(world, level);
        game.ChakramsCount = 8;
        game.MinScoreToCalculaeRemainChakrams = 100;
        game.ScoreColor = Color.white;
        game.BonusColor = Color.yellow;
        game.PenltyColor = Color.red;
        game.Bonus = AudioClip.Silent("Bonus", 0.5f);
        game.ExtraBonus = AudioClip.Silent("ExtraBonus", 0.5f);
        // The default chakram prefab gets a path line only in the hazard worlds, since the flag is
        // passed as its line argument.
        game.ChakramDefaultPref = Chakram("Chakram", hazards);
        // The three menus differ only in their flags: NextLevelMenu is the results menu,
        // FailedMenu has neither flag, and PauseMenu alone is a pause menu and gets the pause tag.
        game.NextLevelMenuPref = Menu("NextLevelMenu", true, false);
        game.FaildMenuPref = Menu("FailedMenu", false, false);
        game.PauseMenuPref = Menu("PauseMenu", false, true);

        // The score value is a text prefab carrying FadeOutDestruction; the ScoreValues object
        // holds the controller that keeps it as ValuePref.
        GameObject scoreValue = Build.Prefab(Build.Text("ScoreValue", Vector3.zero, null, ""));
        scoreValue.AddComponent<FadeOutDestruction>();
        game.ScoreValueRef = Build.Object("ScoreValues", Vector3.zero, null);
        game.ScoreValueRef.AddComponent<ScoreValueController>().ValuePref = scoreValue;

        // Tagged anchor points: the chakram waits half a unit in front of the camera and 0.2 below
        // its height, and the counter and drop-in point sit 1.6 either side of centre at z -8.
        Build.Object("ChakramPosition", new Vector3(0, 1.8f, -9.5f), null).tag = Tags.ChakramPositionTag;
        Build.Text("ChakramCounter", new Vector3(1.6f, 1.2f, -8), null, "").tag = Tags.ChakramCounterTag;
        Build.Object("DropInPosition", new Vector3(-1.6f, 1.2f, -8), null).tag = Tags.DropInPositionTag;
        // AddComponent returns the component, and setting tag through it tags the GameObject it
        // sits on.
        Build.Object("Wind", new Vector3(0, 3, -8), null).AddComponent<WindDirection>().tag = Tags.WindTag;
        Build.Object("SlowDown", Vector3.zero, null).AddComponent<SlowDownController>().tag = Tags.SlowDownTag;
        Build.Box("Ground", new Vector3(0, -4, 0), new Vector3(40, 1, 40), null, 0).tag = Tags.TerrainMeshTag;

        // Chain1 and Chain2 hold the bags and are not targets; Chain3 and Chain4 are. From the
        // camera at (0, 2, -10) through Chain3's centre (0, 4, 0) the line rises 0.2 per unit of
        // z, reaching y 5.6 at z 8, inside Chain4's two-unit box from 3.9 to 5.9, so both lie on
        // that line.
        GameObject chain1 = Chain("Chain1", new Vector3(-2.5f, 3, 0), false, hazards);
        GameObject chain2 = Chain("Chain2", new Vector3(2.5f, 3, 0), false, hazards);
        Chain("Chain3", new Vector3(0, 4, 0), true, hazards);
        Chain("Chain4", new Vector3(0, 4.9f, 8), true, hazards);
        // Each bag hangs two units below its chain at the chain's x and carries its own winning
        // item; the chain object is handed to the bag's controller.
        Bag("Bag1", new Vector3(-2.5f, 1, 0), chain1, "WinningItem1");
        Bag("Bag2", new Vector3(2.5f, 1, 0), chain2, "WinningItem2");

        Options(hazards);

        // The new-chakram button mirrors the options MenuButton at (1.6, 2.9, -8) and sits above
        // the drop-in point; its particle system does not play on awake and is handed over as the
        // click effect.
        GameObject newChakram = Build.Box("NewChakram", new Vector3(-1.6f, 2.9f, -8), new Vector3(0.3f, 0.3f, 0.1f), null, 8);
        Build.Sound(newChakram, "NewChakramClick", 0.3f, false, false);
        newChakram.AddComponent<NewChakramScript>().ClickEffectRef = Build.Particles(newChakram, false);

        if (hazards)
        {
            Hazards();
            Dressing();
        }
    }

    static GameObject Part(string name, Vector3 position, Transform parent, string tag)
    {
        GameObject g = Build.Visible(name, position, parent);
        g.tag = tag;
        return g;
    }

    static GameObject WinningItem(string name, Vector3 position, Transform parent)
    {
        GameObject item = Part(name, position, parent, Tags.WinningItemTag);
        // The winning item's one-second clip loops but does not play on awake, and its particles
        // start stopped as well.
        Build.Sound(item, "WinningItemSound", 1, false, true);
        Build.Particles(item, false);
        return item;
    }

    static GameObject DropIn()
    {
        // Each call builds a new drop-in prefab; unlike the other particle prefabs, its system
        // loops while playing on awake.
        GameObject drop = Build.Prefab(Build.Object("DropInEffect", Vector3.zero, null));
        Build.Particles(drop, true).loop = true;
        drop.AddComponent<DropInEffectController>().DropInAudioClip = AudioClip.Silent("DropIn", 0.5f);
        return drop;
    }

    static GameObject Chain(string name, Vector3 position, bool target, bool hazards)
    {
        // The chain is a 0.3 by 2 by 0.3 trigger box on the default layer, so it reports overlaps
        // instead of blocking.
        GameObject chain = Build.Box(name, position, new Vector3(0.3f, 2, 0.3f), null, 0);
        chain.collider.isTrigger = true;
        ConnectionBreakerController breaker = chain.AddComponent<ConnectionBreakerController>();
        // The two links sit half a unit above and below the chain's centre: a chain at (-2.5, 3,
        // 0) gets links at y 3.5 and 2.5.
        Part("Link1", position + new Vector3(0, 0.5f, 0), chain.transform, Tags.ConnectionPartTag);
        Part("Link2", position - new Vector3(0, 0.5f, 0), chain.transform, Tags.ConnectionPartTag);
        // Only target chains get a child named and tagged with the target tag at their centre.
        if (target) Part(Tags.TargetTag, position, chain.transform, Tags.TargetTag);
        WinningItem(name + "Item", position, chain.transform);
        // The broken-chain prefab plays its sound on awake; ObjectLifeController is added to it
        // only in hazard worlds.
        GameObject broken = Build.Prefab(Build.Object("ChainBroken", Vector3.zero, null));
        Build.Sound(broken, "ChainBroken", 0.5f, true, false);
        if (hazards) broken.AddComponent<ObjectLifeController>();
        breaker.BrokenAudioClipPref = broken;
        // Each chain builds its own sparks and drop-in prefabs, so the four chains of a level give
        // four of each.
        breaker.ParticlePref = ParticlesPrefab("ChainSparks");
        breaker.WinItemAudioClip = AudioClip.Silent("WinItem", 0.5f);
        breaker.TimeOutAudioClip = AudioClip.Silent("TimeOut", 1);
        breaker.DropInEffectPref = DropIn();
        return chain;
    }

    static GameObject Bag(string name, Vector3 position, GameObject chain, string item)
    {
        GameObject bag = Build.Box(name, position, new Vector3(1, 1.5f, 1), null, 0);
        // A trigger collider with a kinematic rigidbody that ignores gravity: the rigidbody takes
        // part in trigger contacts, while kinematic and gravity off keep the bag where it is
        // placed.
        bag.collider.isTrigger = true;
        Rigidbody body = bag.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        Build.Sound(bag, "BagHit", 0.4f, false, false);
        BagController controller = bag.AddComponent<BagController>();
        // Chain may be null, as for the dropped bag built in Hazards.
        controller.ConnectionRef = chain;
        controller.HitTexture = new Texture[] { Build.Texture("BagHit1"), Build.Texture("BagHit2") };
        controller.OneHitParticlePref = ParticlesPrefab("BagHitParticles");
        controller.OnGroundParticlePref = ParticlesPrefab("BagOnGroundParticles");
        controller.WinItemAudioClip = AudioClip.Silent("WinItem", 0.5f);
        controller.TimeOutAudioClip = AudioClip.Silent("TimeOut", 1);
        controller.DropInEffectPref = DropIn();
        // Every bag is a target: its centre holds a child named and tagged with the target tag.
        Part(Tags.TargetTag, position, bag.transform, Tags.TargetTag);
        // A null item means the bag gets no winning item, as for the dropped bag.
        if (item != null) WinningItem(item, position, bag.transform);
        return bag;
    }

    static GameObject Chakram(string name, bool line)
    {
        // The chakram prefab is a flat 0.6 by 0.2 by 0.6 box on the default layer, tagged as a
        // chakram, with a rigidbody that ignores gravity.
        GameObject chakram = Build.Prefab(Build.Box(name, Vector3.zero, new Vector3(0.6f, 0.2f, 0.6f), null, 0));
        chakram.tag = Tags.ChakramTag;
        chakram.AddComponent<Rigidbody>().useGravity = false;
        Build.Sound(chakram, "ChakramThrow", 1, false, false);
        ChakramController controller = chakram.AddComponent<ChakramController>();
        // An empty array rather than null, so a plain chakram has no sub chakrams; only the split
        // chakram in Options gets two.
        controller.SubChakrams = new Transform[0];
        GameObject trail = Build.Object("Trail", Vector3.zero, chakram.transform);
        trail.AddComponent<TrailRenderer>().enabled = false;
        controller.Trail = trail;
        // The flame child carries the Spin clip, a looping spin sound that does not play on awake,
        // and particles that start stopped.
        GameObject flame = Build.Object("Flame", Vector3.zero, chakram.transform);
        Build.Clip(flame, "Spin", 1);
        Build.Sound(flame, "ChakramSpin", 1, false, true);
        Build.Particles(flame, false);
        controller.AnimationWithFlamingEffect = flame;
        // The path line is added only when line is true, which Level and Options pass as the
        // hazard flag.
        if (line)
        {
            GameObject path = Build.Object("Path", Vector3.zero, chakram.transform);
            path.AddComponent<LineRenderer>();
            path.AddComponent<LineDrawController>();
        }
        return chakram;
    }

    // The results, failure and pause menus: counters, the buttons on layer 8 with their press
    // animations, and the area outside them.
    static GameObject Menu(string name, bool results, bool pause)
    {
        GameObject menu = Build.Prefab(Build.Object(name, Vector3.zero, null));
        if (pause) menu.tag = Tags.PauseMenuTag;
        Build.Sound(menu, "MenuClick", 0.3f, false, false);
        Build.Clip(menu, "Destruction", 0.5f);
        NextLevelMenuController controller = menu.AddComponent<NextLevelMenuController>();
        controller.CameraLocalOffset = new Vector3(0, 0, 3);
        controller.NextLevelMenu = results;
        controller.IsPauseMenu = pause;
        // The four counters stack 0.3 apart from y 1.2 down to 0.3; each but the total gets a pop
        // effect at the menu's origin.
        controller.RemainsCounterRef = Build.Text("RemainChakrams", new Vector3(0, 1.2f, 0), menu.transform, "0");
        controller.RemainsCounterEffectRef = Effect("RemainChakramsEffect", menu.transform);
        controller.ScoresRef = Build.Text("Scores", new Vector3(0, 0.9f, 0), menu.transform, "0");
        controller.ScoresEffectRef = Effect("ScoresEffect", menu.transform);
        controller.PenaltyRef = Build.Text("Penalty", new Vector3(0, 0.6f, 0), menu.transform, "0");
        controller.PenaltyEffectRef = Effect("PenaltyEffect", menu.transform);
        controller.TotalScoresRef = Build.Text("TotalScores", new Vector3(0, 0.3f, 0), menu.transform, "0");
        // The total score text carries a looping counting sound that does not play on awake.
        Build.Sound(controller.TotalScoresRef, "Counting", 1, false, true);
        controller.AhcievedScoreRef = Build.Text("AchievedScore", new Vector3(-1, 0, 0), menu.transform, "").GetComponent<TextMesh>();
        controller.RequiredScoreRef = Build.Text("RequiredScore", new Vector3(1, 0, 0), menu.transform, "").GetComponent<TextMesh>();
        GameObject record = Build.Object("NewRecord", new Vector3(0, 1.5f, 0), menu.transform);
        controller.NewRecrod = Build.Particles(record, false);
        Build.Sound(record, "NewRecord", 1, false, false);
        // Buttons are laid out left to right in this order: at x -1.8 + 1.2i they land at -1.8,
        // -0.6, 0.6 and 1.8, one unit below the menu's centre, each on layer 8 with a Press clip.
        string[] buttons = { NextLevelMenuController.Refresh, NextLevelMenuController.Home, NextLevelMenuController.FaceBook, NextLevelMenuController.NextLevel };
        for (int i = 0; i < buttons.Length; i++)
        {
            GameObject button = Build.Box(buttons[i], new Vector3(-1.8f + 1.2f * i, -1, 0), new Vector3(0.8f, 0.5f, 0.1f), menu.transform, 8);
            Build.Clip(button, "Press", 0.3f);
        }
        // The next button is found by the same NextLevel constant the box was named with; Find
        // looks among the menu's direct children, where the loop put it.
        controller.NextButton = menu.transform.Find(NextLevelMenuController.NextLevel).gameObject;
        controller.NextButtonLockedMaterial = new Material(Shader.Find("Diffuse"));
        controller.NextButtonLockedMaterial.mainTexture = Build.Texture("NextLevelLocked");
        controller.LockedParticleSystem = ParticlesPrefab("NextLevelLockedParticles");
        // The outside area is a hidden 10 by 10 box on layer 8, half a unit behind the buttons in
        // z, so seen from the camera's side it lies behind every button.
        Build.Box(NextLevelMenuController.OutSideArea, new Vector3(0, 0, 0.5f), new Vector3(10, 10, 0.1f), menu.transform, 8).renderer.enabled = false;
        return menu;
    }

    static GameObject Effect(string name, Transform parent)
    {
        // The effect starts at its parent's world position, the menu's origin, since Build.Object
        // works in world coordinates.
        GameObject effect = Build.Object(name, parent.position, parent);
        Build.Clip(effect, "Pop", 0.3f);
        Build.Sound(effect, "Pop", 0.3f, false, false);
        return effect;
    }

    // The options menu: its button, the items menu with one button and counter per item index, the
    // bars, the item chakrams and the plus bonus.
    static void Options(bool line)
    {
        GameObject options = Build.Object("Options", Vector3.zero, null);
        options.tag = Tags.OptionsMenuTag;
        Build.Sound(options, "MenuClose", 0.3f, false, false);
        OptionsController controller = options.AddComponent<OptionsController>();
        GameObject menuButton = Build.Box("MenuButton", new Vector3(1.6f, 2.9f, -8), new Vector3(0.3f, 0.3f, 0.1f), options.transform, 8);
        Build.Particles(menuButton, false);
        Build.Sound(menuButton, "MenuOpen", 0.3f, false, false);
        controller.MenuOptionPosition = Build.Object("MenuOptionPosition", new Vector3(0, 2, -7), null).transform;
        controller.Bars = Build.Object("Bars", new Vector3(0, 0.5f, -7), options.transform);
        for (int i = 0; i < 2; i++) Build.Clip(Build.Visible("Bar" + i, new Vector3(-1 + 2 * i, 0.5f, -7), controller.Bars.transform), "Slide", 0.3f);
        GameObject icons = Build.Object("OptionsIcons", new Vector3(0, 3.3f, -8), options.transform);
        icons.AddComponent<OptionsVisibility>();
        Build.Visible("OptionsIcon", new Vector3(0, 3.3f, -8), icons.transform);

        // One count sizes the counters, ItemsCount and Items, so the three arrays keep equal
        // lengths.
        const int count = 13;
        GameObject menu = Build.Prefab(Build.Object("OptionsMenu", new Vector3(0, 2, -7), null));
        menu.tag = Tags.OptionsTag;
        // Both clips land on one Animation, since Build.Clip reuses it.
        Build.Clip(menu, "OpenMenu", 0.3f);
        Build.Clip(menu, "CloseMenu", 0.3f);
        OptionsCountersList counters = menu.AddComponent<OptionsCountersList>();
        counters.Counters = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            // Seven columns 0.8 apart from x -2.4 to 2.4, and rows one unit apart from y 2.5; for
            // i 9, i % 7 is 2 and i / 7 is 1, giving (-0.8, 1.5, -7). Thirteen items fill the
            // first row and six of the second.
            Vector3 p = new Vector3(-2.4f + 0.8f * (i % 7), 2.5f - (i / 7), -7);
            Build.Box("Option" + i, p, new Vector3(0.6f, 0.6f, 0.1f), menu.transform, 8);
            // Each counter is a text 0.4 below its option box, at the same index as the number in
            // the option's name.
            counters.Counters[i] = Build.Text("Counter" + i, p + new Vector3(0, -0.4f, 0), menu.transform, "");
        }
        Build.Box("OutsideArea", new Vector3(0, 2, -6.5f), new Vector3(10, 10, 0.1f), menu.transform, 8).renderer.enabled = false;
        controller.MenuOptionsPref = menu;

        controller.ItemsCount = new int[count];
        controller.Items = new GameObject[count];
        // A plain chakram prefab built anew here, separate from the level's default chakram
        // although it has the same name.
        controller.Items[0] = Chakram("Chakram", line);
        GameObject magneto = Chakram("MagnetoChakram", line);
        magneto.GetComponent<ChakramController>().EnableMagnetoMode = true;
        GameObject direction = Chakram("DirectionChakram", line);
        direction.GetComponent<ChakramController>().EnableDirection = true;
        Build.Visible("Direction", Vector3.zero, direction.transform);
        GameObject sub = Chakram("SubChakrams", line);
        ChakramController subs = sub.GetComponent<ChakramController>();
        // The split chakram gets two smaller children yawed -10 and 10 degrees; each is tagged as
        // a chakram, has its own throw sound and a Sub-type controller with an empty SubChakrams
        // array, and is listed in the parent's array.
        subs.SubChakrams = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject child = Build.Box("SubChakram" + i, Vector3.zero, new Vector3(0.4f, 0.2f, 0.4f), sub.transform, 0);
            child.tag = Tags.ChakramTag;
            child.transform.rotation = Quaternion.Euler(0, i == 0 ? -10 : 10, 0);
            Build.Sound(child, "ChakramThrow", 1, false, false);
            child.AddComponent<ChakramController>().Type = ChakramController.ChakramType.Sub;
            child.GetComponent<ChakramController>().SubChakrams = new Transform[0];
            subs.SubChakrams[i] = child.transform;
        }
        GameObject explosive = Chakram("ExplosiveChakram", line);
        GameObject exploder = Build.Object("Exploder", Vector3.zero, explosive.transform);
        exploder.AddComponent<ContinuesExploding>().ExplosionPref = ParticlesPrefab("Explosion");
        // Item indices: 0 plain, 1 magneto, 2 direction, 3 split, 4 explosive; 5 to 8 point to the
        // same plain chakram as index 0.
        controller.Items[1] = magneto;
        controller.Items[2] = direction;
        controller.Items[3] = sub;
        controller.Items[4] = explosive;
        for (int i = 5; i < 9; i++) controller.Items[i] = controller.Items[0];

        // The plus bonus sits 0.7 below the options icon, with a one-second Plus clip, a sound and
        // a sparks child whose particles start stopped.
        controller.PlusBonus = Build.Visible("PlusBonus", new Vector3(0, 2.6f, -8), options.transform);
        Build.Clip(controller.PlusBonus, "Plus", 1);
        Build.Sound(controller.PlusBonus, "PlusBonus", 1, false, false);
        Build.Particles(Build.Object("PlusSparks", new Vector3(0, 2.6f, -8), controller.PlusBonus.transform), false);
    }

    // World 2 to 7: each hazard once, kept out of the line of fire to the bags and chains.
    static void Hazards()
    {
        // The catapult stands far left and behind the bags, with Count set to 1 and a
        // ThrowingDirection child one unit above its base.
        GameObject catapult = Build.Object("CataPult", new Vector3(-7, -2, 6), null);
        catapult.tag = Tags.CataPultTag;
        catapult.AddComponent<Animator>();
        Build.Sound(catapult, "CataPultThrow", 0.5f, false, false);
        CataPultController thrower = catapult.AddComponent<CataPultController>();
        thrower.Count = 1;
        thrower.ThrowingDirection = Build.Object("ThrowingDirection", new Vector3(-7, -1, 6), catapult.transform).transform;
        thrower.ResetPosition = AudioClip.Silent("CataPultReset", 0.5f);
        // The stone prefab has a rigidbody left with gravity on and carries the throwing-object
        // tag, the same tag the bell below is given as OtherTag.
        GameObject stone = Build.Prefab(Build.Box("Stone", Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f), null, 0));
        stone.tag = Tags.ThrowingObjectTag;
        stone.AddComponent<Rigidbody>();
        thrower.ThrowObjectPref = stone;
        thrower.throwingObjectsCounter = Build.Object("StonesCounter", new Vector3(-7, 0, 6), catapult.transform);
        Build.Text("StonesLeft", new Vector3(-7, 0, 6), thrower.throwingObjectsCounter.transform, "");
        Part(Tags.TargetTag, new Vector3(-7, -2, 6), catapult.transform, Tags.TargetTag);

        // The penalty zone is a 3-unit trigger cube centred on the throwing direction point at
        // (-7, -1, 6), reaching from x -8.5 to -5.5.
        GameObject zone = Build.Box("PenaltyZone", new Vector3(-7, -1, 6), new Vector3(3, 3, 3), null, 0);
        zone.collider.isTrigger = true;
        Build.Sound(zone, "Penalty", 0.5f, false, false);
        zone.AddComponent<PenaltyController>();

        // The penalty bag hangs at the bags' height but at x 6, outside the bags at x -2.5 and
        // 2.5; its hit renderer is its own renderer, with one hit texture.
        GameObject penaltyBag = Build.Box("PenaltyBag", new Vector3(6, 1, 0), new Vector3(1, 1.5f, 1), null, 0);
        penaltyBag.collider.isTrigger = true;
        Build.Sound(penaltyBag, "PenaltyBagHit", 0.4f, false, false);
        PenaltyBagController penalty = penaltyBag.AddComponent<PenaltyBagController>();
        penalty.HitParticleEffectPref = ParticlesPrefab("PenaltyParticles");
        penalty.HitRenderer = penaltyBag.renderer;
        penalty.HitTextures = new Texture[] { Build.Texture("PenaltyBagHit") };

        GameObject creator = Build.Object("BagCreator", new Vector3(-6, 5, 4), null);
        PrefCreatorController prefs = creator.AddComponent<PrefCreatorController>();
        // The dropped bag is built through Bag with no chain and no item, then made a prefab.
        GameObject dropped = Build.Prefab(Bag("DroppedBag", Vector3.zero, null, null));
        // Positions, Prefabs, TimeLine, Force and TorqueForce run in parallel, one entry per drop:
        // both drops come from the creator's own point, at times 2 and 4, with no force or torque.
        prefs.Positions = new Transform[] { creator.transform, creator.transform };
        prefs.Prefabs = new GameObject[] { dropped, dropped };
        prefs.TimeLine = new float[] { 2, 4 };
        prefs.Force = new float[] { 0, 0 };
        prefs.TorqueForce = new float[] { 0, 0 };

        // The flames box is an invisible trigger; only its Fire child, whose particles loop and
        // play on awake, shows.
        GameObject flames = Build.Box("Flames", new Vector3(-6, 1, 0), new Vector3(1, 2, 1), null, 0);
        flames.collider.isTrigger = true;
        flames.renderer.enabled = false;
        Build.Sound(flames, "FlameBurst", 0.5f, false, false);
        Build.Particles(Build.Object("Fire", new Vector3(-6, 1, 0), flames.transform), true).loop = true;
        ChakramDestroyerController destroyer = flames.AddComponent<ChakramDestroyerController>();
        destroyer.FlameBlastPref = AudioClip.Silent("FlameBlast", 0.5f);
        destroyer.DestructionEffect = ParticlesPrefab("ChakramBurst").particleSystem;
        GameObject broken = Build.Prefab(Build.Object("BrokenChakram", Vector3.zero, null));
        // The broken chakram is two visible pieces, each with its own rigidbody, under an object
        // carrying FadeOutDestruction.
        for (int i = 0; i < 2; i++) Build.Visible("Piece" + i, Vector3.zero, broken.transform).AddComponent<Rigidbody>();
        broken.AddComponent<FadeOutDestruction>();
        destroyer.BrokenChakramPref = broken;

        // The barrel, bell and lamp stand low at y -1.5: the line from the camera to a bag is
        // still at y 0.8 at their depth, so the lines of fire pass above them.
        GameObject barrel = Build.Box("Barrel", new Vector3(-4.5f, -1.5f, 2), new Vector3(1, 1, 1), null, 0);
        barrel.collider.isTrigger = true;
        barrel.AddComponent<ExplodeNearByObjects>().ExplosionEffect = ParticlesPrefab("BarrelExplosion").particleSystem;

        GameObject fireworks = Build.Object("Fireworks", new Vector3(8, -3, 10), null);
        ExplosionController explosion = fireworks.AddComponent<ExplosionController>();
        // Two rocket nodes share the fireworks point, each tilted by Euler(-60, 30, 0), with
        // emission off and its own bang sound.
        explosion.ParticlesNodes = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject node = Build.Object("Rocket" + i, new Vector3(8, -3, 10), fireworks.transform);
            node.transform.rotation = Quaternion.Euler(-60, 30, 0);
            Build.Particles(node, false).enableEmission = false;
            Build.Sound(node, "RocketBang", 0.5f, false, false);
            explosion.ParticlesNodes[i] = node;
        }

        GameObject bell = Build.Box("Bell", new Vector3(4.5f, -1.5f, 2), new Vector3(0.8f, 0.8f, 0.8f), null, 0);
        bell.collider.isTrigger = true;
        CollisionEffectController ring = bell.AddComponent<CollisionEffectController>();
        // The bell's ring prefab plays its sound on awake and carries ObjectLifeController.
        ring.OtherTag = Tags.ThrowingObjectTag;
        ring.AudioClipPref = Build.Prefab(Build.Object("BellRing", Vector3.zero, null));
        Build.Sound(ring.AudioClipPref, "BellRing", 0.6f, true, false);
        ring.AudioClipPref.AddComponent<ObjectLifeController>();
        ring.ParticlePref = ParticlesPrefab("BellSparks");

        GameObject lamp = Build.Box("Lamp", new Vector3(6, -1.5f, 2), new Vector3(0.6f, 0.6f, 0.6f), null, 0);
        lamp.collider.isTrigger = true;
        ChangeTagOnCollision lit = lamp.AddComponent<ChangeTagOnCollision>();
        lit.ObjectToChangeTag = lamp;
        // The lamp's own tag is the one changed, to LitLamp.
        lit.NewTag = "LitLamp";

        GameObject blinker = Build.Object("Blinker", Vector3.zero, null);
        // The ghost bag is a trigger box one unit below the bag creator, and it is the only blink
        // item.
        GameObject ghost = Build.Box("GhostBag", new Vector3(-6, 4, 4), new Vector3(1, 1, 1), null, 0);
        ghost.collider.isTrigger = true;
        blinker.AddComponent<BlinkVisualizationController>().BlinkItems = new GameObject[] { ghost };
    }

    // World 2 to 7: each piece of dressing once.
    static void Dressing()
    {
        GameObject windmill = Build.Object("Windmill", new Vector3(7, 3, 8), null);
        LocalRotationController rotation = windmill.AddComponent<LocalRotationController>();
        // Parallel arrays of one entry each: the blades turn by (0, 0, 90), with the reverse
        // direction enabled.
        rotation.ObjectsToRotate = new Transform[] { Build.Visible("Blades", new Vector3(7, 3, 8), windmill.transform).transform };
        rotation.RotationAngles = new Vector3[] { new Vector3(0, 0, 90) };
        rotation.EnableReverseDirection = true;

        GameObject swing = Build.Object("Swing", new Vector3(-7, 4, 8), null);
        LocalLimitedRotationController limited = swing.AddComponent<LocalLimitedRotationController>();
        limited.ObjectsToRotate = new Transform[] { Build.Visible("Seat", new Vector3(-7, 4, 8), swing.transform).transform };
        // One seat with its z rotation bounded from 5 to 30 degrees and offset by 20, with Max as
        // its target; all four arrays hold one entry.
        limited.MinRotation = new Vector3[] { new Vector3(0, 0, 5) };
        limited.MaxRotation = new Vector3[] { new Vector3(0, 0, 30) };
        limited.OffsetRotation = new Vector3[] { new Vector3(0, 0, 20) };
        limited.Targets = new LocalLimitedRotationController.TargetOperation[] { LocalLimitedRotationController.TargetOperation.Max };

        GameObject rope = Build.Object("Rope", Vector3.zero, null);
        rope.AddComponent<LineRenderer>();
        // The rope's two end points span x -8 to 8 at y 6 and z 8, above the whole scene.
        rope.AddComponent<LineController>().Positions = new Transform[] {
            Build.Object("RopeStart", new Vector3(-8, 6, 8), rope.transform).transform,
            Build.Object("RopeEnd", new Vector3(8, 6, 8), rope.transform).transform };

        GameObject labels = Build.Object("Labels", Vector3.zero, null);
        labels.AddComponent<LookToCamera>().Refs = new Transform[] { Build.Text("LevelLabel", new Vector3(0, 6.5f, 8), labels.transform, "").transform };

        GameObject board = Build.Visible("Scoreboard", new Vector3(0, 7, 10), null);
        PositionResolutionController place = board.AddComponent<PositionResolutionController>();
        // One anchor per screen shape, one unit apart from x -6 to -2, all at the scoreboard's
        // height and depth.
        place.HD_16_9_Position = Build.Object("Board_16_9", new Vector3(-6, 7, 10), null).transform;
        place.HD_16_10_Position = Build.Object("Board_16_10", new Vector3(-5, 7, 10), null).transform;
        place.Normal_3_2_Position = Build.Object("Board_3_2", new Vector3(-4, 7, 10), null).transform;
        place.Normal_4_3_Position = Build.Object("Board_4_3", new Vector3(-3, 7, 10), null).transform;
        place.Normal_5_4_Position = Build.Object("Board_5_4", new Vector3(-2, 7, 10), null).transform;

        GameObject flag = Build.Visible("Flag", new Vector3(8, 5, 8), null);
        Build.Clip(flag, "Wave", 2);
        flag.AddComponent<RandomStartAnimation>();

        GameObject smoke = Build.Object("Smoke", new Vector3(-8, 0, 10), null);
        Build.Particles(smoke, true).loop = true;
        // The smoke loops and plays on awake, and ParticlesMobileSettings is given MaxParticles
        // 200.
        smoke.AddComponent<ParticlesMobileSettings>().MaxParticles = 200;

        Build.Visible("DesktopHint", new Vector3(0, -3, -6), null).AddComponent<DesktopOnly>();

        GameObject birds = Build.Object("Birds", new Vector3(0, 8, 12), null);
        Build.Sound(birds, "Birds", 2, false, false);
        birds.AddComponent<GenerealAudioEffect>();

        GameObject gong = Build.Object("Gong", new Vector3(-8, -2, 10), null);
        Build.Sound(gong, "Gong", 1, false, false);
        gong.AddComponent<PlayAudioClip>();
        GameObject horn = Build.Object("Horn", new Vector3(8, -2, 10), null);
        Build.Sound(horn, "Horn", 1, false, false);
        horn.AddComponent<PlaySoundClip>();
    }
}
