/*
 * Builds each boss as a prefab, registers it in Library's boss map, sets the point where
 * BossManager instantiates bosses, and gives each boss ambiance a camera effect prefab. Each boss
 * builder starts from Prefab, a root with the boss behaviour added through scene.Add, then adds
 * Part children with their own components, or Sprite children with renderers. It links these to
 * the boss's fields by name. Ambiance finds or adds each boss's entry in the AmbianceManager's map
 * before its camera effect is set.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE.Host
{
    /// <summary>
    /// The bosses: a prefab a boss, holding its behaviour and the parts its code reaches, listed in Library's bosses; the place
    /// where BossManager puts them; and the camera effect of each boss's ambiance.
    /// The parts left out here are blank placeholders that SceneWiring.Load links.
    /// </summary>
    public static class Bosses
    {
        public static void Build(SceneWiring scene)
        {
            BossManager l_BossManager = scene.Placed<BossManager>();
            GameObject l_Place = SceneWiring.Child(l_BossManager.gameObject, "PlaceToInstantiateBoss");
            // A world position, four units up. The board root, by comparison, sits at y -2.
            l_Place.transform.position = new Vector3(0f, 4f, 0f);
            SceneWiring.Set(l_BossManager, "m_PlaceToInstantiateBoss", l_Place.transform);

            Library l_Library = scene.Placed<Library>();
            // The map is created only when missing. Each boss key is then overwritten, and entries
            // for any other key are left as they are.
            l_Library.BossPerName ??= new SerializableDictionary<Boss, GameObject>();
            l_Library.BossPerName[Boss.COMPUTER] = Computer(scene);
            l_Library.BossPerName[Boss.GEISHA] = Geisha(scene);
            l_Library.BossPerName[Boss.MASK] = Mask(scene);
            l_Library.BossPerName[Boss.PORTAL] = Portal(scene);
            l_Library.BossPerName[Boss.CLOCK] = Clock(scene);
            l_Library.BossPerName[Boss.DEER] = Deer(scene);
            l_Library.BossPerName[Boss.FISH] = Fish(scene);
            // The final boss is a bare prefab with its behaviour and no parts built here.
            l_Library.BossPerName[Boss.FINAL] = Prefab<FinalBossBehaviour>(scene, "Boss_Final").gameObject;

            // The ambiance entries are looked up or added in the dictionary that Get returns for
            // m_AmbiancePerBoss.
            SerializableDictionary<Boss, Ambiance> l_Ambiances = SceneWiring.Get<SerializableDictionary<Boss, Ambiance>>(scene.Placed<AmbianceManager>(), "m_AmbiancePerBoss");
            Ambiance(l_Ambiances, Boss.COMPUTER).CameraEffect = Prefab<ComputerBoss_CameraEffect>(scene, "ComputerBoss_CameraEffect");
            Ambiance(l_Ambiances, Boss.GEISHA).CameraEffect = Prefab<GeishaBoss_CameraEffect>(scene, "GeishaBoss_CameraEffect");
            Ambiance(l_Ambiances, Boss.MASK).CameraEffect = Prefab<MaskBoss_CameraEffect>(scene, "MaskBoss_CameraEffect");
            Ambiance(l_Ambiances, Boss.PORTAL).CameraEffect = Prefab<PortalBoss_CameraEffect>(scene, "PortalBoss_CameraEffect");
            Ambiance(l_Ambiances, Boss.CLOCK).CameraEffect = Prefab<ClockBoss_CameraEffect>(scene, "ClockBoss_CameraEffect");
            Ambiance(l_Ambiances, Boss.DEER).CameraEffect = Prefab<DeerBoss_CameraEffect>(scene, "DeerBoss_CameraEffect");
            // The fish only gets its entry ensured. No camera effect is assigned to it here.
            Ambiance(l_Ambiances, Boss.FISH);
            Ambiance(l_Ambiances, Boss.FINAL).CameraEffect = Prefab<FinalBoss_CameraEffect>(scene, "FinalBoss_CameraEffect");
        }

        #region Bosses

        private static GameObject Computer(SceneWiring scene)
        {
            ComputerBossBehaviour l_Boss = Prefab<ComputerBossBehaviour>(scene, "Boss_Computer");
            // Two arms, Arm_0 and Arm_1. Each object carries both the arm references and its own
            // head movement component.
            ComputerArmReferences[] l_Arms = new ComputerArmReferences[2];
            for (int i = 0; i < l_Arms.Length; i++)
            {
                l_Arms[i] = Part<ComputerArmReferences>(scene, l_Boss.gameObject, "Arm_" + i);
                scene.Add<RoboticArmHeadMovement>(l_Arms[i].gameObject);
            }

            SceneWiring.Set(l_Boss, "m_ArmReferences", l_Arms);
            return l_Boss.gameObject;
        }

        private static GameObject Geisha(SceneWiring scene)
        {
            GeishaBossBehaviour l_Boss = Prefab<GeishaBossBehaviour>(scene, "Boss_Geisha");
            foreach (string l_Part in new[] { "m_Head", "m_Body", "m_Jaw", "m_Teeth_Top" })
            {
                // Each field gets a sprite child named without the m_ prefix, so "m_Jaw" becomes
                // the child "Jaw".
                SceneWiring.Set(l_Boss, l_Part, Sprite(l_Boss.gameObject, l_Part.Substring(2)));
            }

            // Two hands, each with a visual holding two finger sprites. Each matching puppet
            // string is a sibling under the boss root, anchored to that hand's visual.
            for (int i = 0; i < 2; i++)
            {
                GeishaHandMovement l_Hand = Part<GeishaHandMovement>(scene, l_Boss.gameObject, "Hand_" + i);
                Transform l_Visual = Sprite(l_Hand.gameObject, "HandVisual");
                SceneWiring.Set(l_Hand, "m_HandVisual", l_Visual);
                SceneWiring.Set(l_Hand, "m_Fingers", new[] { Sprite(l_Visual.gameObject, "Finger_0"), Sprite(l_Visual.gameObject, "Finger_1") });

                PuppetStringBehaviour l_String = Part<PuppetStringBehaviour>(scene, l_Boss.gameObject, "String_" + i);
                SceneWiring.Set(l_String, "m_StringAnchor", l_Visual);
                SceneWiring.Set(l_String, "m_LineRenderer", l_String.gameObject.AddComponent<LineRenderer>());
            }

            return l_Boss.gameObject;
        }

        private static GameObject Mask(SceneWiring scene)
        {
            MaskBossBehaviour l_Boss = Prefab<MaskBossBehaviour>(scene, "Boss_Mask");
            scene.Add<MaskManager>(l_Boss.gameObject);
            return l_Boss.gameObject;
        }

        private static GameObject Portal(SceneWiring scene)
        {
            PortalBossBehaviour l_Boss = Prefab<PortalBossBehaviour>(scene, "Boss_Portal");
            // Four portals, each with its hand as a child. Index i of both arrays therefore refers
            // to the same pair.
            Transform[] l_Hands = new Transform[4];
            Transform[] l_HandPortals = new Transform[4];
            for (int i = 0; i < l_Hands.Length; i++)
            {
                l_HandPortals[i] = Sprite(l_Boss.gameObject, "HandPortal_" + i);
                l_Hands[i] = Part<PortalHandHighlightEffect>(scene, l_HandPortals[i].gameObject, "Hand_" + i).transform;
            }

            SceneWiring.Set(l_Boss, "m_Hands", l_Hands);
            SceneWiring.Set(l_Boss, "m_HandPortals", l_HandPortals);

            // The head floats once the boss is out of its portal: the boss enables its movement then.
            PortalBossHandMovement l_HeadMovement = Part<PortalBossHandMovement>(scene, l_Boss.gameObject, "HeadParent");
            // Disabled at build time so the head stays still until the boss turns this on.
            l_HeadMovement.enabled = false;
            SceneWiring.Set(l_Boss, "m_HeadParent", l_HeadMovement.transform);
            return l_Boss.gameObject;
        }

        private static GameObject Clock(SceneWiring scene)
        {
            ClockBossBehaviour l_Boss = Prefab<ClockBossBehaviour>(scene, "Boss_Clock");
            GameObject l_Root = l_Boss.gameObject;

            GameObject l_Particles = SceneWiring.Child(l_Root, "Particles");
            SceneWiring.Child(l_Particles, "Steam").AddComponent<ParticleSystem>();
            // The boss holds the Particles parent object, not the steam system itself.
            SceneWiring.Set(l_Boss, "m_ParticleSystemParent", l_Particles);

            Transform l_Eyes = SceneWiring.Child(l_Root, "EyesEmpty").transform;
            SceneWiring.Set(l_Boss, "m_EyesEmpty", l_Eyes);
            SceneWiring.Set(l_Boss, "m_LeftEye", Part<ClockEyeBehaviour>(scene, l_Eyes.gameObject, "LeftEye"));
            SceneWiring.Set(l_Boss, "m_RightEye", Part<ClockEyeBehaviour>(scene, l_Eyes.gameObject, "RightEye"));

            ClockBossCogManager l_Cogs = Part<ClockBossCogManager>(scene, l_Root, "Cogs");
            // The two cogs are added to the list Get returns for m_Cogs. That list must not be
            // null here, or Add throws.
            var l_CogList = SceneWiring.Get<System.Collections.Generic.List<ClockBossCogBehaviour>>(l_Cogs, "m_Cogs");
            for (int i = 0; i < 2; i++)
            {
                ClockBossCogBehaviour l_Cog = Part<ClockBossCogBehaviour>(scene, l_Cogs.gameObject, "Cog_" + i);
                l_Cog.gameObject.AddComponent<SpriteRenderer>();
                l_Cog.gameObject.AddComponent<Rigidbody2D>();
                l_CogList.Add(l_Cog);
            }

            SceneWiring.Set(l_Boss, "m_CogManager", l_Cogs);

            // The two arms are built as children of the boss root and are not assigned to any boss
            // field here.
            for (int i = 0; i < 2; i++)
            {
                Part<ClockBossArmBehaviour>(scene, l_Root, "Arm_" + i);
            }

            return l_Root;
        }

        private static GameObject Deer(SceneWiring scene)
        {
            DeerBossBehaviour l_Boss = Prefab<DeerBossBehaviour>(scene, "Boss_Deer");
            Part<SkeletonHeadBob2D>(scene, l_Boss.gameObject, "Head");
            Part<SkeletonArmAnimator2D>(scene, l_Boss.gameObject, "Arm_0");
            Part<SkeletonArmAnimator2D>(scene, l_Boss.gameObject, "Arm_1");
            return l_Boss.gameObject;
        }

        private static GameObject Fish(SceneWiring scene)
        {
            Fish_BossBehaviour l_Boss = Prefab<Fish_BossBehaviour>(scene, "Boss_Fish");
            // The head is both the boss's m_BossHead and the transform the light's m_Head points
            // at.
            FishBoss_Head l_Head = Part<FishBoss_Head>(scene, l_Boss.gameObject, "Head");
            SceneWiring.Set(l_Boss, "m_BossHead", l_Head);
            Part<SnakeWiggle2D>(scene, l_Boss.gameObject, "Body");
            SceneWiring.Set(Part<Fish_LightBehaviour>(scene, l_Boss.gameObject, "Light"), "m_Head", l_Head.transform);
            return l_Boss.gameObject;
        }

        #endregion

        #region Parts

        /// <summary>
        /// A prefab root holding the component, with its inspector values from src/Data.
        /// </summary>
        private static T Prefab<T>(SceneWiring scene, string name) where T : Component
        {
            GameObject l_Root = new GameObject(name);
            l_Root.MarkAsPrefab();
            return scene.Add<T>(l_Root);
        }

        /// <summary>
        /// Creates a named child under the parent and adds the component through scene.Add.
        /// </summary>
        private static T Part<T>(SceneWiring scene, GameObject parent, string name) where T : Component
        {
            return scene.Add<T>(SceneWiring.Child(parent, name));
        }

        /// <summary>
        /// A part of a boss drawn with a sprite, as the code reaches it: by its transform, then its renderer.
        /// </summary>
        private static Transform Sprite(GameObject parent, string name)
        {
            return SceneWiring.Child(parent, name).AddComponent<SpriteRenderer>().transform;
        }

        /// <summary>
        /// The ambiance of a boss round; the ambiance manager instantiates its camera effect when the round begins.
        /// </summary>
        private static Ambiance Ambiance(SerializableDictionary<Boss, Ambiance> ambiances, Boss boss)
        {
            if (!ambiances.TryGetValue(boss, out Ambiance l_Ambiance))
            {
                ambiances[boss] = l_Ambiance = new Ambiance { OrthoSizeToReach = 6.5f };
            }

            return l_Ambiance;
        }

        #endregion
    }
}
