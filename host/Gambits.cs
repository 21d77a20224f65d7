using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Sytavio.Core;
using Sytavio.Widgets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE.Host
{
    /// <summary>
    /// The gambits: the container and the five places where GambitManager holds the gambits of a run, and GambitLibrary's
    /// parallel lists, from src/Data/Gambits.json: an SO_Gambit asset and a prefab a gambit (its holder, its effect, the
    /// strain counter and the feedback the code looks up), the three locks, and the gambits the tutorial offers.
    /// </summary>
    public static class Gambits
    {
        #region Fields

        public const int GAMBIT_LAYER = 10;
        public const int GAMBIT_PLACE_LAYER = 11;
        public const int PLACE_COUNT = 5;
        public const float PLACE_SPACING = 1.2f;

        private static readonly Vector3 s_FirstPlace = new Vector3(-6.5f, 4f, 0f);
        private static readonly Vector3 s_HiddenPlace = new Vector3(0f, 3f, 0f);

        #endregion

        #region Building

        public static void Build(SceneWiring scene)
        {
            BuildPlaces(scene.Placed<GambitManager>());

            JsonObject l_Data = JsonNode.Parse(File.ReadAllText(Path.Combine(SceneWiring.DataFolder, "Gambits.json"))).AsObject();
            GambitLibrary l_Library = scene.Placed<GambitLibrary>();
            foreach (JsonNode l_Entry in l_Data["Gambits"].AsArray())
            {
                GambitBehaviour l_Gambit = Prefab(l_Entry);
                l_Library.GambitsInfo.Add(l_Gambit.Info);
                l_Library.Gambits.Add(l_Gambit);
            }

            JsonArray l_Locks = l_Data["Locks"].AsArray();
            l_Library.Lock_1 = Prefab(l_Locks[0]);
            l_Library.Lock_2 = Prefab(l_Locks[1]);
            l_Library.Lock_3 = Prefab(l_Locks[2]);

            TutorialManager l_Tutorial = scene.Placed<TutorialManager>();
            JsonArray l_Second = l_Data["SecondTutorialShopGambits"].AsArray();
            l_Tutorial.TutorialGambit = Info(l_Library, (string)l_Data["TutorialGambit"]);
            l_Tutorial.SecondTutorialShopGambit1 = Info(l_Library, (string)l_Second[0]);
            l_Tutorial.SecondTutorialShopGambit2 = Info(l_Library, (string)l_Second[1]);
        }

        /// <summary>
        /// The container GambitManager moves in and out of sight, and the places in it that hold the gambits.
        /// </summary>
        private static void BuildPlaces(GambitManager manager)
        {
            GameObject l_Root = manager.gameObject;
            GameObject l_Container = SceneWiring.Child(l_Root, "GambitContainer", ui: true, localPosition: s_HiddenPlace);
            SceneWiring.Set(manager, "m_GambitContainer", l_Container.transform);
            SceneWiring.Set(manager, "m_GambitContainerSprite", l_Container.AddComponent<SpriteRenderer>());
            SceneWiring.Set(manager, "m_HiddenPlace", SceneWiring.Child(l_Root, "HiddenPlace", ui: true, localPosition: s_HiddenPlace).transform);
            SceneWiring.Set(manager, "m_VisiblePlace", SceneWiring.Child(l_Root, "VisiblePlace", ui: true).transform);
            SceneWiring.Set(manager, "m_VisiblePlace_Boss", SceneWiring.Child(l_Root, "VisiblePlace_Boss", ui: true).transform);

            GambitPlaceBehaviour[] l_Places = new GambitPlaceBehaviour[PLACE_COUNT];
            for (int i = 0; i < PLACE_COUNT; i++)
            {
                GameObject l_Place = SceneWiring.Child(l_Container, "GAMBIT_" + (i + 1), ui: true, localPosition: s_FirstPlace + Vector3.right * (PLACE_SPACING * i));
                l_Place.layer = GAMBIT_PLACE_LAYER;
                l_Place.AddComponent<BoxCollider2D>();
                l_Places[i] = l_Place.AddComponent<GambitPlaceBehaviour>();
                l_Places[i].Cursor = SceneWiring.Child(l_Place, "Cursor", ui: true).AddComponent<SpriteRenderer>();
                l_Places[i].Point = SceneWiring.Child(l_Place, "Point", ui: true).AddComponent<SpriteRenderer>();
                l_Places[i].GambitParent = SceneWiring.Child(l_Place, "GambitParent", ui: true, localPosition: new Vector3(0f, 0f, -1f)).transform;
            }

            manager.GambitPlaces = l_Places;
        }

        /// <summary>
        /// A gambit's asset and its prefab: the holder (a GambitBehaviour or its special subclass) with the asset, the effect
        /// with its inspector values, the strain counter and the feedback; their art and texts are blank placeholders.
        /// The asset is named by its name key, as the shop's locked items name it.
        /// </summary>
        private static GambitBehaviour Prefab(JsonNode entry)
        {
            SO_Gambit l_Info = ScriptableObject.CreateInstance<SO_Gambit>();
            JsonUtility.FromJsonOverwrite(entry.ToJsonString(), l_Info);
            l_Info.name = l_Info.GambitName;

            GameObject l_Root = new GameObject(l_Info.ID);
            l_Root.MarkAsPrefab();
            l_Root.layer = GAMBIT_LAYER;
            BoxCollider2D l_Collider = l_Root.AddComponent<BoxCollider2D>();
            l_Collider.enabled = false;

            GambitBehaviour l_Holder = (GambitBehaviour)l_Root.AddComponent(SceneWiring.GameType((string)entry["Holder"] ?? nameof(GambitBehaviour)));
            l_Holder.Info = l_Info;
            SceneWiring.Set(l_Holder, "m_Collider", l_Collider);
            GameObject l_SellFill = SceneWiring.Child(l_Root, "SellFill", ui: true);
            l_SellFill.AddComponent<Image>();
            l_Holder.SellFillController = l_SellFill.AddComponent<UIFillController>();
            l_Holder.SellFillController.target = (RectTransform)l_SellFill.transform;

            Type l_EffectType = SceneWiring.GameType((string)entry["Effect"]);
            BaseGambit l_Effect = (BaseGambit)l_Root.AddComponent(l_EffectType);
            SceneWiring.ApplyData(l_Effect, l_EffectType.Name);
            if (entry["Values"] != null)
            {
                JsonUtility.FromJsonOverwrite(entry["Values"].ToJsonString(), l_Effect);
            }

            l_Root.AddComponent<GambitStrainExpire>();
            l_Root.AddComponent<GambitFeedbackIncrementor>();

            if (l_Holder is CollectorGambitBehaviour)
            {
                SceneWiring.Set(l_Holder, "m_CollectorGambit", l_Effect);
            }

            if (l_Effect is Cauldron_Gambit)
            {
                // One image a captured piece of the cauldron's two
                SceneWiring.Set(l_Effect, "m_Image", new[] { SceneWiring.Child(l_Root, "Image_0", ui: true).AddComponent<Image>(), SceneWiring.Child(l_Root, "Image_1", ui: true).AddComponent<Image>() });
            }

            // The prefab's own references only: the parts it holds, not those of its parts.
            SceneWiring.Fill(l_Root, children: false, spawner: Spawner);

            return l_Holder;
        }

        #endregion

        #region Parts

        /// <summary>
        /// A floating text spawner and the hidden text its pool copies.
        /// </summary>
        private static FloatingTextSpawner Spawner(GameObject parent, string name)
        {
            GameObject l_Object = SceneWiring.Child(parent, name, ui: true);
            GameObject l_Text = SceneWiring.Child(l_Object, "Text", ui: true);
            l_Text.AddComponent<TextMeshProUGUI>();
            l_Text.AddComponent<FloatingText>();
            l_Text.SetActive(false);

            FloatingTextSpawner l_Spawner = l_Object.AddComponent<FloatingTextSpawner>();
            SceneWiring.Set(l_Spawner, "m_TextTemplate", l_Text);
            return l_Spawner;
        }

        private static SO_Gambit Info(GambitLibrary library, string id)
        {
            return library.GambitsInfo.First(g => g.ID == id);
        }

        #endregion
    }
}
