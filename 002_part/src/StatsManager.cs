/*
 * Keeps three kinds of record in one lazily created instance: named events with their data,
 * running totals that add up by key, and one comma-joined line for each spin. The shown code never
 * removes any record, so each collection grows for as long as the instance lives.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's analytics. There is no analytics server here: events and stats are kept in memory,
/// for the session, and logged.
/// </summary>
public class StatsManager
{
    private static StatsManager instance;

    public static StatsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new StatsManager();
            }
            return instance;
        }
    }

    public StatsManager()
    {
        Events = new List<KeyValuePair<string, Dictionary<string, object>>>();
        Heartbeat = new Dictionary<string, double>();
        SpinStats = new List<string>();
    }

    public List<KeyValuePair<string, Dictionary<string, object>>> Events { get; private set; }

    /// <summary>
    /// The session's totals, keyed by "stat" or "stat/source".
    /// </summary>
    public Dictionary<string, double> Heartbeat { get; private set; }

    public List<string> SpinStats { get; private set; }

    public void LogEvent(string name, Dictionary<string, object> data)
    {
        LogEvent(name, data, false, 0L, false);
    }

    public void LogEvent(string name, Dictionary<string, object> data, bool immediate, long value, bool unique)
    {
        // An event marked unique is skipped when any earlier event has the same name, whatever its
        // data was.
        if (unique && Events.Any(e => e.Key == name))
        {
            return;
        }
        Events.Add(new KeyValuePair<string, Dictionary<string, object>>(name, data));
        Debug.Log("Event " + name + ": " + string.Join(", ", data.Select(d => d.Key + "=" + d.Value)));
    }

    public void AppendHeartbeatStatsData(string key, string source, double value)
    {
        string name = string.IsNullOrEmpty(source) ? key : key + "/" + source;
        double total;
        // For a new name, TryGetValue leaves total at 0, so appending 5 and then 3 to
        // "coins/bonus" stores 8.
        Heartbeat.TryGetValue(name, out total);
        Heartbeat[name] = total + value;
    }

    public void AppendSpinStatsData(int spinCount, double machineSpinCount, double winMultiplier, string tags, string machineName, string extra, double timestamp, double bet)
    {
        // Only tags is trimmed. The fields are joined with commas in parameter order, with no
        // quoting.
        SpinStats.Add(string.Join(",", spinCount, machineSpinCount, winMultiplier, tags.Trim(), machineName, extra, timestamp, bet));
    }
}
