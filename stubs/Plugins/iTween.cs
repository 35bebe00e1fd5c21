// Stand-in for the iTween tweening plug-in: not the plug-in itself; only the members the game's scripts call
// (Hash, ValueTo, Stop, EaseType). A ValueTo adds an iTween component to the target that eases a float or a
// Vector3 from "from" to "to" over "time" seconds of scaled time (Time.deltaTime), hands every step to the
// "onupdate" delegate, then sends the "oncomplete" method name to the target and removes itself.
// The easing curves are the standard ones (Penner's equations); the in-out forms are built from the in form.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// Every standard curve, since the scenes may set any of them in EaseType fields.
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic,
	}

	// The tweens not yet finished or stopped, so Stop finds those of an object.
	static readonly List<iTween> running = new List<iTween>();

	float fromF, toF;
	Vector3 fromV, toV;
	bool isVector;
	float time, elapsed;
	EaseType ease = EaseType.easeOutExpo;
	Delegate onUpdate;
	string onComplete;
	bool done;

	/// Pairs of key and value into a table; keys are matched without regard to case ("easeType", "easetype").
	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0)
			throw new ArgumentException("iTween.Hash needs pairs of key and value");
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i < args.Length; i += 2)
			table[(string)args[i]] = args[i + 1];
		return table;
	}

	/// Tweens a value (int, float or Vector3) on target: "from", "to", "time", "easeType", "onupdate"
	/// (Action<float>, Action<int> or Action<Vector3>), "oncomplete" (a method name sent to target).
	public static void ValueTo(GameObject target, Hashtable args)
	{
		if (target == null)
			throw new ArgumentNullException(nameof(target));
		if (!args.ContainsKey("from") || !args.ContainsKey("to"))
			throw new ArgumentException("iTween.ValueTo needs \"from\" and \"to\"");
		iTween tween = target.AddComponent<iTween>();
		object from = args["from"], to = args["to"];
		if (from is Vector3 || to is Vector3)
		{
			tween.isVector = true;
			tween.fromV = (Vector3)from;
			tween.toV = (Vector3)to;
		}
		else
		{
			tween.fromF = Convert.ToSingle(from);
			tween.toF = Convert.ToSingle(to);
		}
		tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		if (args.ContainsKey("easeType"))
			tween.ease = (EaseType)args["easeType"];
		tween.onUpdate = args["onupdate"] as Delegate;
		tween.onComplete = args["oncomplete"] as string;
		running.Add(tween);
	}

	/// Stops every tween of target at once, without its updates or completion.
	public static void Stop(GameObject target)
	{
		for (int i = running.Count - 1; i >= 0; i--)
		{
			iTween tween = running[i];
			if (tween == null || tween.done)
			{
				running.RemoveAt(i);
				continue;
			}
			if (tween.gameObject == target)
			{
				tween.Finish();
				Destroy(tween);
			}
		}
	}

	void Update()
	{
		if (done)
			return;
		elapsed += Time.deltaTime;
		float t = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
		if (t >= 1f)
		{
			// The last step lands exactly on "to".
			Apply(1f, true);
			Finish();
			Destroy(this);
			if (!string.IsNullOrEmpty(onComplete))
				gameObject.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
			return;
		}
		Apply(Evaluate(ease, t), false);
	}

	void OnDestroy()
	{
		running.Remove(this);
	}

	void Finish()
	{
		done = true;
		running.Remove(this);
	}

	void Apply(float k, bool end)
	{
		if (onUpdate == null)
			return;
		if (isVector)
		{
			Vector3 v = end ? toV : fromV + (toV - fromV) * k;
			((Action<Vector3>)onUpdate)(v);
			return;
		}
		float f = end ? toF : fromF + (toF - fromF) * k;
		if (onUpdate is Action<float> af)
			af(f);
		else if (onUpdate is Action<int> ai)
			ai((int)Math.Round(f));
		else
			throw new ArgumentException("iTween stand-in: onupdate of type " + onUpdate.GetType() + " is not handled");
	}

	/// The share of the way from "from" to "to" at time t (0..1) for a curve; may leave 0..1 (back, elastic, spring).
	static float Evaluate(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.linear: return t;
			case EaseType.spring:
				return (float)((Math.Sin(t * Math.PI * (0.2 + 2.5 * t * t * t)) * Math.Pow(1 - t, 2.2) + t) * (1 + 1.2 * (1 - t)));
		}
		int family = (int)ease / 3 * 3;
		if (ease >= EaseType.easeInBounce)
			family = (int)ease - ((int)ease - (int)EaseType.easeInBounce) % 3;
		int form = (int)ease - family;   // 0 in, 1 out, 2 in-out
		Func<double, double> easeIn = In((EaseType)family);
		double x = t;
		switch (form)
		{
			case 0: return (float)easeIn(x);
			case 1: return (float)(1 - easeIn(1 - x));
			default: return (float)(x < 0.5 ? easeIn(2 * x) / 2 : 1 - easeIn(2 - 2 * x) / 2);
		}
	}

	// The "in" form of each family.
	static Func<double, double> In(EaseType family)
	{
		switch (family)
		{
			case EaseType.easeInQuad: return x => x * x;
			case EaseType.easeInCubic: return x => x * x * x;
			case EaseType.easeInQuart: return x => x * x * x * x;
			case EaseType.easeInQuint: return x => x * x * x * x * x;
			case EaseType.easeInSine: return x => 1 - Math.Cos(x * Math.PI / 2);
			case EaseType.easeInExpo: return x => x == 0 ? 0 : Math.Pow(2, 10 * (x - 1));
			case EaseType.easeInCirc: return x => 1 - Math.Sqrt(1 - x * x);
			case EaseType.easeInBounce: return x => 1 - BounceOut(1 - x);
			case EaseType.easeInBack: return x => x * x * (2.70158 * x - 1.70158);
			case EaseType.easeInElastic:
				return x => x == 0 || x == 1 ? x : -Math.Pow(2, 10 * x - 10) * Math.Sin((x * 10 - 10.75) * (2 * Math.PI / 3));
		}
		throw new ArgumentException("iTween stand-in: no curve " + family);
	}

	static double BounceOut(double x)
	{
		const double n = 7.5625, d = 2.75;
		if (x < 1 / d) return n * x * x;
		if (x < 2 / d) { x -= 1.5 / d; return n * x * x + 0.75; }
		if (x < 2.5 / d) { x -= 2.25 / d; return n * x * x + 0.9375; }
		x -= 2.625 / d;
		return n * x * x + 0.984375;
	}
}
