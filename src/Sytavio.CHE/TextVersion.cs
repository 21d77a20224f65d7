/*
 * At start, writes the prefix, Application.version and the suffix into the required TMP_Text on
 * this object.
 */
using TMPro;
using UnityEngine;

namespace Sytavio.CHE
{
    [RequireComponent(typeof(TMP_Text))]
    public class TextVersion : MonoBehaviour
    {
        [SerializeField] private string m_Prefix = "v";
        [SerializeField] private string m_Suffix = "";
        
        private void Start()
        {
            GetComponent<TMP_Text>().text = m_Prefix + Application.version + m_Suffix;
        }
    }
}
