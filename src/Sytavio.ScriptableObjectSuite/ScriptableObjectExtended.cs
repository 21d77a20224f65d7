/*
 * Lets a ScriptableObject fill asset fields from Resources only when asked and drop them again
 * later. A non-public LoadOnDemandInfo field, tagged with LoadOnDemand naming a public target
 * field, carries the Resources path. Load reads that path by reflection and assigns the loaded
 * asset to the target, either immediately or when an async request completes; Unload sets the
 * target back to null. AssetToResourcePath converts an asset path into the form Resources.Load
 * takes, and ScriptableObjectList looks objects up by FileName.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.ScriptableObjectSuite
{
    /// <summary>
    /// Goes on the field that holds the LoadOnDemandInfo. Its argument is the name of the public
    /// field that receives the loaded asset.
    /// </summary>
    [System.Serializable, AttributeUsage(AttributeTargets.Field)]
    public class LoadOnDemand : Attribute
    {

        #region Members
        string m_FieldName;

        #endregion

        #region Public Methods

        public LoadOnDemand(string fieldName)
        {
            m_FieldName = fieldName;
        }

        #endregion

        #region Properties
        public string FieldName { get { return m_FieldName; } }

        #endregion

    }

    [System.Serializable]
    public class LoadOnDemandInfo
    {
        #region Public Fields

        public string EditorGUID;

        public string ResourcePath;

        #endregion

        #region Public Methods

        public LoadOnDemandInfo(string editorGUID, string resourcePath)
        {
            EditorGUID = editorGUID;
            ResourcePath = resourcePath;
        }

        #endregion
    }

    public class ScriptableObjectExtended : ScriptableObject
    {

        #region Members
        /// <summary>
        /// The key GetObjectByName compares against.
        /// </summary>
        public string FileName;
        #endregion

        #region Public Methods

        /// <summary>
        /// With fieldName null, every tagged field is loaded. Otherwise only fields whose attribute
        /// names fieldName are loaded, and the match is on the target field's name, not the info
        /// field's name.
        /// </summary>
        public void Load(string fieldName = null, bool async = false)
        {
            // get all fields
            var fieldInfos = this.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            foreach (var fieldInfo in fieldInfos)
            {
                // get only those with LoadOnDemand attribute
                object[] loadOnDemand = fieldInfo.GetCustomAttributes(typeof(LoadOnDemand), true);
                // LoadOnDemand does not allow multiple uses, so this count is 1 for a tagged field
                // and 0 otherwise.
                if (loadOnDemand.Length == 1)
                {
                    // if no filter is specified (fieldName is null) or we found the field with the given filter, set it
                    var fieldNameToBeLoaded = ((LoadOnDemand)loadOnDemand[0]).FieldName;
                    if (fieldName == null || fieldNameToBeLoaded == fieldName)
                    {
                        // get field based on field name specified in loadondemand attribute
                        var loadOnDemandFieldInfo = this.GetType().GetField(fieldNameToBeLoaded);
                        // fetch value from resource path attribute
                        var resPath = ((LoadOnDemandInfo)fieldInfo.GetValue(this));


                        if (resPath != null)
                        {
                            if (async)
                            {
                                var type = loadOnDemandFieldInfo.FieldType;
                                ResourceRequest request;
                                // The untyped load can return a different asset stored at the same
                                // path, such as a texture instead of its sprite, so Sprite targets
                                // request the Sprite type explicitly.
                                if (typeof(Sprite) == type)
                                    request = Resources.LoadAsync<Sprite>(resPath.ResourcePath);
                                else
                                    request = Resources.LoadAsync(resPath.ResourcePath);
                                // The asset is assigned only when the request completes. Until
                                // then the target keeps its old value, and an Unload issued in
                                // between is undone when this callback fires.
                                request.completed += op => loadOnDemandFieldInfo.SetValue(this, request.asset);
                            }
                            else
                            {
                                var type = loadOnDemandFieldInfo.FieldType;
                                if (typeof(Sprite) == type)
                                    loadOnDemandFieldInfo.SetValue(this, Resources.Load<Sprite>(resPath.ResourcePath));
                                else
                                    loadOnDemandFieldInfo.SetValue(this, Resources.Load(resPath.ResourcePath));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects fields exactly as Load does and nulls the target. It drops only this reference
        /// and does not call Resources.UnloadAsset.
        /// </summary>
        public void Unload(string fieldName = null)
        {
            // get all fields
            var fieldInfos = this.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            foreach (var fieldInfo in fieldInfos)
            {
                // get only those with LoadOnDemand attribute
                object[] loadOnDemand = fieldInfo.GetCustomAttributes(typeof(LoadOnDemand), true);
                if (loadOnDemand.Length == 1)
                {
                    // if no filter is specified (fieldName is null) or we found the field with the given filter, set it
                    var fieldNameToBeUnloaded = ((LoadOnDemand)loadOnDemand[0]).FieldName;
                    if (fieldName == null || fieldNameToBeUnloaded == fieldName)
                    {
                        // get field based on field name specified in loadondemand attribute
                        var loadOnDemandFieldInfo = this.GetType().GetField(fieldNameToBeUnloaded);
                        // unload the asset
                        loadOnDemandFieldInfo.SetValue(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the text between the first "Resources/" and the last '.'; for example,
        /// "Assets/Art/Resources/Icons/sword.png" gives "Icons/sword". A path without "Resources/"
        /// comes back unchanged. If the last '.' comes before the start index, or there is no '.',
        /// Substring gets a negative length and throws.
        /// </summary>
        public static string AssetToResourcePath(string path)
        {
            string resourceClue = "Resources/";
            if (path.IndexOf(resourceClue) == -1)
            {
                return path;
            }

            int startIndex = path.IndexOf(resourceClue) + resourceClue.Length;
            int endIndex = path.LastIndexOf('.');
            return path.Substring(startIndex, endIndex - startIndex);
        }

        #endregion

    }

    /// <summary>
    /// Base for asset lists whose elements are ScriptableObjectExtended. Subclasses define the
    /// ordering.
    /// </summary>
    public abstract class ScriptableObjectList<T> : ScriptableObject where T : ScriptableObjectExtended
    {

        #region Protected Fields
        [SerializeField] protected List<T> m_ObjectList = new List<T>();
        #endregion

        #region Public Methods

        /// <summary>
        /// Linear scan that skips null entries and returns the first match on FileName, or null if
        /// nothing matches.
        /// </summary>
        public T GetObjectByName(string name)
        {
            for (int i = 0; i < m_ObjectList.Count; i++)
            {
                if (m_ObjectList[i] != null && m_ObjectList[i].FileName == name)
                {
                    return m_ObjectList[i];
                }
            }
            return null;
        }

        public abstract List<T> GetOrderedObjectList();

        #endregion

        #region Properties
        public List<T> ObjectList { get { return m_ObjectList; } }
        #endregion

    }
}
