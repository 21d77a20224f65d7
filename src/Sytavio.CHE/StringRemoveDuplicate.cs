/*
 * Editor helper: the context-menu action loads the Resources text asset named "file" and logs its
 * text with repeated characters removed.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    public class StringRemoveDuplicate : MonoBehaviour
    {
        [ContextMenu("Remove Duplicates")]
        public void RemoveDuplicates()
        {
            Initialize();
        }

        private void Initialize()
        {
            TextAsset file = Resources.Load<TextAsset>("file"); // Sans extension
    
            if (file == null)
            {
                Debug.LogError("Fichier introuvable !");
                return;
            }

            string rawText = file.text;
            
            Debug.Log(RemoveDuplicates(rawText));
        }

        private string RemoveDuplicates(string input)
        {
            // Keeps each character's first occurrence in order; for example, "banana" yields
            // "ban". The check is case-sensitive, so 'A' and 'a' both stay.
            HashSet<char> seen = new HashSet<char>();
            StringBuilder sb = new StringBuilder();

            foreach (char c in input)
            {
                if (!seen.Contains(c))
                {
                    seen.Add(c);
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }
    }
}
