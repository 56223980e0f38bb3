/*
 * Keeps at most one EventsCenter per exact runtime type, creating instances on request and looking
 * them up by type; Awake registers DefaultEventsCenter first.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Utils;
using Game.Events;

namespace Game.Managers
{
    public class EventsManager : Singleton<EventsManager>
    {
        private List<EventsCenter> _eventCenters;

        private void Awake()
        {
            base.Awake();

            _eventCenters = new List<EventsCenter>();

            AddEventCenter<DefaultEventsCenter>();
        }

        public void AddEventCenter<T>() where T : EventsCenter, new()
        {
            for (int i = 0; i < _eventCenters.Count; i++)
            {
                // The type comparison is exact, so a subclass does not count as T; a repeated
                // request returns without adding.
                if (_eventCenters[i].GetType() == typeof(T))
                {
                    return;
                }
            }

            _eventCenters.Add(new T());
        }

        public T GetEventCenter<T>() where T : EventsCenter
        {
            for (int i = 0; i < _eventCenters.Count; i++)
            {
                if (_eventCenters[i].GetType() == typeof(T))
                {
                    return (T)_eventCenters[i];
                }
            }

            // An unregistered type yields null, so callers must check before use.
            return null;
        }
    }
}
