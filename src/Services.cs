using System;
using System.Collections.Generic;

/// <summary>
/// Gives the one instance of each service, made on first use.
/// </summary>
public static class Services
{
    static Dictionary<Type, object> instances = new Dictionary<Type, object>();

    public static T Get<T>() where T : new()
    {
        object instance;
        if (!instances.TryGetValue(typeof(T), out instance))
        {
            instance = new T();
            instances.Add(typeof(T), instance);
        }
        return (T)instance;
    }
}
