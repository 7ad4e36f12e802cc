// Stand-in for the Unity engine: runs coroutines and resumes them at the points of the frame Unity does.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();
        private static int s_Stamp;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            s_Running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void Stop(Coroutine coroutine)
        {
            coroutine.m_Done = true;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in s_Running)
            {
                if (ReferenceEquals(coroutine.m_Owner, owner))
                {
                    coroutine.m_Done = true;
                }
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine coroutine in s_Running)
            {
                coroutine.m_Done = true;
            }
            s_Running.Clear();
        }

        internal static void Resume(bool endOfFrame)
        {
            int stamp = s_Stamp;
            foreach (Coroutine coroutine in s_Running.ToArray())
            {
                if (coroutine.m_Done || coroutine.m_Running || coroutine.m_WaitStamp > stamp)
                {
                    continue;
                }
                object wait = coroutine.m_Wait;
                if (wait is WaitForEndOfFrame)
                {
                    if (endOfFrame)
                    {
                        Step(coroutine);
                    }
                    continue;
                }
                if (endOfFrame || coroutine.m_WaitFrame >= Time.frameCount)
                {
                    continue;
                }
                bool ready;
                try
                {
                    ready = IsReady(coroutine, wait);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.m_Done = true;
                    continue;
                }
                if (ready)
                {
                    Step(coroutine);
                }
            }
            s_Running.RemoveAll(coroutine => coroutine.m_Done);
        }

        private static bool IsReady(Coroutine coroutine, object wait)
        {
            switch (wait)
            {
                case WaitForSeconds _:
                    return Time.s_Time >= coroutine.m_ResumeTime;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case AsyncOperation operation:
                    return operation.isDone;
                case Coroutine other:
                    return other.m_Done;
                default:
                    return true;
            }
        }

        private static void Step(Coroutine coroutine)
        {
            if (coroutine.m_Done || coroutine.m_Running)
            {
                return;
            }
            coroutine.m_Running = true;
            bool finished = false;
            try
            {
                while (true)
                {
                    IEnumerator top = coroutine.m_Stack.Peek();
                    bool moved;
                    try
                    {
                        moved = top.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        coroutine.m_Done = true;
                        finished = true;
                        break;
                    }
                    if (coroutine.m_Done)
                    {
                        break;
                    }
                    if (!moved)
                    {
                        coroutine.m_Stack.Pop();
                        if (coroutine.m_Stack.Count == 0)
                        {
                            coroutine.m_Done = true;
                            finished = true;
                            break;
                        }
                        continue;
                    }
                    object current = top.Current;
                    if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                    {
                        coroutine.m_Stack.Push(nested);
                        continue;
                    }
                    coroutine.m_Wait = current;
                    coroutine.m_WaitFrame = Time.frameCount;
                    coroutine.m_WaitStamp = ++s_Stamp;
                    if (current is WaitForSeconds seconds)
                    {
                        coroutine.m_ResumeTime = Time.s_Time + seconds.m_Seconds;
                    }
                    else if (current is CustomYieldInstruction custom)
                    {
                        custom.Begin();
                    }
                    else if (current is Coroutine other && !other.m_Done)
                    {
                        other.m_Waiters.Add(coroutine);
                    }
                    break;
                }
            }
            finally
            {
                coroutine.m_Running = false;
            }
            if (finished)
            {
                foreach (Coroutine waiter in coroutine.m_Waiters.ToArray())
                {
                    if (!waiter.m_Done && ReferenceEquals(waiter.m_Wait, coroutine))
                    {
                        Step(waiter);
                    }
                }
                coroutine.m_Waiters.Clear();
            }
        }
    }
}
