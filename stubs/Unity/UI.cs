// Stand-in for the Unity engine: UnityEvent (runtime listeners and the persistent calls a scene stores),
// the uGUI components the scripts use (UnityEngine.UI), and scene loading (UnityEngine.SceneManagement).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.StandIn;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        sealed class PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
            public bool hasArgument;
        }

        [NonSerialized] List<PersistentCall> calls = new List<PersistentCall>();

        /// <summary>A call stored with the scene: a target, a method name and an optional fixed argument.</summary>
        public void AddPersistentListener(Object target, string methodName)
            => calls.Add(new PersistentCall { target = target, method = methodName });
        public void AddPersistentListener(Object target, string methodName, object argument)
            => calls.Add(new PersistentCall { target = target, method = methodName, argument = argument, hasArgument = true });

        internal UnityEventBase CloneWith(Func<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.calls = calls.Select(c => new PersistentCall { target = map(c.target), method = c.method, argument = c.argument, hasArgument = c.hasArgument }).ToList();
            return copy;
        }

        protected void InvokePersistent(object[] dynamicArgs)
        {
            foreach (PersistentCall call in calls.ToList())
            {
                if (call.target == null) continue;
                MethodInfo[] candidates = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == call.method && m.GetParameters().Length <= 1).ToArray();
                MethodInfo method = call.hasArgument
                    ? candidates.FirstOrDefault(m => m.GetParameters().Length == 1)
                    : candidates.FirstOrDefault(m => m.GetParameters().Length == dynamicArgs.Length) ?? candidates.FirstOrDefault();
                if (method == null) { Debug.LogError("Invalid persistent call " + call.method + " on " + call.target.name); continue; }
                ParameterInfo[] parameters = method.GetParameters();
                object[] args = parameters.Length == 0 ? null
                    : call.hasArgument ? new[] { parameters[0].ParameterType.IsInstanceOfType(call.argument) ? call.argument : Convert.ChangeType(call.argument, parameters[0].ParameterType) }
                    : dynamicArgs.Length == 1 ? dynamicArgs
                    : new[] { parameters[0].HasDefaultValue ? parameters[0].DefaultValue : null };
                try { method.Invoke(call.target, args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            InvokePersistent(Array.Empty<object>());
            foreach (UnityAction listener in listeners.ToList()) listener();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> listener in listeners.ToList()) listener(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public static Selectable current { get; private set; }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        /// <summary>
        /// Only records the selection and calls OnSelected here, whereas Unity's Select makes the
        /// object the current EventSystem's selected object.
        /// </summary>
        public virtual void Select()
        {
            current = this;
            OnSelected();
        }
        protected virtual void OnSelected() { }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>Setting a new value sends onValueChanged.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        /// <summary>
        /// Only clamps here; Unity's setter also sends onValueChanged, which this stub has no event
        /// for.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }

    /// <summary>Stacks the active children of its object one under the other, spacing apart.</summary>
    public class VerticalLayoutGroup : MonoBehaviour
    {
        /// <summary>
        /// Spacing starts at 30 here, where Unity's VerticalLayoutGroup starts at 0.
        /// </summary>
        public float spacing = 30f;

        /// <summary>
        /// Sets each active child's y to -spacing times its row and ignores child sizes, padding
        /// and alignment, which Unity's layout uses; it also runs every LateUpdate instead of on
        /// layout rebuilds.
        /// </summary>
        void LateUpdate()
        {
            int row = 0;
            foreach (Transform child in transform)
                if (child.gameObject.activeSelf && !child.destroyed)
                    child.localPosition = new Vector3(child.localPosition.x, -spacing * row++, child.localPosition.z);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>The scene is replaced at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
    }
}
