// Stand-in for DOTween's Transform shortcuts (DG.Tweening): DOMove, DOScale, DOPath, DOKill and the rest.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here and in the other moves below. In DOTween, true rounds the
        /// tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.position, x => target.position = x, endValue, duration).SetTarget(target);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration).SetTarget(target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration).SetTarget(target);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration).SetTarget(target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target);
        }

        // Fast/FastBeyond360 tween the local euler angles; LocalAxisAdd adds endValue on top of
        // the local rotation, step by step, so other changes to the rotation are kept.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // Both modes lerp the Euler angles straight from the current angles. Fast therefore
            // does not take the shortest turn as it does in DOTween: from 350 to 10 it sweeps back
            // through 180.
            if (mode == RotateMode.Fast || mode == RotateMode.FastBeyond360)
            {
                return DOTween.To(() => target.localRotation.eulerAngles, x => target.localRotation = Quaternion.Euler(x),
                    endValue, duration).SetTarget(target);
            }
            // Every other mode, WorldAxisAdd included, adds the rotation on the local axes here.
            // In DOTween, WorldAxisAdd adds it on the world axes.
            Vector3 last = Vector3.zero;
            return DOTween.To(() => last = Vector3.zero, x =>
            {
                Quaternion step = Quaternion.Euler(x - last);
                target.localRotation = target.localRotation * step;
                last = x;
            }, endValue, duration).SetTarget(target);
        }

        // Additive moves: several may run on one transform at once, each adding its own change.
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 last = Vector3.zero;
            return DOTween.To(() => last = Vector3.zero, x =>
            {
                target.position = target.position + (x - last);
                last = x;
            }, byValue, duration).SetTarget(target);
        }

        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 last = Vector3.zero;
            return DOTween.To(() => last = Vector3.zero, x =>
            {
                target.localPosition = target.localPosition + (x - last);
                last = x;
            }, byValue, duration).SetTarget(target);
        }

        // World-space path from the current position through path's points; pathMode and gizmoColor are ignored.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return DOTween.Add(new PathTweener(target, path, duration, pathType, resolution));
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOPause(this Component target) { return DOTween.SetPlaying(target, false); }
        public static int DOPlay(this Component target) { return DOTween.SetPlaying(target, true); }
    }
}
