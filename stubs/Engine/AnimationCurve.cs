// Stand-in for Unity's AnimationCurve and Keyframe: not the engine; only the members the game's scripts call.
// Evaluate is linear between keys and holds the end values outside them.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] _keys;

		public AnimationCurve(params Keyframe[] keys) { _keys = keys; }

		public float Evaluate(float time)
		{
			if (_keys.Length == 0) return 0f;
			if (time <= _keys[0].time) return _keys[0].value;
			var last = _keys[_keys.Length - 1];
			if (time >= last.time) return last.value;
			for (int i = 1; i < _keys.Length; i++)
			{
				var a = _keys[i - 1];
				var b = _keys[i];
				if (time <= b.time)
				{
					float span = b.time - a.time;
					return span <= 0f ? b.value : a.value + (b.value - a.value) * ((time - a.time) / span);
				}
			}
			return last.value;
		}
	}
}
