// Stand-in for Unity's player loop (engine not available here): one Tick is one frame of simulated time; the host and tests drive it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each Tick advances simulated time by the fixed FrameStep instead of measured wall time. It
    /// then runs as many FixedUpdate steps as fit into the scaled time, followed by Update,
    /// coroutines, invokes, LateUpdate, pending destroys and scene loads, in that order. Reset
    /// clears this engine state and reruns the initializers of every assembly that was earlier
    /// passed to RunInitializers.
    /// </summary>
    public static class EngineLoop
    {
        public static float FrameStep = 1f / 60f;

        private static readonly List<Assembly> s_InitializerAssemblies = new List<Assembly>();

        public static event Action OnFixedStep;

        public static event Action OnFrame;

        public static void Tick()
        {
            Time.frameCount++;
            Time.s_UnscaledDeltaTime = FrameStep;
            Time.s_UnscaledTime += FrameStep;
            Time.s_DeltaTime = FrameStep * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;

            Lifecycle.RunStarts();
            // Unlike Unity, no maximumDeltaTime cap limits how many fixed steps one frame catches
            // up.
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-7)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedStep = true;
                Raise(OnFixedStep);
                Lifecycle.RunUpdate("FixedUpdate");
                Coroutines.RunFixed();
                Time.s_InFixedStep = false;
            }
            Lifecycle.RunUpdate("Update");
            Coroutines.RunFrame();
            Invokes.Run();
            Raise(OnFrame);
            Lifecycle.RunUpdate("LateUpdate");
            Coroutines.RunEndOfFrame();
            Lifecycle.ProcessDestroys();
            SceneManagement.SceneManager.LoadPending();
            Input.NextFrame();
        }

        public static void Run(float seconds)
        {
            double end = Time.s_UnscaledTime + seconds;
            while (Time.s_UnscaledTime + 1e-7 < end)
            {
                Tick();
            }
        }

        public static void Reset()
        {
            Lifecycle.Reset();
            Coroutines.Clear();
            Invokes.Clear();
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            Application.QuitRequested = false;
            Input.Reset();
            foreach (Assembly assembly in s_InitializerAssemblies)
            {
                CallInitializers(assembly);
            }
        }

        public static void RunInitializers(Assembly assembly)
        {
            if (!s_InitializerAssemblies.Contains(assembly))
            {
                s_InitializerAssemblies.Add(assembly);
            }
            CallInitializers(assembly);
        }

        private static void CallInitializers(Assembly assembly)
        {
            List<KeyValuePair<int, MethodInfo>> methods = new List<KeyValuePair<int, MethodInfo>>();
            foreach (Type type in assembly.GetTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    RuntimeInitializeOnLoadMethodAttribute attribute = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (attribute != null)
                    {
                        methods.Add(new KeyValuePair<int, MethodInfo>(Order(attribute.loadType), method));
                    }
                }
            }
            methods.Sort((a, b) => a.Key.CompareTo(b.Key));
            foreach (KeyValuePair<int, MethodInfo> pair in methods)
            {
                Lifecycle.Invoke(pair.Value, null, null);
            }
        }

        private static int Order(RuntimeInitializeLoadType loadType)
        {
            switch (loadType)
            {
                case RuntimeInitializeLoadType.SubsystemRegistration:
                    return 0;
                case RuntimeInitializeLoadType.AfterAssembliesLoaded:
                    return 1;
                case RuntimeInitializeLoadType.BeforeSplashScreen:
                    return 2;
                case RuntimeInitializeLoadType.BeforeSceneLoad:
                    return 3;
                default:
                    return 4;
            }
        }

        private static void Raise(Action handlers)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Action handler in handlers.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
