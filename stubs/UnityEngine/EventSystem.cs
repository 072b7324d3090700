// Stand-in for UnityEngine.EventSystems and UnityEngine.Events (Unity engine): UnityEvent with the listeners
// wired in the editor (persistent, copied with their object) and those added at run time; the EventSystem's
// raycast finds the active UI graphics under a screen point.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
        public bool hasArgument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// The stand-in's own: a listener wired as the editor would (an object's method by name), copied with it.
        public void AddPersistentListener(Object target, string methodName) { m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName }); }
        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true });
        }

        protected void InvokePersistent(object[] dynamicArgs)
        {
            foreach (var call in m_PersistentCalls.ToList())
            {
                if (call.target == null) continue;
                var args = call.hasArgument ? new[] { call.argument } : dynamicArgs;
                var methods = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == call.methodName).ToList();
                // This takes the first method with that name and argument count; Unity stores the
                // parameter types with the call and binds to that exact overload.
                var method = methods.FirstOrDefault(m => m.GetParameters().Length == args.Length);
                // As in the editor, a typed event may call a method that takes no argument.
                if (method == null && !call.hasArgument) { method = methods.FirstOrDefault(m => m.GetParameters().Length == 0); args = new object[0]; }
                if (method == null) { Debug.LogError("No method " + call.methodName + " on " + call.target); continue; }
                try { method.Invoke(call.target, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }
        public void RemoveAllListeners() { ClearRuntime(); }
        protected abstract void ClearRuntime();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> m_calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { Calls.Add(call); }
        public void RemoveListener(UnityAction call) { Calls.Remove(call); }
        List<UnityAction> Calls { get { return m_calls ?? (m_calls = new List<UnityAction>()); } }
        protected override void ClearRuntime() { Calls.Clear(); }
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var c in Calls.ToList()) c();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
        List<UnityAction<T0>> Calls { get { return m_calls ?? (m_calls = new List<UnityAction<T0>>()); } }
        public void AddListener(UnityAction<T0> call) { Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Calls.Remove(call); }
        protected override void ClearRuntime() { Calls.Clear(); }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var c in Calls.ToList()) c(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        /// The active graphics that take raycasts and whose rectangle holds the point, the front-most (last) first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // The last live object counts as front-most, with no Canvas or raycaster needed; Unity
            // sorts hits by canvas sorting order and draw depth.
            foreach (var go in UnityStub.Engine.LiveObjects().Reverse())
            {
                var g = go.GetComponent<Graphic>();
                if (g == null || !g.raycastTarget || !g.isActiveAndEnabled || !g.rectTransform.Contains(eventData.position)) continue;
                bool blocked = false;
                // Every ancestor's group is checked here; Unity stops climbing at a CanvasGroup
                // whose ignoreParentGroups is set.
                for (var t = go.transform; t != null; t = t.parent)
                {
                    var cg = t.GetComponent<CanvasGroup>();
                    if (cg != null && !cg.blocksRaycasts) blocked = true;
                }
                if (!blocked) raycastResults.Add(new RaycastResult { gameObject = go });
            }
        }
    }
}
