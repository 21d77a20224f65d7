// Stand-in for Unity's UnityEngine.Resources (engine not available here): loads files from the Resources folder beside the build output.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] s_TextExtensions = { ".json", ".txt", ".csv", ".tsv", ".xml", ".bytes", ".html", ".htm", ".yaml", ".md" };

        private static readonly string s_Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path, systemTypeInstance);
            if (file == null)
            {
                return null;
            }
            Object asset;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = new TextAsset(File.ReadAllBytes(file));
            }
            else if (systemTypeInstance == typeof(GameObject))
            {
                // A prefab here is an empty GameObject named after the file, whereas Unity returns
                // the saved prefab with its components and children.
                GameObject prefab = new GameObject(Path.GetFileNameWithoutExtension(file));
                prefab.MarkAsPrefab();
                asset = prefab;
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
            {
                // The new instance keeps its default field values, whereas Unity fills in the
                // asset's saved data.
                asset = ScriptableObject.CreateInstance(systemTypeInstance);
            }
            else
            {
                asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            request.m_Asset = Load(path, type);
            // The load finishes before this returns, whereas Unity's asynchronous load runs in the
            // background over later frames.
            request.Complete();
            return request;
        }

        private static bool IsText(string file)
        {
            return Array.IndexOf(s_TextExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0;
        }

        private static string FindFile(string path, Type type)
        {
            string full = Path.Combine(s_Root, path);
            string directory = Path.GetDirectoryName(full);
            if (!Directory.Exists(directory))
            {
                return null;
            }
            string stem = Path.GetFileName(full);
            string fallback = null;
            foreach (string file in Directory.GetFiles(directory))
            {
                if (Path.GetFileNameWithoutExtension(file) == stem && Path.GetExtension(file) != ".meta")
                {
                    if (IsText(file) == typeof(TextAsset).IsAssignableFrom(type) || type == typeof(Object))
                    {
                        return file;
                    }
                    fallback ??= file;
                }
            }
            return fallback;
        }
    }
}
