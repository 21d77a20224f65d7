/*
 * Renders the screen as text. A header gives the GameManager's state, or the active scene's build
 * index when there is none. Each visible TMP text follows under the name of its nearest Canvas,
 * and then the sections that Board, Play, Tutorial, Twitch, Shop, Unlocks and Menus add, in that
 * order. IsSeen uses Session.GroupsOver for the CanvasGroups acting on a text.
 */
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

            // Texts with no Canvas above them group under "(world)"; newlines print as " / " so
            // each text stays on one line.
            foreach (IGrouping<string, TMP_Text> l_Canvas in Object.FindObjectsOfType<TMP_Text>()
                         .Where(t => t.isActiveAndEnabled && !string.IsNullOrWhiteSpace(t.text) && !Unlocks.IsHiddenInfo(t) && IsSeen(t))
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

        /// <summary>
        /// Whether the player sees the text: on the screen, no zero scale, no disabled Canvas and no CanvasGroup at alpha 0 above it.
        /// </summary>
        private static bool IsSeen(Component text)
        {
            // Only an alpha of exactly 0 hides a text; a half-faded group still counts as seen.
            if (Session.GroupsOver(text.transform).Any(g => g.alpha == 0f))
            {
                return false;
            }

            Transform l_Screen = null;
            for (Transform l_Parent = text.transform; l_Parent != null; l_Parent = l_Parent.parent)
            {
                if (l_Parent.localScale.x == 0f || l_Parent.localScale.y == 0f || l_Parent.GetComponents<Canvas>().Any(c => !c.enabled))
                {
                    return false;
                }

                // Each Canvas met overwrites the last, so the walk ends on the one nearest the
                // root.
                l_Screen = l_Parent.GetComponent<Canvas>() != null ? l_Parent : l_Screen;
            }

            Vector3 l_Place = l_Screen != null ? l_Screen.InverseTransformPoint(text.transform.position) : Vector3.zero;
            // The text's position is taken in that canvas's local space and checked against half
            // the screen: at 1920 wide, x from -960 to 960 passes. With no Canvas the point is
            // zero and always passes.
            return Mathf.Abs(l_Place.x) <= Screen.width / 2f && Mathf.Abs(l_Place.y) <= Screen.height / 2f;
        }
    }
}
