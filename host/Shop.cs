using System;
using System.Linq;
using System.Text;
using Sytavio.Core;
using Sytavio.TextHelpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sytavio.CHE.Host
{
    /// <summary>
    /// The shop and its token games: the shop canvas with its containers and buttons, the items it fills itself with
    /// (gambit, piece, token and tile offers, each a prefab with its lock), the gachapon and its three capsule choices, the
    /// piece wheel and its reward, the pachinko (a board of walls, pegs and a compartment per tile that the token really
    /// falls through), the special tiles they give (src/Data/SO_Tiles.json), and the coins that fly to the coins text.
    /// </summary>
    public static class Shop
    {
        #region Fields

        public const int GACHAPON_CHOICES = 3;

        /// <summary>
        /// The pachinko is laid out in canvas units, a hundred to a world unit, as its shakes and punches count them.
        /// </summary>
        private const float PX = 100f;

        /// <summary>
        /// Where the pachinko machine shows and hides (world units): far from the board and the other colliders its token could hit.
        /// </summary>
        private static readonly Vector3 s_PachinkoVisible = new Vector3(0f, 40f, 0f) * PX;
        private static readonly Vector3 s_PachinkoHidden = new Vector3(0f, 60f, 0f) * PX;

        #endregion

        #region Building

        public static void Build(SceneWiring scene)
        {
            SO_Tiles[] l_Tiles = Menus.Items(nameof(SO_Tiles)).Select(Tile).ToArray();
            BuildShop(scene);
            BuildTileConfirmation(scene);
            BuildGachapon(scene);
            BuildWheel(scene);
            BuildPachinko(scene, l_Tiles);
            BuildMoney(scene);
        }

        /// <summary>
        /// The shop canvas: the container that slides in, the item, token and tile containers, the buttons, and the prefabs
        /// of its offers. The tutorial points at the item container and the next button.
        /// </summary>
        private static void BuildShop(SceneWiring scene)
        {
            ShopCanvas l_Shop = scene.Placed<ShopCanvas>();
            GameObject l_Root = l_Shop.gameObject;
            GameObject l_Container = SceneWiring.Child(l_Root, "Container");
            GameObject l_Items = SceneWiring.Child(l_Container, "Items", localPosition: new Vector3(0f, 200f, 0f));
            Button l_Next = SceneWiring.Button(l_Container, "ButtonNext", l_Shop.Next, image: true, localPosition: new Vector3(0f, -400f, 0f));

            SceneWiring.Set(l_Shop, "m_Container", l_Container.transform);
            SceneWiring.Set(l_Shop, "m_VisiblePlace", SceneWiring.Child(l_Root, "VisiblePlace").transform);
            SceneWiring.Set(l_Shop, "m_HiddenPlace", SceneWiring.Child(l_Root, "HiddenPlace", ui: true, localPosition: new Vector3(0f, -1200f, 0f)).transform);
            SceneWiring.Set(l_Shop, "m_ItemContainer", l_Items.transform);
            SceneWiring.Set(l_Shop, "m_TokenContainer", SceneWiring.Child(l_Container, "Tokens").transform);
            SceneWiring.Set(l_Shop, "m_TileContainer", SceneWiring.Child(l_Container, "Tiles", localPosition: new Vector3(400f, 0f, 0f)).transform);
            SceneWiring.Set(l_Shop, "m_ButtonNext", l_Next.transform);

            ShopnavigationUtility l_Navigation = l_Root.AddComponent<ShopnavigationUtility>();
            SceneWiring.Set(l_Navigation, "next", l_Next.GetComponent<Selectable>());
            // The rows as the gamepad moves between them: reroll left of the items, the tokens and tiles below, then upgrade and next.
            SceneWiring.Set(l_Navigation, "reroll", SceneWiring.Button(l_Container, "ButtonReroll", l_Shop.Reroll, image: true, localPosition: new Vector3(-400f, 200f, 0f)));
            SceneWiring.Set(l_Navigation, "upgrade", SceneWiring.Button(l_Container, "ButtonUpgrade", l_Shop.Upgrade, image: true, localPosition: new Vector3(0f, -200f, 0f)));
            SceneWiring.Set(l_Navigation, "gambits", Menus.AreaSelectable(l_Root, GameplayArea.Gambits));
            SceneWiring.Set(l_Navigation, "board", Menus.Layer(l_Root, Menus.AreaSelectable(l_Root, GameplayArea.Board)).FirstSelected);
            SceneWiring.Set(l_Shop, "m_Navigation", l_Navigation);

            SceneWiring.Set(l_Shop, "m_GambitToBuyPrefab", Offer<GambitToBuy>("GambitToBuy", true));
            SceneWiring.Set(l_Shop, "m_PieceToBuyPrefab", Offer<PieceToBuyButton>("PieceToBuy", true));
            SceneWiring.Set(l_Shop, "m_TokenPrefabs", Menus.Items(nameof(TokenToBuy)).Select(TokenOffer).ToArray());
            SceneWiring.Set(l_Shop, "m_TilePrefabs", Menus.Items(nameof(TileToBuy)).Select(TileOffer).ToArray());
            SceneWiring.Fill(l_Root);

            TutorialManager l_Tutorial = scene.Placed<TutorialManager>();
            SceneWiring.Set(l_Tutorial, "m_ShopGambitParent", l_Items.transform);
            SceneWiring.Set(l_Tutorial, "m_QuitShopButton", l_Next.transform);
        }

        /// <summary>
        /// The question the interface opens in tile placement when the square clicked already holds a special tile, with its yes
        /// and no, hidden until then.
        /// </summary>
        private static void BuildTileConfirmation(SceneWiring scene)
        {
            GameObject l_Root = scene.Canvas("CNV_TileConfirmation", false);
            CanvasTileConfirmation l_Confirmation = scene.Add<CanvasTileConfirmation>(l_Root);
            SceneWiring.Set(scene.Placed<InterfaceManager>(), "m_CanvasTileConfirmation", l_Confirmation);
            Button l_Yes = SceneWiring.Button(l_Root, "BTN_Yes", l_Confirmation.Yes, below: true);
            Menus.Layer(l_Root, l_Yes);
            SceneWiring.Button(l_Root, "BTN_No", l_Confirmation.No, below: true);
            SceneWiring.Fill(l_Root);
        }

        /// <summary>
        /// An offer of the shop: a button with its background (greyed once bought) that buys it, and its lock when it has one,
        /// which the gamepad's lock button turns while the offer is selected.
        /// </summary>
        private static T Offer<T>(string name, bool locked) where T : MonoBehaviour
        {
            GameObject l_Root = new GameObject(name, typeof(RectTransform));
            l_Root.MarkAsPrefab();
            l_Root.AddComponent<Image>();
            Button l_Buy = l_Root.AddComponent<Button>();
            T l_Offer = l_Root.AddComponent<T>();
            l_Buy.onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), l_Offer, "OnClick"));
            if (locked)
            {
                GameObject l_Lock = SceneWiring.Child(l_Root, "Lock", ui: true);
                LockButton l_Button = l_Lock.AddComponent<LockButton>();
                Menus.OnAction(l_Lock, RewiredConsts.Action.ToggleLockItem, l_Button.Use, l_Root);
                SceneWiring.Set(l_Button, "m_Parent", l_Root.transform);
                SceneWiring.Set(l_Button, "m_Spawner", Board.TextSpawner(l_Lock.transform));
            }

            if (l_Offer is GambitToBuy)
            {
                GameObject l_Medals = SceneWiring.Child(l_Root, "Medals", ui: true);
                l_Medals.SetActive(false);
                SceneWiring.Set(l_Offer, "m_MedalFeedback", Medals(l_Medals));
            }

            SceneWiring.Fill(l_Root);
            return l_Offer;
        }

        /// <summary>
        /// A token: the game it opens (gachapon, wheel or pachinko), its price and texts.
        /// </summary>
        private static TokenToBuy TokenOffer(string values)
        {
            TokenToBuy l_Token = Offer<TokenToBuy>("TokenToBuy", false);
            JsonUtility.FromJsonOverwrite(values, l_Token);
            l_Token.gameObject.name = "TokenToBuy_" + l_Token.TokenType;
            return l_Token;
        }

        /// <summary>
        /// A special tile the shop sells: a plain one, or one that also explains the piece it turns (the golden tile).
        /// </summary>
        private static TileToBuy TileOffer(string values)
        {
            string l_Holder = (string)System.Text.Json.Nodes.JsonNode.Parse(values)["Holder"];
            GameObject l_Root = new GameObject(l_Holder, typeof(RectTransform));
            l_Root.MarkAsPrefab();
            l_Root.AddComponent<Image>();
            Button l_Buy = l_Root.AddComponent<Button>();
            TileToBuy l_Tile = (TileToBuy)l_Root.AddComponent(SceneWiring.GameType(l_Holder));
            l_Buy.onClick.AddListener(l_Tile.OnClick);
            JsonUtility.FromJsonOverwrite(values, l_Tile);
            SceneWiring.Fill(l_Root);
            return l_Tile;
        }

        /// <summary>
        /// The medals a gambit won at each difficulty.
        /// </summary>
        private static GambitMedalFeedback Medals(GameObject parent)
        {
            GameObject l_Object = SceneWiring.Child(parent, "MedalFeedback", ui: true);
            GambitMedalFeedback l_Medals = l_Object.AddComponent<GambitMedalFeedback>();
            SerializableDictionary<DIFFICULTY, Image> l_Map = new SerializableDictionary<DIFFICULTY, Image>();
            foreach (DIFFICULTY l_Difficulty in Enum.GetValues(typeof(DIFFICULTY)))
            {
                if (l_Difficulty != DIFFICULTY.CUSTOM)
                {
                    l_Map[l_Difficulty] = SceneWiring.Child(l_Object, "Medal_" + l_Difficulty, ui: true).AddComponent<Image>();
                }
            }

            SceneWiring.Set(l_Medals, "m_MedalMap", l_Map);
            return l_Medals;
        }

        #endregion

        #region Token games

        /// <summary>
        /// The gachapon: its lights, and the three choices the opened capsule shows, side by side, each a button that takes its
        /// gambit, with the skip below them and the gambits' area on their right. They show once the capsule comes, and the
        /// gamepad lands on the first choice once they have appeared.
        /// </summary>
        private static void BuildGachapon(SceneWiring scene)
        {
            CanvasGachapon l_Canvas = scene.Placed<CanvasGachapon>();
            GameObject l_Root = l_Canvas.gameObject;
            ChoiceApparition l_Apparition = scene.Add<ChoiceApparition>(l_Root);
            GameObject l_Selection = SceneWiring.Child(l_Root, "Selection", false, ui: true);
            GameObject l_Container = SceneWiring.Child(l_Selection, "ContainerGambit", false, ui: true);
            SceneWiring.Set(l_Canvas, "m_SelectionGameObject", l_Selection);
            SceneWiring.Set(l_Canvas, "m_ContainerGambit", l_Container);

            ChoiceBehaviour[] l_Choices = new ChoiceBehaviour[GACHAPON_CHOICES];
            Transform[] l_Pivots = new Transform[GACHAPON_CHOICES];
            Image[] l_Lights = new Image[GACHAPON_CHOICES];
            Image[] l_LightColors = new Image[GACHAPON_CHOICES];
            Button[] l_Takes = new Button[GACHAPON_CHOICES];
            for (int i = 0; i < GACHAPON_CHOICES; i++)
            {
                l_Choices[i] = SceneWiring.Child(l_Container, "Choice_" + (i + 1), ui: true, localPosition: new Vector3(300f * (i - 1), 0f, 0f)).AddComponent<ChoiceBehaviour>();
                l_Takes[i] = l_Choices[i].gameObject.AddComponent<Button>();
                l_Takes[i].onClick.AddListener(l_Choices[i].RightClick);
                l_Pivots[i] = SceneWiring.Child(l_Root, "Pivot_" + (i + 1), ui: true).transform;
                l_Lights[i] = SceneWiring.Child(l_Pivots[i].gameObject, "Light", ui: true).AddComponent<Image>();
                l_LightColors[i] = SceneWiring.Child(l_Pivots[i].gameObject, "LightColor", ui: true).AddComponent<Image>();
                SceneWiring.Set(l_Choices[i], "m_MedalFeedback", Medals(l_Choices[i].gameObject));
            }

            SceneWiring.Set(l_Apparition, "m_Choices", l_Choices);
            SceneWiring.Set(l_Apparition, "m_Pivots", l_Pivots);
            SceneWiring.Set(l_Apparition, "m_Light", l_Lights);
            SceneWiring.Set(l_Apparition, "m_LightColor", l_LightColors);
            SceneWiring.Set(l_Canvas, "m_ChoiceApparition", l_Apparition);
            Button l_Skip = SceneWiring.Button(l_Selection, "ButtonSkip", l_Canvas.Close, image: true, localPosition: new Vector3(0f, -300f, 0f));
            SceneWiring.Set(l_Canvas, "m_SkipButton", l_Skip.transform);
            SceneWiring.Set(l_Canvas, "m_SkipGroup", l_Skip.gameObject.AddComponent<CanvasGroup>());
            SceneWiring.Texts(l_Canvas, l_Skip.gameObject, "m_TXTSkip");
            Menus.AreaSelectable(l_Selection, GameplayArea.Gambits, new Vector3(600f, 0f, 0f));
            Menus.Layer(l_Selection, l_Takes[0]);
            SceneWiring.Set(l_Canvas, "m_BulbManagers", new[] { scene.Bulbs(SceneWiring.Child(l_Root, "Bulbs", ui: true), Board.BULB_COUNT) });
            SceneWiring.Fill(l_Root);
        }

        /// <summary>
        /// The piece wheel: three wheels of the six pieces, its lights, the stop below them (a layer of its own, which the
        /// gamepad lands on as the wheel opens), and the reward that offers each piece drawn, with the stock's area on the left
        /// and the skip below. The choices sit beside the reward, not in it: they are made, and selected, while the reward is
        /// still hidden.
        /// </summary>
        private static void BuildWheel(SceneWiring scene)
        {
            CanvasChessPieceWheel l_Canvas = scene.Placed<CanvasChessPieceWheel>();
            GameObject l_Root = l_Canvas.gameObject;
            int l_PieceCount = Enum.GetValues(typeof(PieceType)).Length - 1;

            WheelSlotBehaviour[] l_Wheels = new WheelSlotBehaviour[Board.WHEEL_COUNT];
            for (int i = 0; i < l_Wheels.Length; i++)
            {
                l_Wheels[i] = SceneWiring.Child(l_Root, "Wheel_" + (i + 1), ui: true).AddComponent<WheelSlotBehaviour>();
                WheelPieceFeedback[] l_Feedbacks = new WheelPieceFeedback[l_PieceCount];
                for (int j = 0; j < l_Feedbacks.Length; j++)
                {
                    l_Feedbacks[j] = SceneWiring.Child(l_Wheels[i].gameObject, "Piece_" + (j + 1), ui: true).AddComponent<WheelPieceFeedback>();
                }

                SceneWiring.Set(l_Wheels[i], "m_PieceFeedback", l_Feedbacks);
                SceneWiring.Set(l_Wheels[i], "m_AllWheelsPieceFeedback", l_Feedbacks);
            }

            SceneWiring.Set(l_Canvas, "m_Wheels", l_Wheels);
            SceneWiring.Set(l_Canvas, "m_BulbManager", scene.Bulbs(SceneWiring.Child(l_Root, "Bulbs", ui: true), Board.BULB_COUNT));
            Button l_Stop = SceneWiring.Button(l_Root, "ButtonStop", l_Canvas.StopWheels, image: true, localPosition: new Vector3(0f, -300f, 0f));
            SceneWiring.Set(l_Canvas, "m_Button", l_Stop.transform);
            SceneWiring.Texts(l_Canvas, l_Stop.gameObject, "m_TextStop");
            Menus.Layer(l_Stop.gameObject, l_Stop);

            GameObject l_Reward = SceneWiring.Child(l_Root, "Reward", ui: true);
            ChessPieceRewardWheelBehaviour l_RewardWheel = l_Reward.AddComponent<ChessPieceRewardWheelBehaviour>();
            SceneWiring.Set(l_RewardWheel, "m_NavigationLayer", l_Reward.AddComponent<NavigationLayer>());
            SceneWiring.Set(l_RewardWheel, "m_Parent", SceneWiring.Child(l_Root, "Choices", ui: true).transform);
            SceneWiring.Set(l_RewardWheel, "stock", Menus.AreaSelectable(l_Reward, GameplayArea.Stock, new Vector3(-600f, 0f, 0f)));
            Button l_Skip = SceneWiring.Button(l_Reward, "ButtonSkip", l_Canvas.Close, image: true, localPosition: new Vector3(0f, -200f, 0f));
            SceneWiring.Set(l_RewardWheel, "skip", l_Skip);
            SceneWiring.Set(l_Canvas, "m_ButtonSkip", l_Skip.transform);
            SceneWiring.Set(l_Canvas, "m_GroupSkip", l_Skip.gameObject.AddComponent<CanvasGroup>());
            SceneWiring.Texts(l_Canvas, l_Skip.gameObject, "m_TXT_Skip");
            SceneWiring.Set(l_RewardWheel, "m_ChoiceBehaviourChessPiece", PieceChoice());
            SceneWiring.Set(l_Canvas, "m_ChessPieceRewardWheelBehaviour", l_RewardWheel);
            SceneWiring.Fill(l_Root, assets: false);
        }

        /// <summary>
        /// A piece the wheel offers: its take button, which takes the piece as pointing at it and clicking does, and hides once
        /// a piece is picked.
        /// </summary>
        private static ChoiceBehaviourChessPiece PieceChoice()
        {
            GameObject l_Root = new GameObject("PieceChoice", typeof(RectTransform));
            l_Root.MarkAsPrefab();
            ChoiceBehaviourChessPiece l_Choice = l_Root.AddComponent<ChoiceBehaviourChessPiece>();
            Button l_Button = SceneWiring.Button(l_Root, "ButtonTake", l_Choice.OnMouseOver, image: true);
            l_Button.onClick.AddListener(l_Choice.RightClick);
            l_Button.gameObject.AddComponent<EventTrigger>();
            SceneWiring.Set(l_Choice, "m_Button", l_Button.transform);
            SceneWiring.Fill(l_Root);
            return l_Choice;
        }

        /// <summary>
        /// The pachinko: a machine in the world (its token is a body that gravity pulls) that slides in from far away: a token
        /// swings at its top until launched, falls through the pegs between the walls and lands in one of the compartments
        /// at the bottom (two or three, each holding the tile it gives); then the canvas shows that tile to take. The machine
        /// stays active out of sight, as the compartments are given their tiles before the canvas opens.
        /// </summary>
        private static void BuildPachinko(SceneWiring scene, SO_Tiles[] tiles)
        {
            CanvasPachinko l_Canvas = scene.Placed<CanvasPachinko>();
            GameObject l_Root = l_Canvas.gameObject;
            SceneWiring.Set(l_Canvas, "m_Tiles", tiles);

            GameObject l_Scaler = scene.Root("PachinkoCanvas");
            l_Scaler.transform.localScale = Vector3.one / PX;
            GameObject l_Container = SceneWiring.Child(l_Scaler, "PachinkoContainer", ui: true);
            l_Container.transform.localPosition = s_PachinkoHidden;
            SceneWiring.Set(l_Canvas, "m_PachinkoContainer", l_Container.transform);
            SceneWiring.Set(l_Canvas, "m_VisiblePlace", SceneWiring.Child(l_Root, "VisiblePlace", ui: true, localPosition: s_PachinkoVisible).transform);
            SceneWiring.Set(l_Canvas, "m_HiddenPlace", SceneWiring.Child(l_Root, "HiddenPlace", ui: true, localPosition: s_PachinkoHidden).transform);

            GameObject l_Board = SceneWiring.Child(l_Container, "Board", ui: true);
            Wall(l_Board, "WallLeft", new Vector2(-2.75f, 0.5f), new Vector2(0.5f, 7f));
            Wall(l_Board, "WallRight", new Vector2(2.75f, 0.5f), new Vector2(0.5f, 7f));
            Wall(l_Board, "Floor", new Vector2(0f, -2.75f), new Vector2(6f, 0.5f));
            for (int l_Row = 0; l_Row < 3; l_Row++)
            {
                float l_Side = l_Row % 2 == 0 ? 1.25f : 0.625f;
                for (float x = -l_Side; x <= l_Side; x += 1.25f)
                {
                    GameObject l_Peg = SceneWiring.Child(l_Board, "Peg", ui: true);
                    l_Peg.transform.localPosition = new Vector3(x, 1f - l_Row * 0.9f, 0f) * PX;
                    l_Peg.AddComponent<CircleCollider2D>().radius = 0.08f * PX;
                }
            }

            SceneWiring.Set(l_Canvas, "m_2_CellsCompartments", Compartments(l_Board, l_Canvas, 2, "m_2_Cells", "m_Separator_2"));
            SceneWiring.Set(l_Canvas, "m_3_CellsCompartments", Compartments(l_Board, l_Canvas, 3, "m_3_Cells", "m_Separator_3"));

            GameObject l_Machine = SceneWiring.Child(l_Container, "Pachinko", ui: true);
            l_Machine.SetActive(false);
            PachinkoBehaviour l_Pachinko = l_Machine.AddComponent<PachinkoBehaviour>();
            SceneWiring.Set(l_Canvas, "m_Pachinko", l_Pachinko);
            SceneWiring.Set(l_Pachinko, "m_PachinkoParent", l_Board.transform);
            SceneWiring.Set(l_Pachinko, "m_PachinkoLeftPosition", SceneWiring.Child(l_Container, "LeftPosition", ui: true, localPosition: new Vector3(-0.1f, 0f, 0f) * PX).transform);
            SceneWiring.Set(l_Pachinko, "m_PachinkoRightPosition", SceneWiring.Child(l_Container, "RightPosition", ui: true, localPosition: new Vector3(0.1f, 0f, 0f) * PX).transform);
            SceneWiring.Set(l_Pachinko, "m_Left", SceneWiring.Child(l_Machine, "Left", ui: true, localPosition: new Vector3(-1f, 1.4f, 0f) * PX).transform);
            SceneWiring.Set(l_Pachinko, "m_Right", SceneWiring.Child(l_Machine, "Right", ui: true, localPosition: new Vector3(1f, 1.4f, 0f) * PX).transform);
            SceneWiring.Set(l_Pachinko, "m_Parent", SceneWiring.Child(l_Machine, "Tokens", ui: true).transform);
            SceneWiring.Set(l_Pachinko, "m_TokenPrefab", Token());
            SceneWiring.Fill(l_Container);

            GameObject l_Reward = SceneWiring.Child(l_Root, "Reward", ui: true);
            SceneWiring.Set(l_Canvas, "m_GroupReward", l_Reward.AddComponent<CanvasGroup>());
            ChoiceBehaviourTile l_Choice = l_Reward.AddComponent<ChoiceBehaviourTile>();
            SceneWiring.Set(l_Choice, "m_CanvasGroup", l_Reward.GetComponent<CanvasGroup>());
            SceneWiring.Set(l_Choice, "m_CanvasPachinko", l_Canvas);
            SceneWiring.Set(l_Canvas, "m_ChoiceBehaviourTile", l_Choice);
            SceneWiring.Set(l_Canvas, "m_BulbManager_Left", scene.Bulbs(SceneWiring.Child(l_Root, "BulbsLeft", ui: true), Board.BULB_COUNT));
            SceneWiring.Set(l_Canvas, "m_BulbManager_Right", scene.Bulbs(SceneWiring.Child(l_Root, "BulbsRight", ui: true), Board.BULB_COUNT));

            // The launch with the hits on either side, a layer of their own that the gamepad lands on as the pachinko opens; then
            // the reward's take with its skip below, a layer that it lands on once the token has fallen.
            GameObject l_Controls = SceneWiring.Child(l_Root, "Controls", ui: true, localPosition: new Vector3(0f, -400f, 0f));
            Button l_Launch = SceneWiring.Button(l_Controls, "ButtonLaunch", l_Canvas.PressLaunch, image: true);
            SceneWiring.Set(l_Canvas, "m_ButtonLaunch", l_Launch.transform);
            SceneWiring.Texts(l_Canvas, l_Launch.gameObject, "m_Launch");
            SceneWiring.Set(l_Canvas, "m_ButtonLeft", SceneWiring.Button(l_Controls, "ButtonLeft", l_Canvas.HitLeft, image: true, localPosition: new Vector3(-300f, 0f, 0f)).transform);
            SceneWiring.Set(l_Canvas, "m_ButtonRight", SceneWiring.Button(l_Controls, "ButtonRight", l_Canvas.HitRight, image: true, localPosition: new Vector3(300f, 0f, 0f)).transform);
            Menus.Layer(l_Controls, l_Launch);
            Button l_Take = SceneWiring.Button(l_Choice.gameObject, "ButtonTake", l_Choice.OnClick, image: true);
            Button l_Skip = SceneWiring.Button(l_Choice.gameObject, "ButtonSkip", l_Choice.Skip, image: true, below: true);
            SceneWiring.Set(l_Choice, "m_Take", l_Take.transform);
            SceneWiring.Set(l_Choice, "m_SkipButton", l_Skip.transform);
            SceneWiring.Texts(l_Canvas, l_Take.gameObject, "m_Take");
            SceneWiring.Texts(l_Canvas, l_Skip.gameObject, "m_Skip");
            Menus.Layer(l_Reward, l_Take);
            SceneWiring.Fill(l_Root, assets: false);
        }

        /// <summary>
        /// The compartments at the bottom of the board, side by side between the walls, with the separators between them.
        /// </summary>
        private static PachinkoComparmentBehaviour[] Compartments(GameObject board, CanvasPachinko canvas, int count, string cellsField, string separatorField)
        {
            GameObject l_Cells = SceneWiring.Child(board, count + "_Cells", ui: true);
            GameObject l_Separators = SceneWiring.Child(board, "Separator_" + count, ui: true);
            SceneWiring.Set(canvas, cellsField, l_Cells);
            SceneWiring.Set(canvas, separatorField, l_Separators);

            float l_Width = 5f / count;
            PachinkoComparmentBehaviour[] l_Compartments = new PachinkoComparmentBehaviour[count];
            for (int i = 0; i < count; i++)
            {
                float l_X = -2.5f + l_Width * (i + 0.5f);
                GameObject l_Cell = SceneWiring.Child(l_Cells, "Compartment_" + (i + 1), ui: true);
                l_Cell.transform.localPosition = new Vector3(l_X, -2.2f, 0f) * PX;
                BoxCollider2D l_Trigger = l_Cell.AddComponent<BoxCollider2D>();
                l_Trigger.size = new Vector2(l_Width - 0.2f, 0.6f) * PX;
                l_Trigger.isTrigger = true;
                l_Compartments[i] = l_Cell.AddComponent<PachinkoComparmentBehaviour>();
                SceneWiring.Set(l_Compartments[i], "m_TilePlace", SceneWiring.Child(l_Cell, "TilePlace", ui: true).transform);
                SceneWiring.Set(l_Compartments[i], "m_Pachinko", canvas);
                if (i > 0)
                {
                    Wall(l_Separators, "Separator_" + i, new Vector2(-2.5f + l_Width * i, -2f), new Vector2(0.1f, 1f));
                }
            }

            return l_Compartments;
        }

        /// <summary>
        /// The token: a ball that gravity pulls once launched.
        /// </summary>
        private static GameObject Token()
        {
            GameObject l_Token = new GameObject("Token");
            l_Token.MarkAsPrefab();
            l_Token.AddComponent<Rigidbody2D>();
            l_Token.AddComponent<CircleCollider2D>().radius = 0.5f * PX;
            return l_Token;
        }

        /// <summary>
        /// A solid box of the board (a wall, the floor, a separator), placed and sized in world units.
        /// </summary>
        private static void Wall(GameObject parent, string name, Vector2 localPosition, Vector2 size)
        {
            GameObject l_Wall = SceneWiring.Child(parent, name, ui: true);
            l_Wall.transform.localPosition = localPosition * PX;
            l_Wall.AddComponent<BoxCollider2D>().size = size * PX;
        }

        /// <summary>
        /// A special tile's asset, with the visual the reward shows (its halo and highlight) and the one a compartment holds
        /// (its explanation, folded until pointed at).
        /// </summary>
        private static SO_Tiles Tile(string values)
        {
            SO_Tiles l_Tile = ScriptableObject.CreateInstance<SO_Tiles>();
            JsonUtility.FromJsonOverwrite(values, l_Tile);
            l_Tile.name = nameof(SO_Tiles) + "_" + l_Tile.TileType;

            GameObject l_UI = new GameObject("Tile_UI_" + l_Tile.TileType, typeof(RectTransform));
            l_UI.MarkAsPrefab();
            l_UI.AddComponent<Image>();
            TileUIReferences l_References = l_UI.AddComponent<TileUIReferences>();
            SceneWiring.Set(l_References, "m_Halo", SceneWiring.Child(l_UI, "Halo", ui: true).transform);
            SceneWiring.Set(l_References, "m_Highlight", SceneWiring.Child(l_UI, "Highlight", ui: true).AddComponent<Image>());
            SceneWiring.Set(l_Tile, "m_Visual_UI", l_UI);

            GameObject l_World = new GameObject("Tile_World_" + l_Tile.TileType);
            l_World.MarkAsPrefab();
            l_World.AddComponent<SpriteRenderer>();
            TileInfos l_Infos = SceneWiring.Child(l_World, "Infos", ui: true).AddComponent<TileInfos>();
            SceneWiring.Set(l_Infos, "m_HeaderString", l_Tile.TileName);
            SceneWiring.Set(l_Infos, "m_DescriptionString", l_Tile.TileDescription);
            SceneWiring.Fill(l_World);
            SceneWiring.Get<Transform>(l_Infos, "m_Container").localScale = Vector3.zero;
            SceneWiring.Set(l_Tile, "m_Visual_World", l_World);
            return l_Tile;
        }

        #endregion

        #region Money

        /// <summary>
        /// The coins that fly from what was sold or won go to the coins text (the pool they come from is the win's, in Play).
        /// </summary>
        private static void BuildMoney(SceneWiring scene)
        {
            SceneWiring.Set(scene.Placed<MoneyAnimationManager>(), "m_PlaceToReach",
                SceneWiring.Get<CountingText>(scene.Placed<ChessDataManager>(), "m_CoinText").transform);
        }

        #endregion

        #region Screen

        /// <summary>
        /// The shop's locked offers, and the tile each compartment of the pachinko gives, left to right.
        /// </summary>
        public static void Describe(StringBuilder builder)
        {
            if (UnityEngine.Object.FindObjectOfType<ShopCanvas>() != null)
            {
                ChessDataManager l_Data = ChessDataManager.Instance;
                builder.AppendLine("[shop] locked: gambits " + string.Join(",", l_Data.ShopLockedGambit.Select(g => string.IsNullOrEmpty(g) ? "-" : g))
                    + "  pieces " + string.Join(",", l_Data.ShopLockedPiece.Select(p => string.IsNullOrEmpty(p) ? "-" : p)));
            }

            if (UnityEngine.Object.FindObjectOfType<CanvasPachinko>() != null)
            {
                builder.AppendLine("[pachinko] compartments: " + string.Join(" | ", UnityEngine.Object.FindObjectsOfType<PachinkoComparmentBehaviour>()
                    .Select(c => SceneWiring.Get<SO_Tiles>(c, "m_Infos"))
                    .Select(t => t != null ? (string)LocalizationManager.Instance.GetTraduction()["tile"][t.TileName] : "-")));
            }
        }

        /// <summary>
        /// Where the place a player names ("gambit1".."gambit5") is, or null when it is no such name.
        /// </summary>
        public static Vector3? GambitPlace(string name)
        {
            GambitManager l_Manager = UnityEngine.Object.FindObjectOfType<GambitManager>();
            int l_Index;
            if (l_Manager == null || !name.StartsWith("gambit") || !int.TryParse(name.Substring(6), out l_Index)
                || l_Index < 1 || l_Index > l_Manager.GambitPlaces.Length)
            {
                return null;
            }

            return l_Manager.GambitPlaces[l_Index - 1].transform.position;
        }

        #endregion
    }
}
