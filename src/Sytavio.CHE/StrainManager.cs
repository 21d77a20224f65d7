/*
 * Holds which strains and strain bonuses are active, as Strain-to-bool and StrainBonus-to-bool
 * dictionaries, and scores them as heat. Shortly after start it copies the saved ActiveStrains and
 * ActiveBonus arrays into both the dictionaries and the TemporaryStrain and TemporaryBonus arrays.
 * SetUpStrains later rebuilds the dictionaries from those temporary arrays. Both copies pair the
 * n-th dictionary key with the n-th array slot, so key order and array order must agree.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sytavio.Core;



namespace Sytavio.CHE
{
    public class StrainManager : SingletonMonoBehaviour<StrainManager>
    {
        private int m_MaxStrainScore = 30;

        [SerializeField]
        private SerializableDictionary<Strain, bool> m_ActivatedStrain = new SerializableDictionary<Strain, bool>();

        [SerializeField]
        private SerializableDictionary<StrainBonus, bool> m_ActivatedBonus = new SerializableDictionary<StrainBonus, bool>();

        public int NoMoreHeroesLimit = 3;
        public int WaitCost = 2;
        public int ExpireLimit = 5;
        public int StockBlockCount = 3;

        /// <summary>
        /// Working copies indexed like the saved arrays. SetUpStrains commits them to the
        /// dictionaries, so the dictionaries must not hold more keys than these 19 and 4 slots.
        /// </summary>
        public bool[] TemporaryStrain = new bool[19];
        public bool[] TemporaryBonus = new bool[4];

        public int MaxStrainScore {get{return this.m_MaxStrainScore;}}

        public int HeavyLandingChance = 3;

        /// <summary>
        /// Heat is the summed cost of active strains minus the summed cost of active bonuses, read
        /// from the saved data rather than from the dictionaries. The strain loop starts at index
        /// 3, so the first three strains never count. Example: strains 3 and 5 active with costs 2
        /// and 4, and bonus 0 active with cost 1, give 2 + 4 - 1 = 5.
        /// </summary>
        public int GetStrainHeat()
        {
            int result = 0;

            for (int i = 3 ; i < DataManager.Instance.Data.ActiveStrains.Length; i++)
                if(DataManager.Instance.Data.ActiveStrains[i] == true)
                    result = result + Library.Instance.StrainInfo[(Strain)i].Cost;
            
            
            for (int i = 0 ; i < DataManager.Instance.Data.ActiveBonus.Length; i++)
                 if(DataManager.Instance.Data.ActiveBonus[i] == true)
                    result = result - Library.Instance.StrainInfoBonus[(StrainBonus)i].Cost;
                
            return result;
        }

        public SerializableDictionary<Strain, bool> ActivatedStrain
        {
            get{return this.m_ActivatedStrain;}
            set{this.m_ActivatedStrain = value;}
        }

        public SerializableDictionary<StrainBonus, bool> ActivatedBonus
        {
            get{return this.m_ActivatedBonus;}
            set{this.m_ActivatedBonus = value;}
        }

        void Start()
        {
            StartCoroutine(CO_LoadStrainsFromSave());
        }

        IEnumerator CO_LoadStrainsFromSave()
        {
            // Reads the saved arrays 0.2 seconds after Start rather than inside it. Each saved
            // array needs at least one entry per dictionary key, or the indexing throws.
            yield return new WaitForSeconds(0.2f);
            int i = 0;
            SerializableDictionary<Strain, bool> temp = new SerializableDictionary<Strain, bool>();
            SerializableDictionary<StrainBonus, bool> temp2 = new SerializableDictionary<StrainBonus, bool>();
            // The keys come from the serialized dictionaries, so only entries already present
            // there are loaded.
            foreach (Strain strain in ActivatedStrain.Keys)
            {
                temp.Add(strain, DataManager.Instance.Data.ActiveStrains[i]);
                TemporaryStrain[i] = DataManager.Instance.Data.ActiveStrains[i];
                i++;
            }
            i = 0;
            foreach (StrainBonus bonus in ActivatedBonus.Keys)
            {
                temp2.Add(bonus, DataManager.Instance.Data.ActiveBonus[i]);
                TemporaryBonus[i] = DataManager.Instance.Data.ActiveBonus[i];
                i++;
            }

            ActivatedStrain = temp;
            ActivatedBonus = temp2;            
        }

        /// <summary>
        /// Commits the choices held in TemporaryStrain and TemporaryBonus, pairing slot n with the
        /// n-th key. Values are replaced while the key set stays the same.
        /// </summary>
        public void SetUpStrains()
        {
            int i = 0;
            SerializableDictionary<Strain, bool> temp = new SerializableDictionary<Strain, bool>();
            SerializableDictionary<StrainBonus, bool> temp2 = new SerializableDictionary<StrainBonus, bool>();
            foreach (Strain strain in ActivatedStrain.Keys)
            {
                temp.Add(strain, TemporaryStrain[i]);
                i++;
            }
            i = 0;
            foreach (StrainBonus bonus in ActivatedBonus.Keys)
            {
                temp2.Add(bonus, TemporaryBonus[i]);
                i++;
            }
            ActivatedStrain = temp;
            ActivatedBonus = temp2;
        }
    }
}
