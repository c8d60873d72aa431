// Stand-in for HOTween (namespaces Holoville.HOTween and Holoville.HOTween.Core), written from the
// game's calls: tweens that really move a named property or field of their target over the
// virtual clock that UnityLoop.Step advances, and sequences of tweens.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallback();
    }

    /// <summary>
    /// Only playing, completing and killing are kept here; HOTween's own component can also pause,
    /// rewind, restart, loop and scale its time.
    /// </summary>
    public abstract class ABSTweenComponent : IHOTweenComponent
    {
        internal bool playing;
        internal bool killed;
        internal float elapsed;

        public float duration { get; protected set; }

        public bool isComplete { get; private set; }

        public void Play() => playing = !isComplete && !killed;

        /// <summary>Jumps to the end, firing the completion callbacks that have not fired.</summary>
        public void Complete()
        {
            if (!isComplete && !killed)
            {
                Goto(duration);
            }
        }

        /// <summary>Stops where it is, without callbacks.</summary>
        public void Kill()
        {
            killed = true;
            playing = false;
        }

        /// <summary>Moves to local time t, which only grows; t below 0 means not started.</summary>
        internal abstract void Goto(float t);

        internal void Finish()
        {
            isComplete = true;
            playing = false;
        }
    }
}

namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear,
        EaseInExpo,
        EaseOutExpo,
        EaseInElastic
    }

    public interface IHOTweenComponent
    {
        float duration { get; }

        bool isComplete { get; }

        void Play();

        void Complete();

        void Kill();
    }

    public static class HOTween
    {
        private static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();

        /// <summary>A tweener that starts playing at once (its start values are read on its first
        /// frame).</summary>
        public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
        {
            Tweener tweener = new Tweener(p_target, p_duration, p_parms);
            tweener.playing = true;
            running.Add(tweener);
            return tweener;
        }

        internal static void Add(ABSTweenComponent component) => running.Add(component);

        internal static void Remove(ABSTweenComponent component) => running.Remove(component);

        internal static void Step(float deltaTime)
        {
            foreach (ABSTweenComponent c in running.ToArray())
            {
                if (c.playing && !c.killed && !c.isComplete)
                {
                    c.elapsed += deltaTime;
                    try
                    {
                        c.Goto(c.elapsed);
                    }
                    catch (Exception e)
                    {
                        c.Kill();
                        UnityLoop.Report(e);
                    }
                }
            }
            running.RemoveAll(c => c.isComplete || c.killed);
        }

        internal static void Clear() => running.Clear();
    }

    /// <summary>
    /// Only end values, an ease and a completion callback can be set; HOTween's TweenParms can also
    /// set a delay, loops, start and update callbacks, speed-based timing and more.
    /// </summary>
    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType ease = EaseType.Linear;
        internal TweenDelegate.TweenCallback onComplete;

        public TweenParms Prop(string p_propName, object p_endVal)
        {
            props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
            return this;
        }

        public TweenParms Ease(EaseType p_easeType)
        {
            ease = p_easeType;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
        {
            onComplete = p_function;
            return this;
        }
    }

    /// <summary>
    /// Moves public properties or fields of float, Vector2, Vector3 or Color from their value at
    /// start to the end value; a Quaternion property given a Vector3 turns through those Euler
    /// angles. A target that is a destroyed Unity object kills the tween.
    /// </summary>
    public class Tweener : ABSTweenComponent
    {
        private readonly TweenParms parms;
        private readonly List<MemberInfo> members = new List<MemberInfo>();
        private readonly List<object> ends = new List<object>();
        private readonly List<object> starts = new List<object>();

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = duration;
            this.parms = parms;
            Type type = target.GetType();
            foreach (KeyValuePair<string, object> prop in parms.props)
            {
                MemberInfo member = (MemberInfo)type.GetProperty(prop.Key) ?? type.GetField(prop.Key);
                if (member == null)
                {
                    Debug.LogError("HOTween: " + type.Name + " has no public property or field " + prop.Key);
                    continue;
                }
                Type memberType = member is PropertyInfo p ? p.PropertyType : ((FieldInfo)member).FieldType;
                bool convert = memberType.IsPrimitive && prop.Value is IConvertible;
                members.Add(member);
                ends.Add(convert ? Convert.ChangeType(prop.Value, memberType) : prop.Value);
            }
        }

        public object target { get; private set; }

        internal override void Goto(float t)
        {
            if (t < 0 || isComplete || killed)
            {
                return;
            }
            if (target is UnityEngine.Object o && o == null)
            {
                Kill();
                return;
            }
            if (starts.Count == 0)
            {
                foreach (MemberInfo member in members)
                {
                    object value = Get(member);
                    starts.Add(value is Quaternion q ? q.eulerAngles : value);
                }
            }
            float progress = duration <= 0 ? 1 : Mathf.Clamp01(t / duration);
            float eased = Ease(parms.ease, progress);
            for (int i = 0; i < members.Count; i++)
            {
                Set(members[i], progress >= 1 ? ends[i] : Lerp(starts[i], ends[i], eased));
            }
            if (progress >= 1)
            {
                Finish();
                parms.onComplete?.Invoke();
            }
        }

        private object Get(MemberInfo member) => member is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)member).GetValue(target);

        private void Set(MemberInfo member, object value)
        {
            PropertyInfo p = member as PropertyInfo;
            Type type = p != null ? p.PropertyType : ((FieldInfo)member).FieldType;
            if (type == typeof(Quaternion) && value is Vector3 euler)
            {
                value = Quaternion.Euler(euler);
            }
            if (p != null)
            {
                p.SetValue(target, value);
            }
            else
            {
                ((FieldInfo)member).SetValue(target, value);
            }
        }

        private static object Lerp(object from, object to, float t)
        {
            switch (to)
            {
                case float b:
                    return (float)from + (b - (float)from) * t;
                case Vector2 b:
                    return (Vector2)from + (b - (Vector2)from) * t;
                case Vector3 b:
                    return (Vector3)from + (b - (Vector3)from) * t;
                case Color b:
                    Color a = (Color)from;
                    return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
                default:
                    // Any other type keeps its start value and jumps to the end value only when
                    // the tween ends; HOTween has plugins that tween ints, strings, rects and
                    // other types smoothly.
                    return t < 1 ? from : to;
            }
        }

        private static float Ease(EaseType ease, float t)
        {
            switch (ease)
            {
                case EaseType.EaseInExpo:
                    return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case EaseType.EaseOutExpo:
                    return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case EaseType.EaseInElastic:
                    return t <= 0 || t >= 1 ? t : (float)(-Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * 2 * Math.PI / 0.3));
                default:
                    return t;
            }
        }
    }

    /// <summary>
    /// Tweens placed on one timeline; it waits for Play. Append and Insert return the sequence's
    /// duration after the addition, so an Append's result is the time at which it ends.
    /// </summary>
    public class Sequence : ABSTweenComponent
    {
        private readonly List<KeyValuePair<float, ABSTweenComponent>> items = new List<KeyValuePair<float, ABSTweenComponent>>();

        /// <summary>
        /// Only a constructor without parameters exists; HOTween's Sequence can also take
        /// SequenceParms for loops and callbacks, and this sequence has neither.
        /// </summary>
        public Sequence()
        {
            HOTween.Add(this);
        }

        public float AppendInterval(float p_duration)
        {
            duration += p_duration;
            return duration;
        }

        public float Append(IHOTweenComponent p_twMember) => Insert(duration, p_twMember);

        public float Insert(float p_time, IHOTweenComponent p_twMember)
        {
            ABSTweenComponent member = (ABSTweenComponent)p_twMember;
            HOTween.Remove(member);
            member.playing = false;
            items.Add(new KeyValuePair<float, ABSTweenComponent>(p_time, member));
            duration = Math.Max(duration, p_time + member.duration);
            return duration;
        }

        internal override void Goto(float t)
        {
            if (isComplete || killed)
            {
                return;
            }
            foreach (KeyValuePair<float, ABSTweenComponent> item in items)
            {
                item.Value.Goto(Math.Min(t, duration) - item.Key);
            }
            if (t >= duration)
            {
                Finish();
            }
        }
    }
}
