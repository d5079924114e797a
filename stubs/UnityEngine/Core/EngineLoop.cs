// Stand-in for Unity's player loop: the host (the Player program, a test) drives the frames.
//
// Host API:
//   EngineLoop.RunFrame()             runs one frame of EngineLoop.FrameSeconds (default 1/60 s) of game time;
//   EngineLoop.RunFrame(seconds)      runs one frame of the given length;
//   EngineLoop.RunFrames(count)       runs that many frames of FrameSeconds.
// One frame: Time advances, Input takes the state the host set since the last frame, Start of behaviours not yet
// started, the object whose collider is under the mouse (seen from Camera.main) gets OnMouseExit / OnMouseOver /
// OnMouseDown / OnMouseUp, FixedUpdate steps (Time.fixedDeltaTime each) with EngineFixedUpdate and WaitForFixedUpdate,
// Update, coroutines waiting on null / WaitForSeconds / WaitUntil / another Coroutine, due Invokes, EngineUpdate,
// LateUpdate, destruction of objects that Destroy was called on, the layout groups' layout, WaitForEndOfFrame coroutines, and destruction again.
// EngineFixedUpdate (contact messages) and EngineUpdate (navigation agents) are for the stand-in's other parts.
//   EngineLoop.QuitRequested          turns true when the application quits (Application.Quit, not cancelled);
//   EngineLoop.OpenedUrls             the addresses Application.OpenURL was asked to open;
//   EngineLoop.HostExceptionReport    the host's own report of a script's exception, made while Debug.unityLogger.logEnabled
//                                     is false (while it is true, Debug.LogException writes it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private sealed class InvokeCall
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal float dueTime;
            internal float repeatRate;
        }

        private sealed class PendingDestroy
        {
            internal Object target;
            internal float dueTime;
        }

        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        private static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
        private static float fixedTime;
        private static GameObject mouseOver;
        private static GameObject mousePressed;

        internal static event Action EngineFixedUpdate;

        internal static event Action EngineUpdate;

        public static bool QuitRequested { get; internal set; }

        public static readonly List<string> OpenedUrls = new List<string>();

        public static Action<Exception> HostExceptionReport;

        /// <summary>Seconds of game time that RunFrame() advances.</summary>
        public static float FrameSeconds = 1f / 60f;

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) RunFrame();
        }

        public static void RunFrame() { RunFrame(FrameSeconds); }

        public static void RunFrame(float deltaSeconds)
        {
            Time.BeginFrame(deltaSeconds);
            Input.BeginFrame();
            foreach (MonoBehaviour behaviour in Running()) if (!behaviour.started && behaviour.isRunning) behaviour.RunStart();
            SendMouseEvents();
            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                SendToStarted("FixedUpdate");
                EngineFixedUpdate?.Invoke();
                ResumeCoroutines(coroutine => coroutine.waitingFor is WaitForFixedUpdate);
            }
            SendToStarted("Update");
            ResumeCoroutines(IsDueAfterUpdate);
            RunDueInvokes();
            EngineUpdate?.Invoke();
            SendToStarted("LateUpdate");
            DestroyDue();
            UI.LayoutGroup.UpdateLayouts();
            Canvas.PlaceRoots();
            ResumeCoroutines(coroutine => coroutine.waitingFor is WaitForEndOfFrame);
            DestroyDue();
        }

        private static void SendMouseEvents()
        {
            Camera camera = Camera.main;
            GameObject hit = null;
            if (camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hitInfo)) hit = hitInfo.collider.gameObject;
            if (mouseOver && mouseOver != hit) SendMouseMessage(mouseOver, "OnMouseExit");
            mouseOver = hit;
            if (hit) SendMouseMessage(hit, "OnMouseOver");
            if (hit && Input.GetMouseButtonDown(0))
            {
                mousePressed = hit;
                SendMouseMessage(hit, "OnMouseDown");
            }
            if (mousePressed && Input.GetMouseButtonUp(0))
            {
                SendMouseMessage(mousePressed, "OnMouseUp");
                mousePressed = null;
            }
        }

        private static void SendMouseMessage(GameObject target, string message)
        {
            foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
                if (!behaviour.destroyed && target.isLive) behaviour.CallMessage(message);
        }

        private static void SendToStarted(string message)
        {
            foreach (MonoBehaviour behaviour in Running()) if (behaviour.started && behaviour.isRunning) behaviour.CallMessage(message);
        }

        private static MonoBehaviour[] Running()
        {
            behaviours.RemoveAll(behaviour => behaviour.destroyed);
            return behaviours.ToArray();
        }

        internal static void Register(MonoBehaviour behaviour) { behaviours.Add(behaviour); }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            pendingDestroys.Add(new PendingDestroy { target = target, dueTime = Time.time + delay });
        }

        private static void DestroyDue()
        {
            foreach (PendingDestroy pending in pendingDestroys.ToArray())
            {
                if (pending.dueTime > Time.time) continue;
                pendingDestroys.Remove(pending);
                if (pending.target) pending.target.DestroyNow();
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
                if (coroutine.owner == (object)owner && match(coroutine)) Finish(coroutine);
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.finished = true;
            coroutine.stack.Clear();
            coroutines.Remove(coroutine);
        }

        /// <summary>Runs the routine until it yields something to wait for, or ends. A yielded IEnumerator runs nested.</summary>
        private static void Advance(Coroutine coroutine)
        {
            while (coroutine.stack.Count > 0 && !coroutine.finished)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    Finish(coroutine);
                    return;
                }
                if (coroutine.finished) return;
                if (!moved)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.waitingFor = current;
                coroutine.yieldFrame = Time.frameCount;
                if (current is WaitForSeconds wait) coroutine.resumeTime = Time.time + wait.seconds;
                return;
            }
            if (!coroutine.finished) Finish(coroutine);
        }

        private static bool IsDueAfterUpdate(Coroutine coroutine)
        {
            object waitingFor = coroutine.waitingFor;
            if (waitingFor is WaitForEndOfFrame || waitingFor is WaitForFixedUpdate) return false;
            if (coroutine.yieldFrame >= Time.frameCount) return false;
            if (waitingFor is WaitForSeconds) return Time.time >= coroutine.resumeTime;
            if (waitingFor is YieldInstruction instruction) return !instruction.keepWaiting;
            return true;
        }

        private static void ResumeCoroutines(Func<Coroutine, bool> isDue)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.finished || !isDue(coroutine)) continue;
                coroutine.waitingFor = null;
                Advance(coroutine);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay, float repeatRate)
        {
            invokes.Add(new InvokeCall { owner = owner, methodName = methodName, dueTime = Time.time + delay, repeatRate = repeatRate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string methodName)
        {
            invokes.RemoveAll(call => call.owner == (object)owner && (methodName == null || call.methodName == methodName));
        }

        private static void RunDueInvokes()
        {
            foreach (InvokeCall call in invokes.ToArray())
            {
                if (call.dueTime > Time.time || !invokes.Contains(call)) continue;
                if (call.repeatRate > 0f) call.dueTime += call.repeatRate;
                else invokes.Remove(call);
                if (call.owner.destroyed) { invokes.Remove(call); continue; }
                call.owner.CallMessage(call.methodName);
            }
        }
    }
}
