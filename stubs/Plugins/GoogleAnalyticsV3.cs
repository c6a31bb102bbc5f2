// Stand-in for the Google Analytics V3 plug-in (GoogleAnalyticsV3 component and EventHitBuilder): prints the
// screens and events it is asked to log and sends nothing.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void LogScreen(string title)
	{
		Debug.Log("GoogleAnalyticsV3.LogScreen " + title);
	}

	public void LogEvent(EventHitBuilder builder)
	{
		Debug.Log("GoogleAnalyticsV3.LogEvent category=" + builder.eventCategory + " action=" + builder.eventAction
			+ " label=" + builder.eventLabel + " value=" + builder.eventValue);
	}

	public void DispatchHits()
	{
		Debug.Log("GoogleAnalyticsV3.DispatchHits");
	}
}

public class EventHitBuilder
{
	internal string eventCategory;
	internal string eventAction;
	internal string eventLabel;
	internal long eventValue;

	public EventHitBuilder SetEventCategory(string eventCategory)
	{
		this.eventCategory = eventCategory;
		return this;
	}

	public EventHitBuilder SetEventAction(string eventAction)
	{
		this.eventAction = eventAction;
		return this;
	}

	public EventHitBuilder SetEventLabel(string eventLabel)
	{
		this.eventLabel = eventLabel;
		return this;
	}

	public EventHitBuilder SetEventValue(long eventValue)
	{
		this.eventValue = eventValue;
		return this;
	}
}
