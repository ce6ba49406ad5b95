// Stand-in for device notifications: the pending ones are kept here and each change is printed;
// nothing reaches a device.
using System;
using System.Collections.Generic;

public static class UniLocalNotification
{
    /// <summary>Each pending notification as "delay seconds: title: message".</summary>
    public static List<string> pending = new List<string>();

    public static void Initialize()
    {
        Console.WriteLine("[notification] initialized");
    }

    public static void Register(int delaySeconds, string message, string title)
    {
        pending.Add(delaySeconds + "s: " + title + ": " + message);
        Console.WriteLine("[notification] registered in " + delaySeconds + " s: " + title + ": " + message);
    }

    public static void CancelAll()
    {
        Console.WriteLine("[notification] cancelled " + pending.Count);
        pending.Clear();
    }
}
