/*
 * Writes a service event to a Windows event log as an information entry, with the enum's
 * description as text and its numeric value as the event id.
 */
using System;
using System.Diagnostics;

namespace ObvaTo.Services {
    public static class EventLogHelper {

        public static void TryWrite(this EventLog eventLog, ServiceEventEnum serviceEvent) {
            try {
                if (OperatingSystem.IsWindows()) {
                    eventLog.WriteEntry(serviceEvent.GetDescription(), EventLogEntryType.Information, (int)serviceEvent);
                }
            }
            catch {
                // Any failure while writing is swallowed, and on other operating systems nothing
                // is written.
                ;
            }
        }
    }
}
