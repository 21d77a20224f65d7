/*
 * Fills the menu canvases: the main menu and its links, the settings pages, the difficulty and
 * strain choices, the credits slides, the board focus areas and the glyph sets. It also provides
 * helpers that add navigation layers, action buttons and cancel handlers. Repeated objects are
 * made one for each item Items reads from a JSON file, so their count and order follow that file.
 * Build first fills s_GlyphSelections, which Layer reads by canvas name; a Layer call made before
 * that finds nothing. Gamepad and Describe drive and report the simulated gamepad once the scene
 * runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using Rewired;
using Sytavio.CHE.GameSpecific;
using Sytavio.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sytavio.CHE.Host
{
    /// <summary>
    /// The screens around the run as the game scene holds them: the settings, the difficulty and strain choices, the credits,
    /// the links, the buttons and navigation layers a gamepad moves through, the glyphs, and the border feedbacks.
    /// Objects a canvas repeats (strain buttons, difficulties, links, glyph sets) take their values from the "Items" of
    /// src/Data/ClassName.json, one item each, in order.
    /// </summary>
    public static class Menus
    {
        #region Fields

        /// <summary>
        /// Glyph selections keyed by the Layer value of each item of GlyphSelection.json, which
        /// Layer matches against a canvas's name; a later item with the same Layer replaces an
        /// earlier one.
        /// </summary>
        private static readonly Dictionary<string, GlyphSelection> s_GlyphSelections = new Dictionary<string, GlyphSelection>();

        #endregion

        #region Building

        public static void Build(SceneWiring scene)
        {
            // Emptied on each build so that selections from an earlier build don't linger for
            // Layer to find.
            s_GlyphSelections.Clear();
            foreach (string l_Item in Items("GlyphSelection"))
            {
                GlyphSelection l_Selection = ScriptableObject.CreateInstance<GlyphSelection>();
                // The item fills the selection's serialized fields; the Layer key is read
                // separately with JsonDocument, and GetProperty throws KeyNotFoundException for an
                // item without it.
                JsonUtility.FromJsonOverwrite(l_Item, l_Selection);
                using JsonDocument l_Document = JsonDocument.Parse(l_Item);
                s_GlyphSelections[l_Document.RootElement.GetProperty("Layer").GetString()] = l_Selection;
            }

            // The builders come after the glyph map because each one calls Layer; BuildBoardFocus
            // also needs the state canvases that GameScene.BuildInterface made.
            BuildMenu(scene);
            BuildSettings(scene);
            BuildDifficulty(scene);
            BuildStrains(scene);
            BuildCredits(scene);
            BuildGlyphs(scene);
            BuildBoardFocus(scene);

            // Unlike the state canvases, this one is created without the hidden flag.
            scene.Add<CanvasVisualFeedbacks>(scene.Canvas("CNV_VisualFeedbacks"));
            // AmbianceManager gets the Camera component from the camera object that CameraManager
            // sits on.
            SceneWiring.Set(scene.Placed<AmbianceManager>(), "m_Camera", scene.Placed<CameraManager>().GetComponent<Camera>());
        }

        /// <summary>
        /// The main menu's buttons and its links.
        /// </summary>
        private static void BuildMenu(SceneWiring scene)
        {
            CanvasMenu l_Menu = scene.Placed<CanvasMenu>();
            GameObject l_Buttons = SceneWiring.Child(l_Menu.gameObject, "Buttons");
            Button l_Play = SceneWiring.Button(l_Buttons, "BTN_Play", l_Menu.StartRun, below: true);
            SceneWiring.Button(l_Buttons, "BTN_Settings", l_Menu.Settings, below: true);
            SceneWiring.Button(l_Buttons, "BTN_Collection", l_Menu.Collection, below: true);
            SceneWiring.Button(l_Buttons, "BTN_Credits", l_Menu.Credits, below: true);
            SceneWiring.Button(l_Buttons, "BTN_Quit", l_Menu.Quit, below: true);
            // The menu's navigation layer lands first on Play.
            Layer(l_Menu.gameObject, l_Play);

            // Three parallel arrays are indexed together: the link's object name, the CanvasMenu
            // field that gets its container, and the URL item from LinkOpener.json at the same
            // index. LinkOpener.json needs at least three items, or reading l_Urls[i] throws
            // ArgumentOutOfRangeException.
            string[] l_Links = { "Discord", "ReportABug", "MobilePromo" };
            string[] l_Containers = { "m_DiscordContainer", "m_ReportContainer", "m_MobilePromoContainer" };
            List<string> l_Urls = Items("LinkOpener");
            for (int i = 0; i < l_Links.Length; i++)
            {
                GameObject l_Container = SceneWiring.Child(l_Menu.gameObject, l_Links[i]);
                // Containers stack in a column at x 600: y 0, -100 and -200.
                l_Container.transform.localPosition = new Vector3(600f, -100f * i, 0f);
                SceneWiring.Set(l_Menu, l_Containers[i], l_Container.transform);
                LinkOpener l_Link = l_Container.AddComponent<LinkOpener>();
                // The item fills the LinkOpener's serialized fields before its OpenURL is bound to
                // the button.
                JsonUtility.FromJsonOverwrite(l_Urls[i], l_Link);
                SceneWiring.Button(l_Container, "BTN_" + l_Links[i], l_Link.OpenURL, below: true);
            }
        }

        /// <summary>
        /// The settings: a tab button and a page each for gameplay, graphics, audio and Twitch.
        /// </summary>
        private static void BuildSettings(SceneWiring scene)
        {
            SettingsCanvas l_Settings = scene.Placed<SettingsCanvas>();
            GameObject l_Canvas = l_Settings.gameObject;

            // Three parallel arrays are indexed together: the page name, the action that shows the
            // page, and the header text field on its tab. The page name also builds field names,
            // so Audio gives m_AudioButton and m_AudioContainer.
            string[] l_Pages = { "Gameplay", "Graphics", "Audio", "Twitch" };
            UnityAction[] l_Shows = { () => l_Settings.ShowGameplaySettings(), l_Settings.ShowGraphicsSettings, l_Settings.ShowAudioSettings, l_Settings.ShowTwitchSettings };
            string[] l_Headers = { "m_Header_Gameplay", "m_Header_Graphics", "m_Header_Audio", "m_Twitch_Title" };
            Dictionary<string, GameObject> l_Page = new Dictionary<string, GameObject>();
            Button l_FirstTab = null;
            for (int i = 0; i < l_Pages.Length; i++)
            {
                // Tabs sit in a row at y 400: x 0, 200, 400 and 600.
                Button l_Tab = SceneWiring.Button(l_Canvas, "TAB_" + l_Pages[i], l_Shows[i], localPosition: new Vector3(200f * i, 400f, 0f));
                // Keeps only the first tab made, Gameplay, as the layer's first selection.
                l_FirstTab = l_FirstTab ?? l_Tab;
                // Each tab gets a ButtonSettings whose m_Background is an Image on the tab itself;
                // the canvas field holds that ButtonSettings, not the Button.
                ButtonSettings l_TabLook = l_Tab.gameObject.AddComponent<ButtonSettings>();
                SceneWiring.Set(l_TabLook, "m_Background", l_Tab.gameObject.AddComponent<Image>());
                SceneWiring.Set(l_Settings, "m_" + l_Pages[i] + "Button", l_TabLook);
                SceneWiring.Texts(l_Settings, l_Tab.gameObject, l_Headers[i]);

                // Each page is an inactive child at y 200, kept in l_Page so the sections below
                // can reach it by name.
                l_Page[l_Pages[i]] = SceneWiring.Child(l_Canvas, l_Pages[i], false);
                l_Page[l_Pages[i]].transform.localPosition = new Vector3(0f, 200f, 0f);
                SceneWiring.Set(l_Settings, "m_" + l_Pages[i] + "Container", l_Page[l_Pages[i]]);
            }

            // These strings are field and method names on SettingsCanvas and must match them
            // exactly: Texts and Checks fill fields of those names, and Buttons binds to methods
            // of those names.
            SceneWiring.Texts(l_Settings, l_Page["Gameplay"], "m_TextHeaderLanguage", "m_RealLanguage", "m_ControlsTitle", "m_CurrentControls",
                "m_GridAnimationText", "m_HoldToSell", "m_CameraParallaxText");
            Buttons(l_Page["Gameplay"], l_Settings, "LeftArrow_Language", "RightArrow_Language", "LeftArrow_Controls", "RightArrow_Controls",
                "CheckGridAnimation", "CheckHoldToSell", "CheckParallax");
            Checks(l_Settings, l_Page["Gameplay"], "m_GridAnimation", "m_HoldToSellCheck", "m_CameraParallax");

            // The FPS controls sit in their own container, which the canvas holds as
            // m_FPS_Container.
            GameObject l_Fps = SceneWiring.Child(l_Page["Graphics"], "FPS");
            SceneWiring.Set(l_Settings, "m_FPS_Container", l_Fps);
            SceneWiring.Texts(l_Settings, l_Fps, "m_FPS_Title", "m_FPS_Text");
            Buttons(l_Fps, l_Settings, "LeftArrow_FPS", "RightArrow_FPS");
            SceneWiring.Texts(l_Settings, l_Page["Graphics"], "m_ResolutionTitle", "m_Resolution", "m_TextHeaderFullscreen", "m_VSync_Text",
                "m_TextHeaderCRT_Filter", "m_TextHeaderBorderEffect", "m_ChromaticAberrationText");
            Buttons(l_Page["Graphics"], l_Settings, "LeftArrow_Resolution", "RightArrow_Resolution", "CheckFullScreen", "CheckVSync",
                "CheckBorderEffect", "CheckChromaticAberration");
            Checks(l_Settings, l_Page["Graphics"], "m_FullScreen", "m_CheckVSync", "m_BorderEffects", "m_ChromaticAberration");
            // Slider changes reach the canvas through the listener given, here OnCRTValueChanged.
            Slider(l_Settings, l_Page["Graphics"], "m_CRT_Slider", l_Settings.OnCRTValueChanged);
            // The CRT component gets a root object of its own, outside the canvas.
            SceneWiring.Set(l_Settings, "m_CRTFilter", scene.Add<CRT>(scene.Root("CRT")));

            SceneWiring.Texts(l_Settings, l_Page["Audio"], "m_TextHeaderMusicVolume", "m_TextHeaderSoundVolume");
            Slider(l_Settings, l_Page["Audio"], "m_MusicSlider", l_Settings.OnMusicValueChanged);
            Slider(l_Settings, l_Page["Audio"], "m_SoundEffectSlider", l_Settings.OnSoundValueChanged);

            SceneWiring.Texts(l_Settings, l_Page["Twitch"], "m_Twitch_Activate", "m_Twitch_Explanation", "m_TXT_TwitchExtension");
            Buttons(l_Page["Twitch"], l_Settings, "CheckTwitchExtension");
            Checks(l_Settings, l_Page["Twitch"], "m_TwitchExtension");
            // The connection controls sit in a group 100 below the page's origin; the canvas holds
            // its CanvasGroup, not the object.
            GameObject l_Twitch = SceneWiring.Child(l_Page["Twitch"], "Connection");
            l_Twitch.transform.localPosition = new Vector3(0f, -100f, 0f);
            SceneWiring.Set(l_Settings, "m_CanvasGroupTwitch", l_Twitch.AddComponent<CanvasGroup>());
            SceneWiring.Texts(l_Settings, l_Twitch, "m_Twitch_Auth_Explanation", "m_Twitch_Authenticate", "m_Twitch_ActivateExtensionChaosMode", "m_TwitchConnectionStatus");
            Buttons(l_Twitch, l_Settings, "OpenTwitchUI", "OpenTwitchExtension", "OpenTwitchExplanation");

            SceneWiring.Texts(l_Settings, l_Canvas, "m_TextHeader");
            SceneWiring.Button(l_Canvas, "BTN_Close", l_Settings.Close, below: true);
            // The layer's first selection is the first tab, and the layer is also stored on the
            // canvas as m_NavigationLayer.
            SceneWiring.Set(l_Settings, "m_NavigationLayer", Layer(l_Canvas, l_FirstTab));
            // The gamepad's cancel action calls the same Close as the close button.
            Cancel(l_Canvas, l_Settings.Close);
        }

        /// <summary>
        /// The difficulty choice: one container a difficulty, listing the strains and bonus it adds, and the custom button.
        /// </summary>
        private static void BuildDifficulty(SceneWiring scene)
        {
            CanvasDifficulty l_Difficulty = scene.Placed<CanvasDifficulty>();
            GameObject l_Container = SceneWiring.Child(l_Difficulty.gameObject, "Container");
            SceneWiring.Set(l_Difficulty, "m_Container", l_Container.transform);

            Button l_First = null;
            foreach (string l_Item in Items("DifficultyContainerBehaviour"))
            {
                // Set by hand, not linked: the scene would give an empty list of strains one blank item.
                GameObject l_Object = SceneWiring.Child(l_Container, "Difficulty");
                DifficultyContainerBehaviour l_Level = l_Object.AddComponent<DifficultyContainerBehaviour>();
                // The item fills the container's serialized fields; m_Difficulty, m_Strains and
                // m_Bonus are read back afterwards, so they reflect the item.
                JsonUtility.FromJsonOverwrite(l_Item, l_Level);
                DIFFICULTY l_Name = SceneWiring.Get<DIFFICULTY>(l_Level, "m_Difficulty");
                l_Object.name = l_Name.ToString();
                // The object is named after the difficulty and placed 300 apart by its enum value,
                // so a value of 2 lands at x 600.
                l_Object.transform.localPosition = new Vector3(300f * (int)l_Name, 0f, 0f);
                SceneWiring.Texts(l_Level, l_Object, "m_TextDifficulty", "m_TextPreviousModifier");
                SceneWiring.Set(l_Level, "m_Check", SceneWiring.Child(l_Object, "Done"));

                Button l_Button = SceneWiring.Button(l_Object, "BTN_Go", l_Level.Click, below: true);
                // The first difficulty's GO button becomes the layer's first selection.
                l_First = l_First ?? l_Button;
                SceneWiring.Set(l_Level, "m_Button", l_Button.transform);
                SceneWiring.Set(l_Level, "m_lockedCanvasGroup", l_Object.AddComponent<CanvasGroup>());
                SceneWiring.Set(l_Level, "m_LockedItem", new[] { SceneWiring.Child(l_Object, "Locked") });
                SceneWiring.Set(l_Level, "m_LightBulbManager", scene.Bulbs(l_Object, 4));

                Strain[] l_Strains = SceneWiring.Get<Strain[]>(l_Level, "m_Strains");
                // One StrainUnlockItem is made for each listed strain, on a child named after it;
                // an item with no strains yields an empty array.
                SceneWiring.Set(l_Level, "m_StrainItem", l_Strains.Select(s => scene.Add<StrainUnlockItem>(SceneWiring.Child(l_Object, s.ToString()))).ToArray());
                StrainBonus[] l_Bonus = SceneWiring.Get<StrainBonus[]>(l_Level, "m_Bonus");
                // Bonuses are handled the same way, with one StrainBonusUnlockItem for each listed
                // bonus.
                SceneWiring.Set(l_Level, "m_BonusItem", l_Bonus.Select(b => scene.Add<StrainBonusUnlockItem>(SceneWiring.Child(l_Object, b.ToString()))).ToArray());
            }

            Button l_Custom = SceneWiring.Button(l_Difficulty.gameObject, "BTN_Custom", l_Difficulty.Custom, below: true);
            SceneWiring.Set(l_Difficulty, "m_CustomButton", l_Custom.transform);
            SceneWiring.Button(l_Difficulty.gameObject, "BTN_Close", l_Difficulty.Close, below: true);
            Layer(l_Difficulty.gameObject, l_First);
            Cancel(l_Difficulty.gameObject, l_Difficulty.Close);

            SuccessCanvas l_Result = scene.Placed<SuccessCanvas>();
            // The strain unlock canvas is an inactive child of the result canvas, which holds it
            // as m_CanvasStrainUnlock.
            SceneWiring.Set(l_Result, "m_CanvasStrainUnlock", scene.Add<CanvasStrainUnlock>(SceneWiring.Child(l_Result.gameObject, "CNV_StrainUnlock", false)));
        }

        /// <summary>
        /// The custom strains: a button a strain and a bonus, the heat markers, and the select/deselect buttons.
        /// </summary>
        private static void BuildStrains(SceneWiring scene)
        {
            CanvasStrainModifier l_Strains = scene.Placed<CanvasStrainModifier>();
            GameObject l_Canvas = l_Strains.gameObject;

            GameObject l_Grid = SceneWiring.Child(l_Canvas, "Grid");
            l_Grid.transform.localPosition = new Vector3(0f, 600f, 0f);
            SceneWiring.Set(l_Strains, "m_Grid", l_Grid.transform);
            // One StrainButton is made for each item of StrainButton.json, and each is named after
            // its m_Strain value.
            StrainButton[] l_Buttons = Repeat<StrainButton>(scene, l_Grid, "m_Strain");
            for (int i = 0; i < l_Buttons.Length; i++)
            {
                // Buttons fill rows of five, 150 apart: index 7 is column 7 % 5 = 2 and row 7 / 5
                // = 1, so it sits at (300, -150).
                l_Buttons[i].transform.localPosition = new Vector3(150f * (i % 5), -150f * (i / 5), 0f);
                SceneWiring.Button(l_Buttons[i].gameObject, "BTN_Toggle", l_Buttons[i].OnClick, below: true);
            }

            SceneWiring.Set(l_Strains, "m_StrainButtons", l_Buttons);
            // The first button doubles as the prefab, so StrainButton.json needs at least one
            // item; an empty file makes l_Buttons[0] throw IndexOutOfRangeException.
            SceneWiring.Set(l_Strains, "m_StrainButtonPrefab", l_Buttons[0]);

            GameObject l_GridBonuses = SceneWiring.Child(l_Canvas, "GridBonuses");
            l_GridBonuses.transform.localPosition = new Vector3(0f, 100f, 0f);
            SceneWiring.Set(l_Strains, "m_GridBonuses", l_GridBonuses.transform);
            StrainBonusButton[] l_Bonuses = Repeat<StrainBonusButton>(scene, l_GridBonuses, "m_Strain");
            for (int i = 0; i < l_Bonuses.Length; i++)
            {
                // Bonus buttons sit in a single row, 150 apart.
                l_Bonuses[i].transform.localPosition = new Vector3(150f * i, 0f, 0f);
                SceneWiring.Button(l_Bonuses[i].gameObject, "BTN_Toggle", l_Bonuses[i].OnClick, below: true);
            }

            SceneWiring.Set(l_Strains, "m_StrainButtons_Bonus", l_Bonuses);
            SceneWiring.Set(l_Strains, "m_StrainBonusButtonPrefab", l_Bonuses[0]);

            // Markers come from StrainMarker.json and are named by m_StrainType; each is given the
            // canvas back as m_Canvas.
            StrainMarker[] l_Markers = Repeat<StrainMarker>(scene, SceneWiring.Child(l_Canvas, "Markers"), "m_StrainType");
            foreach (StrainMarker l_Marker in l_Markers)
            {
                SceneWiring.Set(l_Marker, "m_Canvas", l_Strains);
            }

            // The canvas's m_Strains field holds these markers, not the strain buttons.
            SceneWiring.Set(l_Strains, "m_Strains", l_Markers);

            // Only the transform of the particle object is handed to the canvas.
            GameObject l_Boil = SceneWiring.Child(l_Canvas, "PS_Boil");
            l_Boil.AddComponent<ParticleSystem>();
            SceneWiring.Set(l_Strains, "m_ParticleSystem", l_Boil.transform);

            Button l_Go = SceneWiring.Button(l_Canvas, "BTN_Go", l_Strains.Go, below: true);
            SceneWiring.Set(l_Strains, "m_Go_Button", l_Go.transform);
            SceneWiring.Set(l_Strains, "m_BTN_SelectAll", SceneWiring.Button(l_Canvas, "BTN_SelectAll", l_Strains.SelectAll, below: true).transform);
            SceneWiring.Set(l_Strains, "m_BTN_UnselectAll", SceneWiring.Button(l_Canvas, "BTN_DeselectAll", l_Strains.DeselectAll, below: true).transform);
            SceneWiring.Set(l_Strains, "m_BTN_SelectAll_Bonus", SceneWiring.Button(l_Canvas, "BTN_SelectAll_Bonus", l_Strains.SelectAll_Bonuses, below: true).transform);
            SceneWiring.Set(l_Strains, "m_BTN_UnselectAll_Bonus", SceneWiring.Button(l_Canvas, "BTN_DeselectAll_Bonus", l_Strains.DeselectAll_Bonuses, below: true).transform);
            SceneWiring.Button(l_Canvas, "BTN_Close", l_Strains.Close, below: true);
            // The navigation layer starts on the GO button.
            Layer(l_Canvas, l_Go);
            Cancel(l_Canvas, l_Strains.Close);
        }

        /// <summary>
        /// The credits: a slide and a tab button each for production, publishing, porting, localization, playtesters and thanks.
        /// </summary>
        private static void BuildCredits(SceneWiring scene)
        {
            CanvasCredits l_Credits = scene.Placed<CanvasCredits>();
            GameObject l_Canvas = l_Credits.gameObject;

            // Slide names and text field lists are parallel: l_Texts[i] names the CanvasCredits
            // fields filled on slide i, and the Publisher slide lists none.
            string[] l_Slides = { "Production", "Publisher", "Portage", "Localization", "Playtesters", "SpecialThanks" };
            string[][] l_Texts =
            {
                new[] { "m_GameBy", "m_MusicBy", "m_SteamCapsule", "m_BossSFX", "m_Tamara", "m_Benjamin_Text", "m_AssetsUsed" },
                new string[0],
                new[] { "m_Portage" },
                new[] { "m_Localization" },
                new[] { "m_ThanksPlaytesters" },
                new[] { "m_SpecialThanks", "m_ThanksDevs", "m_ThanksYou" },
            };
            GameObject[] l_SlideObjects = new GameObject[l_Slides.Length];
            ButtonSettings[] l_Tabs = new ButtonSettings[l_Slides.Length];
            Button l_First = null;
            for (int i = 0; i < l_Slides.Length; i++)
            {
                // A copy is made for each iteration because the lambda captures a variable and the
                // for loop's i is one variable shared by every iteration; without the copy, every
                // tab would call ChangeSlide(6), the value i has once the loop ends.
                int l_Index = i;
                // Tabs sit in a row at y 400, 200 apart, like the settings tabs.
                Button l_Tab = SceneWiring.Button(l_Canvas, "TAB_" + l_Slides[i], () => l_Credits.ChangeSlide(l_Index), localPosition: new Vector3(200f * i, 400f, 0f));
                l_First = l_First ?? l_Tab;
                l_Tabs[i] = l_Tab.gameObject.AddComponent<ButtonSettings>();
                SceneWiring.Set(l_Tabs[i], "m_Background", l_Tab.gameObject.AddComponent<Image>());
                SceneWiring.Texts(l_Credits, l_Tab.gameObject, "m_ButtonText_" + l_Slides[i]);

                l_SlideObjects[i] = SceneWiring.Child(l_Canvas, l_Slides[i], false);
                l_SlideObjects[i].transform.localPosition = new Vector3(0f, 200f, 0f);
                SceneWiring.Texts(l_Credits, l_SlideObjects[i], l_Texts[i]);
            }

            // Indexes 1 and 5 are the Publisher and SpecialThanks slides, so reordering l_Slides
            // moves these components onto other slides.
            CreditPublisherSlide l_Publisher = scene.Add<CreditPublisherSlide>(l_SlideObjects[1]);
            CrewTabs(scene, l_Publisher, "m_StrayFawnButton", "m_SidekickButton", "m_StrayFawnCrew", "m_SidekickCrew",
                l_Publisher.StrayFawnClick, l_Publisher.SidekickClick);
            PartnersSlide l_Partners = scene.Add<PartnersSlide>(l_SlideObjects[5]);
            CrewTabs(scene, l_Partners, "m_Button_1", "m_Button_2", "m_Crew_1", "m_Crew_2", l_Partners.Button_1_Click, l_Partners.Button_2_Click);

            SceneWiring.Set(l_Credits, "m_Slides", l_SlideObjects);
            SceneWiring.Set(l_Credits, "m_ButtonSettings", l_Tabs);
            SceneWiring.Texts(l_Credits, l_Canvas, "m_Title");
            SceneWiring.Button(l_Canvas, "BTN_Close", l_Credits.Close, below: true);
            // The credits layer starts on the first tab and is also stored as m_NavigationLayer.
            SceneWiring.Set(l_Credits, "m_NavigationLayer", Layer(l_Canvas, l_First));
            Cancel(l_Canvas, l_Credits.Close);
        }

        /// <summary>
        /// Gives a slide two tab buttons and the two crew objects they switch between; the four
        /// strings are field names on the slide. The buttons are named after the crew fields, for
        /// example TAB_m_Crew_1, and each button field gets the button's ButtonSettings rather than
        /// the Button.
        /// </summary>
        private static void CrewTabs(SceneWiring scene, MonoBehaviour slide, string button1, string button2, string crew1, string crew2,
            UnityAction click1, UnityAction click2)
        {
            SceneWiring.Set(slide, button1, SceneWiring.Button(slide.gameObject, "TAB_" + crew1, click1, below: true).gameObject.AddComponent<ButtonSettings>());
            SceneWiring.Set(slide, button2, SceneWiring.Button(slide.gameObject, "TAB_" + crew2, click2, below: true).gameObject.AddComponent<ButtonSettings>());
            SceneWiring.Set(slide, crew1, SceneWiring.Child(slide.gameObject, crew1));
            SceneWiring.Set(slide, crew2, SceneWiring.Child(slide.gameObject, crew2));
        }

        /// <summary>
        /// The gamepad on the board: the preparation canvas's layer and the in-game canvas's land on the board, where the
        /// gamepad's cursor moves; down from it lie the GO and wait buttons.
        /// </summary>
        private static void BuildBoardFocus(SceneWiring scene)
        {
            CanvasPreparation l_Preparation = scene.Placed<CanvasPreparation>();
            // The board area is stored on the preparation canvas as m_BoardSelectable and is also
            // the first selection of its layer.
            NavigationFocusSelectable l_Board = AreaSelectable(l_Preparation.gameObject, GameplayArea.Board);
            SceneWiring.Set(l_Preparation, "m_BoardSelectable", l_Board);
            SceneWiring.Set(l_Preparation, "m_NavigationLayer", Layer(l_Preparation.gameObject, l_Board));
            // The in-game and tile placement canvases, which carry no component of their own, also
            // get a layer whose first selection is a board area.
            foreach (State l_State in new[] { State.INGAME, State.TILE_PLACEMENT })
            {
                GameObject l_Canvas = GameScene.CanvasOf(scene, l_State);
                Layer(l_Canvas, AreaSelectable(l_Canvas, GameplayArea.Board));
            }

            GamePadSelectionManager l_Selection = scene.Placed<GamePadSelectionManager>();
            GameObject l_Cursor = SceneWiring.Child(l_Selection.gameObject, "Cursor");
            l_Cursor.AddComponent<SpriteRenderer>();
            // The cursor sprite's transform is set directly on the public _testPointer field
            // rather than through SceneWiring.Set.
            l_Selection._testPointer = l_Cursor.transform;
        }

        /// <summary>
        /// An area of the world (the board, the stock, the gambits) as a selectable of the canvas, in its middle or where it lies
        /// beside the canvas's buttons: selected, it hands that area to the gamepad's cursor.
        /// </summary>
        public static NavigationFocusSelectable AreaSelectable(GameObject canvas, GameplayArea area, Vector3 localPosition = default)
        {
            // The area object is a child named after the enum value, for example Board, placed at
            // localPosition, which defaults to the canvas's origin.
            NavigationFocusSelectable l_Area = SceneWiring.Child(canvas, area.ToString(), ui: true, localPosition: localPosition).AddComponent<NavigationFocusSelectable>();
            SceneWiring.Set(l_Area, "_gameplayArea", area);
            return l_Area;
        }

        /// <summary>
        /// The button glyphs: one set for the keyboard, one for the gamepad, a blank sprite named after each key or button.
        /// </summary>
        private static void BuildGlyphs(SceneWiring scene)
        {
            List<GlyphSet> l_Sets = new List<GlyphSet>();
            foreach (string l_Item in Items("GlyphSet"))
            {
                GlyphSet l_Set = ScriptableObject.CreateInstance<GlyphSet>();
                JsonUtility.FromJsonOverwrite(l_Item, l_Set);
                // Sets are named by IsKeyboard alone, so two keyboard items would share the name
                // Keyboard.
                l_Set.name = l_Set.IsKeyboard ? "Keyboard" : "Gamepad";
                // Each set gets a fresh, empty TMP sprite asset of its own.
                l_Set.TmpSpriteAsset = ScriptableObject.CreateInstance<TMP_SpriteAsset>();
                foreach (ButtonGlyph l_Glyph in l_Set.Glyphs)
                {
                    // Keyboard glyphs are named by their key and gamepad glyphs by their element
                    // identifier id: a gamepad glyph with id 4 becomes Gamepad 4, with Gamepad 4+
                    // and Gamepad 4- for GlyphPos and GlyphNeg. These are the names Describe
                    // prints in brackets.
                    string l_Name = l_Set.name + " " + (l_Set.IsKeyboard ? l_Glyph.Key.ToString() : l_Glyph.ElementIdentifierId.ToString());
                    l_Glyph.Glyph = new Sprite { name = l_Name };
                    l_Glyph.GlyphPos = new Sprite { name = l_Name + "+" };
                    l_Glyph.GlyphNeg = new Sprite { name = l_Name + "-" };
                }

                l_Sets.Add(l_Set);
            }

            // GlyphManager receives the sets in file order.
            SceneWiring.Set(scene.Placed<GlyphManager>(), "_glyphSets", l_Sets.ToArray());
        }

        #endregion

        #region Gamepad

        /// <summary>
        /// The host's gamepad: holds the button bound to an action (or pushes its axis) for a frame, or for seconds when given,
        /// then lets it go. As the UI input module does, a push of the navigation axes moves the selection and a submit clicks
        /// the selected button.
        /// </summary>
        public static void Gamepad(int actionId, float? axis, float seconds = 0f)
        {
            // The selection is taken before any frame runs, so the click or move below goes to
            // whatever was selected when the input started, provided it is still active.
            GameObject l_Selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            if (axis.HasValue)
            {
                ReInput.SetGamepadAxis(actionId, axis.Value);
            }
            else
            {
                ReInput.SetGamepadButton(actionId, true);
            }

            // Tick and then Run for the given seconds both happen while the button or axis is
            // held.
            EngineLoop.Tick();
            EngineLoop.Run(seconds);

            // An object that was deactivated during those frames gets neither the click nor the
            // move.
            if (l_Selected != null && l_Selected.activeInHierarchy)
            {
                Button l_Button = l_Selected.GetComponent<Button>();
                // Submit clicks only a Button for which Session.Refusal returns null, and the
                // click is invoked directly through onClick.
                if (actionId == RewiredConsts.Action.UiSubmit && l_Button != null && Session.Refusal(l_Selected) == null)
                {
                    l_Button.onClick.Invoke();
                }
                else if (axis.HasValue && (actionId == RewiredConsts.Action.UiHorizontal || actionId == RewiredConsts.Action.UiVertical))
                {
                    // Direction comes from the action and the sign of the axis: horizontal 0.5
                    // gives Right and vertical -1 gives Down. Because the test is > 0, an axis of
                    // exactly 0 gives Left or Down.
                    MoveDirection l_Direction = actionId == RewiredConsts.Action.UiHorizontal
                        ? (axis.Value > 0f ? MoveDirection.Right : MoveDirection.Left)
                        : (axis.Value > 0f ? MoveDirection.Up : MoveDirection.Down);
                    ExecuteEvents.Execute(l_Selected, new AxisEventData(EventSystem.current) { moveDir = l_Direction }, ExecuteEvents.moveHandler);
                }
            }

            // The release mirrors the press: an axis goes back to 0, and a button is let go.
            if (axis.HasValue)
            {
                ReInput.SetGamepadAxis(actionId, 0f);
            }
            else
            {
                ReInput.SetGamepadButton(actionId, false);
            }

            // A last frame runs so the game sees the release.
            EngineLoop.Tick();
        }

        /// <summary>
        /// With the gamepad: the selected button and the glyphs shown.
        /// </summary>
        public static void Describe(StringBuilder builder)
        {
            // Nothing is written unless the current control scheme is the gamepad.
            if (ControlSchemeManager.CurrentControlScheme != EControlScheme.Gamepad)
            {
                return;
            }

            GameObject l_Selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            // The selection prints as the parent's name, a slash, then its own name, for example
            // Buttons/BTN_Play.
            builder.AppendLine("Gamepad: " + (l_Selected != null ? l_Selected.transform.parent.name + "/" + l_Selected.name : "nothing selected"));
            GamePadSelectionManager l_Cursor = GamePadSelectionManager.Instance;
            if (l_Cursor != null && l_Cursor.HasFocus)
            {
                // Candidate names are a1 to a8, then b1 to b8 and so on to h8, then stock1 to
                // stock10. The first one whose square lies within 0.01 of the cursor names it; if
                // none does, the raw position is printed.
                string l_Square = Enumerable.Range(0, 8).SelectMany(f => Enumerable.Range(1, 8).Select(r => (char)('a' + f) + r.ToString()))
                    .Concat(Enumerable.Range(1, 10).Select(i => "stock" + i))
                    .FirstOrDefault(n => Board.Square(n) != null && Vector2.Distance(Board.Square(n).transform.position, l_Cursor.Position) < 0.01f);
                builder.AppendLine("  cursor on " + (l_Square ?? l_Cursor.Position.ToString()) + (SelectionManager.Instance.CurrentPiece != null ? ", holding " + SelectionManager.Instance.CurrentPiece.name : ""));
            }

            // One line is written for each glyph entry in the scene: the sprite names of its
            // images in brackets, then the text of its first TMP_Text, counting inactive children.
            foreach (GlyphDisplayEntry l_Entry in UnityEngine.Object.FindObjectsOfType<GlyphDisplayEntry>())
            {
                builder.AppendLine("  " + string.Join(" ", l_Entry.GetComponentsInChildren<Image>().Where(i => i.sprite != null).Select(i => "[" + i.sprite.name + "]"))
                    + " " + l_Entry.GetComponentInChildren<TMP_Text>(true).text);
            }
        }

        #endregion

        #region Parts

        /// <summary>
        /// The raw JSON of each item of src/Data/name.json.
        /// </summary>
        public static List<string> Items(string name)
        {
            // Files are read from SceneWiring.DataFolder; a file without an Items property throws
            // KeyNotFoundException.
            string l_Path = Path.Combine(SceneWiring.DataFolder, name + ".json");
            using JsonDocument l_Document = JsonDocument.Parse(File.ReadAllText(l_Path));
            // GetRawText returns each element as its own string, so the list stays usable after
            // the using disposes the document; items keep their file order.
            return l_Document.RootElement.GetProperty("Items").EnumerateArray().Select(e => e.GetRawText()).ToList();
        }

        /// <summary>
        /// One component each item of src/Data/TypeName.json, on a child named after the item's key field.
        /// </summary>
        private static T[] Repeat<T>(SceneWiring scene, GameObject parent, string key) where T : Component
        {
            List<T> l_Components = new List<T>();
            foreach (string l_Item in Items(typeof(T).Name))
            {
                // The child is first named after the type and renamed once the item has filled the
                // key field, so a StrainButton takes the name of its m_Strain value.
                GameObject l_Object = SceneWiring.Child(parent, typeof(T).Name);
                T l_Component = scene.Add<T>(l_Object);
                JsonUtility.FromJsonOverwrite(l_Item, l_Component);
                l_Object.name = SceneWiring.Get<object>(l_Component, key).ToString();
                l_Components.Add(l_Component);
            }

            return l_Components.ToArray();
        }

        private static void Buttons(GameObject parent, MonoBehaviour owner, params string[] handlers)
        {
            foreach (string l_Handler in handlers)
            {
                // Each name becomes a BTN_ button bound to the owner's instance method of that
                // exact name; CreateDelegate throws ArgumentException when no such method fits
                // UnityAction, meaning one that is parameterless and returns void.
                SceneWiring.Button(parent, "BTN_" + l_Handler, (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), owner, l_Handler), below: true);
            }
        }

        private static void Slider(MonoBehaviour owner, GameObject parent, string field, UnityAction<float> onValueChanged)
        {
            // The slider's child shares the field's name, and the listener is added before the
            // slider is handed to the owner.
            Slider l_Slider = SceneWiring.Child(parent, field, ui: true).AddComponent<Slider>();
            l_Slider.onValueChanged.AddListener(onValueChanged);
            SceneWiring.Set(owner, field, l_Slider);
        }


        private static void Checks(MonoBehaviour owner, GameObject parent, params string[] fields)
        {
            foreach (string l_Field in fields)
            {
                // Each check is an Image on a child named after the field it fills.
                Image l_Check = SceneWiring.Child(parent, l_Field, ui: true).AddComponent<Image>();
                SceneWiring.Set(owner, l_Field, l_Check);
            }
        }

        /// <summary>
        /// The canvas's navigation layer: the gamepad lands on its first button and sees its glyphs.
        /// </summary>
        public static NavigationLayer Layer(GameObject canvas, Selectable firstSelected)
        {
            NavigationLayer l_Layer = canvas.AddComponent<NavigationLayer>();
            l_Layer.FirstSelected = firstSelected;
            // A canvas whose name has no entry leaves l_Glyphs null, and null is what the layer's
            // _glyphSelection receives; keys in GlyphSelection.json must equal canvas names such
            // as CNV_SETTINGS.
            s_GlyphSelections.TryGetValue(canvas.name, out GlyphSelection l_Glyphs);
            SceneWiring.Set(l_Layer, "_glyphSelection", l_Glyphs);
            return l_Layer;
        }

        /// <summary>
        /// A button that the gamepad's submit presses while it is selected, through a Rewired action.
        /// </summary>
        public static RewiredSelectable ActionButton(GameObject parent, string name, UnityAction onSubmit, Vector3 localPosition)
        {
            GameObject l_Object = SceneWiring.Child(parent, name, ui: true, localPosition: localPosition);
            // Submit is tied to this object being selected, since the object itself is passed as
            // the required selection.
            OnAction(l_Object, RewiredConsts.Action.UiSubmit, onSubmit, l_Object);
            // The RewiredSelectable is added after the handler and is what the caller gets back.
            return l_Object.AddComponent<RewiredSelectable>();
        }

        /// <summary>
        /// The gamepad's cancel button closes the canvas.
        /// </summary>
        public static void Cancel(GameObject canvas, UnityAction close)
        {
            OnAction(canvas, RewiredConsts.Action.UiCancel, close);
        }

        /// <summary>
        /// The gamepad's button of that Rewired action calls the handler while the object is active, and only while that one
        /// is selected where given.
        /// </summary>
        public static void OnAction(GameObject target, int actionId, UnityAction onAction, GameObject whileSelected = null)
        {
            RewiredActionHandler l_Handler = target.AddComponent<RewiredActionHandler>();
            // PressBehaviour.Any is passed for every handler; without whileSelected, the
            // requirement list is null rather than empty.
            l_Handler.SetRequirements(actionId, PressBehaviour.Any, whileSelected != null ? new List<GameObject> { whileSelected } : null);
            l_Handler.OnActionTriggered.AddListener(onAction);
        }

        #endregion
    }
}
