using Sytavio.Core;
using Sytavio.Module;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GloriousEvolutionGambit : BaseGambit
    {
        public override void Trigger()
        {
        }
    }
}
