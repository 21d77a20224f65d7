/*
 * Builds a scene by index: 0 gets the tutorial scene made here, any other index the game scene
 * from GameScene.Build. The tutorial scene wires a manager, a tutorial canvas with its slides and
 * dots, and a choice canvas whose play button calls the manager's LoadGameScene. Private fields
 * are set by name, and the scene is loaded only after every field is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE.Host
{
    /// <summary>
    /// The game's two scenes, built in code as Unity would load them: 0 the tutorial choice, 1 the game.
    /// </summary>
    public static class Scenes
    {
        public const int SLIDE_COUNT = 3;

        public static void Build(int index)
        {
            // Every index other than 0, negative ones included, falls through to the game scene.
            if (index == 0)
            {
                BuildTutorialScene();
                return;
            }

            GameScene.Build();
        }

        /// <summary>
        /// Scene 0: the tutorial slides, then the choice canvas whose button loads the game scene.
        /// </summary>
        private static void BuildTutorialScene()
        {
            SceneWiring l_Scene = new SceneWiring();

            InterfaceManagerTutorial l_Manager = l_Scene.Manager<InterfaceManagerTutorial>();

            GameObject l_Tutorial = l_Scene.Canvas("CNV_Tutorial");
            CanvasTutorialPlaceholder l_Slides = l_Scene.Add<CanvasTutorialPlaceholder>(l_Tutorial);

            TutorialMessage[] l_Messages = new TutorialMessage[SLIDE_COUNT];
            Image[] l_Dots = new Image[SLIDE_COUNT];
            // Children are named from 1, so with three slides the loop wires "Slide 1".."Slide 3"
            // and "Dot 1".."Dot 3" into indices 0..2.
            for (int i = 0; i < SLIDE_COUNT; i++)
            {
                l_Messages[i] = l_Scene.Add<TutorialMessage>(SceneWiring.Child(l_Tutorial, "Slide " + (i + 1)));
                l_Dots[i] = SceneWiring.Child(l_Tutorial, "Dot " + (i + 1)).AddComponent<Image>();
            }

            SceneWiring.Set(l_Slides, "m_Messages", l_Messages);
            SceneWiring.Set(l_Slides, "m_Dots", l_Dots);

            GameObject l_Choice = l_Scene.Canvas("CNV_Choice", false);
            SceneWiring.Child(l_Choice, "BTN_Play").AddComponent<Button>().onClick.AddListener(l_Manager.LoadGameScene);

            SceneWiring.Set(l_Manager, "m_CNV_Choice", l_Choice);
            SceneWiring.Set(l_Manager, "m_CNV_Tutorial", l_Tutorial);

            l_Scene.Load();
        }
    }
}
