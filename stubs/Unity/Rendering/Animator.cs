// Stands in for Unity's Animator: records its parameters; with a controller description it plays states and sends their animation events.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityStandIn;

namespace UnityEngine
{
    // Controller JSON (src/Resources/Animators/*.json): {"defaultState":"Idle",
    //   "states":[{"name":"Laugh","length":1.5,"loop":false,"next":"Idle","events":[{"time":0.5,"function":"F","floatParameter":0,"intParameter":0,"stringParameter":""}]}],
    //   "transitions":[{"from":"","trigger":"Laugh","boolName":"","boolValue":false,"to":"Laugh"}]}
    // A transition fires on its trigger (consumed) or when its bool has boolValue; "from" empty = any other state. Times in seconds, scaled time.
    public class Animator : Behaviour
    {
        [Serializable]
        internal class AnimationEventData
        {
            public float time = 0;
            public string function = "";
            public float floatParameter = 0;
            public int intParameter = 0;
            public string stringParameter = "";
        }

        [Serializable]
        internal class StateData
        {
            public string name = "";
            public float length = 1;
            public bool loop = false;
            public string next = "";
            public AnimationEventData[] events = new AnimationEventData[0];
        }

        [Serializable]
        internal class TransitionData
        {
            public string from = "";
            public string trigger = "";
            public string boolName = "";
            public bool boolValue = false;
            public string to = "";
        }

        internal class ControllerData
        {
            public string defaultState = "";
            public StateData[] states = new StateData[0];
            public TransitionData[] transitions = new TransitionData[0];
        }

        private Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private List<string> _triggers = new List<string>();
        private ControllerData _controller;
        private StateData _state;
        private float _stateTime;
        private float _sentUpTo;

        public void SetTrigger(string name)
        {
            if (!_triggers.Contains(name))
                _triggers.Add(name);
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            // The layer is ignored, and an unknown state name does nothing, where Unity logs a
            // warning.
            StateData state = FindState(stateName);
            if (state != null)
                Enter(state, normalizedTime * state.length);
        }

        internal void UseController(string json)
        {
            _controller = new ControllerData();
            JsonUtility.FromJsonOverwrite(json, _controller);
            _state = null;
            StateData first = FindState(_controller.defaultState);
            if (first == null && _controller.states.Length > 0)
                first = _controller.states[0];
            if (first != null)
                Enter(first, 0);
        }

        private StateData FindState(string name)
        {
            if (_controller == null || string.IsNullOrEmpty(name))
                return null;
            return Array.Find(_controller.states, s => s.name == name);
        }

        private void Enter(StateData state, float time)
        {
            _state = state;
            _stateTime = time;
            _sentUpTo = time > 0 ? time : -1;
        }

        private void Update()
        {
            if (_controller == null)
                return;
            foreach (TransitionData transition in _controller.transitions)
            {
                bool fromHere = string.IsNullOrEmpty(transition.from) ? _state == null || transition.to != _state.name : _state != null && transition.from == _state.name;
                if (!fromHere)
                    continue;
                bool fires = !string.IsNullOrEmpty(transition.trigger) ? _triggers.Remove(transition.trigger)
                    : !string.IsNullOrEmpty(transition.boolName) && _bools.TryGetValue(transition.boolName, out bool value) && value == transition.boolValue;
                if (fires && FindState(transition.to) is StateData target)
                {
                    // The switch is instant, with no exit time or blend, unlike Unity's
                    // transitions.
                    Enter(target, 0);
                    break;
                }
            }
            foreach (string trigger in new List<string>(_triggers))
            {
                // A pending trigger that no transition uses but that names a state jumps straight
                // to that state, which Unity does not do; Unity would leave such a trigger set.
                if (!Array.Exists(_controller.transitions, t => t.trigger == trigger) && FindState(trigger) is StateData named)
                {
                    _triggers.Remove(trigger);
                    Enter(named, 0);
                }
            }
            if (_state == null)
                return;
            _stateTime += Time.deltaTime;
            while (_state != null)
            {
                StateData state = _state;
                StateData next = FindState(state.next);
                bool loops = state.loop && state.length > 0;
                if (_stateTime < state.length || (!loops && next == null))
                {
                    SendEvents(_sentUpTo, _stateTime);
                    if (_state == state)
                        _sentUpTo = _stateTime;
                    return;
                }
                SendEvents(_sentUpTo, state.length + 0.0001f);
                if (_state != state)
                    return;
                if (loops)
                    _stateTime -= state.length;
                else
                    Enter(next, _stateTime - state.length);
                _sentUpTo = -1;
            }
        }

        // Events with from < time <= to, to the MonoBehaviours of this object, by name.
        private void SendEvents(float from, float to)
        {
            StateData state = _state;
            foreach (AnimationEventData e in state.events)
            {
                if (e.time > from && e.time <= to && _state == state && this != null)
                {
                    foreach (Component component in _go._components.ToArray())
                    {
                        if (component is MonoBehaviour && !component._destroyed)
                            Engine.Send(component, e.function, Argument(component, e));
                    }
                }
            }
        }

        // The event's parameter of the type the function takes.
        private static object Argument(Component component, AnimationEventData e)
        {
            MethodInfo method = Engine.FindMethod(component.GetType(), e.function, 1);
            Type p = method != null && method.GetParameters().Length == 1 ? method.GetParameters()[0].ParameterType : null;
            // Other parameter types get null; Unity can also pass an object reference or the
            // AnimationEvent itself.
            return p == typeof(float) ? e.floatParameter : p == typeof(int) ? e.intParameter : p == typeof(string) ? e.stringParameter : null;
        }
    }
}
