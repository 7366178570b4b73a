// Stands in for Unity's UnityEngine.Events and UnityEngine.EventSystems (UnityEvent, pointer handler interfaces).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> _calls = new List<Delegate>();

        public void RemoveAllListeners()
        {
            _calls.Clear();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            _calls.Add(call);
        }

        /// <summary>
        /// Invoke is internal here, though public in Unity, and there are no listeners set in the
        /// Inspector to call.
        /// </summary>
        internal void Invoke()
        {
            foreach (UnityAction call in _calls.ToArray())
                call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            _calls.Add(call);
        }

        internal void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in _calls.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Camera pressEventCamera { get; set; }
        public int pointerId { get; set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
