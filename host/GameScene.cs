/*
 * Builds the game scene in code on one SceneWiring. It sets up the DataManager, then a camera
 * carrying a post-process volume, the CameraManager and the Shaker, then an event system and one
 * root object for each singleton manager found by reflection. Next come a canvas for each listed
 * state and the area builders, run in a fixed order on that same SceneWiring so that each finds
 * the managers and canvases already placed. Wire and Load come last. s_PlacedElsewhere stops the
 * reflection pass from giving an object of their own to managers that the camera, the interface or
 * a state canvas already carries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sytavio.Core;
using UnityEngine;
using Sytavio.Module.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;

namespace Sytavio.CHE.Host
{
    /// <summary>
    /// Scene 1, the game: the camera, the event system, every manager of the game and the canvases the interface shows.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// The managers that sit elsewhere than on an object of their own.
        /// </summary>
        private static readonly HashSet<Type> s_PlacedElsewhere = new HashSet<Type>
        {
            typeof(InterfaceManagerTutorial),
            typeof(CameraManager),
            typeof(Shaker),
            typeof(InterfaceManager),
            typeof(StartRunCanvas),
            typeof(CanvasPreparation),
            typeof(ShopCanvas),
        };

        public static void Build()
        {
            SceneWiring l_Scene = new SceneWiring();
            l_Scene.Manager<DataManager>();

            GameObject l_Camera = l_Scene.Root("Main Camera");
            l_Camera.tag = "MainCamera";
            // At z -10, looking down +z, the camera has in front of it everything built near the z
            // 0 plane, such as the gambit places and their parents at z -1.
            l_Camera.transform.position = new Vector3(0f, 0f, -10f);
            l_Camera.AddComponent<Camera>();
            // The volume's profile starts with three effect settings: vignette, lens distortion
            // and color grading.
            PostProcessProfile l_Profile = l_Camera.AddComponent<PostProcessVolume>().profile;
            l_Profile.AddSettings<Vignette>();
            l_Profile.AddSettings<LensDistortion>();
            l_Profile.AddSettings<ColorGrading>();
            // Both components sit on the camera object, which is why they are in
            // s_PlacedElsewhere; Menus later reaches the Camera through CameraManager's object.
            l_Scene.Add<CameraManager>(l_Camera);
            l_Scene.Add<Shaker>(l_Camera);

            l_Scene.Root("EventSystem").AddComponent<EventSystem>();

            // Each singleton from Managers gets a root object named after its type, so GameManager
            // gets a root called GameManager; the sorted order keeps creation order the same from
            // build to build.
            foreach (Type l_Type in Managers())
            {
                l_Scene.Add(l_Scene.Root(l_Type.Name), l_Type);
            }

            // The canvases come first because later builders look them up through Placed and
            // CanvasOf, as Menus does for the in-game and tile placement canvases.
            BuildInterface(l_Scene);
            Gambits.Build(l_Scene);
            Board.Build(l_Scene);
            Bosses.Build(l_Scene);
            Menus.Build(l_Scene);
            Shop.Build(l_Scene);
            Play.Build(l_Scene);
            Tutorial.Build(l_Scene);
            Unlocks.Build(l_Scene);
            Twitch.Build(l_Scene);
            // Wire runs after every builder, and Load runs only once the whole scene is put
            // together.
            Wire(l_Scene);

            l_Scene.Load();
        }

        /// <summary>
        /// What the managers hold in the scene beyond their own object.
        /// </summary>
        private static void Wire(SceneWiring scene)
        {
            AudioEventsData l_AudioEvents = SceneWiring.Asset<AudioEventsData>();
            // The keys are copied to a list first so the loop can write back into the same
            // dictionary while walking them.
            foreach (string l_Name in l_AudioEvents.Events.Keys.ToList())
            {
                AudioData l_Event = l_AudioEvents.Events[l_Name];
                // Each event gets exactly one clip, a new empty AudioClip named after the event's
                // key, which replaces whatever list it held.
                l_Event.Clips = new List<AudioClip> { new AudioClip { name = l_Name } };
                // The changed entry is stored back under its name so the dictionary holds the new
                // clip list.
                l_AudioEvents.Events[l_Name] = l_Event;
            }

            SceneWiring.Set(scene.Placed<AudioManager>(), "m_AudioEventFile", l_AudioEvents);

            GlyphDisplay l_Glyphs = scene.Placed<GlyphDisplay>();
            // The glyph row is a child named Glyphs, laid out side by side by a
            // HorizontalLayoutGroup, and it becomes the GlyphDisplay's _parent.
            RectTransform l_GlyphParent = (RectTransform)SceneWiring.Child(l_Glyphs.gameObject, "Glyphs", ui: true).transform;
            l_GlyphParent.gameObject.AddComponent<HorizontalLayoutGroup>();
            SceneWiring.Set(l_Glyphs, "_parent", l_GlyphParent);
        }

        /// <summary>
        /// Every manager of the game: the singletons.
        /// </summary>
        private static IEnumerable<Type> Managers()
        {
            // Keeps the types from GameManager's assembly that can be added as components (not
            // abstract, not generic), that derive from SingletonMonoBehaviour<>, and that are not
            // placed elsewhere, ordered by full name.
            return typeof(GameManager).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && !t.IsGenericType && IsSingleton(t) && !s_PlacedElsewhere.Contains(t))
                .OrderBy(t => t.FullName);
        }

        private static bool IsSingleton(Type type)
        {
            // Starts at the base type and walks up to object; comparing the generic type
            // definition lets SingletonMonoBehaviour<T> match for any T. For class A :
            // SingletonMonoBehaviour<A> the first step matches; for B : A the second step does.
            for (Type l_Type = type.BaseType; l_Type != null; l_Type = l_Type.BaseType)
            {
                if (l_Type.IsGenericType && l_Type.GetGenericTypeDefinition() == typeof(SingletonMonoBehaviour<>))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The canvas each state shows, hidden until the interface shows the one of the current state.
        /// </summary>
        private static readonly (State State, Type Type)[] s_Canvases =
        {
            (State.MENU, typeof(CanvasMenu)),
            (State.INGAME, null),
            (State.TILE_PLACEMENT, null),
            (State.LOAD_RUN, typeof(LoadCurrentRun_Canvas)),
            (State.START_RUN, typeof(StartRunCanvas)),
            (State.DIFFICULTY, typeof(CanvasDifficulty)),
            (State.STRAIN, typeof(CanvasStrainModifier)),
            (State.PIECE_SELECTION, typeof(CanvasPieceSelector)),
            (State.BOARD_PLACEMENT, typeof(CanvasPreparation)),
            (State.SHOP, typeof(ShopCanvas)),
            (State.WIN, typeof(WinCanvas)),
            (State.PROMOTION, typeof(PromotionCanvas)),
            (State.GACHAPON, typeof(CanvasGachapon)),
            (State.WHEEL_GAME, typeof(CanvasChessPieceWheel)),
            (State.PACHINKO, typeof(CanvasPachinko)),
            (State.RESULT, typeof(SuccessCanvas)),
            (State.LOSE, typeof(LoseCanvas)),
            (State.RUN_INFO, typeof(RunInfoCanvas)),
            (State.SETTINGS, typeof(SettingsCanvas)),
            (State.COLLECTION, typeof(CollectionCanvas)),
            (State.CREDITS, typeof(CanvasCredits)),
        };

        private static void BuildInterface(SceneWiring scene)
        {
            InterfaceManager l_Interface = scene.Manager<InterfaceManager>();
            // Entries go into the dictionary read from the manager's m_CanvasPerState field;
            // CanvasOf reads the same field later, so it only finds canvases once this loop has
            // run.
            SerializableDictionary<State, GameObject> l_CanvasPerState = SceneWiring.Get<SerializableDictionary<State, GameObject>>(l_Interface, "m_CanvasPerState");

            foreach ((State l_State, Type l_Type) in s_Canvases)
            {
                // Each state gets a hidden canvas named CNV_ plus the state, for example CNV_SHOP.
                GameObject l_Canvas = scene.Canvas("CNV_" + l_State, false);
                // INGAME and TILE_PLACEMENT have no component type: their canvases stay bare but
                // are still registered, so the dictionary holds one canvas for every listed state.
                if (l_Type != null)
                {
                    scene.Add(l_Canvas, l_Type);
                }

                l_CanvasPerState[l_State] = l_Canvas;
            }

            scene.Add<MainTitlePieceBehaviour>(SceneWiring.Child(l_CanvasPerState[State.MENU], "MainTitlePiece"));
            BuildInfoOnBoard(scene);
        }

        /// <summary>
        /// The canvas the interface shows in that state.
        /// </summary>
        public static GameObject CanvasOf(SceneWiring scene, State state)
        {
            return SceneWiring.Get<SerializableDictionary<State, GameObject>>(scene.Placed<InterfaceManager>(), "m_CanvasPerState")[state];
        }

        /// <summary>
        /// The infos of the tile and the enemy piece pointed at, which the game shows in the shop and on the placement screens
        /// as in a game: on a canvas of their own that stays up. Each capsule holds its icon and texts, faded in by its group.
        /// </summary>
        private static void BuildInfoOnBoard(SceneWiring scene)
        {
            // This canvas is left out of m_CanvasPerState and is created without the hidden flag
            // that the state canvases get.
            GameObject l_Canvas = scene.Canvas("CNV_InfoOnBoard");
            CanvasInfoOnBoard l_Info = scene.Add<CanvasInfoOnBoard>(l_Canvas);
            GameObject l_Content = SceneWiring.Child(l_Canvas, "Content");
            SceneWiring.Set(l_Info, "m_Content", l_Content.transform);
            // Field names are built from the capsule name: for Tile the code fills m_CapsuleTile,
            // m_ContainerTile, m_GroupTile, m_IconTile, m_NameTile and m_DescriptionTile, so
            // renaming a field on CanvasInfoOnBoard means changing these strings.
            foreach (string l_Capsule in new[] { "EnemyModifier", "Tile" })
            {
                GameObject l_Object = SceneWiring.Child(l_Content, "Capsule" + l_Capsule, false);
                SceneWiring.Set(l_Info, "m_Capsule" + l_Capsule, l_Object);
                GameObject l_Container = SceneWiring.Child(l_Object, "Container");
                SceneWiring.Set(l_Info, "m_Container" + l_Capsule, l_Container.transform);
                SceneWiring.Set(l_Info, "m_Group" + l_Capsule, l_Container.AddComponent<CanvasGroup>());
                SceneWiring.Set(l_Info, "m_Icon" + l_Capsule, SceneWiring.Child(l_Container, "m_Icon" + l_Capsule).AddComponent<Image>());
                foreach (string l_Text in new[] { "m_Name" + l_Capsule, "m_Description" + l_Capsule })
                {
                    SceneWiring.Set(l_Info, l_Text, SceneWiring.Child(l_Container, l_Text).AddComponent<TMPro.TextMeshProUGUI>());
                }
            }
        }
    }
}
