using System.Linq;
using System.Text;
using Sytavio.Core;
using TMPro;
using UnityEngine;

namespace Sytavio.CHE.Host
{
    /// <summary>
    /// The screen as text: the game state, the active canvases and their visible texts.
    /// </summary>
    public static class ScreenText
    {
        public static string Describe()
        {
            StringBuilder l_Builder = new StringBuilder();

            GameManager l_GameManager = Object.FindObjectOfType<GameManager>();
            l_Builder.AppendLine(l_GameManager != null
                ? "State: " + l_GameManager.CurrentState
                : "Scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);

            foreach (IGrouping<string, TMP_Text> l_Canvas in Object.FindObjectsOfType<TMP_Text>()
                         .Where(t => t.isActiveAndEnabled && !string.IsNullOrWhiteSpace(t.text) && !Unlocks.IsHiddenInfo(t))
                         .GroupBy(t => t.GetComponentInParent<Canvas>() != null ? t.GetComponentInParent<Canvas>().name : "(world)"))
            {
                l_Builder.AppendLine("[" + l_Canvas.Key + "]");
                foreach (TMP_Text l_Text in l_Canvas)
                {
                    l_Builder.AppendLine("  " + l_Text.name + ": " + l_Text.text.Replace("\n", " / "));
                }
            }

            Board.Describe(l_Builder);
            Play.Describe(l_Builder);
            Tutorial.Describe(l_Builder);
            Twitch.Describe(l_Builder);
            Shop.Describe(l_Builder);
            Unlocks.Describe(l_Builder);
            Menus.Describe(l_Builder);

            return l_Builder.ToString().TrimEnd();
        }
    }
}
