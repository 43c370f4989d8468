/*
 * Builds the engine assets that the scenes later fetch by the same names through Resources.Load:
 * platform sprites, animator controllers, the three manager prefabs read from JSON settings, and
 * the level-object prefabs. Register does all of it in one pass. Controllers are made before any
 * prefab is animated, and Singleton and LevelObject follow one pattern: create a prefab through
 * the engine, add a component, configure it, then register it under its name. LevelObject hands
 * back the prefab's collider so Register can size it or change its layer.
 */
using System;
using QuavaRa;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The engine assets the game loads by name: the three singleton prefabs built from their
    /// JSON settings, the level-object prefabs, the platform sprites (blank, with sizes) and the
    /// animator controllers whose clips fire the game's animation events.
    /// </summary>
    static class Assets
    {
        /// <summary>
        /// Layer index of the platform prefab; Scenes turns it into the player's collision mask as
        /// 1 &lt;&lt; 8 = 256.
        /// </summary>
        public const int PlatformsLayer = 8;
        /// <summary>
        /// Layer index given to the player object in each world scene.
        /// </summary>
        public const int PlayerLayer = 9;

        /// <summary>Platform sprites in pixels at 100 per unit: 0.5 unit thick, 4, 8 and 16 long; a 2 x 2 block.</summary>
        static readonly int[,] PlatformSizes = { { 400, 50 }, { 800, 50 }, { 1600, 50 }, { 200, 200 } };

        /// <summary>
        /// Rows in PlatformSizes, currently 4; Scenes uses the same count to load "Platforms/0"
        /// onwards for the game engine.
        /// </summary>
        public static int PlatformSpriteCount { get { return PlatformSizes.GetLength(0); } }

        public static void Register()
        {
            // Registers "Platforms/0" to "Platforms/3"; for example, index 2 gets a 1600 x 50
            // pixel sprite.
            for (int i = 0; i < PlatformSpriteCount; i++)
                Engine.RegisterAsset("Platforms/" + i, new Sprite("Platforms/" + i, PlatformSizes[i, 0], PlatformSizes[i, 1]));

            // Controllers go first, so Make.Animate on the portal prefab below finds
            // "Animators/Portal" already registered.
            Controllers();
            Singleton<GameManager>("GameManager");
            Singleton<AudioManager>("AudioManager");
            PluginsManager plugins = Singleton<PluginsManager>("PluginsManager");
            // The component is added after the JSON is read and stored in a private field by
            // reflection; Make.Set throws MissingFieldException if no such field exists in the
            // type or its bases.
            Make.Set(plugins, "_googleAnalytics", plugins.gameObject.AddComponent<GoogleAnalyticsV4>());

            // Platforms are solid colliders on the layer that the player's collision mask tests.
            LevelObject<Platform>("Platform", "Untagged", false).gameObject.layer = PlatformsLayer;
            // Tagged "Death" and made a trigger, like the death-zone colliders that Scenes builds.
            LevelObject<Obstacle>("Obstacle", "Death", true);
            LevelObject<Gem>("Gem", "Gem", true).size = new Vector2(0.5f, 0.5f);
            // Registered as "FakePortal" but built like the real portal in Scenes: Portal
            // component, "Portal" tag, a 1 x 2 trigger and the Portal controller.
            BoxCollider2D portal = LevelObject<Portal>("FakePortal", "Portal", true);
            portal.size = new Vector2(1f, 2f);
            Make.Animate(portal, "Portal");
        }

        /// <summary>
        /// Overwrites T's serialized fields from the text resource of the same name, so that
        /// resource has to exist: a null load makes .text throw. The prefab is registered under the
        /// bare name, which Scenes.Shop reloads to count in-app items.
        /// </summary>
        static T Singleton<T>(string name) where T : Component
        {
            GameObject prefab = Engine.CreateAsset(name);
            T component = prefab.AddComponent<T>();
            JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>(name).text, component);
            Engine.RegisterAsset(name, prefab);
            return component;
        }

        /// <summary>
        /// The collider is fetched, not added, so it must already be on the object once T is added.
        /// An existing SpriteRenderer is reused. The prefab goes under "Prefabs/&lt;name&gt;",
        /// which Scenes.Prefab loads.
        /// </summary>
        static BoxCollider2D LevelObject<T>(string name, string tag, bool trigger) where T : BasicEntity
        {
            GameObject prefab = Engine.CreateAsset(name);
            prefab.tag = tag;
            prefab.AddComponent<T>();
            SpriteRenderer renderer = prefab.GetComponent<SpriteRenderer>() ?? prefab.AddComponent<SpriteRenderer>();
            renderer.sprite = Resources.Load<Sprite>("Objects/" + name);
            BoxCollider2D collider = prefab.GetComponent<BoxCollider2D>();
            collider.isTrigger = trigger;
            Engine.RegisterAsset("Prefabs/" + name, prefab);
            return collider;
        }

        /// <summary>
        /// Creates an empty controller, registers it under "Animators/&lt;name&gt;" and returns it
        /// so State calls can fill it.
        /// </summary>
        static RuntimeAnimatorController Controller(string name)
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = name };
            Engine.RegisterAsset("Animators/" + name, controller);
            return controller;
        }

        static void Controllers()
        {
            // One controller per Character value, named by the enum name; Scenes loads the Slime
            // one for the hero.
            foreach (Character character in Enum.GetValues(typeof(Character)))
            {
                RuntimeAnimatorController c = Controller(character.ToString());
                c.State("Idle", 1f, true);
                c.State("Run", 0.5f, true, null, ScriptableObject.CreateInstance<RunSound>());
                c.State("Jump", 0.5f, false, null, ScriptableObject.CreateInstance<JumpSound>()).When("IsGrounded", false, "Run");
                c.State("Land", 0.2f, false, "Run", ScriptableObject.CreateInstance<LandSound>()).When("IsGrounded", true, "Jump", "DoubleJump");
                // Appear and Teleport states are made per world, for example "ForestAppear" and
                // "CaveTeleport". Each sound's _soundName is the character name plus "Appear" or
                // "Teleport".
                foreach (GameScenes world in new[] { GameScenes.Forest, GameScenes.Castle, GameScenes.Cave })
                {
                    c.State(world + "Appear", 0.5f, false, "Run", Make.Set(ScriptableObject.CreateInstance<AppearSound>(), "_soundName", character + "Appear"))
                        .clip.Event(1f, "OnAppearAnimationFinished");
                    c.State(world + "Teleport", 0.5f, false, null, Make.Set(ScriptableObject.CreateInstance<TeleportSound>(), "_soundName", character + "Teleport"))
                        .clip.Event(1f, "OnTeleportAnimationFinished");
                }
                c.State("Death", 0.8f, false, null, ScriptableObject.CreateInstance<DeathSound>())
                    .clip.Event(0f, "OnDeathAnimationStarted").Event(1f, "OnDeathAnimationFinished");
                c.State("Blink", 0.3f, false, "Run", ScriptableObject.CreateInstance<BlinkSound>())
                    .clip.Event(0f, "OnBlinkAnimationStarted").Event(0.5f, "OnBlinkAnimationHalfPassed").Event(1f, "OnBlinkAnimationFinished");
                c.State("DoubleJump", 0.3f, false, null, ScriptableObject.CreateInstance<DoubleJumpSound>());
            }

            // The remaining controllers carry the names that Make.Animate asks for in Register and
            // in Scenes.
            RuntimeAnimatorController portal = Controller("Portal");
            portal.State("Idle", 1f, true);
            portal.State("Decay", 1f).clip.Event(0f, "OnTeleportAnimationStarted").Event(1f, "OnTeleportAnimationFinished");

            RuntimeAnimatorController monster = Controller("ScrollMonster");
            monster.State("Idle", 1f, true);
            monster.State("Appear", 0.5f, false, "Idle").clip.Event(1f, "OnAppearAnimationFinished");
            monster.State("Point", 0.5f, false, "Idle");

            RuntimeAnimatorController device = Controller("PortalDevice");
            device.State("Idle", 1f, true);
            device.State("Work", 2f, false, "Idle").clip.Event(0f, "OnAnimationStarted").Event(0.25f, "OnPortalDeviceRotate")
                .Event(0.5f, "OnPortalDeviceOpen").Event(0.9f, "OnPortalDeviceClose");

            Controller("Oxygen").State("Bubbles", 3f, true).clip.Event(0f, "OnOxygenAnimationStarted");
            Controller("Sandwatch").State("Turn", 1f, true).clip.Event(0f, "OnSandwatchAnimationStarted");
        }
    }
}
