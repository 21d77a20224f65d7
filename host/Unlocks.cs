using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Sytavio.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE.Host
{
    /// <summary>
    /// The gambits around the run: the unlockers (one object each, with the gambit id of src/Data/GambitUnlockers.json),
    /// the unlock notification and the end-of-run unlock canvas, the collection's pages, the run info and pause screens,
    /// the buttons that open them during a run, and the info panel of each gambit.
    /// </summary>
    public static class Unlocks
    {
        #region Fields

        public const int ICONS_PER_PAGE = 10;
        public const int MEDAL_COUNT = 6;

        /// <summary>
        /// The unlockers that sit on the screen that shows them, and the object they sit on.
        /// </summary>
        private static readonly Dictionary<string, Func<SceneWiring, Component>> s_UnlockerParents = new Dictionary<string, Func<SceneWiring, Component>>
        {
            { "Witch_GambitUnlock", s => s.Placed<SettingsCanvas>() },
            { "Druid_GambitUnlock", s => s.Placed<BossInfoScreen>() },
            { "MerchantMask_GambitUnlock", s => s.Placed<ShopCanvas>() },
        };

        #endregion

        #region Building

        public static void Build(SceneWiring scene)
        {
            BuildCollection(scene);
            BuildRunInfo(scene);
            BuildPause(scene);
            BuildHud(scene);
            BuildNotifications(scene);
            BuildUnlockers(scene);
            BuildInfoPanels(scene);
            BuildGambitMoves(scene);
        }

        /// <summary>
        /// One object an unlocker, with the gambit id and the counts it reads.
        /// </summary>
        private static void BuildUnlockers(SceneWiring scene)
        {
            JsonObject l_Data = JsonNode.Parse(File.ReadAllText(Path.Combine(SceneWiring.DataFolder, "GambitUnlockers.json"))).AsObject();
            GameObject l_Root = scene.Root("GambitUnlockers");
            foreach (JsonNode l_Entry in l_Data["Unlockers"].AsArray())
            {
                string l_TypeName = (string)l_Entry["Type"];
                GameObject l_Parent = l_Root;
                if (s_UnlockerParents.TryGetValue(l_TypeName, out Func<SceneWiring, Component> l_Screen) && l_Screen(scene) != null)
                {
                    l_Parent = l_Screen(scene).gameObject;
                }

                Component l_Unlocker = scene.Add(SceneWiring.Child(l_Parent, l_TypeName), SceneWiring.GameType(l_TypeName));
                JsonUtility.FromJsonOverwrite(l_Entry.ToJsonString(), l_Unlocker);
            }
        }

        /// <summary>
        /// The notification that slides in when a gambit is unlocked, and the canvas that lists the run's unlocks at its end.
        /// </summary>
        private static void BuildNotifications(SceneWiring scene)
        {
            GameObject l_Canvas = scene.Canvas("CNV_UnlockGambitNotification", true);
            Canvas_UnlockGambitsNotification l_Notifications = scene.Add<Canvas_UnlockGambitsNotification>(l_Canvas);
            SceneWiring.Set(l_Notifications, "m_NotificationParent", SceneWiring.Child(l_Canvas, "Notifications", ui: true).transform);

            GameObject l_Prefab = new GameObject("Notification", typeof(RectTransform));
            l_Prefab.MarkAsPrefab();
            l_Prefab.AddComponent<CanvasGroup>();
            SceneWiring.Set(l_Notifications, "m_Notification", scene.Add<UI_NotificationUnlockGambitBehaviour>(l_Prefab));

            GameObject l_EndOfRun = scene.Canvas("CNV_UnlockGambit", false);
            Canvas_UnlockGambitEndOfRun l_Unlocks = scene.Add<Canvas_UnlockGambitEndOfRun>(l_EndOfRun);
            GameObject l_Hint = new GameObject("Hint", typeof(RectTransform));
            l_Hint.MarkAsPrefab();
            HintCircleBehaviour l_HintCircle = l_Hint.AddComponent<HintCircleBehaviour>();
            SceneWiring.Set(l_HintCircle, "m_Image", l_Hint.AddComponent<Image>());
            SceneWiring.Set(l_HintCircle, "m_RectTransform", l_Hint.transform);
            SceneWiring.Set(l_Unlocks, "m_HintBehaviour", l_HintCircle);
            // Its close button, where the gamepad lands; left and right turn the unlocks (the canvas reads them), not the selection.
            Button l_Close = SceneWiring.Button(l_EndOfRun, "BTN_Close", l_Unlocks.Close);
            l_Close.navigation = new Navigation { mode = Navigation.Mode.None };
            SceneWiring.Set(l_Unlocks, "m_Close", l_Close.transform);
            Menus.Layer(l_EndOfRun, l_Close);
            SceneWiring.Set(scene.Placed<InterfaceManager>(), "m_CanvasUnlockGambit", l_EndOfRun);
        }

        /// <summary>
        /// The collection: the gambits page (ten icons a slide, its hints and the info of the icon pointed at), the pieces,
        /// tiles and enemy modifiers pages (an entry each item of src/Data/CollectionPiece.json, ...Tile, ...EnemyModifier), the
        /// bosses page, and the strains page.
        /// </summary>
        private static void BuildCollection(SceneWiring scene)
        {
            CollectionCanvas l_Collection = scene.Placed<CollectionCanvas>();
            GameObject[] l_Pages = Panel(l_Collection);
            NavigationLayer l_Layer = l_Collection.gameObject.AddComponent<NavigationLayer>();
            SceneWiring.Set(l_Collection, "m_NavigationLayer", l_Layer);

            GambitCollectionSlide l_Slide = scene.Add<GambitCollectionSlide>(l_Pages[0]);
            GameObject l_Grid = SceneWiring.Child(l_Pages[0], "Grid", ui: true);
            SceneWiring.Set(l_Slide, "m_Grid", l_Grid.AddComponent<GridLayoutGroup>());
            scene.Add<GambitInfoCollection>(SceneWiring.Child(l_Pages[0], "GambitInfo", ui: true));
            scene.Add<GambitMedalHolder>(SceneWiring.Child(l_Pages[0], "Medals", ui: true));

            List<GambitLibraryIconBehaviour> l_Icons = new List<GambitLibraryIconBehaviour>();
            for (int i = 0; i < ICONS_PER_PAGE; i++)
            {
                GambitLibraryIconBehaviour l_Icon = scene.Add<GambitLibraryIconBehaviour>(SceneWiring.Child(l_Grid, "Icon_" + (i + 1), ui: true));
                SceneWiring.Set(l_Icon, "m_MedalSprite", Enumerable.Range(0, MEDAL_COUNT).Select(m => SceneWiring.Child(l_Icon.gameObject, "Medal_" + m, ui: true).AddComponent<Image>()).ToArray());
                l_Icons.Add(l_Icon);
            }

            SceneWiring.Set(l_Slide, "m_GambitIconBehaviour", l_Icons);
            int l_SlideCount = (scene.Placed<GambitLibrary>().GambitsInfo.Count + ICONS_PER_PAGE - 1) / ICONS_PER_PAGE;
            SceneWiring.Set(l_Slide, "m_Hints", Enumerable.Range(0, l_SlideCount).Select(i => scene.Add<HintCircleBehaviour>(SceneWiring.Child(l_Pages[0], "Hint_" + (i + 1), ui: true))).ToList());

            Repeat<MoreInfos>(scene, l_Pages[1], "CollectionPiece");
            Repeat<TileInfos>(scene, l_Pages[2], "CollectionTile");
            Repeat<MoreInfos>(scene, l_Pages[3], "CollectionEnemyModifier");

            BossInfoScreen l_Bosses = scene.Add<BossInfoScreen>(l_Pages[4]);
            Boss[] l_BossList = (Boss[])Enum.GetValues(typeof(Boss));
            SceneWiring.Set(l_Bosses, "m_BossImages", l_BossList.Select(b => new Sprite { name = "Boss_" + b }).ToArray());
            SceneWiring.Set(l_Bosses, "m_BossInfoButtons", l_BossList.Select(b =>
            {
                BossInfoButton l_Button = scene.Add<BossInfoButton>(SceneWiring.Child(l_Pages[4], b.ToString(), ui: true));
                SceneWiring.Set(l_Button, "m_Boss", b);
                ButtonSettings l_Look = l_Button.gameObject.AddComponent<ButtonSettings>();
                SceneWiring.Set(l_Look, "m_Background", l_Button.gameObject.AddComponent<Image>());
                SceneWiring.Set(l_Button, "m_SettingButton", l_Look);
                return l_Button;
            }).ToArray());

            Repeat<RunInfoStrain>(scene, l_Pages[5], "StrainButton");
            Repeat<RunInfoBonus>(scene, l_Pages[5], "StrainBonusButton");
        }

        /// <summary>
        /// The run info: the run's own texts, one page each.
        /// </summary>
        private static void BuildRunInfo(SceneWiring scene)
        {
            RunInfoCanvas l_RunInfo = scene.Placed<RunInfoCanvas>();
            GameObject[] l_Pages = Panel(l_RunInfo);
            string[] l_Texts = { "m_TXT_RunProgression", "m_TXT_RunPieces", "m_TXT_RunTiles", "m_TXT_RunEnemyModifier", "m_TXT_RunBosses", "m_TXT_RunStrains" };
            for (int i = 0; i < l_Texts.Length; i++)
            {
                SceneWiring.Texts(l_RunInfo, l_Pages[i], l_Texts[i]);
            }

            // The gamepad lands on close; its shoulder buttons turn the pages, its cancel button closes too.
            GameObject l_Canvas = l_RunInfo.gameObject;
            Menus.Layer(l_Canvas, SceneWiring.Button(l_Canvas, "BTN_Close", l_RunInfo.Close));
            Menus.Cancel(l_Canvas, l_RunInfo.Close);
            Menus.OnAction(l_Canvas, RewiredConsts.Action.PreviousTab, l_RunInfo.DecreaseIndex);
            Menus.OnAction(l_Canvas, RewiredConsts.Action.NextTab, l_RunInfo.IncreaseIndex);
        }

        /// <summary>
        /// The pause screen, shown in the PAUSE state: resume, and the main menu below it, where the gamepad lands on resume
        /// and its cancel button resumes too.
        /// </summary>
        private static void BuildPause(SceneWiring scene)
        {
            GameObject l_Canvas = scene.Canvas("CNV_PAUSE", false);
            PauseCanvas l_Pause = scene.Add<PauseCanvas>(l_Canvas);
            SceneWiring.Texts(l_Pause, l_Canvas, "m_TXT_Header");
            Button l_Resume = SceneWiring.Button(l_Canvas, "BTN_Resume", l_Pause.Resume, below: true);
            SceneWiring.Texts(l_Pause, SceneWiring.Button(l_Canvas, "BTN_MainMenu", l_Pause.MainMenu, below: true).gameObject, "m_TXT_MainMenu");
            Menus.Layer(l_Canvas, l_Resume);
            Menus.Cancel(l_Canvas, l_Pause.Resume);
            SceneWiring.Get<SerializableDictionary<State, GameObject>>(scene.Placed<InterfaceManager>(), "m_CanvasPerState")[State.PAUSE] = l_Canvas;
        }

        /// <summary>
        /// The pause and run info buttons the player has at hand while arranging the board and in the shop (the in-game
        /// canvas holds its own, Play).
        /// </summary>
        private static void BuildHud(SceneWiring scene)
        {
            foreach (Component l_Screen in new Component[] { scene.Placed<CanvasPreparation>(), scene.Placed<ShopCanvas>() })
            {
                if (l_Screen != null)
                {
                    HudButtons(scene, l_Screen.gameObject);
                }
            }
        }

        /// <summary>
        /// The pause and run info buttons of a screen, which the gamepad's pause (UiPause) and info (ToggleInfo) buttons press too.
        /// </summary>
        public static Transform[] HudButtons(SceneWiring scene, GameObject screen)
        {
            PauseButton l_Pause = scene.Add<PauseButton>(SceneWiring.Child(screen, "BTN_Pause", ui: true));
            HudButton(l_Pause);
            Menus.OnAction(l_Pause.gameObject, RewiredConsts.Action.UiPause, l_Pause.ClickOnPauseButton);
            RunInfoButton l_RunInfo = scene.Add<RunInfoButton>(SceneWiring.Child(screen, "BTN_RunInfo", ui: true));
            HudButton(l_RunInfo);
            Menus.OnAction(l_RunInfo.gameObject, RewiredConsts.Action.ToggleInfo, l_RunInfo.ClockOnRunInfo);
            return new[] { l_Pause.transform, l_RunInfo.transform };
        }

        private static void HudButton(MonoBehaviour button)
        {
            GameObject l_Visual = SceneWiring.Child(button.gameObject, "Button", ui: true);
            SceneWiring.Set(button, "m_ButtonTransform", l_Visual.transform);
            SceneWiring.Set(button, "m_ButtonImage", l_Visual.AddComponent<Image>());
            ShadowButton l_Shadow = l_Visual.AddComponent<ShadowButton>();
            SceneWiring.Set(l_Shadow, "m_Visual", l_Visual.transform);
            SceneWiring.Set(l_Shadow, "m_Shadow", l_Visual.AddComponent<Shadow>());
            SceneWiring.Set(button, "m_ShadowButton", l_Shadow);
        }

        /// <summary>
        /// The info panel each gambit holds, shown while the pointer is on it: its name, description, rarity and sell price
        /// (and the counters some gambits keep); and the one each of the player's pieces holds: its sell price.
        /// </summary>
        private static void BuildInfoPanels(SceneWiring scene)
        {
            foreach (BasePieceBehaviour l_Piece in SceneWiring.Get<SerializableDictionary<PieceType, BasePieceBehaviour>>(scene.Placed<Library>(), "m_PiecePerType_W").Values)
            {
                GameObject l_Object = SceneWiring.Child(l_Piece.gameObject, "PieceInfo", ui: true);
                l_Object.AddComponent<Canvas>();
                PieceInfo l_Info = l_Object.AddComponent<PieceInfo>();
                GameObject l_Container = SceneWiring.Child(l_Object, "Container", ui: true);
                l_Container.transform.localScale = Vector3.zero;
                SceneWiring.Set(l_Info, "m_Container", l_Container.transform);
                SceneWiring.Texts(l_Info, l_Container, "m_TextCost", "m_SellExplanation");
                SceneWiring.Fill(l_Object);
            }

            GambitLibrary l_Library = scene.Placed<GambitLibrary>();
            foreach (GambitBehaviour l_Gambit in l_Library.Gambits.Concat(new[] { l_Library.Lock_1, l_Library.Lock_2, l_Library.Lock_3 }))
            {
                GameObject l_Object = SceneWiring.Child(l_Gambit.gameObject, "GambitInfo", ui: true);
                l_Object.AddComponent<Canvas>();
                GambitInfo l_Info = (GambitInfo)l_Object.AddComponent(InfoType(l_Gambit.Info.ID));
                GameObject l_Container = SceneWiring.Child(l_Object, "Container", ui: true);
                l_Container.transform.localScale = Vector3.zero;
                SceneWiring.Set(l_Info, "m_Container", l_Container.transform);
                SceneWiring.Set(l_Info, "m_Canvas", l_Object.GetComponent<Canvas>());
                SceneWiring.Texts(l_Info, l_Container, "m_TextTitle", "m_TextDescription", "m_TextRarity", "m_TextCost", "m_SellExplanation");

                SceneWiring.Set(l_Info, "m_SellContainer", SceneWiring.Child(l_Container, "Sell", ui: true).transform);
                GambitMedalFeedback l_Medals = SceneWiring.Child(l_Container, "Medals", false, ui: true).AddComponent<GambitMedalFeedback>();
                SceneWiring.Set(l_Info, "m_MedalFeedback", l_Medals);
                SceneWiring.Fill(l_Object);
                SerializableDictionary<DIFFICULTY, Image> l_MedalMap = SceneWiring.Get<SerializableDictionary<DIFFICULTY, Image>>(l_Medals, "m_MedalMap");
                foreach (DIFFICULTY l_Difficulty in new[] { DIFFICULTY.PAWN, DIFFICULTY.ROOK, DIFFICULTY.KNIGHT, DIFFICULTY.BISHOP, DIFFICULTY.QUEEN, DIFFICULTY.KING })
                {
                    string l_Name = l_Difficulty.ToString();
                    l_MedalMap[l_Difficulty] = SceneWiring.Get<Image>(l_Medals, "m_" + l_Name[0] + l_Name.Substring(1).ToLowerInvariant() + "Medal");
                }
            }
        }

        /// <summary>
        /// The places the player's pieces also reach under a gambit, cast from the piece as its own moves are: a rook's step
        /// in any direction (Baron), a knight's lines (Empress), a bishop's straight step (King Dragon) and lines (Pegasus with
        /// Empress), a promoted king's jumps (Pegasus), a pawn's jumps (Brave Knight), step (Baron, counted as a rook) and
        /// queen's lines (Hidden Queen, and Goddess, which reads them as one list); and the column of each tile (Spy).
        /// </summary>
        private static void BuildGambitMoves(SceneWiring scene)
        {
            SerializableDictionary<PieceType, BasePieceBehaviour> l_Pieces = SceneWiring.Get<SerializableDictionary<PieceType, BasePieceBehaviour>>(scene.Placed<Library>(), "m_PiecePerType_W");
            Moves(l_Pieces[PieceType.ROOK], "m_BaronTilesAvailable", SceneWiring.AllAround, 1);
            Lines(l_Pieces[PieceType.KNIGHT], "m_EmpressPlaces_", SceneWiring.Lines);
            Moves(l_Pieces[PieceType.BISHOP], "m_DragonKing", SceneWiring.Lines, 1);
            Lines(l_Pieces[PieceType.BISHOP], "m_Pegasus_", SceneWiring.Lines);
            for (int i = 0; i < 4; i++)
            {
                Moves(l_Pieces[PieceType.KING], "m_PegasusPlaces_" + (i + 1), new[] { SceneWiring.KnightJumps[2 * i], SceneWiring.KnightJumps[2 * i + 1] }, 1);
            }

            // The column of each tile of the rows, which Spy reads.
            foreach (string l_Row in new[] { "m_Raw_1", "m_Raw_2" })
            {
                List<GameObject> l_Tiles = SceneWiring.Get<RawBehaviour>(scene.Placed<BoardManager>(), l_Row).TileVisuals;
                for (int i = 0; i < l_Tiles.Count; i++)
                {
                    SceneWiring.Set(l_Tiles[i].GetComponent<TileBehaviour>(), "m_WidthIndex", i);
                }
            }

            BasePieceBehaviour l_Pawn = l_Pieces[PieceType.PAWN];
            Moves(l_Pawn, "m_BraveKnightPlaces", SceneWiring.KnightJumps, 1);
            Moves(l_Pawn, "m_BaronPlaces", SceneWiring.AllAround, 1);
            Moves(l_Pawn, "m_GoddessPlaces", SceneWiring.AllAround, Board.COLUMNS - 1);
            Lines(l_Pawn, "m_HiddenQueen_", SceneWiring.AllAround);
        }

        /// <summary>
        /// One line of places a direction, in the fields named prefix1, prefix2...
        /// </summary>
        private static void Lines(BasePieceBehaviour piece, string prefix, Vector2Int[] directions)
        {
            for (int i = 0; i < directions.Length; i++)
            {
                Moves(piece, prefix + (i + 1), new[] { directions[i] }, Board.COLUMNS - 1);
            }
        }

        /// <summary>
        /// The places along each direction, 1 to reach steps away, nearest first; left as they are if the piece has them.
        /// </summary>
        private static void Moves(BasePieceBehaviour piece, string field, Vector2Int[] directions, int reach)
        {
            if (SceneWiring.Get<Transform[]>(piece, field)?.Length > 0)
            {
                return;
            }

            SceneWiring.Set(piece, field, Board.Places(SceneWiring.Child(piece.gameObject, field, ui: true).transform, field, directions, reach));
        }

        private static Type InfoType(string id)
        {
            switch (id)
            {
                case "dragon-egg": return typeof(GambitInfoDragonEgg);
                case "copycat": return typeof(GambitInfoCopyCat);
                case "eugenics": return typeof(GambitInfoEugenics);
                case "collector": return typeof(GambitInfoCollector);
                case "boss-tooth": return typeof(GambitInfoTooth);
                default: return typeof(GambitInfo);
            }
        }

        #endregion

        #region Screen

        /// <summary>
        /// The collection's gambit icons on screen, and the held gambits, one a line: the place, the id, and the texts the
        /// gambit shows on itself (its counters).
        /// </summary>
        public static void Describe(StringBuilder builder)
        {
            GambitLibraryIconBehaviour[] l_Icons = UnityEngine.Object.FindObjectsOfType<GambitLibraryIconBehaviour>();
            if (l_Icons.Length > 0)
            {
                builder.AppendLine("[collection] gambits: id, locked, new, medals");
                foreach (GambitLibraryIconBehaviour l_Icon in l_Icons.Where(i => SceneWiring.Get<Image>(i, "m_GambitIcon").enabled))
                {
                    string l_Id = SceneWiring.Get<SO_Gambit>(l_Icon, "m_Info").ID;
                    GambitMedal l_Medals = GambitMedalManager.Instance.GetMedals(l_Id);
                    builder.AppendLine("  " + l_Icon.name + ": " + l_Id
                        + (SceneWiring.Get<GameObject>(l_Icon, "m_Lock").activeSelf ? " locked" : "")
                        + (SceneWiring.Get<GameObject>(l_Icon, "m_ExclamativePoint").activeSelf ? " new" : "")
                        + (l_Medals != GambitMedal.NONE ? " medals " + l_Medals : ""));
                }
            }

            GambitManager l_Manager = UnityEngine.Object.FindObjectOfType<GambitManager>();
            if (l_Manager == null || l_Manager.GambitPlaces == null || !l_Manager.GambitPlaces.Any(p => p.IsOccupied))
            {
                return;
            }

            builder.AppendLine("[gambits]");
            for (int i = 0; i < l_Manager.GambitPlaces.Length; i++)
            {
                GambitBehaviour l_Gambit = l_Manager.GambitPlaces[i].CurrentGambit;
                if (l_Gambit != null)
                {
                    string l_Counters = string.Join(" ", l_Gambit.GetComponentsInChildren<TMP_Text>()
                        .Where(t => t.isActiveAndEnabled && !string.IsNullOrWhiteSpace(t.text) && t.GetComponentInParent<BaseInfos>() == null)
                        .Select(t => t.name + "=" + t.text));
                    builder.AppendLine("  " + (i + 1) + ": " + l_Gambit.Info.ID + (l_Counters.Length > 0 ? "  " + l_Counters : ""));
                }
            }
        }

        /// <summary>
        /// A text of an info panel that is not shown (the pointer is not on its piece or gambit) and folded away; those of the
        /// collection's pages stay open.
        /// </summary>
        public static bool IsHiddenInfo(TMP_Text text)
        {
            BaseInfos l_Info = text.GetComponentInParent<BaseInfos>();
            return l_Info != null && !SceneWiring.Get<bool>(l_Info, "m_IsShowing") && SceneWiring.Get<Transform>(l_Info, "m_Container").localScale.x == 0f;
        }

        #endregion

        #region Parts

        /// <summary>
        /// The run info's look, which the collection shares: the background, the container that slides in, the tabs' texts,
        /// the six pages and the strains' lock.
        /// </summary>
        private static GameObject[] Panel(RunInfoCanvas canvas)
        {
            GameObject l_Canvas = canvas.gameObject;
            SceneWiring.Set(canvas, "m_Background", SceneWiring.Child(l_Canvas, "Background", ui: true).AddComponent<CanvasGroup>());
            GameObject l_Container = SceneWiring.Child(l_Canvas, "Container", ui: true);
            SceneWiring.Set(canvas, "m_Container", l_Container.transform);
            SceneWiring.Set(canvas, "m_DefaultPlace", SceneWiring.Child(l_Canvas, "DefaultPlace", ui: true).transform);
            SceneWiring.Set(canvas, "m_PlaceToReach", SceneWiring.Child(l_Canvas, "PlaceToReach", ui: true).transform);

            SceneWiring.Texts(canvas, l_Container, "m_TXT_Header", "m_TXT_Progression", "m_TXT_Pieces", "m_TXT_Tiles", "m_TXT_EnemyModifier", "m_TXT_Bosses",
                "m_TXT_Strains", "m_TXT_GambitCount");

            string[] l_Names = { "Progression", "Pieces", "Tiles", "EnemyModifier", "Bosses", "Strains" };
            GameObject[] l_Pages = l_Names.Select(n => SceneWiring.Child(l_Container, "Page_" + n, false, ui: true)).ToArray();
            SceneWiring.Set(canvas, "m_Pages", l_Pages);
            SceneWiring.Set(canvas, "m_Lock", SceneWiring.Child(l_Container, "StrainsLock", ui: true));
            return l_Pages;
        }

        /// <summary>
        /// One component each item of src/Data/dataName.json.
        /// </summary>
        private static void Repeat<T>(SceneWiring scene, GameObject parent, string dataName) where T : Component
        {
            foreach (string l_Item in Menus.Items(dataName))
            {
                JsonUtility.FromJsonOverwrite(l_Item, scene.Add<T>(SceneWiring.Child(parent, typeof(T).Name, ui: true)));
            }
        }

        #endregion
    }
}
