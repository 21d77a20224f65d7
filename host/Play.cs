using System.Linq;
using System.Text;
using Sytavio.Core;
using Sytavio.Module.Pooling;
using Sytavio.TextHelpers;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Sytavio.CHE.Host
{
    /// <summary>
    /// What a game in progress needs in the scene: the in-game canvas (turn indicator, wait, pause and run info buttons),
    /// the win canvas's counted rewards, and the overlays the interface opens: quick restart and call to action.
    /// </summary>
    public static class Play
    {
        #region Fields

        /// <summary>
        /// The coins flying to the coin counter at once: a win pays at most 20 of them.
        /// </summary>
        private const int MONEY_POOL_SIZE = 20;

        private static readonly Vector3 s_BelowScreen = new Vector3(0f, -1000f, 0f);

        #endregion

        #region Building

        public static void Build(SceneWiring scene)
        {
            BuildInGame(scene);
            BuildPromotion(scene);
            BuildWin(scene);
            BuildResults(scene);
            BuildOverlays(scene);
            BuildTutorial(scene);
        }

        /// <summary>
        /// The in-game canvas: the board infos, whose turn it is, and the buttons the interface hides when the game is lost.
        /// </summary>
        private static void BuildInGame(SceneWiring scene)
        {
            GameObject l_Canvas = GameScene.CanvasOf(scene, State.INGAME);
            TurnIndicator l_Indicator = scene.Add<TurnIndicator>(SceneWiring.Child(l_Canvas, "TurnIndicator"));
            SceneWiring.Set(l_Indicator, "m_FloatingTextSpawner", Board.TextSpawner(l_Indicator.transform));

            // The wait button sits on a canvas of its own that stays up: the first games' tutorial hides it while the board is set up.
            // It stands below the board and right of the GO button: down from the board, the gamepad reaches GO, then in game the wait.
            GameObject l_Hud = scene.Canvas("CNV_Hud");
            WaitButton l_Wait = scene.Add<WaitButton>(SceneWiring.Child(l_Hud, "BTN_Wait"));
            l_Wait.transform.localPosition = new Vector3(700f, -450f, 0f);
            l_Wait.gameObject.AddComponent<Image>();
            l_Wait.gameObject.AddComponent<Button>().onClick.AddListener(l_Wait.OnClick);
            SceneWiring.Set(l_Wait, "m_Text", Text(l_Wait.gameObject, "TXT_WaitCount"));
            SceneWiring.Set(l_Wait, "m_InfinityIcon", SceneWiring.Child(l_Wait.gameObject, "Infinity", false));
            GameObject l_Price = SceneWiring.Child(l_Wait.gameObject, "WaitPrice", false);
            SceneWiring.Set(l_Wait, "m_WaitPriceContainer", l_Price);
            SceneWiring.Set(l_Wait, "m_TXT_Price", Text(l_Price, "TXT_WaitPrice"));

            SceneWiring.Set(scene.Placed<InterfaceManager>(), "m_ButtonsHiddenOnLose", new[] { l_Wait.transform }.Concat(Unlocks.HudButtons(scene, l_Canvas)).ToArray());
        }

        /// <summary>
        /// The promotion's choices, one a piece in a row: each clone's button, where the gamepad lands on the first (the canvas
        /// selects it when its layer becomes current), promotes to its piece.
        /// </summary>
        private static void BuildPromotion(SceneWiring scene)
        {
            PromotionCanvas l_Promotion = scene.Placed<PromotionCanvas>();
            GameObject l_Row = SceneWiring.Child(l_Promotion.gameObject, "Choices", ui: true);
            l_Row.AddComponent<HorizontalLayoutGroup>().spacing = 100f;
            SceneWiring.Set(l_Promotion, "m_Parent", l_Row.transform);

            GameObject l_Root = new GameObject("ButtonPromotion", typeof(RectTransform));
            l_Root.MarkAsPrefab();
            ButtonPromotion l_Choice = l_Root.AddComponent<ButtonPromotion>();
            SceneWiring.Set(l_Choice, "m_selectionTarget", SceneWiring.Button(l_Root, "Button", l_Choice.OnClick).gameObject);
            SceneWiring.Fill(l_Root);
            SceneWiring.Set(l_Promotion, "m_PromotionButtonInstance", l_Choice);
            Menus.Layer(l_Promotion.gameObject, null);
        }

        /// <summary>
        /// The win canvas counts each reward up on the text that shows it; its collect button is where the gamepad lands.
        /// </summary>
        private static void BuildWin(SceneWiring scene)
        {
            WinCanvas l_Win = scene.Placed<WinCanvas>();
            Button l_Collect = SceneWiring.Button(l_Win.gameObject, "BTN_Collect", l_Win.ButtonClick);
            SceneWiring.Set(l_Win, "m_Button", l_Collect.transform);
            SceneWiring.Set(l_Win, "m_ButtonText", Text(l_Collect.gameObject, "m_ButtonText"));
            Menus.Layer(l_Win.gameObject, l_Collect);
            foreach (string l_Reward in new[] { "m_Text_WinCoinReward_Dollars", "m_Text_PiecesCaptured_Dollars", "m_Text_PiecesBonus_Dollars" })
            {
                TMP_Text l_Text = Text(l_Win.gameObject, l_Reward);
                SceneWiring.Set(l_Win, l_Reward, l_Text);
                SceneWiring.Set(l_Win, l_Reward + "CountingText", l_Text.gameObject.AddComponent<CountingText>());
            }

            MoneyAnimationManager l_Money = scene.Placed<MoneyAnimationManager>();
            GameObject l_Coin = new GameObject("Coin", typeof(RectTransform));
            l_Coin.MarkAsPrefab();
            l_Coin.AddComponent<TextMeshProUGUI>().text = "$";
            ObjectPool l_Pool = SceneWiring.Child(l_Money.gameObject, "MoneyPool").AddComponent<ObjectPool>();
            SceneWiring.Set(l_Pool, "m_PooledObject", l_Coin);
            SceneWiring.Set(l_Pool, "m_InitialCount", MONEY_POOL_SIZE);
            SceneWiring.Set(l_Money, "m_MoneyPool", l_Pool);
        }

        /// <summary>
        /// The end of a run, lost or won: new run, main menu and the strains, one below the other, where the gamepad lands on
        /// new run, and the seed's copy button; the strains unlocked by a won run show over it until closed.
        /// </summary>
        private static void BuildResults(SceneWiring scene)
        {
            foreach (ResultCanvas l_Result in new ResultCanvas[] { scene.Placed<LoseCanvas>(), scene.Placed<SuccessCanvas>() })
            {
                Menus.Layer(l_Result.gameObject, ResultButton(l_Result, "m_ButtonNewRun", l_Result.NewRunButton, "m_TXT_NewRun"));
                ResultButton(l_Result, "m_ButtonMainMenu", l_Result.NextButton, "m_TXT_MainMenu");
                ResultButton(l_Result, "m_ButtonStrains", l_Result.Strains, "m_TXT_StrainSelection");
                SceneWiring.Texts(l_Result, SceneWiring.Button(l_Result.gameObject, "BTN_CopySeed", l_Result.CopySeed, below: true).gameObject, "m_Copy");
            }

            CanvasStrainUnlock l_Unlock = scene.Placed<CanvasStrainUnlock>();
            GameObject l_Container = SceneWiring.Child(l_Unlock.gameObject, "Buttons", ui: true);
            SceneWiring.Set(l_Unlock, "m_ButtonContainer", l_Container.transform);
            Menus.Layer(l_Unlock.gameObject, SceneWiring.Button(l_Container, "BTN_Close", l_Unlock.Close));
        }

        /// <summary>
        /// A button of the end of a run, below those before it, in the canvas's field and holding its text.
        /// </summary>
        private static Button ResultButton(ResultCanvas result, string field, UnityAction onClick, string text)
        {
            Button l_Button = SceneWiring.Button(result.gameObject, field.Replace("m_Button", "BTN_"), onClick, below: true);
            SceneWiring.Set(result, field, l_Button.transform);
            SceneWiring.Texts(result, l_Button.gameObject, text);
            return l_Button;
        }

        /// <summary>
        /// The quick restart, always there (held R restarts the run), and the call to action, hidden until opened.
        /// </summary>
        private static void BuildOverlays(SceneWiring scene)
        {
            InterfaceManager l_Interface = scene.Placed<InterfaceManager>();

            GameObject l_Retry = scene.Canvas("CNV_Retry");
            CanvasRetry l_CanvasRetry = scene.Add<CanvasRetry>(l_Retry);
            GameObject l_Thumb = SceneWiring.Child(l_Retry, "Thumb");
            l_Thumb.transform.localScale = Vector3.zero;
            SceneWiring.Set(l_CanvasRetry, "m_Thumb", l_Thumb.transform);
            // Its hint waits below the screen and slides up while R is held.
            GameObject l_Container = SceneWiring.Child(l_Retry, "Container", localPosition: s_BelowScreen);
            SceneWiring.Set(l_CanvasRetry, "m_Container", l_Container.transform);
            SceneWiring.Set(l_CanvasRetry, "m_DefaultPlace", SceneWiring.Child(l_Retry, "DefaultPlace", localPosition: s_BelowScreen).transform);
            SceneWiring.Set(l_CanvasRetry, "m_PlaceToReach", SceneWiring.Child(l_Retry, "PlaceToReach", localPosition: new Vector3(0f, -400f, 0f)).transform);
            SceneWiring.Set(l_CanvasRetry, "m_TXT_QuickRestart", SceneWiring.Child(l_Container, "m_TXT_QuickRestart").AddComponent<TextMeshProUGUI>());
            SceneWiring.Set(l_Interface, "m_CanvasRetry", l_Retry);

            GameObject l_CallToAction = scene.Canvas("CNV_CallToAction", false);
            scene.Add<CanvasCallToAction>(l_CallToAction);
            SceneWiring.Set(l_Interface, "m_CanvasCallToAction", l_CallToAction);
        }

        /// <summary>
        /// The tutorial canvas, which holds the steps (Tutorial).
        /// </summary>
        private static void BuildTutorial(SceneWiring scene)
        {
            TutorialManager l_Tutorial = scene.Placed<TutorialManager>();
            GameObject l_Canvas = scene.Canvas("CNV_Tutorial", false);
            SceneWiring.Set(l_Tutorial, "m_CanvasTutorial", l_Canvas);
            SceneWiring.Set(l_Tutorial, "m_CanvasTutorialChild", SceneWiring.Child(l_Canvas, "Steps").transform);
            l_Tutorial.Background = SceneWiring.Child(l_Canvas, "Background").AddComponent<Image>();
        }

        private static TMP_Text Text(GameObject parent, string name)
        {
            return SceneWiring.Child(parent, name).AddComponent<TextMeshProUGUI>();
        }

        #endregion

        #region Screen

        /// <summary>
        /// The pieces the promotion offers, in the order "press ButtonPromotion#N.OnClick" picks them.
        /// </summary>
        public static void Describe(StringBuilder builder)
        {
            ButtonPromotion[] l_Buttons = Object.FindObjectsOfType<ButtonPromotion>().Where(b => b.isActiveAndEnabled).ToArray();
            if (l_Buttons.Length == 0)
            {
                return;
            }

            builder.Append("[promotion]");
            for (int i = 0; i < l_Buttons.Length; i++)
            {
                builder.Append("  #" + (i + 1) + " " + SceneWiring.Get<PieceType>(l_Buttons[i], "m_PieceType")
                    + " " + SceneWiring.Get<TMP_Text>(l_Buttons[i], "m_CostText").text);
            }

            builder.AppendLine();
        }

        #endregion
    }
}
