// Stand-in for DOTween's DG.Tweening.Color2 (DOTween not available here): a pair of colours, as a LineRenderer's start and end.
using UnityEngine;

namespace DG.Tweening
{
    public struct Color2
    {
        public Color ca;
        public Color cb;

        public Color2(Color ca, Color cb)
        {
            this.ca = ca;
            this.cb = cb;
        }
    }
}
