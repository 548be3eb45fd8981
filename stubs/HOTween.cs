// Small working replacement for the parts of the HOTween tweening library (Holoville.HOTween) that
// the game calls: a tween moves Vector3 properties of its target along an eased curve, stepped by
// the engine stand-in once a frame, and calls its OnComplete callback when it ends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallback();
    }
}

namespace Holoville.HOTween
{
    public enum EaseType
    {
        EaseInSine,
        EaseOutSine,
        EaseOutCubic,
        EaseInQuint
    }

    public enum CallbackType
    {
        OnComplete
    }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, Vector3>> properties = new List<KeyValuePair<string, Vector3>>();
        internal EaseType easeType;

        public TweenParms Prop(string propName, Vector3 endValue)
        {
            properties.Add(new KeyValuePair<string, Vector3>(propName, endValue));
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            this.easeType = easeType;
            return this;
        }
    }

    public class Tweener
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal TweenParms parms;
        internal PropertyInfo[] properties;
        internal Vector3[] starts;
        internal TweenDelegate.TweenCallback onComplete;

        public Tweener ApplyCallback(CallbackType callbackType, TweenDelegate.TweenCallback callback)
        {
            onComplete = callback;
            return this;
        }

        /// <summary>
        /// Moves the tween by dt; answers true once it has reached its end values.
        /// </summary>
        internal bool Step(float dt)
        {
            elapsed += dt;
            float t = duration <= 0f ? 1f : Math.Min(elapsed / duration, 1f);
            float eased = Curve(parms.easeType, t);
            for (int i = 0; i < properties.Length; i++)
            {
                Vector3 end = parms.properties[i].Value;
                properties[i].SetValue(target, t >= 1f ? end : starts[i] + (end - starts[i]) * eased);
            }
            return t >= 1f;
        }

        private static float Curve(EaseType easeType, float t)
        {
            switch (easeType)
            {
                case EaseType.EaseInSine:
                    return 1f - MathF.Cos(t * MathF.PI / 2f);
                case EaseType.EaseOutSine:
                    return MathF.Sin(t * MathF.PI / 2f);
                case EaseType.EaseOutCubic:
                    return 1f - (1f - t) * (1f - t) * (1f - t);
                default:
                    return t * t * t * t * t;
            }
        }
    }

    public static class HOTween
    {
        private static readonly List<Tweener> tweens = new List<Tweener>();

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            // Only public properties of type Vector3, found with GetProperty, can be tweened here;
            // HOTween itself also tweens fields and other types such as floats and colours.
            PropertyInfo[] properties = parms.properties.Select(p => target.GetType().GetProperty(p.Key)).ToArray();
            Tweener tweener = new Tweener
            {
                target = target,
                duration = duration,
                parms = parms,
                properties = properties,
                starts = properties.Select(p => (Vector3)p.GetValue(target)).ToArray()
            };
            tweens.Add(tweener);
            return tweener;
        }

        /// <summary>
        /// Steps every tween by one frame; a tween whose target's object is destroyed is dropped.
        /// </summary>
        internal static void Update(float dt)
        {
            foreach (Tweener tweener in tweens.ToArray())
            {
                Component component = tweener.target as Component;
                if (component != null && component.gameObject.destroyed)
                {
                    tweens.Remove(tweener);
                }
                else if (tweener.Step(dt))
                {
                    tweens.Remove(tweener);
                    tweener.onComplete?.Invoke();
                }
            }
        }
    }
}
