// Stand-in for UnityEngine's coroutine yield types (no Unity here): the scheduler in EngineLoop reads them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int readyFrame;
        internal float resumeTime = float.NegativeInfinity;
        internal bool endOfFrame, fixedUpdate;
        internal Coroutine waitCoroutine;
        internal CustomYieldInstruction waitCustom;
        internal AsyncOperation waitAsync;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    /// <summary>
    /// Unity's WaitForSecondsRealtime takes its wait time in a constructor; this stub declares
    /// none, so until stays 0.
    /// </summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    /// <summary>
    /// Unity's WaitUntil, like WaitWhile below, takes its predicate in a constructor; this stub
    /// declares none, so predicate stays null.
    /// </summary>
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool finished;
        internal float prog;
        public bool isDone { get { return finished; } }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Finish()
        {
            finished = true;
            prog = 1f;
            completed?.Invoke(this);
        }
    }
}
