/*
 * Marks TileManager as having the Yang gambit for as long as this component exists. It plays the
 * gambit's effect each time TileManager raises OnYangActivated.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitYang : BaseGambit
    {
        #region UNITY API

        private void Start()
        {
            TileManager.Instance.YangGambitActivated = true;
            TileManager.Instance.OnYangActivated += Trigger;
        }

        private void OnDestroy()
        {
            if (TileManager.Instance)
            {
                // The flag is cleared together with the unsubscribe, and only while TileManager
                // still exists.
                TileManager.Instance.YangGambitActivated = false;
                TileManager.Instance.OnYangActivated -= Trigger;
            }
        }
        
        #endregion
        
        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
