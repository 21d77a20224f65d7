/*
 * Holds the inspector-assigned wave pools, one Waves array per step, and in Start groups them into
 * six round lists of five steps each. Each array is a set of alternatives for one step, and
 * WaveManager draws from it. GetTutorialWaves builds a replacement first round from the two
 * tutorial pools followed by the last three pools of round one. It therefore depends on Start
 * having already filled Round_1.
 */
using System.Collections.Generic;
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class WaveContainer : SingletonMonoBehaviour<WaveContainer>
    {
        /// <summary>
        /// These two pools are used for the first two steps of round one only through
        /// GetTutorialWaves.
        /// </summary>
        [Header("TUTORIAL WAVES")]
        [SerializeField] private Waves[] Waves_0_Tutorial;
        [SerializeField] private Waves[] Waves_1_Tutorial;

        /// <summary>
        /// Waves_0 to Waves_4 become Round_1 entries 0 to 4 in Start; each later header follows the
        /// same pattern, with five fields per round.
        /// </summary>
        [Header("ROUND 1")]
        [SerializeField] private Waves[] Waves_0;
        [SerializeField] private Waves[] Waves_1;
        [SerializeField] private Waves[] Waves_2;
        [SerializeField] private Waves[] Waves_3;
        [SerializeField] private Waves[] Waves_4;

        [Header("ROUND 2")]
        [SerializeField] private Waves[] Waves_5;
        [SerializeField] private Waves[] Waves_6;
        [SerializeField] private Waves[] Waves_7;
        [SerializeField] private Waves[] Waves_8;
        [SerializeField] private Waves[] Waves_9;

        [Header("ROUND 3")]
        [SerializeField] private Waves[] Waves_10;
        [SerializeField] private Waves[] Waves_11;
        [SerializeField] private Waves[] Waves_12;
        [SerializeField] private Waves[] Waves_13;
        [SerializeField] private Waves[] Waves_14;

        [Header("ROUND 4")]
        [SerializeField] private Waves[] Waves_15;
        [SerializeField] private Waves[] Waves_16;
        [SerializeField] private Waves[] Waves_17;
        [SerializeField] private Waves[] Waves_18;
        [SerializeField] private Waves[] Waves_19;

        [Header("ROUND 5")]
        [SerializeField] private Waves[] Waves_20;
        [SerializeField] private Waves[] Waves_21;
        [SerializeField] private Waves[] Waves_22;
        [SerializeField] private Waves[] Waves_23;
        [SerializeField] private Waves[] Waves_24;

        [Header("ROUND 6")]
        [SerializeField] private Waves[] Waves_25;
        [SerializeField] private Waves[] Waves_26;
        [SerializeField] private Waves[] Waves_27;
        [SerializeField] private Waves[] Waves_28;
        [SerializeField] private Waves[] Waves_29;




        /// <summary>
        /// These lists stay empty until Start runs; they are public fields, so other code can read
        /// or replace them.
        /// </summary>
        public List<Waves[]> Round_1 = new List<Waves[]>();
        public List<Waves[]> Round_2 = new List<Waves[]>();
        public List<Waves[]> Round_3 = new List<Waves[]>();
        public List<Waves[]> Round_4 = new List<Waves[]>();
        public List<Waves[]> Round_5 = new List<Waves[]>();
        public List<Waves[]> Round_6 = new List<Waves[]>();

        public List<Waves[]> GetTutorialWaves()
        {
            // Each call returns a new list, so callers cannot reorder the container's rounds
            // through it, though the arrays inside are shared.
            List<Waves[]> l = new List<Waves[]>();
            l.Add(Waves_0_Tutorial);
            l.Add(Waves_1_Tutorial);
            // Taking entries 2 to 4 gives the tutorial round five pools, the same count as
            // Round_1.
            l.Add(Round_1[2]);
            l.Add(Round_1[3]);
            l.Add(Round_1[4]);
            return l;
        }

        /// <summary>
        /// Each round list is rebuilt from scratch, so the order of the Add calls sets the step
        /// order within that round.
        /// </summary>
        private void Start()
        {
            Round_1 = new List<Waves[]>();
            Round_1.Add(Waves_0);
            Round_1.Add(Waves_1);
            Round_1.Add(Waves_2);
            Round_1.Add(Waves_3);
            Round_1.Add(Waves_4);

            Round_2 = new List<Waves[]>();
            Round_2.Add(Waves_5);
            Round_2.Add(Waves_6);
            Round_2.Add(Waves_7);
            Round_2.Add(Waves_8);
            Round_2.Add(Waves_9);

            Round_3 = new List<Waves[]>();
            Round_3.Add(Waves_10);
            Round_3.Add(Waves_11);
            Round_3.Add(Waves_12);
            Round_3.Add(Waves_13);
            Round_3.Add(Waves_14);

            Round_4 = new List<Waves[]>();
            Round_4.Add(Waves_15);
            Round_4.Add(Waves_16);
            Round_4.Add(Waves_17);
            Round_4.Add(Waves_18);
            Round_4.Add(Waves_19);

            Round_5 = new List<Waves[]>();
            Round_5.Add(Waves_20);
            Round_5.Add(Waves_21);
            Round_5.Add(Waves_22);
            Round_5.Add(Waves_23);
            Round_5.Add(Waves_24);

            // Round_6 supplies the last five steps, which WaveManager writes from slot 25.
            Round_6 = new List<Waves[]>();
            Round_6.Add(Waves_25);
            Round_6.Add(Waves_26);
            Round_6.Add(Waves_27);
            Round_6.Add(Waves_28);
            Round_6.Add(Waves_29);
        }
    }
}
