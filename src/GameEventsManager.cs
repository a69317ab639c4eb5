/*
 * Holds scheduled game events and returns those running now on the game clock. Each window
 * includes its start and excludes its end, so an event that ends as another starts is not counted
 * twice.
 */
using System;
using System.Collections.Generic;

public class GameEventsManager : MonoSingleton<GameEventsManager> {
    [Serializable]
    public class ScheduledEvent {
        public GameEvent.Type type;
        public DateTime start;
        public DateTime end;
    }

    public List<ScheduledEvent> events = new List<ScheduledEvent>();

    public List<ScheduledEvent> getActiveEvents() {
        DateTime now = DateTimeCheat.UtcNow;
        return events.FindAll(e => e.start <= now && now < e.end);
    }
}
