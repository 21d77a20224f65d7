using System.Text;
using Febucci.UI;
using Sytavio.Core;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sytavio.CHE.Host
{
    /// <summary>
    /// The first run's tutorial: the steps the tutorial canvas opens (the first game, the shop, the second game), where
    /// they stand, and the parts of the other screens they show, hide and outline: the GO and wait buttons, the crumble
    /// counter, the shop's tokens, upgrade, reroll and next buttons. The canvas itself is built with the in-game screens (Play).
    /// </summary>
    public static class Tutorial
    {
        #region Fields

        /// <summary>
        /// Where the first game's step moves to while the promotion canvas is open (canvas units).
        /// </summary>
        private static readonly Vector3 s_PromotionPlace = new Vector3(-600f, 0f, 0f);

        /// <summary>
        /// Where the GO button stands, below the board (canvas units): down from the board, the gamepad reaches it.
        /// </summary>
        private static readonly Vector3 s_GoPlace = new Vector3(0f, -450f, 0f);

        #endregion

        #region Building

        public static void Build(SceneWiring scene)
        {
            TutorialManager l_Tutorial = scene.Placed<TutorialManager>();
            GameObject l_Canvas = l_Tutorial.CanvasTutorial;

            SceneWiring.Set(l_Tutorial, "m_CanvasTutorialShopPlace", SceneWiring.Child(l_Canvas, "ShopPlace", ui: true).transform);
            l_Tutorial.PromotionPlace = SceneWiring.Child(l_Canvas, "PromotionPlace", ui: true).transform;
            l_Tutorial.PromotionPlace.localPosition = s_PromotionPlace;

            SceneWiring.Set(l_Tutorial, "m_TutorialStart", Step<TutorialStepBehaviour>());
            SceneWiring.Set(l_Tutorial, "m_TutorialShop", Step<TutorialShopBehaviour>());
            SceneWiring.Set(l_Tutorial, "m_TutorialWave_2", Step<TutorialStepBehaviour_2>());
            SceneWiring.Set(l_Tutorial, "m_TutorialPlacePieceFromStockToBoard", Step<TutorialStockToBoard>());

            BuildInGame(scene, l_Tutorial);
            BuildShop(scene, l_Tutorial);
        }

        /// <summary>
        /// The GO button of the preparation canvas, the wait button and the crumble counter of the in-game canvas: the first
        /// games hide them until the tutorial has shown what they are for.
        /// </summary>
        private static void BuildInGame(SceneWiring scene, TutorialManager tutorial)
        {
            CanvasPreparation l_Preparation = scene.Placed<CanvasPreparation>();
            GameObject l_Go = SceneWiring.Button(l_Preparation.gameObject, "BTN_GO", l_Preparation.Ready, image: true).gameObject;
            l_Go.transform.localPosition = s_GoPlace;
            ButtonLaunchGameBehaviour l_Launch = l_Go.AddComponent<ButtonLaunchGameBehaviour>();
            SceneWiring.Set(l_Launch, "m_ButtonVisual", l_Go.GetComponent<Image>());
            SceneWiring.Set(l_Launch, "m_EventTrigger", l_Go.AddComponent<EventTrigger>());
            SceneWiring.Fill(l_Go);
            SceneWiring.Set(l_Preparation, "m_ButtonLaunchBehaviour", l_Launch);
            tutorial.GoButton = l_Go.transform;

            tutorial.WaitButton = scene.Placed<WaitButton>().transform;
            tutorial.CrumbleUI = SceneWiring.Child(GameScene.CanvasOf(scene, State.INGAME), "CrumbleUI", ui: true).transform;
        }

        /// <summary>
        /// What the shop's step outlines: the tokens, the upgrade and the next buttons; and the reroll button it keeps above
        /// its background.
        /// </summary>
        private static void BuildShop(SceneWiring scene, TutorialManager tutorial)
        {
            ShopCanvas l_Shop = scene.Placed<ShopCanvas>();
            ShopnavigationUtility l_Navigation = SceneWiring.Get<ShopnavigationUtility>(l_Shop, "m_Navigation");

            tutorial.OutlineToken = AddOutline(SceneWiring.Get<Transform>(l_Shop, "m_TokenContainer").gameObject);
            tutorial.OutlineUpgrade = AddOutline(SceneWiring.Get<Selectable>(l_Navigation, "upgrade").gameObject);
            tutorial.OutlineQuitShop = AddOutline(l_Shop.ButtonNext.gameObject);
            tutorial.RerollButton = SceneWiring.Get<Selectable>(l_Navigation, "reroll").gameObject;
        }

        /// <summary>
        /// A step of the tutorial: Sytavio's icon with its god ray and halo, the sentence (from src/Data/TypeName.json, typed
        /// out), and the next button that the step shows once the sentence is read.
        /// </summary>
        private static T Step<T>() where T : BaseTutorialBehaviourStep
        {
            GameObject l_Root = new GameObject(typeof(T).Name, typeof(RectTransform));
            l_Root.MarkAsPrefab();
            T l_Step = l_Root.AddComponent<T>();
            SceneWiring.ApplyData(l_Step, typeof(T).Name);

            SceneWiring.Set(l_Step, "m_Icon", SceneWiring.Child(l_Root, "Icon", ui: true).transform);
            SceneWiring.Set(l_Step, "m_GodRay", SceneWiring.Child(l_Root, "GodRay", ui: true).transform);
            SceneWiring.Set(l_Step, "m_Halo", SceneWiring.Child(l_Root, "Halo", ui: true).AddComponent<Image>());

            GameObject l_Container = SceneWiring.Child(l_Root, "Container", ui: true);
            SceneWiring.Set(l_Step, "m_Container", l_Container.transform);
            GameObject l_Sentence = SceneWiring.Child(l_Container, "TXT_Sentence", ui: true);
            SceneWiring.Set(l_Step, "m_Text", l_Sentence.AddComponent<TextMeshProUGUI>());
            SceneWiring.Set(l_Step, "m_Typewriter", l_Sentence.AddComponent<TypewriterByCharacter>());

            GameObject l_Next = SceneWiring.Button(l_Container, "BTN_Next", image: true).gameObject;
            SceneWiring.Set(l_Step, "m_NextButton", l_Next.transform);
            SceneWiring.Set(l_Step, "m_NextText", SceneWiring.Child(l_Next, "TXT_Next", ui: true).AddComponent<TextMeshProUGUI>());
            l_Root.AddComponent<NavigationLayer>().FirstSelected = l_Next.GetComponent<Selectable>();

            SceneWiring.Fill(l_Root);
            if (l_Step is TutorialShopBehaviour)
            {
                // The outline it blinks is the one the step points at, none at first.
                SceneWiring.Set(l_Step, "m_CurrentOutline", null);
            }

            return l_Step;
        }

        #endregion

        #region Screen

        /// <summary>
        /// The step on screen: whether its next button is up, and the squares it highlights or lets the pieces go to.
        /// </summary>
        public static void Describe(StringBuilder builder)
        {
            BaseTutorialBehaviourStep l_Step = UnityEngine.Object.FindObjectOfType<BaseTutorialBehaviourStep>();
            if (l_Step == null)
            {
                return;
            }

            Transform l_Next = SceneWiring.Get<Transform>(l_Step, "m_NextButton");
            StringBuilder l_Squares = new StringBuilder();
            TileBehaviour[,] l_Board = BoardManager.Instance.Board;
            for (int l_Row = 0; l_Board != null && l_Row < l_Board.GetLength(0); l_Row++)
            {
                for (int l_Column = 0; l_Column < l_Board.GetLength(1); l_Column++)
                {
                    if (l_Board[l_Row, l_Column] != null && l_Board[l_Row, l_Column].IsTutorial)
                    {
                        l_Squares.Append(' ').Append((char)('a' + l_Column)).Append(l_Board.GetLength(0) - l_Row);
                    }
                }
            }

            string l_Go = GameManager.Instance.CurrentState == State.BOARD_PLACEMENT
                ? "   GO: " + (TutorialManager.Instance.GoButton.GetComponentInChildren<Selectable>().interactable ? "up" : "hidden")
                : "";
            builder.AppendLine("[tutorial] " + l_Step.GetType().Name + "   next button: " + (l_Next.localScale.x > 0.5f ? "up" : "hidden")
                + "   squares:" + (l_Squares.Length > 0 ? l_Squares.ToString() : " -") + l_Go);
        }

        #endregion

        #region Parts

        private static Outline AddOutline(GameObject target)
        {
            Outline l_Outline = target.AddComponent<Outline>();
            l_Outline.enabled = false;
            return l_Outline;
        }

        #endregion
    }
}
