/*
 * Keeps named settings in one process-wide dictionary: SetBool stores a value under its name,
 * replacing any earlier one, and GetBool and GetInt convert a stored value with Convert, falling
 * back to the default passed.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Named game settings. A name that was never set gives the default passed.
/// </summary>
public static class Settings
{
    public enum SourcePriority
    {
        RuntimeOverride
    }

    static Dictionary<string, object> values = new Dictionary<string, object>();

    public static bool GetBool(string name, bool defaultValue)
    {
        object value;
        return values.TryGetValue(name, out value) ? Convert.ToBoolean(value) : defaultValue;
    }

    public static int GetInt(string name, int defaultValue)
    {
        object value;
        return values.TryGetValue(name, out value) ? Convert.ToInt32(value) : defaultValue;
    }

    public static void SetBool(string name, bool value, SourcePriority priority)
    {
        values[name] = value;
    }
}
