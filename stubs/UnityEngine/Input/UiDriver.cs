// Stand-in helper for DOTween and UniRx (Unity packages), written for this project.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Hidden object whose Update advances the tweens and timers; made on first use and made again after
    /// it was destroyed (PlayerLoop.Reset), dropping what the old world had pending.</summary>
    internal class UiDriver : MonoBehaviour
    {
        static UiDriver d;
        internal static readonly List<GameObject> hidden = new List<GameObject>();

        internal static void Ensure()
        {
            if (d != null) return;
            if ((object)d != null) { DG.Tweening.Tween.all.Clear(); UniRx.Timer.all.Clear(); }
            hidden.RemoveAll(h => h == null);
            var go = new GameObject("UiDriver");
            hidden.Add(go);
            d = go.AddComponent<UiDriver>();
        }

        void Update()
        {
            DG.Tweening.Tween.UpdateAll();
            UniRx.Timer.UpdateAll();
        }
    }
}
