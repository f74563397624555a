// Stand-in for UnityEngine.Coroutine (Unity engine, not available here); also runs every coroutine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        // Nested IEnumerators run on top of the one that yielded them.
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        IEnumerator routine;
        object wait;
        int waitFrame;
        double waitUntil;
        internal bool done;

        Coroutine()
        {
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            running.Add(c);
            c.Advance();
            return c;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in running.ToArray())
            {
                if (c.owner == owner && c.routine == routine)
                    c.Stop();
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            for (int i = running.Count - 1; i >= 0; i--)
            {
                if (ReferenceEquals(running[i].owner, owner))
                {
                    running[i].done = true;
                    running.RemoveAt(i);
                }
            }
        }

        internal void Stop()
        {
            done = true;
            running.Remove(this);
        }

        void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    Stop();
                    return;
                }
                if (done)
                    return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                        Stop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = current;
                waitFrame = Time.frameCount;
                if (current is WaitForSeconds w)
                    waitUntil = HostLoop.time + w.seconds - 1e-6;
                return;
            }
        }

        bool Ready()
        {
            if (Time.frameCount <= waitFrame)
                return false;
            if (wait is WaitForSeconds)
                return HostLoop.time >= waitUntil;
            if (wait is AsyncOperation op)
                return op.isDone;
            if (wait is Coroutine c)
                return c.done;
            // Any other yielded value resumes on the next frame after Update; Unity runs
            // WaitForEndOfFrame and WaitForFixedUpdate at other points.
            return true;
        }

        // Once per frame, after Update.
        internal static void Tick()
        {
            foreach (var c in running.ToArray())
            {
                if (c.done)
                    continue;
                if (!c.owner)
                    c.Stop();
                else if (c.Ready())
                    c.Advance();
            }
        }
    }
}
