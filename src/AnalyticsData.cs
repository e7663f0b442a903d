using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class is used to store and generate the data we want to send
/// to analytics.
/// </summary>
public interface AnalyticsData
{
    /// <summary>
    /// Clears stored values so the next event starts from an empty state.
    /// </summary>
    void Reset();

    Dictionary<string, object> GenerateEventDict();
}

/// <summary>
/// Buttons whose presses are counted for analytics.
/// </summary>
public enum ButtonPress {
    Home,
    Restart,
    Ad
};
