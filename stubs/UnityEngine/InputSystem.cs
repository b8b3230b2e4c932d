// Stand-in for the Unity engine: actions that the host triggers, delivered through PlayerInput.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Started, Performed, Canceled }

    public class InputAction
    {
        public string name { get; }
        public event Action<CallbackContext> started, performed, canceled;

        public InputAction(string name) => this.name = name;

        internal void Raise(InputActionPhase phase, object value) =>
            (phase == InputActionPhase.Started ? started : phase == InputActionPhase.Performed ? performed : canceled)
                ?.Invoke(new CallbackContext { action = this, phase = phase, value = value });

        public struct CallbackContext
        {
            internal InputActionPhase phase;
            internal object value;

            public InputAction action { get; internal set; }
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;
            /// <summary>
            /// In this stub a value of another type gives default, unlike Unity's ReadValue, which
            /// throws.
            /// </summary>
            public T ReadValue<T>() => value is T t ? t : default;
        }
    }

    public class InputActionMap
    {
        public readonly List<InputAction> actions = new List<InputAction>();

        /// <summary>
        /// This stub matches the name exactly and by name only, unlike Unity's FindAction, which
        /// ignores case and also accepts an action's ID.
        /// </summary>
        public InputAction FindAction(string actionNameOrId) => actions.Find(a => a.name == actionNameOrId);
    }

    public class PlayerInput : Behaviour
    {
        public InputActionMap currentActionMap = new InputActionMap();

        /// <summary>
        /// Host side: a press starts and performs the action, a release cancels it. A disabled
        /// PlayerInput delivers nothing.
        /// </summary>
        public void Send(string actionName, bool press, object value = null)
        {
            var action = currentActionMap.FindAction(actionName);
            if (!enabled || !gameObject.activeInHierarchy || action is null)
                return;
            if (press)
            {
                action.Raise(InputActionPhase.Started, value);
                action.Raise(InputActionPhase.Performed, value);
            }
            else
                action.Raise(InputActionPhase.Canceled, value);
        }
    }
}
