// Stands in for DOTween Pro's DOTweenAnimation component: the inspector fields a scene sets, the tween made from
// them on Awake (played at once when autoPlay), and the DO* controls the game calls.
using UnityEngine;

namespace DG.Tweening
{
    public enum DOTweenAnimationType
    {
        None, ShakeScale
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public float duration = 1;
        /// <summary>Strength of the shake.</summary>
        public Vector3 endValueV3;
        public bool autoPlay = true;
        public bool autoKill = true;

        Tween tween;

        void Awake()
        {
            CreateTween();
        }

        void OnDestroy()
        {
            DOKill();
        }

        public void CreateTween()
        {
            switch (animationType)
            {
                case DOTweenAnimationType.ShakeScale: tween = transform.DOShakeScale(duration, endValueV3); break;
                default: return;
            }
            tween.SetAutoKill(autoKill).SetEase(Ease.OutQuad);
            if (!autoPlay) tween.Pause();
        }

        public void DOPause()
        {
            if (Alive()) tween.Pause();
        }

        /// <summary>Plays again from the start (fromHere matters only to relative tweens, and none is made here).</summary>
        public void DORestart(bool fromHere = false)
        {
            if (!Alive()) return;
            tween.Restart();
        }

        public void DOKill()
        {
            if (Alive()) tween.Kill();
            tween = null;
        }

        bool Alive()
        {
            return tween != null && !tween.killed;
        }
    }
}
