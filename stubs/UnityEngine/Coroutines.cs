// Stand-in for UnityEngine (the Unity engine runtime): coroutines and what they can wait for
// (null = next frame, WaitForSeconds in scaled time, WaitForEndOfFrame, an AsyncOperation until it
// is done, another Coroutine until it ends, a nested IEnumerator run to its end first).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal int frame;             // frame of the last yield
        internal float resumeTime;      // for WaitForSeconds
        internal bool done;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame { }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }

        internal AsyncOperation() { }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        // Runs the coroutine to its next wait (or its end).
        static void Step(Coroutine co)
        {
            co.waitingFor = null;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                    Finish(co, false);
                    return;
                }
                if (co.done)
                    return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                        Finish(co, true);
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingFor = y;
                co.frame = Time.frameCount;
                if (y is WaitForSeconds w)
                    co.resumeTime = Time.time + w.seconds;
                if (y is Coroutine other && !other.done)
                    other.waiters.Add(co);
                return;
            }
        }

        // Coroutines waiting for this one go on at once when it ends normally, else on the next frame.
        static void Finish(Coroutine co, bool completed)
        {
            co.done = true;
            Engine.RemoveRef(running, co);
            foreach (Coroutine waiter in co.waiters)
            {
                if (!waiter.done && ReferenceEquals(waiter.waitingFor, co) && completed)
                    Step(waiter);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (ReferenceEquals(co.owner, owner))
                    Finish(co, false);
            }
        }

        // Resumes the coroutines whose wait is over: the frame pass, or the end-of-frame pass.
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.done && IsDue(co, endOfFrame))
                    Step(co);
            }
        }

        static bool IsDue(Coroutine co, bool endOfFrame)
        {
            object w = co.waitingFor;
            if (w is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame || co.frame >= Time.frameCount)
                return false;
            if (w is WaitForSeconds)
                return Time.time >= co.resumeTime;
            if (w is AsyncOperation op)
                return op.isDone;
            if (w is Coroutine other)
                return other.done;
            return true;
        }
    }
}
