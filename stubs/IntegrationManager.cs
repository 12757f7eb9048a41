// Stand-in for the publisher's ads and analytics integration, which no registry serves: it shows no
// ads and sends nothing; each call writes one line naming the call and its event.
using System;

namespace Zalrotro;

public class IntegrationManager
{
    public static IntegrationManager Instance = new();

    public void UpdateAnalytics(string eventName) => Console.WriteLine("UpdateAnalytics: " + eventName);

    public void OnGameFailed() => Console.WriteLine("OnGameFailed");

    public void OnGameCompleted() => Console.WriteLine("OnGameCompleted");

    public void OnGamePause() => Console.WriteLine("OnGamePause");
}
