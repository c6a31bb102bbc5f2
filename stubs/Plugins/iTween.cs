// Stand-in for the iTween tweening plug-in (only what src/ calls): iTween.Hash, MoveTo, MoveBy, ScaleTo,
// ScaleFrom, ShakePosition, ValueTo, EaseType, LoopType. Each call adds an iTweenRunner component to the
// target that tweens over frames in Update with Time.deltaTime and calls "onupdate" / "oncomplete" by
// SendMessage on the target or on "onupdatetarget" / "oncompletetarget".
// Hash keys are case-insensitive; "easetype" takes an EaseType or its name; the default ease is easeOutExpo.
using System;
using System.Collections;
using UnityEngine;

public static class iTween
{
	public enum EaseType
	{
		linear,
		easeOutQuad,
		easeInOutCubic,
		easeInQuint,
		easeOutExpo,
		easeInOutBack,
		easeOutElastic
	}

	public enum LoopType
	{
		none,
		pingPong
	}

	/// <summary>A Hashtable from name/value pairs; names are kept lower-case.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			string key = args[i] as string;
			hash[key != null ? key.ToLowerInvariant() : args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, iTweenRunner.Kind.MoveTo, args);
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, iTweenRunner.Kind.MoveBy, args);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, iTweenRunner.Kind.ScaleTo, args);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	/// <summary>Sets the scale given at once and tweens back to the scale the target has now.</summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		iTweenRunner runner = Launch(target, iTweenRunner.Kind.ScaleFrom, args);
		runner.end = target.transform.localScale;
		runner.start = runner.Axes(runner.end);
		target.transform.localScale = runner.start;
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, iTweenRunner.Kind.ShakePosition, args);
	}

	/// <summary>Tweens the float from "from" to "to", sending each value to "onupdate".</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, iTweenRunner.Kind.ValueTo, args);
	}

	static iTweenRunner Launch(GameObject target, iTweenRunner.Kind kind, Hashtable args)
	{
		iTweenRunner runner = target.AddComponent<iTweenRunner>();
		runner.Setup(kind, args);
		return runner;
	}
}

/// <summary>One running tween of iTween on the object it is added to.</summary>
public class iTweenRunner : MonoBehaviour
{
	internal enum Kind { MoveTo, MoveBy, ScaleTo, ScaleFrom, ShakePosition, ValueTo }

	Kind kind;
	Hashtable args;
	float time = 1f;
	float delay;
	iTween.EaseType easeType = iTween.EaseType.easeOutExpo;
	iTween.LoopType loopType = iTween.LoopType.none;
	bool isLocal;
	bool started;
	bool finished;
	bool reverse;
	float elapsed;
	internal Vector3 start;
	internal Vector3 end;
	float fromValue;
	float toValue;
	float movedSoFar;
	float value;

	internal void Setup(Kind kind, Hashtable args)
	{
		this.kind = kind;
		this.args = args;
		if (args.Contains("time")) time = Convert.ToSingle(args["time"]);
		if (args.Contains("delay")) delay = Convert.ToSingle(args["delay"]);
		if (args.Contains("islocal")) isLocal = (bool)args["islocal"];
		if (args.Contains("looptype")) loopType = (iTween.LoopType)args["looptype"];
		object ease = args["easetype"];
		if (ease is iTween.EaseType) easeType = (iTween.EaseType)ease;
		else if (ease is string) easeType = (iTween.EaseType)Enum.Parse(typeof(iTween.EaseType), (string)ease, true);
	}

	void Update()
	{
		if (finished) return;
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			if (delay > 0f) return;
		}
		if (!started) Begin();

		elapsed += Time.deltaTime;
		// The small margin keeps the sum of frame times from missing the end by a rounding error.
		float percent = elapsed < time - 0.0001f ? elapsed / time : 1f;
		Apply(reverse ? 1f - percent : percent);
		SendUpdate();
		if (percent < 1f) return;

		if (loopType == iTween.LoopType.pingPong)
		{
			reverse = !reverse;
			elapsed = 0f;
			return;
		}
		Stop();
		Send("oncomplete", "oncompletetarget", args.Contains("oncompleteparams"), args["oncompleteparams"]);
	}

	/// <summary>Takes the start values and ends any other tween of the same sort on this object.</summary>
	void Begin()
	{
		started = true;
		foreach (iTweenRunner other in GetComponentsInChildren<iTweenRunner>())
		{
			if (other != this && other.gameObject == gameObject && other.started && !other.finished && other.SameSort(this))
				other.Stop();
		}
		switch (kind)
		{
		case Kind.MoveTo:
			start = isLocal ? transform.localPosition : transform.position;
			end = Axes(start);
			break;
		case Kind.MoveBy:
			end = Axes(Vector3.zero);
			break;
		case Kind.ScaleTo:
			start = transform.localScale;
			end = Axes(start);
			break;
		case Kind.ShakePosition:
			start = isLocal ? transform.localPosition : transform.position;
			end = Axes(Vector3.zero);
			break;
		case Kind.ValueTo:
			fromValue = Convert.ToSingle(args["from"]);
			toValue = Convert.ToSingle(args["to"]);
			break;
		}
	}

	bool SameSort(iTweenRunner other)
	{
		if (kind == Kind.ValueTo || other.kind == Kind.ValueTo)
			return kind == other.kind && Equals(args["onupdate"], other.args["onupdate"]);
		return Group(kind) == Group(other.kind);
	}

	static int Group(Kind kind)
	{
		if (kind == Kind.MoveTo || kind == Kind.MoveBy) return 0;
		if (kind == Kind.ScaleTo || kind == Kind.ScaleFrom) return 1;
		return 2;
	}

	/// <summary>The vector with "scale" if given, else with the "x", "y", "z" given put in place of its own.</summary>
	internal Vector3 Axes(Vector3 v)
	{
		if (args.Contains("scale")) return (Vector3)args["scale"];
		if (args.Contains("x")) v.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) v.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) v.z = Convert.ToSingle(args["z"]);
		return v;
	}

	void Apply(float percent)
	{
		float e = Ease(easeType, percent);
		switch (kind)
		{
		case Kind.MoveTo:
			SetPosition(start + (end - start) * e);
			break;
		case Kind.MoveBy:
			transform.Translate(end * (e - movedSoFar));
			movedSoFar = e;
			break;
		case Kind.ScaleTo:
		case Kind.ScaleFrom:
			transform.localScale = start + (end - start) * e;
			break;
		case Kind.ShakePosition:
			float fade = 1f - percent;
			Vector3 offset = new Vector3(end.x * Shake(), end.y * Shake(), end.z * Shake());
			SetPosition(percent < 1f ? start + offset * fade : start);
			break;
		case Kind.ValueTo:
			value = fromValue + (toValue - fromValue) * e;
			break;
		}
	}

	static float Shake()
	{
		return UnityEngine.Random.value * 2f - 1f;
	}

	void SetPosition(Vector3 p)
	{
		if (isLocal) transform.localPosition = p;
		else transform.position = p;
	}

	void SendUpdate()
	{
		if (kind == Kind.ValueTo) Send("onupdate", "onupdatetarget", true, value);
		else Send("onupdate", "onupdatetarget", args.Contains("onupdateparams"), args["onupdateparams"]);
	}

	void Send(string nameKey, string targetKey, bool withValue, object value)
	{
		string method = args[nameKey] as string;
		if (method == null) return;
		GameObject target = args.Contains(targetKey) ? (GameObject)args[targetKey] : gameObject;
		if (target == null) return;
		if (withValue) target.SendMessage(method, value);
		else target.SendMessage(method);
	}

	/// <summary>Ends the tween where it is (a shake puts the object back) and removes the component.</summary>
	void Stop()
	{
		if (kind == Kind.ShakePosition && started) SetPosition(start);
		finished = true;
		Destroy(this);
	}

	static float Ease(iTween.EaseType type, float t)
	{
		switch (type)
		{
		case iTween.EaseType.easeOutQuad:
			return 1f - (1f - t) * (1f - t);
		case iTween.EaseType.easeInOutCubic:
			return t < 0.5f ? 4f * t * t * t : 1f - MathF.Pow(-2f * t + 2f, 3f) / 2f;
		case iTween.EaseType.easeInQuint:
			return t * t * t * t * t;
		case iTween.EaseType.easeOutExpo:
			return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
		case iTween.EaseType.easeInOutBack:
			const float s = 1.70158f * 1.525f;
			if (t < 0.5f) return (2f * t) * (2f * t) * ((s + 1f) * 2f * t - s) / 2f;
			float u = 2f * t - 2f;
			return (u * u * ((s + 1f) * u + s) + 2f) / 2f;
		case iTween.EaseType.easeOutElastic:
			if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
			return MathF.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
		default:
			return t;
		}
	}
}
