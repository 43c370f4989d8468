/*
 * Registers one builder per scene with the engine and builds each scene's objects in code when it
 * loads: a canvas that carries the UI manager, the windows, and in the three worlds the shared
 * gameplay setup. Builders create objects through Make, wire references between them by field
 * name, and end by passing every window to Windows, which fills the remaining UI references and
 * gives the array to the manager. Forest, Castle and Cave all run the same World builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuavaRa;
using QuavaRa.LevelCreator;
using QuavaRa.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The scenes in build order, each built as its scene file would hold it. Windows are closed
    /// at load; overlays (popups, pause, complete, tutorial, shop, settings, web page, wheel) are
    /// in Overlay mode, the rest in Default mode.
    /// </summary>
    static class Scenes
    {
        /// <summary>
        /// Levels on the single level-select page, one GridItem each.
        /// </summary>
        const int LevelsPerWorld = 5;

        public static void Register()
        {
            // Registered in build order, so SplashScreen is the scene that LoadFirstScene opens.
            Engine.RegisterScene("SplashScreen", SplashScreen);
            Engine.RegisterScene("Menu", Menu);
            Engine.RegisterScene("Loading", Loading);
            // The three worlds share one builder.
            Engine.RegisterScene("Forest", () => World());
            Engine.RegisterScene("Castle", () => World());
            Engine.RegisterScene("Cave", () => World());
        }

        /// <summary>
        /// The root UI object is sized to the current screen and carries both the Canvas and the
        /// UIManager; the out parameter hands back the manager.
        /// </summary>
        static Canvas Canvas(out UIManager manager)
        {
            GameObject ui = Make.Object("UI", null, true);
            Canvas canvas = ui.AddComponent<Canvas>();
            ((RectTransform)ui.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            manager = ui.AddComponent<UIManager>();
            return canvas;
        }

        /// <summary>
        /// Fills each window now that its scene-specific children exist, then stores the windows,
        /// in the order given, in the manager's _windowBase.
        /// </summary>
        static void Windows(UIManager manager, params Window[] windows)
        {
            foreach (Window window in windows)
                Make.Fill(window);
            Make.Set(manager, "_windowBase", windows);
        }

        static void SplashScreen()
        {
            UIManager manager;
            Transform ui = Canvas(out manager).transform;
            // The splash scene holds only the canvas and this one window.
            Windows(manager, Make.Window<SplashScreen>(ui, WindowMode.Default,
                "{_developerText:'MADE BY A SMALL STUDIO',_publisherText:'PRESENTS',_blinkText:'_ _ ',_delayAfterFinished:1,_developerCharsPerTime:3,_publishCharsPerTime:3}"));
        }

        static void Menu()
        {
            // The menu has its own EventSystem, which Game's press command reads through
            // EventSystem.current.
            Make.Object("EventSystem").AddComponent<EventSystem>();
            UIManager manager;
            Canvas canvas = Canvas(out manager);
            Transform ui = canvas.transform;

            MainMenu main = Make.Window<MainMenu>(ui, WindowMode.Default,
                "{_animationsIntervalMin:3,_animationsIntervalMax:6,_portalAnimationIntervalMin:4,_portalAnimationIntervalMax:8}");
            // _itemIcons gets four sprites loaded by name from UI/PortalItems; Make.Value fits the
            // list to the field's type.
            PortalDevice device = Make.Add<PortalDevice>(main.transform, "PortalDevice", "{_stoneIndex:2}",
                "_itemIcons", Make.Sprites("UI/PortalItems", new[] { "Bulb", "Gear", "Stone", "Flask" }));
            Make.Animate(device, "PortalDevice");
            Make.Animate(Make.Add<Oxygen>(main.transform, "Oxygen"), "Oxygen");
            // Set before Windows fills the main menu, so Fill keeps this device instead of adding
            // an empty one.
            Make.Set(main, "_portalDevice", device);

            WorldSelect worlds = Make.Window<WorldSelect>(ui, WindowMode.Default);
            // Item i is named after GameScenes.Forest + i and costs unlockPrices[i]; for example,
            // i = 1 costs 500.
            int[] unlockPrices = { 0, 500, 1000 };
            List<WorldItem> worldItems = new List<WorldItem>();
            for (int i = 0; i < unlockPrices.Length; i++)
            {
                GameObject item = Make.Object(((GameScenes)(GameScenes.Forest + i)).ToString(), worlds.transform, true);
                item.AddComponent<Button>();
                // The unlock progress and the unlock button show only while the world is locked.
                Transform locker = Make.Object("locker", item.transform, true).transform;
                SkipLevelButton unlock = Make.Add<SkipLevelButton>(locker, "unlockButton");
                // Doubled braces print literal JSON braces: for i = 2 this gives _worldIndex equal
                // to Forest's value plus 2 and _unlockPrice 1000.
                WorldItem world = Make.Setup(item.AddComponent<WorldItem>(), string.Format("{{_worldIndex:{0},_unlockPrice:{1}}}", (int)GameScenes.Forest + i, unlockPrices[i]),
                    "_locker", locker.gameObject, "_progressBar", Make.Add<ProgressBar>(locker, "progressBar"), "_progressLabel", Make.Add<Text>(locker, "progressLabel"), "_unlockButton", unlock);
                // A click on the unlock button's own _button calls the world item's handler.
                Make.Get<Button>(unlock, "_button").onClick.AddListener(world.OnUnlockButtonClicked);
                worldItems.Add(world);
            }
            // worldItems is a List; Make.Value copies it into whatever sequence type _items has.
            Make.Set(worlds, "_items", worldItems);

            // One icon per ControlType name, in enum order.
            LevelSelect levels = Make.Window<LevelSelect>(ui, WindowMode.Default, null,
                "_controlTypeIcons", Make.Sprites("UI/ControlTypes", Enum.GetNames(typeof(ControlType))));
            GridPage page = Make.Add<GridPage>(levels.transform, "Page0");
            // The Select runs when Make.Set copies it, so Level0 to Level4 are created at that
            // moment.
            Make.Set(page, "_items", Enumerable.Range(0, LevelsPerWorld).Select(i => Make.Add<GridItem>(page.transform, "Level" + i)));
            Make.Set(levels, "_pages", new[] { page });

            CharacterSelect characters = Make.Window<CharacterSelect>(ui, WindowMode.Default);
            // Prices go to Character names by position, so Character must have at most seven
            // values; the first costs 0.
            int[] prices = { 0, 300, 500, 800, 1000, 1500, 2000 };
            Make.Set(characters, "_characters", Enum.GetNames(typeof(Character))
                .Select((name, i) => Make.Add<CharacterItem>(characters.transform, name, "{_price:" + prices[i] + "}")));

            Settings settings = Make.Window<Settings>(ui, WindowMode.Overlay);
            GameObject record = Make.Object("recordElement", settings.transform, true);
            // The record button sits under its own record element, which Settings also receives.
            Make.Set(settings, "_recordElement", record, "_recButton", Make.Add<RecButton>(record.transform, "recButton"));

            // The Shop and the popup come from shared builders that the world scenes also use;
            // WebView gets the main canvas.
            Windows(manager, main, worlds, levels, characters, settings, Shop(ui), Popup(ui),
                Make.Window<WebView>(ui, WindowMode.Overlay, null, "_mainCanvas", canvas));
        }

        static void Loading()
        {
            // The loading scene has no canvas or UI manager: the Loading component and an animated
            // sandwatch sit at the scene root.
            Make.Add<QuavaRa.UI.Loading>(null, "Loading", "{_loadingDelay:1}");
            Make.Animate(Make.Add<Sandwatch>(null, "Sandwatch"), "Sandwatch");
        }

        static void World()
        {
            // Made first, so that its Start prepares the camera, the level and the hero before
            // their own Starts run.
            GameEngine engine = Make.Add<GameEngine>(null, "GameEngine");
            // Each world also gets its own EventSystem for UI input.
            Make.Object("EventSystem").AddComponent<EventSystem>();

            GameObject hero = Make.Object("Player");
            hero.tag = "Player";
            hero.layer = Assets.PlayerLayer;
            hero.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Objects/Player");
            // Every world's hero starts with the Slime controller.
            hero.AddComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/" + Character.Slime);
            Player player = hero.AddComponent<Player>();
            // The Rigidbody2D is fetched rather than added, so it must already be there once
            // Player is added; being kinematic, it is not moved by physics forces.
            hero.GetComponent<Rigidbody2D>().isKinematic = true;
            // A mask with only the platform layer set, 1 << 8 = 256, written as {value:256} into
            // both LayerMask fields of the Controller2D.
            int platforms = 1 << Assets.PlatformsLayer;
            JsonUtility.FromJsonOverwrite(string.Format("{{_skinWidth:0.015,_minHorizontalRayCount:2,_minVerticalRayCount:2,_horizontalRayCount:4,_verticalRayCount:4," +
                "_collisionMask:{{value:{0}}},_excludeCollisionMask:{{value:{0}}}}}", platforms), hero.GetComponent<Controller2D>());

            GameObject view = Make.Object("MainCamera");
            // The MainCamera tag makes this the camera that Camera.main returns.
            view.tag = "MainCamera";
            view.AddComponent<Camera>();
            // The camera follows the hero's Controller2D, not its Transform.
            FollowCamera camera = Make.Setup(view.AddComponent<FollowCamera>(),
                "{_focusAreaSize:{x:2,y:4},_paddingFactor:{x:1,y:1},_influenceX:1,_influenceY:1,_speed:20,_magnitude:0.3,_restartTime:0.5}",
                "_target", hero.GetComponent<Controller2D>());

            DeathZoneController zone = Make.Add<DeathZoneController>(null, "DeathZone", "{_thickness:2}");
            // The death zone gets two trigger children tagged "Death", one for the top edge and
            // one for the bottom, and follows the camera.
            Make.Set(zone, "_camera", camera, "_top", Zone(zone, "Top"), "_bottom", Zone(zone, "Bottom"));

            GameObject gate = Make.Object("Portal");
            gate.tag = "Portal";
            gate.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Objects/Portal");
            Portal portal = gate.AddComponent<Portal>();
            gate.GetComponent<BoxCollider2D>().isTrigger = true;
            gate.GetComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
            // The level's own portal matches the FakePortal prefab: tag, trigger, 1 x 2 size and
            // Portal controller.
            Make.Animate(portal, "Portal");

            // Each brush category is paired with a prefab that Assets registered under "Prefabs/".
            ObjectGenerator generator = Make.Add<ObjectGenerator>(null, "ObjectGenerator", null, "_levelObjects", new[]
            {
                Prefab(BrushCategory.Platforms, "Platform"), Prefab(BrushCategory.Obstacles, "Obstacle"),
                Prefab(BrushCategory.Collectables, "Gem"), Prefab(BrushCategory.Misc, "FakePortal")
            });

            // All gameplay parts are wired into the game engine; the platform sprites are the same
            // indices that Assets registered.
            Make.Set(engine, "_camera", camera, "_deathZone", zone, "_player", player, "_portal", portal, "_objectGenerator", generator,
                "_platformSprites", Enumerable.Range(0, Assets.PlatformSpriteCount).Select(i => Resources.Load<Sprite>("Platforms/" + i)));

            ParallaxBackground background = Make.Add<ParallaxBackground>(null, "Background");
            // Three empty parts, Part0 to Part2, under the background.
            Make.Set(background, "_parts", Enumerable.Range(0, 3).Select(i => Make.Object("Part" + i, background.transform).transform));
            Make.Add<ParallaxCamera>(null, "ParallaxCamera", "{_referencePixelPerUnit:100,_partSizeInPixels:{x:2048,y:1080},_speed:0.5}",
                "_cameraToFollow", camera, "_background", background);

            LightRenderQuad quad = Make.Add<LightRenderQuad>(null, "LightQuad", "{_mainTexId:'_MainTex',_sortingLayerName:'Light',_orderInLayer:10}");
            // The MeshRenderer is added after Add has already run Fill on the quad.
            quad.gameObject.AddComponent<MeshRenderer>();
            // The light camera is a child of the main camera, so it moves with it.
            GameObject light = Make.Object("LightCamera", view.transform);
            light.AddComponent<Camera>();
            Make.Setup(light.AddComponent<LightRenderCamera>(), "{_rtTextureDepth:0,_rtFilterMode:1,_anisoLevel:0,_rtFormat:7}", "_renderQuad", quad);

            UIManager manager;
            Canvas canvas = Canvas(out manager);
            Transform ui = canvas.transform;

            HUDMenu hud = Make.Window<HUDMenu>(ui, WindowMode.Default);
            // Filled here, before the tutorial phases below read the pause button and labels; the
            // later fill in Windows touches only fields that are still empty.
            Make.Fill(hud);

            CompleteMenu complete = Make.Window<CompleteMenu>(ui, WindowMode.Overlay,
                "{_animationDelay:0.3,_scrollMonsterPointIntervalMin:2,_scrollMonsterPointIntervalMax:4,_flaskAnimationTime:1,_textRowsAppearDelay:0.2,_minMultiplier:1.5,_maxMultiplier:2.5}",
                "_characterIcons", Make.Sprites("UI/Characters", new[] { Character.Brain, Character.Fishman, Character.Slime }),
                "_worldIcons", Make.Sprites("UI/Worlds", new[] { GameScenes.Forest, GameScenes.Castle, GameScenes.Cave }));
            ScrollMonster monster = Make.Add<ScrollMonster>(complete.transform, "ScrollMonster");
            Make.Animate(monster, "ScrollMonster");
            // Four text rows, row0 to row3, created hidden.
            Make.Set(complete, "_scrollMonster", monster, "_textRows", Enumerable.Range(0, 4).Select(i => Row(complete, i)));
            Make.Set(complete, "_videoShareButton", Make.Add<VideoShareButton>(complete.transform, "videoShareButton", "{_animationInterval:0.5}"));

            Tutorial tutorial = Make.Window<Tutorial>(ui, WindowMode.Overlay, "{_sortingLayerName:'UI',_orderInLayer:5}", "_camera", camera, "_canvas", canvas);
            // An invisible graphic over the screen takes the tap that moves the tutorial on.
            tutorial.gameObject.AddComponent<EmptyGraphic>();
            tutorial.gameObject.AddComponent<Button>().onClick.AddListener(tutorial.OnContinueTapped);
            Hint hint = Make.Add<Hint>(tutorial.transform, "hint", "{_offset:20,_arrowAnimationTime:0.5,_arrowAnimationOffset:10}");
            // Fill already gave the hint a bare _title child; this gives that child a Text.
            Make.Get<RectTransform>(hint, "_title").gameObject.AddComponent<Text>();
            BlinkingLabel tapTo = Make.Add<BlinkingLabel>(tutorial.transform, "tapToLabel");
            tapTo.gameObject.AddComponent<Text>();
            tapTo.gameObject.AddComponent<Animator>();
            RectTransform pauseButton = (RectTransform)Make.Get<Button>(hud, "_pauseButton").transform;
            // Four phases point at the pause button, the gem label, the death label and the pause
            // button again; the first has four arrows.
            Make.Set(tutorial, "_hint", hint, "_tapToLabel", tapTo, "_phases", new[]
            {
                Phase(pauseButton, ArrowDirection.Bottom, ArrowDirection.Top, ArrowDirection.Bottom, ArrowDirection.Top),
                Phase((RectTransform)hud.GemLabel.transform, ArrowDirection.Top),
                Phase((RectTransform)hud.DeathLabel.transform, ArrowDirection.Top),
                Phase(pauseButton, ArrowDirection.Top)
            });

            // The world windows, with fresh shared Shop and popup instances for this scene.
            Windows(manager, hud, Make.Window<PauseMenu>(ui, WindowMode.Overlay), complete, Popup(ui),
                Make.Window<ControlTypePopup>(ui, WindowMode.Overlay, "{_dismissDelay:1.5}", "_icons", Make.Sprites("UI/ControlTypes", Enum.GetNames(typeof(ControlType)))),
                Make.Window<AngerManagment>(ui, WindowMode.Overlay), tutorial, Shop(ui), Make.Window<FortuneWheel>(ui, WindowMode.Overlay));
        }

        /// <summary>
        /// A trigger tagged "Death" with the default collider size; DeathZoneController receives it
        /// as _top or _bottom.
        /// </summary>
        static BoxCollider2D Zone(Component parent, string name)
        {
            GameObject zone = Make.Object(name, parent.transform);
            zone.tag = "Death";
            BoxCollider2D collider = zone.AddComponent<BoxCollider2D>();
            collider.isTrigger = true;
            return collider;
        }

        static ObjectGenerator.LevelObject Prefab(BrushCategory category, string name)
        {
            // Loads the prefab that Assets.LevelObject registered under "Prefabs/<name>".
            return new ObjectGenerator.LevelObject { Category = category, Prefab = Resources.Load<GameObject>("Prefabs/" + name) };
        }

        static GameObject Row(Component parent, int index)
        {
            GameObject row = Make.Object("row" + index, parent.transform, true);
            // Rows start hidden.
            row.SetActive(false);
            return row;
        }

        /// <summary>Scene steps (the tutorial adds them at run time in phase 0) come before the UI step.</summary>
        static TutorialPhase Phase(RectTransform uiObject, params ArrowDirection[] arrows)
        {
            // Starts with an empty scene-object list, a single UI target and the given arrows.
            return Make.Set(new TutorialPhase(), "_gameObjects", new List<Transform>(), "_uiObjects", new[] { uiObject }, "_arrowDirections", arrows);
        }

        static Shop Shop(Transform ui)
        {
            // One ShopItem per in-app item listed in the registered PluginsManager prefab's
            // settings, so Assets.Register must already have run.
            int count = Resources.Load<GameObject>("PluginsManager").GetComponent<PluginsManager>().InAppItems.Count;
            Shop shop = Make.Window<Shop>(ui, WindowMode.Overlay, "{_maxTitleLength:12,_overflowFontSize:30}");
            Make.Set(shop, "_items", Enumerable.Range(0, count).Select(i => Make.Add<ShopItem>(shop.transform, "item" + i)));
            return shop;
        }

        static SystemPopup Popup(Transform ui)
        {
            // Coins received show in green and coins spent in red; one icon per SystemPopupType
            // name.
            return Make.Window<SystemPopup>(ui, WindowMode.Overlay, "{_coinsReceivedColor:{r:0,g:1,b:0,a:1},_coinsSpendColor:{r:1,g:0,b:0,a:1}}",
                "_icons", Make.Sprites("UI/Popups", Enum.GetNames(typeof(SystemPopupType))));
        }
    }
}
