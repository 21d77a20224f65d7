/*
 * Builds the game scene's board, stock, piece library and run-start screens in code, then reads
 * the live scene back to name and print tiles. Build runs four steps in turn. Each step fetches
 * its manager with scene.Placed, creates objects and components, and hands them to the manager
 * through SceneWiring.Set under a field name written as a string. Board rows, stock places and
 * piece moves all come from the Tile and Places helpers, so everything sits on the same SPACING
 * grid. Square and Describe find BoardManager and StockManager in the running scene. Square turns
 * a chess-style name into a tile, and Describe prints the board, stock, turn and wave state. Every
 * text spawner shares one floating text template, created on first use and kept in a static field.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Sytavio.CHE.GameSpecific;
using Sytavio.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE.Host
{
    /// <summary>
    /// What a run needs in the game scene: the board rows and their tiles, the stock, the piece prefabs of each type
    /// and colour, and the screens that start a run (start run, piece selection, preparation).
    /// </summary>
    public static class Board
    {
        #region Fields

        /// <summary>
        /// Unity layer numbers: Tile puts every tile object, on the board or in the stock, on layer
        /// 6, and Piece puts every piece prefab on layer 8.
        /// </summary>
        public const int TILE_LAYER = 6;
        public const int PIECE_LAYER = 8;
        /// <summary>
        /// Tiles per built row. It also sets the reach of line and diagonal moves to COLUMNS - 1 =
        /// 7 steps, the most a piece can travel across an 8 wide row.
        /// </summary>
        public const int COLUMNS = 8;
        /// <summary>
        /// Stock places, named STOCK_1 to STOCK_7. The last StrainManager.StockBlockCount of them
        /// get a StockBlockBehaviour.
        /// </summary>
        public const int STOCK_SIZE = 7;
        /// <summary>
        /// Counts of the piece selector's wheels, the start run screen's pat dots and the
        /// selector's light bulbs.
        /// </summary>
        public const int WHEEL_COUNT = 3;
        public const int PAT_DOT_COUNT = 3;
        public const int BULB_COUNT = 8;

        /// <summary>
        /// The distance between two tiles, in world units: twice the half tile the board moves left by when a column is added.
        /// </summary>
        public const float SPACING = 0.84f;

        /// <summary>
        /// x = -3 × 0.84 = -2.52. The stock's seven places sit at i × SPACING from there, so they
        /// span -2.52 to 2.52, centred on 0. The hidden point has the same x and is lower, at y -8.
        /// </summary>
        private static readonly Vector3 s_StockVisible = new Vector3(-3f * SPACING, -3.5f, 0f);
        private static readonly Vector3 s_StockHidden = new Vector3(-3f * SPACING, -8f, 0f);
        /// <summary>
        /// A UI point far above any screen, where the "enemy plays first" banner waits.
        /// </summary>
        private static readonly Vector3 s_AboveScreen = new Vector3(0f, 1000f, 0f);

        #endregion

        #region Building

        /// <summary>
        /// Each step fetches its own manager. The only state shared between steps is the cached
        /// floating text template used by both the library's pieces and the start run screen.
        /// </summary>
        public static void Build(SceneWiring scene)
        {
            BuildBoard(scene);
            BuildStock(scene);
            BuildLibrary(scene);
            BuildScreens(scene);
        }

        /// <summary>
        /// The board that moves as a whole, and the two row prefabs (starting on a dark or a light tile) it is made of.
        /// </summary>
        private static void BuildBoard(SceneWiring scene)
        {
            BoardManager l_Manager = scene.Placed<BoardManager>();

            // The root moves as a whole and sits at y -2. The rows are parented under its "Rows"
            // child, which the manager gets as a separate transform.
            GameObject l_BoardToMove = scene.Root("Board");
            l_BoardToMove.transform.position = new Vector3(0f, -2f, 0f);
            GameObject l_BoardParent = SceneWiring.Child(l_BoardToMove, "Rows");

            SceneWiring.Set(l_Manager, "m_BoardToMove", l_BoardToMove.transform);
            SceneWiring.Set(l_Manager, "m_BoardParent", l_BoardParent.transform);
            // The two row prefabs differ only in the colour of their first tile, dark for Raw_1
            // and light for Raw_2.
            SceneWiring.Set(l_Manager, "m_Raw_1", Row("Raw_1", TileColor.BLACK));
            SceneWiring.Set(l_Manager, "m_Raw_2", Row("Raw_2", TileColor.WHITE));
        }

        /// <summary>
        /// Builds a row prefab of COLUMNS tiles placed from x = 0 in steps of SPACING. Each tile
        /// object is added to TileVisuals in column order.
        /// </summary>
        private static RawBehaviour Row(string name, TileColor firstColor)
        {
            GameObject l_Row = new GameObject(name);
            l_Row.MarkAsPrefab();
            RawBehaviour l_Raw = l_Row.AddComponent<RawBehaviour>();
            SceneWiring.ApplyData(l_Raw, nameof(RawBehaviour));

            for (int i = 0; i < COLUMNS; i++)
            {
                // Even columns take the first colour and odd columns the other. With BLACK first,
                // columns 0 to 7 read B W B W B W B W.
                TileColor l_Color = i % 2 == 0 ? firstColor : (firstColor == TileColor.WHITE ? TileColor.BLACK : TileColor.WHITE);
                // i / 2 + 1 numbers each colour on its own. For a row starting BLACK, the names
                // run Tile_B_1, Tile_W_1, Tile_B_2, Tile_W_2 and so on to Tile_W_4, at x = 0,
                // 0.84, 1.68 and so on to 5.88.
                TileBehaviour l_Tile = Tile(l_Row.transform, "Tile_" + (l_Color == TileColor.WHITE ? "W_" : "B_") + (i / 2 + 1), new Vector3(i * SPACING, 0f, 0f), l_Color);
                l_Raw.TileVisuals.Add(l_Tile.gameObject);
            }

            SceneWiring.Fill(l_Row);
            return l_Raw;
        }

        /// <summary>
        /// A tile: its collider on the tiles' layer, the place its piece sits on, its visual and its wave.
        /// </summary>
        private static TileBehaviour Tile(Transform parent, string name, Vector3 localPosition, TileColor color)
        {
            GameObject l_Object = SceneWiring.Child(parent.gameObject, name, localPosition: localPosition);
            l_Object.layer = TILE_LAYER;
            // The collider is a full tile, 0.84 by 0.84, centred on the tile. Tiles one SPACING
            // apart therefore have colliders that touch edge to edge with no gap.
            l_Object.AddComponent<BoxCollider2D>().size = Vector2.one * SPACING;

            TileBehaviour l_Tile = l_Object.AddComponent<TileBehaviour>();
            l_Tile.TileColor = color;
            // The piece anchor is a direct child of the tile. The wave sits under the separate
            // Container child.
            l_Tile.PlaceToPutPieces = SceneWiring.Child(l_Object, "PlaceToPutPieces").transform;

            Transform l_Container = SceneWiring.Child(l_Object, "Container").transform;
            SceneWiring.Set(l_Tile, "m_Container", l_Container);
            SceneWiring.Set(l_Tile, "m_TileVisual", l_Object.AddComponent<TileVisual>());
            // Both keys have tangent 1 from (0,0) to (1,1), so the curve is a straight line: the
            // output equals the input over 0..1.
            SceneWiring.Set(l_Tile.TileVisual, "m_ApparitionCurve", new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f)));
            SceneWiring.Set(l_Tile, "m_WaveBehaviour", SceneWiring.Child(l_Container.gameObject, "Wave").AddComponent<TileWaveBehaviour>());
            return l_Tile;
        }

        /// <summary>
        /// The stock: a row of places under the board, hidden below the screen until board placement shows it.
        /// </summary>
        private static void BuildStock(SceneWiring scene)
        {
            // The stock parts are built under the manager's own object, not under the moving board
            // root.
            StockManager l_Manager = scene.Placed<StockManager>();
            GameObject l_Root = l_Manager.gameObject;

            // The places' parent starts at the hidden point. HiddenPlace and VisiblePlace below
            // are only position marks handed to the manager alongside this transform.
            Transform l_Stock = SceneWiring.Child(l_Root, "Stock", localPosition: s_StockHidden).transform;
            TileBehaviour[] l_Places = new TileBehaviour[STOCK_SIZE];
            for (int i = 0; i < STOCK_SIZE; i++)
            {
                // Stock colours start light: STOCK_1, 3, 5 and 7 are WHITE, the even places BLACK.
                TileBehaviour l_Place = Tile(l_Stock, "STOCK_" + (i + 1), new Vector3(i * SPACING, 0f, 0f), i % 2 == 0 ? TileColor.WHITE : TileColor.BLACK);
                l_Place.IsStock = true;
                // Describe reads this flag as a landing tile, the same flag it checks on board
                // rows.
                l_Place.CanBeUsedForFormation = true;
                // The count is read again on each pass. With StockBlockCount 2 the test is i >= 5,
                // so STOCK_6 and STOCK_7 get a block. A count of 0 or less blocks none, and 7 or
                // more blocks all seven.
                if (i >= STOCK_SIZE - scene.Placed<StrainManager>().StockBlockCount)
                {
                    StockBlockBehaviour l_Block = l_Place.gameObject.AddComponent<StockBlockBehaviour>();
                    // The block is handed the place's own tile collider, the one added in Tile.
                    SceneWiring.Set(l_Block, "m_Collider", l_Place.GetComponent<BoxCollider2D>());
                }

                l_Places[i] = l_Place;
            }

            SceneWiring.Set(l_Manager, "m_Places", l_Places);
            SceneWiring.Set(l_Manager, "m_Stock", l_Stock);
            SceneWiring.Set(l_Manager, "m_HiddenPlace", SceneWiring.Child(l_Root, "HiddenPlace", localPosition: s_StockHidden).transform);
            SceneWiring.Set(l_Manager, "m_VisiblePlace", SceneWiring.Child(l_Root, "VisiblePlace", localPosition: s_StockVisible).transform);
            // The boss variant of the visible place starts on the same point as the normal one.
            SceneWiring.Set(l_Manager, "m_VisiblePlace_Boss", SceneWiring.Child(l_Root, "VisiblePlace_Boss", localPosition: s_StockVisible).transform);
            SceneWiring.Fill(l_Stock.gameObject);
        }

        #endregion

        #region Library

        /// <summary>
        /// The library's assets: a piece prefab for each type and colour, the piece infos, blank sprites.
        /// </summary>
        private static void BuildLibrary(SceneWiring scene)
        {
            Library l_Library = scene.Placed<Library>();
            SerializableDictionary<PieceType, BasePieceBehaviour> l_White = new SerializableDictionary<PieceType, BasePieceBehaviour>();
            SerializableDictionary<PieceType, BasePieceBehaviour> l_Black = new SerializableDictionary<PieceType, BasePieceBehaviour>();
            SerializableDictionary<PieceType, SO_PiecesInfo> l_Infos = new SerializableDictionary<PieceType, SO_PiecesInfo>();

            // NONE gets no prefab or info, so both colour maps and the info map hold one entry per
            // real piece type.
            foreach (PieceType l_Type in PieceTypes())
            {
                l_White[l_Type] = Piece(l_Type, PieceColor.WHITE);
                l_Black[l_Type] = Piece(l_Type, PieceColor.BLACK);

                SO_PiecesInfo l_Info = ScriptableObject.CreateInstance<SO_PiecesInfo>();
                // The name, e.g. SO_PiecesInfo_PAWN, is both the asset's name and the key given to
                // ApplyData.
                l_Info.name = nameof(SO_PiecesInfo) + "_" + l_Type;
                SceneWiring.ApplyData(l_Info, l_Info.name);
                l_Infos[l_Type] = l_Info;
            }

            SceneWiring.Set(l_Library, "m_PiecePerType_W", l_White);
            SceneWiring.Set(l_Library, "m_PiecePerType_B", l_Black);
            SceneWiring.Set(l_Library, "m_PieceInfoPerType", l_Infos);
            // Unlike the prefab maps, these sprite maps cover every enum value, NONE included.
            // Their sprites are blank and named like Piece_PAWN or Movement_ROOK.
            SceneWiring.Set(l_Library, "m_SpritePerPiece", Sprites<PieceType>("Piece"));
            SceneWiring.Set(l_Library, "m_ColorlessSpritePerPiece", Sprites<PieceType>("Colorless"));
            SceneWiring.Set(l_Library, "m_PieceMovement", Sprites<PieceType>("Movement"));
            SceneWiring.Set(l_Library, "m_TileSpritePerPiece", Sprites<TileType>("Tile"));
        }

        /// <summary>
        /// Yields every PieceType value except NONE, in the order Enum.GetValues returns them,
        /// which is by underlying value.
        /// </summary>
        private static IEnumerable<PieceType> PieceTypes()
        {
            foreach (PieceType l_Type in Enum.GetValues(typeof(PieceType)))
            {
                if (l_Type != PieceType.NONE)
                {
                    yield return l_Type;
                }
            }
        }

        /// <summary>
        /// Builds a map with one blank sprite per enum value, named prefix, underscore, value. It
        /// exists only to give the library a filled entry for each key.
        /// </summary>
        private static SerializableDictionary<TKey, Sprite> Sprites<TKey>(string prefix) where TKey : Enum
        {
            SerializableDictionary<TKey, Sprite> l_Sprites = new SerializableDictionary<TKey, Sprite>();
            foreach (TKey l_Key in Enum.GetValues(typeof(TKey)))
            {
                l_Sprites[l_Key] = new Sprite { name = prefix + "_" + l_Key };
            }

            return l_Sprites;
        }

        /// <summary>
        /// A piece prefab: its behaviour, its collider on the pieces' layer, its visual, and the places its moves are cast from,
        /// one board spacing apart, forward being up the board for white and down for black.
        /// </summary>
        private static BasePieceBehaviour Piece(PieceType type, PieceColor color)
        {
            // Prefab names join a colour letter and the type, e.g. W_PAWN or B_QUEEN. The same
            // name is reused for the body sprite below.
            GameObject l_Object = new GameObject((color == PieceColor.WHITE ? "W_" : "B_") + type);
            l_Object.MarkAsPrefab();
            l_Object.layer = PIECE_LAYER;
            // At 0.8 of a tile, the piece collider is 0.672 wide, smaller than the 0.84 tile
            // collider it sits on.
            l_Object.AddComponent<BoxCollider2D>().size = Vector2.one * SPACING * 0.8f;

            // BehaviourType picks the behaviour class. The cast relies on every class it returns
            // deriving from BasePieceBehaviour.
            BasePieceBehaviour l_Piece = (BasePieceBehaviour)l_Object.AddComponent(BehaviourType(type));
            l_Object.AddComponent<PieceModifier>();
            l_Object.AddComponent<PieceEnemyModifier>();
            l_Object.AddComponent<PieceVisualEffect>();
            l_Object.AddComponent<PieceApparitionEffect>();
            l_Object.AddComponent<NoHeroStrainBehaviour>();
            l_Object.AddComponent<OutlineOnPiece>();

            l_Piece.PieceColor = color;
            // The hierarchy is parsed from the type's name, so each PieceType other than NONE
            // needs a PieceHierarchy member spelled the same. Enum.Parse throws when the name is
            // missing.
            l_Piece.PieceHierarchy = (PieceHierarchy)Enum.Parse(typeof(PieceHierarchy), type.ToString());
            SceneWiring.Set(l_Piece, "m_Type", type);
            SceneWiring.Set(l_Piece, "m_Collider", l_Object.GetComponent<BoxCollider2D>());

            Transform l_Visual = SceneWiring.Child(l_Object, "Visual").transform;
            SpriteRenderer l_Renderer = l_Visual.gameObject.AddComponent<SpriteRenderer>();
            l_Renderer.sprite = new Sprite { name = l_Object.name };
            SceneWiring.Child(l_Visual.gameObject, "Highlight").AddComponent<SpriteRenderer>();
            l_Piece.PieceVisual = l_Visual;
            l_Piece.Renderer = l_Renderer;
            SceneWiring.Set(l_Object.GetComponent<PieceApparitionEffect>(), "m_RealVisual", l_Visual.gameObject);
            l_Piece.TextSpawner = TextSpawner(l_Object.transform);

            GameObject l_SellFill = SceneWiring.Child(l_Object, "SellFill", ui: true);
            l_SellFill.AddComponent<Image>();
            // The fill controller is pointed at the SellFill object's own transform. The cast
            // needs that transform to be a RectTransform.
            l_SellFill.AddComponent<UIFillController>().target = (RectTransform)l_SellFill.transform;

            // Forward is +1 for white and -1 for black. A white pawn's forward place is therefore
            // at (0, 0.84) and a black pawn's at (0, -0.84).
            int l_Forward = color == PieceColor.WHITE ? 1 : -1;
            Transform l_Moves = SceneWiring.Child(l_Object, "Moves").transform;
            // Every piece gets one neighbour place per AllAround offset, one step out, whatever
            // its type.
            SceneWiring.Set(l_Piece, "m_Neighbour", Places(l_Moves, "Neighbour", SceneWiring.AllAround, 1));
            switch (type)
            {
                case PieceType.PAWN:
                    SceneWiring.Set(l_Piece, "m_AvailablePlaces", Places(l_Moves, "Forward", new[] { new Vector2Int(0, l_Forward) }, 1));
                    // A white pawn's eat places are at (-0.84, 0.84) and (0.84, 0.84). For black
                    // they mirror below.
                    SceneWiring.Set(l_Piece, "m_EatPlace", Places(l_Moves, "Eat", new[] { new Vector2Int(-1, l_Forward), new Vector2Int(1, l_Forward) }, 1));
                    break;
                case PieceType.KNIGHT:
                    // With reach 1, each knight jump offset is used once, scaled by SPACING.
                    SceneWiring.Set(l_Piece, "m_AvailablePlaces", Places(l_Moves, "Jump", SceneWiring.KnightJumps, 1));
                    break;
                case PieceType.KING:
                    // The king's moves use the same offsets and reach as its neighbour places, but
                    // in a separate child set.
                    SceneWiring.Set(l_Piece, "m_AvailablePlaces", Places(l_Moves, "Step", SceneWiring.AllAround, 1));
                    break;
                // Rooks, bishops and queens land here, and so does any other type not listed
                // above. Rooks get lines only, bishops get diagonals only, and every other type
                // here gets both. Each direction fills its own numbered field with 7 places,
                // nearest first.
                default:
                    if (type != PieceType.BISHOP)
                    {
                        for (int i = 0; i < SceneWiring.Lines.Length; i++)
                        {
                            SceneWiring.Set(l_Piece, "m_Line_" + (i + 1), Places(l_Moves, "Line_" + (i + 1), new[] { SceneWiring.Lines[i] }, COLUMNS - 1));
                        }
                    }

                    if (type != PieceType.ROOK)
                    {
                        for (int i = 0; i < SceneWiring.Diagonals.Length; i++)
                        {
                            SceneWiring.Set(l_Piece, "m_Diago_" + (i + 1), Places(l_Moves, "Diago_" + (i + 1), new[] { SceneWiring.Diagonals[i] }, COLUMNS - 1));
                        }
                    }

                    break;
            }

            // The no hero counter, on a canvas of its own that the strain turns on.
            Transform l_NoHero = SceneWiring.Child(l_Object, "StrainNoHero").transform;
            SceneWiring.Set(l_Object.GetComponent<NoHeroStrainBehaviour>(), "m_StrainNoHero", l_NoHero.gameObject.AddComponent<Canvas>());
            SceneWiring.Set(l_Object.GetComponent<NoHeroStrainBehaviour>(), "m_TXT_NoHero", SceneWiring.Child(l_NoHero.gameObject, "m_TXT_NoHero").AddComponent<TextMeshProUGUI>());

            SceneWiring.Fill(l_Object);
            return l_Piece;
        }

        /// <summary>
        /// Any value not listed, NONE included, falls to the king behaviour.
        /// </summary>
        private static Type BehaviourType(PieceType type)
        {
            switch (type)
            {
                case PieceType.PAWN: return typeof(PawnPieceBehaviour);
                case PieceType.ROOK: return typeof(RookPieceBehaviour);
                case PieceType.KNIGHT: return typeof(KnightPieceBehaviour);
                case PieceType.BISHOP: return typeof(BishopPieceBehaviour);
                case PieceType.QUEEN: return typeof(QueenPieceBehaviour);
                default: return typeof(KingPieceBehaviour);
            }
        }

        /// <summary>
        /// The places along each direction, 1 to reach steps away, nearest first.
        /// </summary>
        public static Transform[] Places(Transform parent, string name, Vector2Int[] directions, int reach)
        {
            List<Transform> l_Places = new List<Transform>();
            foreach (Vector2Int l_Direction in directions)
            {
                for (int l_Step = 1; l_Step <= reach; l_Step++)
                {
                    // The offset is direction × step × SPACING. Direction (1,1) at step 3 gives
                    // (2.52, 2.52).
                    Vector3 l_Offset = new Vector3(l_Direction.x, l_Direction.y, 0f) * l_Step * SPACING;
                    // Children are numbered by a running count across all directions. With two
                    // directions and reach 2, the first direction gets name_0 and name_1 and the
                    // second gets name_2 and name_3.
                    l_Places.Add(SceneWiring.Child(parent.gameObject, name + "_" + l_Places.Count, localPosition: l_Offset).transform);
                }
            }

            return l_Places.ToArray();
        }

        #endregion

        #region Screens

        /// <summary>
        /// The parts of the run's screens that the code counts on: the coins text, the start run canvas's seed field,
        /// continue button, pat dots and floating texts, the piece selector's three wheels and its light bulbs, the placement
        /// screen's boss info.
        /// </summary>
        private static void BuildScreens(SceneWiring scene)
        {
            ChessDataManager l_ChessData = scene.Placed<ChessDataManager>();
            // The coins text object carries both a TMP text and the CountingText that the data
            // manager holds.
            GameObject l_Coins = SceneWiring.Child(l_ChessData.gameObject, "Coins");
            l_Coins.AddComponent<TextMeshProUGUI>();
            SceneWiring.Set(l_ChessData, "m_CoinText", l_Coins.AddComponent<Sytavio.TextHelpers.CountingText>());

            StartRunCanvas l_StartRun = scene.Placed<StartRunCanvas>();
            Image[] l_PatDots = new Image[PAT_DOT_COUNT];
            for (int i = 0; i < PAT_DOT_COUNT; i++)
            {
                l_PatDots[i] = SceneWiring.Child(l_StartRun.gameObject, "PatDot_" + (i + 1)).AddComponent<Image>();
            }

            SceneWiring.Set(l_StartRun, "m_PatDot", l_PatDots);

            // New run, the seed field, continue and back, one below the other: the gamepad lands on new run.
            RewiredSelectable l_NewRun = Menus.ActionButton(l_StartRun.gameObject, "BTN_NewRun", l_StartRun.NewRun, new Vector3(0f, 200f, 0f));
            // The new run button is handed to Menus.Layer, under the start run canvas.
            Menus.Layer(l_StartRun.gameObject, l_NewRun);

            // The continue button, greyed out and covered by "no run in progress" while there is none.
            Button l_Continue = SceneWiring.Child(l_StartRun.gameObject, "BTN_Continue", ui: true).AddComponent<Button>();
            // The continue button is wired straight to the canvas's Continue method. The canvas
            // gets it through a field named without the m_ prefix.
            l_Continue.onClick.AddListener(l_StartRun.Continue);
            SceneWiring.Set(l_StartRun, "ContinueSelectable", l_Continue);
            GameObject l_NoRun = SceneWiring.Child(l_Continue.gameObject, "NoRunInProgress");
            SceneWiring.Set(l_StartRun, "m_HideContinueButton", l_NoRun);
            SceneWiring.Set(l_StartRun, "m_NoRunInProgress", SceneWiring.Child(l_NoRun, "m_NoRunInProgress").AddComponent<TextMeshProUGUI>());

            GameObject l_SeedContainer = SceneWiring.Child(l_StartRun.gameObject, "SeedContainer", ui: true, localPosition: new Vector3(0f, 100f, 0f));
            // SeedPlace copies the container's starting local position, (0, 100), at build time as
            // a fixed mark.
            SceneWiring.Set(l_StartRun, "m_InputFieldDefaultPosition", SceneWiring.Child(l_StartRun.gameObject, "SeedPlace", localPosition: l_SeedContainer.transform.localPosition).transform);
            GameObject l_SeedField = SceneWiring.Child(l_SeedContainer, "SeedInput");
            TMP_InputField l_Input = l_SeedField.AddComponent<TMP_InputField>();
            l_Input.textComponent = SceneWiring.Child(l_SeedField, "SeedText").AddComponent<TextMeshProUGUI>();
            SceneWiring.Set(l_StartRun, "m_InputField", l_Input);
            // The selectable sits on the container, not on the input field object. It is given
            // both the field and the new run button.
            InputFieldSelectable l_SeedSelectable = l_SeedContainer.AddComponent<InputFieldSelectable>();
            SceneWiring.Set(l_SeedSelectable, "_inputField", l_Input);
            SceneWiring.Set(l_SeedSelectable, "_buttonToDisableWhenFocused", l_NewRun);
            // Back is placed at y -100. The continue button gets no position here.
            SceneWiring.Button(l_StartRun.gameObject, "BTN_Back", l_StartRun.Back, localPosition: new Vector3(0f, -100f, 0f));
            SceneWiring.Set(l_StartRun, "m_TextSpawner", TextSpawner(l_StartRun.transform));

            CanvasPieceSelector l_Selector = scene.Placed<CanvasPieceSelector>();
            WheelSlotBehaviour[] l_Wheels = new WheelSlotBehaviour[WHEEL_COUNT];
            for (int i = 0; i < WHEEL_COUNT; i++)
            {
                l_Wheels[i] = scene.Add<WheelSlotBehaviour>(SceneWiring.Child(l_Selector.gameObject, "Wheel_" + (i + 1)));
                // Each wheel gets one feedback per real piece type, named Piece_1 onwards, in the
                // order PieceTypeCount counts them.
                WheelPieceFeedback[] l_Feedbacks = new WheelPieceFeedback[PieceTypeCount];
                for (int j = 0; j < l_Feedbacks.Length; j++)
                {
                    l_Feedbacks[j] = scene.Add<WheelPieceFeedback>(SceneWiring.Child(l_Wheels[i].gameObject, "Piece_" + (j + 1)));
                }

                SceneWiring.Set(l_Wheels[i], "m_PieceFeedback", l_Feedbacks);
                // Both fields receive the same array instance, so a change made through one is
                // seen through the other.
                SceneWiring.Set(l_Wheels[i], "m_AllWheelsPieceFeedback", l_Feedbacks);
            }

            SceneWiring.Set(l_Selector, "m_Wheels", l_Wheels);
            // The stop button sits at y -300 and calls StopWheels. The selector's m_Selectable is
            // whatever Menus.Layer reports as first selected.
            SceneWiring.Set(l_Selector, "m_Selectable", Menus.Layer(l_Selector.gameObject,
                Menus.ActionButton(l_Selector.gameObject, "BTN_Stop", l_Selector.StopWheels, new Vector3(0f, -300f, 0f))).FirstSelected);
            SceneWiring.Set(l_Selector, "m_BulbManager", scene.Bulbs(l_Selector.gameObject, BULB_COUNT));

            // The placement screen's boss info, scaled up once the tutorial is done: "boss incoming" shows in boss games only.
            CanvasPreparation l_Preparation = scene.Placed<CanvasPreparation>();
            GameObject l_BossInfo = SceneWiring.Child(l_Preparation.gameObject, "BossInfo");
            SceneWiring.Set(l_Preparation, "m_BossInfoContainerParent", l_BossInfo.transform);
            // The "boss incoming" text lives under this mask child. The name and power texts are
            // direct children of BossInfo.
            GameObject l_BossMask = SceneWiring.Child(l_BossInfo, "BossMaskEffect", false);
            SceneWiring.Set(l_Preparation, "m_BossMaskEffectContainer", l_BossMask);
            SceneWiring.Set(l_Preparation, "m_TextBossIncoming", SceneWiring.Child(l_BossMask, "m_TextBossIncoming").AddComponent<TextMeshProUGUI>());
            SceneWiring.Set(l_Preparation, "m_TextBossName", SceneWiring.Child(l_BossInfo, "m_TextBossName").AddComponent<TextMeshProUGUI>());
            SceneWiring.Set(l_Preparation, "m_BossPowerDescription", SceneWiring.Child(l_BossInfo, "m_BossPowerDescription").AddComponent<TextMeshProUGUI>());

            // "The enemy plays first" waits above the screen and slides in when that strain is on.
            Transform l_PlaysFirst = SceneWiring.Child(l_Preparation.gameObject, "OpponentPlayFirst", localPosition: s_AboveScreen).transform;
            SceneWiring.Set(l_Preparation, "m_OpponentPlayFirst", l_PlaysFirst);
            // The default place is the same point above the screen where the banner starts. The
            // point to reach is lower, at y 300.
            SceneWiring.Set(l_Preparation, "m_OpponentPlayFirstDefaultPlace", SceneWiring.Child(l_Preparation.gameObject, "OpponentPlayFirstDefaultPlace", localPosition: s_AboveScreen).transform);
            SceneWiring.Set(l_Preparation, "m_OpponentPlayFirstPlaceToReach", SceneWiring.Child(l_Preparation.gameObject, "OpponentPlayFirstPlaceToReach", localPosition: new Vector3(0f, 300f, 0f)).transform);
            SceneWiring.Set(l_Preparation, "m_TextOpponentPlaysFirst", SceneWiring.Child(l_PlaysFirst.gameObject, "m_TextOpponentPlaysFirst").AddComponent<TextMeshProUGUI>());
        }

        /// <summary>
        /// The number of PieceType values minus one. It matches the count PieceTypes yields as long
        /// as NONE is the only value left out.
        /// </summary>
        private static int PieceTypeCount => Enum.GetValues(typeof(PieceType)).Length - 1;

        #endregion

        #region Squares

        /// <summary>
        /// The tile a player names: a board square in chess terms ("b1": file a.. from the left, rank 1 the player's
        /// back row) or a stock place ("stock1".."stock7"). Null when there is no such tile on screen.
        /// </summary>
        public static TileBehaviour Square(string name)
        {
            // Lowercasing first lets "B1" and "Stock3" match too.
            name = name.ToLowerInvariant();
            if (name.StartsWith("stock"))
            {
                int l_Index;
                StockManager l_Stock = UnityEngine.Object.FindObjectOfType<StockManager>();
                // "stock3" parses the text after the five letters, 3, and returns Places[2]. An
                // index of 0, one above the place count, text that is not a number, or no
                // StockManager all give null.
                return l_Stock != null && int.TryParse(name.Substring(5), out l_Index) && l_Index >= 1 && l_Index <= l_Stock.Places.Length
                    ? l_Stock.Places[l_Index - 1]
                    : null;
            }

            TileBehaviour[,] l_Board = Tiles();
            int l_Rank;
            // Names shorter than two characters, or whose text after the first character is not a
            // number, give null.
            if (l_Board == null || name.Length < 2 || !int.TryParse(name.Substring(1), out l_Rank))
            {
                return null;
            }

            // Ranks count up from the bottom row. On 8 rows, "b1" gives row 8 - 1 = 7 and column
            // 'b' - 'a' = 1, while "a8" gives row 0. Rank 0, a rank above the row count, or a file
            // outside the columns fall outside the grid and give null.
            int l_Row = l_Board.GetLength(0) - l_Rank;
            int l_Column = name[0] - 'a';
            return l_Row >= 0 && l_Row < l_Board.GetLength(0) && l_Column >= 0 && l_Column < l_Board.GetLength(1)
                ? l_Board[l_Row, l_Column]
                : null;
        }

        /// <summary>
        /// Returns null when there is no manager, the grid is empty, or its [0,0] cell is still
        /// null. Only that corner is checked, so other cells can still be null, and Describe tests
        /// each tile.
        /// </summary>
        private static TileBehaviour[,] Tiles()
        {
            BoardManager l_Manager = UnityEngine.Object.FindObjectOfType<BoardManager>();
            TileBehaviour[,] l_Board = l_Manager != null ? l_Manager.Board : null;
            return l_Board != null && l_Board.Length > 0 && l_Board[0, 0] != null ? l_Board : null;
        }

        /// <summary>
        /// The board and the stock as text: pieces (KQRBNP yours, kqrbnp the enemy's) on light (.) and dark (:) tiles,
        /// each followed by its tile type.
        /// </summary>
        public static void Describe(StringBuilder builder)
        {
            TileBehaviour[,] l_Board = Tiles();
            if (l_Board == null)
            {
                return;
            }

            builder.AppendLine("[board] pieces KQRBNP yours, kqrbnp enemy; tiles . light : dark; $ gold + blessed ^ shield ! hunter ~ phantom % cursed _ fallen * shaking");
            // The header starts with five spaces to line up with a one-digit rank prefix such as "
            // 8  ". Each letter plus two spaces is three characters wide, matching a two-character
            // cell plus its space.
            StringBuilder l_Files = new StringBuilder("     ");
            for (int l_Column = 0; l_Column < l_Board.GetLength(1); l_Column++)
            {
                // A column's letter is shown when its top row tile exists and is active.
                if (l_Board[0, l_Column] != null && l_Board[0, l_Column].gameObject.activeInHierarchy)
                {
                    l_Files.Append((char)('a' + l_Column)).Append("  ");
                }
            }

            builder.AppendLine(l_Files.ToString().TrimEnd());
            for (int l_Row = 0; l_Row < l_Board.GetLength(0); l_Row++)
            {
                // Row 0 is the highest rank: on 8 rows it prints as 8, matching the names Square
                // accepts.
                StringBuilder l_Line = new StringBuilder("  " + (l_Board.GetLength(0) - l_Row) + "  ");
                bool l_Landing = false;
                for (int l_Column = 0; l_Column < l_Board.GetLength(1); l_Column++)
                {
                    TileBehaviour l_Tile = l_Board[l_Row, l_Column];
                    if (l_Tile != null && l_Tile.gameObject.activeInHierarchy)
                    {
                        l_Line.Append(Cell(l_Tile)).Append(' ');
                        // The row is marked as landing when any of its active tiles has
                        // CanBeUsedForFormation set.
                        l_Landing |= l_Tile.CanBeUsedForFormation;
                    }
                }

                // TrimEnd drops the trailing space after the last cell, along with a blank type
                // mark.
                builder.AppendLine(l_Line.ToString().TrimEnd() + (l_Landing ? "   < landing" : ""));
            }

            StockManager l_Stock = UnityEngine.Object.FindObjectOfType<StockManager>();
            if (l_Stock != null && l_Stock.Places != null)
            {
                StringBuilder l_Line = new StringBuilder("  stock");
                for (int i = 0; i < l_Stock.Places.Length; i++)
                {
                    StockBlockBehaviour l_Block = l_Stock.Places[i].GetComponent<StockBlockBehaviour>();
                    // A place with an active block prints "locked". Any other place prints its
                    // trimmed cell, e.g. "2:N$" for a knight on a gold place.
                    l_Line.Append("  " + (i + 1) + ":" + (l_Block != null && l_Block.IsActive ? "locked" : Cell(l_Stock.Places[i]).TrimEnd()));
                }

                builder.AppendLine(l_Line.ToString());
            }

            GameManager l_Game = GameManager.Instance;
            ChessDataManager l_Data = ChessDataManager.Instance;
            StringBuilder l_Lit = new StringBuilder();
            // Lit lists every tile with SelectableTile set, in Square's naming, e.g. " e4". Unlike
            // the grid above, it does not skip inactive tiles.
            for (int l_Row = 0; l_Row < l_Board.GetLength(0); l_Row++)
            {
                for (int l_Column = 0; l_Column < l_Board.GetLength(1); l_Column++)
                {
                    if (l_Board[l_Row, l_Column] != null && l_Board[l_Row, l_Column].SelectableTile)
                    {
                        l_Lit.Append(' ').Append((char)('a' + l_Column)).Append(l_Board.GetLength(0) - l_Row);
                    }
                }
            }

            // Outside the INGAME state the turn prints "-". Inside it, TurnManager.CanPlay decides
            // between "yours" and "enemy's".
            string l_Turn = l_Game.CurrentState != State.INGAME ? "-" : TurnManager.Instance.CanPlay ? "yours" : "enemy's";
            // The wave prints one-based: CurrentWave 0 shows as 1/LastWave.
            builder.AppendLine("  turn: " + l_Turn + "   lit:" + (l_Lit.Length > 0 ? l_Lit.ToString() : " -")
                + "   coins: " + l_Data.Coins + "   wave: " + (l_Data.CurrentWave + 1) + "/" + l_Data.LastWave
                + " (round " + l_Data.GetCurrentWave() + ", game " + l_Data.GetCurrentGame() + ")");
        }

        /// <summary>
        /// Returns two characters: the piece letter or the tile colour mark, then the tile type
        /// mark.
        /// </summary>
        private static string Cell(TileBehaviour tile)
        {
            char l_Piece = tile.TileColor == TileColor.WHITE ? '.' : ':';
            if (tile.Piece != null)
            {
                // The type's integer value indexes "PRNBQK", so value 0 prints P and value 5
                // prints K. A value outside 0..5 throws.
                l_Piece = "PRNBQK"[(int)tile.Piece.GetPieceType(true)];
                if (tile.Piece.PieceColor == PieceColor.BLACK)
                {
                    // Black pieces print in lower case, the enemy's letters in the legend.
                    l_Piece = char.ToLowerInvariant(l_Piece);
                }
            }

            // The first true flag wins, in this order. A fallen golden tile prints _, and a tile
            // with no flag prints a space.
            char l_Type = tile.HasFell ? '_'
                : tile.IsShaking ? '*'
                : tile.IsGolden ? '$'
                : tile.IsBenediction ? '+'
                : tile.IsProtection ? '^'
                : tile.IsHunter ? '!'
                : tile.IsPhantom ? '~'
                : tile.IsCursed ? '%'
                : ' ';
            return l_Piece.ToString() + l_Type;
        }

        #endregion

        #region Prefab references

        /// <summary>
        /// The floating text template, built on the first TextSpawner call and shared by every
        /// spawner. It is rebuilt whenever the field compares equal to null, which for a Unity
        /// object includes after it is destroyed.
        /// </summary>
        private static GameObject s_FloatingText;

        /// <summary>
        /// A spawner of floating texts, with the text it pools.
        /// </summary>
        public static Sytavio.Widgets.FloatingTextSpawner TextSpawner(Transform parent)
        {
            if (s_FloatingText == null)
            {
                s_FloatingText = new GameObject("FloatingText", typeof(RectTransform));
                s_FloatingText.MarkAsPrefab();
                s_FloatingText.AddComponent<TextMeshProUGUI>();
                s_FloatingText.AddComponent<Sytavio.Widgets.FloatingText>();
            }

            // Each call adds a new TextSpawner child under the given parent, so every caller gets
            // its own spawner over the one shared template.
            GameObject l_Object = SceneWiring.Child(parent.gameObject, "TextSpawner", ui: true);
            Sytavio.Widgets.FloatingTextSpawner l_Spawner = l_Object.AddComponent<Sytavio.Widgets.FloatingTextSpawner>();
            SceneWiring.Set(l_Spawner, "m_TextTemplate", s_FloatingText);
            return l_Spawner;
        }

        #endregion
    }
}
