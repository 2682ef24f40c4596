// Stand-ins for two third-party pieces: the network checker plugin (InternetReachabilityVerifier), whose
// status the host sets, and the analytics SDK (Amplitude), which keeps and prints the events it is given.
using System;
using System.Collections.Generic;
using System.Linq;

public class InternetReachabilityVerifier
{
    public enum Status { Offline, PendingVerification, Error, Mismatch, NetVerified }

    public static InternetReachabilityVerifier Instance { get; } = new InternetReachabilityVerifier();

    public Status status = Status.PendingVerification;
}

public class Amplitude
{
    public static Amplitude Instance { get; } = new Amplitude();

    public readonly List<string> loggedEvents = new List<string>();

    public void logEvent(string name, IDictionary<string, object> properties)
    {
        loggedEvents.Add(name);
        Console.WriteLine("[analytics] " + name + " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)));
    }
}
