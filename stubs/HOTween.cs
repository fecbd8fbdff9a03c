// Stand-in for HOTween (Holoville.HOTween): HOTween.To with TweenParms (Prop, NewProp, Ease, Delay,
// OnComplete), EaseType, TweenEvent, Tweener and TweenDelegate. Tweens move float, int, Vector3,
// Quaternion and Color fields or properties of their target on the host's frames.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
    }
}

namespace Holoville.HOTween
{
    /// <summary>
    /// This stub has only six ease types, unlike HOTween's EaseType, which also has ease-in and
    /// ease-in-out curves and other families, so code that names any other value will not compile
    /// against it.
    /// </summary>
    public enum EaseType
    {
        Linear,
        EaseOutQuad,
        EaseOutCubic,
        EaseOutElastic,
        EaseOutBack,
        EaseOutBounce
    }

    public class TweenEvent
    {
        public readonly object[] parms;

        internal TweenEvent(object[] parms)
        {
            this.parms = parms;
        }
    }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType easeType = EaseType.EaseOutQuad;
        internal float delay;
        internal TweenDelegate.TweenCallbackWParms onComplete;
        internal object[] onCompleteParms;

        public TweenParms Prop(string p_propName, object p_endVal)
        {
            props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
            return this;
        }

        public TweenParms NewProp(string p_propName, object p_endVal)
        {
            props.Clear();
            return Prop(p_propName, p_endVal);
        }

        public TweenParms Ease(EaseType p_easeType)
        {
            easeType = p_easeType;
            return this;
        }

        public TweenParms Delay(float p_delay)
        {
            delay = p_delay;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
        {
            onComplete = p_function;
            onCompleteParms = p_funcParms;
            return this;
        }
    }

    /// <summary>
    /// Here a tweener cannot be steered once created, unlike HOTween's Tweener, which can be
    /// played, paused, restarted, killed or completed through its own methods.
    /// </summary>
    public class Tweener
    {
        // One tweened member: how to read and write it, and its start and end values.
        sealed class Channel
        {
            public Type type;
            public Func<object> get;
            public Action<object> set;
            public object from;
            public object to;
        }

        readonly object target;
        readonly float duration;
        readonly float delay;
        readonly EaseType easeType;
        readonly TweenDelegate.TweenCallbackWParms onComplete;
        readonly object[] onCompleteParms;
        readonly List<Channel> channels = new List<Channel>();
        // Kept in double so that summed frame deltas reach the duration on the expected frame.
        double elapsed;
        bool started;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = duration;
            delay = parms.delay;
            easeType = parms.easeType;
            onComplete = parms.onComplete;
            onCompleteParms = parms.onCompleteParms;
            foreach (KeyValuePair<string, object> prop in parms.props)
            {
                Channel channel = FindMember(prop.Key);
                if (channel == null)
                {
                    Debug.LogWarning("HOTween: " + target.GetType().Name + " has no tweenable member " + prop.Key);
                    continue;
                }
                channel.to = ConvertValue(prop.Value, channel.type);
                channels.Add(channel);
            }
        }

        internal bool TargetDestroyed
        {
            get
            {
                UnityEngine.Object unityObject = target as UnityEngine.Object;
                return !ReferenceEquals(unityObject, null) && unityObject == null;
            }
        }

        // Advances by dt and sets the members; returns true once the tween has reached its end.
        internal bool Advance(float dt)
        {
            elapsed += dt;
            if (elapsed < delay)
            {
                return false;
            }
            if (!started)
            {
                started = true;
                foreach (Channel channel in channels)
                {
                    channel.from = channel.get();
                }
            }
            double time = elapsed - delay;
            bool done = time >= duration;
            float factor = done ? 1f : Evaluate(easeType, (float)(time / duration));
            foreach (Channel channel in channels)
            {
                channel.set(done ? channel.to : Interpolate(channel.type, channel.from, channel.to, factor));
            }
            return done;
        }

        internal void Complete()
        {
            if (onComplete == null)
            {
                return;
            }
            // As in Unity, where HOTween runs inside a MonoBehaviour's Update, a throwing callback is logged.
            try
            {
                onComplete(new TweenEvent(onCompleteParms));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        Channel FindMember(string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, flags);
                if (field != null && IsTweenable(field.FieldType))
                {
                    return new Channel
                    {
                        type = field.FieldType,
                        get = () => field.GetValue(target),
                        set = value => field.SetValue(target, value)
                    };
                }
                PropertyInfo property = type.GetProperty(name, flags);
                if (property != null && property.CanRead && property.CanWrite && IsTweenable(property.PropertyType))
                {
                    return new Channel
                    {
                        type = property.PropertyType,
                        get = () => property.GetValue(target, null),
                        set = value => property.SetValue(target, value, null)
                    };
                }
            }
            return null;
        }

        /// <summary>
        /// Only float, int, Vector3, Quaternion and Color members can be tweened in this stub,
        /// unlike HOTween, which also tweens types such as Vector2, Vector4, Rect and string. Any
        /// other member only logs a warning from the constructor, and the tween then runs without
        /// changing it.
        /// </summary>
        static bool IsTweenable(Type type)
        {
            return type == typeof(float) || type == typeof(int) || type == typeof(Vector3)
                || type == typeof(Quaternion) || type == typeof(Color);
        }

        static object ConvertValue(object value, Type type)
        {
            if (type == typeof(float))
            {
                return Convert.ToSingle(value);
            }
            if (type == typeof(int))
            {
                return Convert.ToInt32(value);
            }
            return value;
        }

        static object Interpolate(Type type, object from, object to, float t)
        {
            if (type == typeof(float))
            {
                float a = (float)from;
                return a + ((float)to - a) * t;
            }
            if (type == typeof(int))
            {
                int a = (int)from;
                return (int)Math.Round(a + ((int)to - a) * t);
            }
            if (type == typeof(Vector3))
            {
                Vector3 a = (Vector3)from;
                Vector3 b = (Vector3)to;
                return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
            }
            if (type == typeof(Color))
            {
                Color a = (Color)from;
                Color b = (Color)to;
                return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
            }
            Quaternion p = (Quaternion)from;
            Quaternion q = (Quaternion)to;
            if (p.x * q.x + p.y * q.y + p.z * q.z + p.w * q.w < 0f)
            {
                q = new Quaternion(-q.x, -q.y, -q.z, -q.w);
            }
            Quaternion r = new Quaternion(p.x + (q.x - p.x) * t, p.y + (q.y - p.y) * t, p.z + (q.z - p.z) * t, p.w + (q.w - p.w) * t);
            float length = (float)Math.Sqrt(r.x * r.x + r.y * r.y + r.z * r.z + r.w * r.w);
            return length > 0f ? new Quaternion(r.x / length, r.y / length, r.z / length, r.w / length) : q;
        }

        // Standard easing curves over t in [0, 1]; Back and Elastic overshoot past 1.
        static float Evaluate(EaseType ease, float t)
        {
            switch (ease)
            {
                case EaseType.EaseOutQuad:
                    return -t * (t - 2f);
                case EaseType.EaseOutCubic:
                    t -= 1f;
                    return t * t * t + 1f;
                case EaseType.EaseOutBack:
                    const float s = 1.70158f;
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                case EaseType.EaseOutElastic:
                    if (t <= 0f || t >= 1f)
                    {
                        return t <= 0f ? 0f : 1f;
                    }
                    const float period = 0.3f;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - period / 4f) * (2 * Math.PI) / period)) + 1f;
                case EaseType.EaseOutBounce:
                    if (t < 1f / 2.75f)
                    {
                        return 7.5625f * t * t;
                    }
                    if (t < 2f / 2.75f)
                    {
                        t -= 1.5f / 2.75f;
                        return 7.5625f * t * t + 0.75f;
                    }
                    if (t < 2.5f / 2.75f)
                    {
                        t -= 2.25f / 2.75f;
                        return 7.5625f * t * t + 0.9375f;
                    }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default:
                    return t;
            }
        }
    }

    /// <summary>
    /// Only To is offered in this stub, unlike HOTween's static class, which also has From and
    /// calls such as Play, Pause and Kill to control running tweens.
    /// </summary>
    public static class HOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();

        static HOTween()
        {
            Host.onFrame += Update;
            Host.onReset += tweens.Clear;
        }

        public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
        {
            Tweener tweener = new Tweener(p_target, p_duration, p_parms);
            tweens.Add(tweener);
            return tweener;
        }

        // Tweens added by a completion callback start on the next frame.
        static void Update(float dt)
        {
            foreach (Tweener tweener in tweens.ToArray())
            {
                if (!tweens.Contains(tweener))
                {
                    continue;
                }
                if (tweener.TargetDestroyed)
                {
                    tweens.Remove(tweener);
                }
                else if (tweener.Advance(dt))
                {
                    tweens.Remove(tweener);
                    tweener.Complete();
                }
            }
        }
    }
}
