/*
 * Drives one run of the game from typed lines. Start resets the loop, seeds Random, clears tweens,
 * runs the game assembly's initializers, starts Twitch, hands Scenes.Build to the scene manager,
 * loads scene 0 and ticks once. Execute dispatches each line's first word to ScreenText, Press,
 * Pointer, Twitch, Menus or EngineLoop and turns any exception into an "error: " reply. Press
 * calls a public method on a live object by reflection, unless Refusal finds its element hidden or
 * not interactable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Sytavio.CHE.Host
{
    /// <summary>
    /// One run of the game on the stand-in engine, driven by the player's typed commands.
    /// </summary>
    public class Session
    {
        #region Fields

        /// <summary>
        /// Set only by the "quit" command; HasQuit is also true once Application.QuitRequested is.
        /// </summary>
        private bool m_QuitCommand;

        /// <summary>
        /// Press looks up its types here, and Start runs this assembly's initializers.
        /// </summary>
        private static readonly Assembly s_GameAssembly = typeof(Sytavio.Core.GameManager).Assembly;

        public bool HasQuit => m_QuitCommand || Application.QuitRequested;

        #endregion

        #region Start

        /// <summary>
        /// Loads scene 0, as the player starts the game. Unity seeds its random numbers anew at each start:
        /// the start passes a seed of its own, tests a fixed one.
        /// </summary>
        public void Start(int randomSeed = 0)
        {
            EngineLoop.Reset();
            // The seed is set before the scene is built, so draws made while building follow it.
            UnityEngine.Random.InitState(randomSeed);
            DG.Tweening.DOTween.Clear();
            EngineLoop.RunInitializers(s_GameAssembly);
            Twitch.Start();
            // The builder is assigned before the first LoadScene call.
            SceneManager.SceneBuilder = Scenes.Build;
            SceneManager.LoadScene(0);
            EngineLoop.Tick();
        }

        #endregion

        #region Commands

        public string Execute(string line)
        {
            // Runs of spaces collapse: "press   ShopCanvas.Next" gives two words.
            string[] l_Words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with "#" return null, so nothing is printed.
            if (l_Words.Length == 0 || l_Words[0].StartsWith("#"))
            {
                return null;
            }

            // A missing word, such as "press" alone, throws on the index and comes back as an
            // error reply.
            try
            {
                switch (l_Words[0])
                {
                    case "show":
                        return ScreenText.Describe();
                    case "press":
                        return Press(l_Words[1], l_Words.Skip(2).ToArray());
                    case "click":
                        Pointer.Click(Pointer.Parse(l_Words, 1));
                        return null;
                    case "rightclick":
                        // The word after the first point's span is an optional float argument, 0
                        // when absent.
                        int l_Last = Pointer.Span(l_Words, 1);
                        Pointer.RightClick(Pointer.Parse(l_Words, 1), l_Words.Length > l_Last + 1 ? float.Parse(l_Words[l_Last + 1], CultureInfo.InvariantCulture) : 0f);
                        return null;
                    case "drag":
                        Pointer.Drag(Pointer.Parse(l_Words, 1), Pointer.Parse(l_Words, Pointer.Span(l_Words, 1) + 1));
                        return null;
                    case "type":
                        return Pointer.Type(string.Join(" ", l_Words.Skip(1)));
                    case "key":
                        Pointer.Key((KeyCode)Enum.Parse(typeof(KeyCode), l_Words[1], true), l_Words.Length > 2 ? float.Parse(l_Words[2], CultureInfo.InvariantCulture) : 0f);
                        return null;
                    case "twitch":
                        return Twitch.Command(l_Words);
                    case "gamepad":
                        // Only the exact word "on" turns the gamepad on; any other word turns it
                        // off.
                        Rewired.ReInput.SimulateGamepad(l_Words[1] == "on");
                        EngineLoop.Tick();
                        return null;
                    case "button":
                        Menus.Gamepad(int.Parse(l_Words[1]), l_Words.Length > 2 ? float.Parse(l_Words[2], CultureInfo.InvariantCulture) : (float?)null,
                            l_Words.Length > 3 ? float.Parse(l_Words[3], CultureInfo.InvariantCulture) : 0f);
                        return null;
                    case "wait":
                        EngineLoop.Run(float.Parse(l_Words[1], CultureInfo.InvariantCulture));
                        return null;
                    case "quit":
                        m_QuitCommand = true;
                        return null;
                    default:
                        return "unknown command: " + l_Words[0];
                }
            }
            catch (Exception e)
            {
                // A handler that throws inside Invoke arrives wrapped, so the inner exception
                // gives the reply its own message.
                Debug.LogException(e.InnerException ?? e);
                return "error: " + (e.InnerException ?? e).Message;
            }
        }

        /// <summary>
        /// What a UI button wired in the scene does: calls the handler on the live object, only while the element pressed (the
        /// button whose click calls it, else the object itself) is active and interactable.
        /// </summary>
        public string Press(string handler, string[] args)
        {
            // A handler reads Type[@Object][#N].Method. "ShopCanvas@Shop#2.Next" gives method
            // Next, instance 2, object name Shop and type ShopCanvas. The "#N" part must come
            // last, since everything after "#" is parsed as the number. A handler with no dot
            // throws here.
            int l_Dot = handler.LastIndexOf('.');
            string l_TypeName = handler.Substring(0, l_Dot);
            string l_MethodName = handler.Substring(l_Dot + 1);
            int l_Number = l_TypeName.Contains('#') ? int.Parse(l_TypeName.Substring(l_TypeName.IndexOf('#') + 1)) : 1;
            l_TypeName = l_TypeName.Contains('#') ? l_TypeName.Substring(0, l_TypeName.IndexOf('#')) : l_TypeName;
            string l_ObjectName = l_TypeName.Contains('@') ? l_TypeName.Substring(l_TypeName.IndexOf('@') + 1) : null;
            l_TypeName = l_ObjectName != null ? l_TypeName.Substring(0, l_TypeName.IndexOf('@')) : l_TypeName;

            Type l_Type = s_GameAssembly.GetTypes().FirstOrDefault(t => t.Name == l_TypeName || t.FullName == l_TypeName);
            if (l_Type == null)
            {
                return "no such class: " + l_TypeName;
            }

            // N counts matching active instances from 1, in FindObjectsOfType order; "#0" skips
            // nothing and acts as "#1".
            MonoBehaviour l_Target = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
                .Where(b => l_Type.IsInstanceOfType(b) && b.isActiveAndEnabled && (l_ObjectName == null || b.name == l_ObjectName))
                .Skip(l_Number - 1)
                .FirstOrDefault();
            if (l_Target == null)
            {
                return "not on screen: " + l_TypeName;
            }

            // The first public instance method of that name that takes the given arguments, with
            // any remaining parameters optional, is used.
            MethodInfo l_Method = l_Type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == l_MethodName && m.GetParameters().Length >= args.Length && m.GetParameters().Skip(args.Length).All(p => p.IsOptional));
            if (l_Method == null)
            {
                return "no such handler: " + handler;
            }

            string l_Refusal = Refusal(l_Target, l_MethodName);
            if (l_Refusal != null)
            {
                return l_Refusal + ": " + handler;
            }

            // Given words are converted to each parameter's type; absent ones take the parameter's
            // default value.
            object[] l_Args = l_Method.GetParameters()
                .Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue)
                .ToArray();
            l_Method.Invoke(l_Target, l_Args);
            // One tick after the call, so the handler's effects run before the next command.
            EngineLoop.Tick();
            return null;
        }

        /// <summary>
        /// Why the player can't press the element that calls this handler, or null: it is hidden, its Selectable is not
        /// interactable, its EventTrigger is off, or a CanvasGroup above it is not interactable.
        /// </summary>
        private static string Refusal(MonoBehaviour target, string method)
        {
            // Inactive buttons are included; a button matches when one of its click listeners
            // targets this object with this method's name.
            Button[] l_Buttons = UnityEngine.Object.FindObjectsOfType<Button>(true)
                .Where(b => SceneWiring.Get<List<Delegate>>(b.onClick, "m_Listeners").Any(d => d.Target == (object)target && d.Method.Name == method))
                .ToArray();
            // An active matching button is preferred, then the first match; with no button the
            // target's own object is checked.
            GameObject l_Element = l_Buttons.Length > 0 ? (l_Buttons.FirstOrDefault(b => b.gameObject.activeInHierarchy) ?? l_Buttons[0]).gameObject : target.gameObject;
            return Refusal(l_Element);
        }

        /// <summary>
        /// Why the player can't press that element, with the mouse or the gamepad, or null.
        /// </summary>
        public static string Refusal(GameObject element)
        {
            if (!element.activeInHierarchy)
            {
                return "not on screen";
            }

            Selectable l_Selectable = element.GetComponent<Selectable>();
            EventTrigger l_Trigger = element.GetComponent<EventTrigger>();
            // Any one of the three refuses: a non-interactable Selectable, a disabled
            // EventTrigger, or a non-interactable group above.
            if ((l_Selectable != null && !l_Selectable.IsInteractable()) || (l_Trigger != null && !l_Trigger.enabled)
                || GroupsOver(element.transform).Any(g => !g.interactable))
            {
                return "not interactable";
            }

            return null;
        }

        /// <summary>
        /// The enabled CanvasGroups that act on an element: its own and those above it, up to one that ignores its parents' groups.
        /// </summary>
        public static IEnumerable<CanvasGroup> GroupsOver(Transform element)
        {
            // The walk starts at the element itself. Every enabled group on a level is yielded
            // before stopping at the first level whose group ignores parent groups.
            for (Transform l_Parent = element; l_Parent != null; l_Parent = l_Parent.parent)
            {
                CanvasGroup[] l_Groups = l_Parent.GetComponents<CanvasGroup>().Where(g => g.enabled).ToArray();
                foreach (CanvasGroup l_Group in l_Groups)
                {
                    yield return l_Group;
                }

                if (l_Groups.Any(g => g.ignoreParentGroups))
                {
                    yield break;
                }
            }
        }

        private static object Convert(string value, Type type)
        {
            // Enum names match case-insensitively; other values convert with the invariant
            // culture, so "0.5" always parses.
            if (type.IsEnum)
            {
                return Enum.Parse(type, value, true);
            }

            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
