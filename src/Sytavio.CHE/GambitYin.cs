/*
 * Sets TileManager's Yin flag while this gambit exists and plays its visual effect each time
 * TileManager raises OnYinActivated; OnDestroy clears both.
 */
namespace Sytavio.CHE
{
    public class GambitYin : BaseGambit
    {
        private void Start()
        {
            TileManager.Instance.YinGambitActivated = true;
            TileManager.Instance.OnYinActivated += Trigger;
        }
        
        private void OnDestroy()
        {
            if (TileManager.Instance)
            {
                TileManager.Instance.YinGambitActivated = false;
                TileManager.Instance.OnYinActivated -= Trigger;
            }
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
