// Stands in for DOTween Pro's DOTweenAnimation component: the inspector fields a scene sets, the tween made from
// them on Awake (played at once when autoPlay), and the DO* controls the game calls.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum DOTweenAnimationType
    {
        None, Move, LocalMove, Rotate, LocalRotate, Scale, Fade, ShakePosition, ShakeScale
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public float duration = 1;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        /// <summary>End value (Move, Rotate, Scale) or strength (shakes).</summary>
        public Vector3 endValueV3;
        /// <summary>End alpha (Fade).</summary>
        public float endValueFloat;
        /// <summary>Vibrato of the shakes.</summary>
        public int optionalInt0 = 10;
        public bool isRelative;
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
            Transform t = transform;
            switch (animationType)
            {
                case DOTweenAnimationType.Move: tween = t.DOMove(endValueV3, duration); break;
                case DOTweenAnimationType.LocalMove: tween = t.DOLocalMove(endValueV3, duration); break;
                case DOTweenAnimationType.Rotate: tween = t.DORotate(endValueV3, duration); break;
                case DOTweenAnimationType.LocalRotate: tween = t.DOLocalRotate(endValueV3, duration); break;
                case DOTweenAnimationType.Scale: tween = t.DOScale(endValueV3, duration); break;
                case DOTweenAnimationType.Fade: tween = GetComponent<Graphic>().DOFade(endValueFloat, duration); break;
                case DOTweenAnimationType.ShakePosition: tween = t.DOShakePosition(duration, endValueV3.x, optionalInt0); break;
                case DOTweenAnimationType.ShakeScale: tween = t.DOShakeScale(duration, endValueV3, optionalInt0); break;
                default: return;
            }
            tween.SetRelative(isRelative).SetDelay(delay).SetLoops(loops, loopType).SetAutoKill(autoKill).SetEase(easeType);
            if (!autoPlay) tween.Pause();
        }

        public void DOPlay()
        {
            if (Alive()) tween.Play();
        }

        public void DOPause()
        {
            if (Alive()) tween.Pause();
        }

        /// <summary>Plays again from the start; fromHere re-evaluates a relative tween from where the target is now.</summary>
        public void DORestart(bool fromHere = false)
        {
            if (!Alive()) return;
            if (fromHere && isRelative)
            {
                tween.Kill();
                CreateTween();
            }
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
