// Stand-in for the Flurry analytics SDK: the logged events are kept in memory for the run.
using System.Collections.Generic;

public class FlurryManager
{
	public static FlurryManager Instance { get; } = new FlurryManager();
	public readonly List<string> Events = new List<string>();

	public void logEvent(string eventName)
	{
		Events.Add(eventName);
	}
}
