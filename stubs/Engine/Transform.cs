// Stand-in for Unity's Transform and RectTransform: not the engine; only the members the game's scripts call.
// Position, rotation and scale are kept local and composed through the parent chain.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 _localPosition = Vector3.zero;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		protected internal Transform() { }

		// Moves this transform's place, values and children to a new one (AddComponent<RectTransform>).
		internal void MoveTo(Transform t)
		{
			t._localPosition = _localPosition; t._localRotation = _localRotation; t._localScale = _localScale;
			t._parent = _parent;
			if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = t;
			foreach (var c in children) { c._parent = t; t.children.Add(c); }
			children.Clear();
			_parent = null;
			_go.AttachTransform(t);
			destroyed = true;
		}

		public Transform parent
		{
			get => _parent;
			set => SetParent(value, true);
		}

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, null) || p.destroyed) p = null;
			if (ReferenceEquals(p, _parent)) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				if (p == null) _localScale = ws;
				else
				{
					Vector3 ps = p.lossyScale;
					_localScale = new Vector3(ps.x != 0 ? ws.x / ps.x : 0, ps.y != 0 ? ws.y / ps.y : 0, ps.z != 0 ? ws.z / ps.z : 0);
				}
			}
			Lifecycle.Refresh(_go);
		}

		public int childCount => children.Count;
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, unlike Unity,
		/// which throws a UnityException for a transform child out of bounds.
		/// </summary>
		public Transform GetChild(int index) => children[index];
		// A descendant by path "a/b" (Host.Find uses it).
		internal Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		// ---- local values ----
		public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
		public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
		public Vector3 localScale { get => _localScale; set => _localScale = value; }
		public Vector3 localEulerAngles { set => _localRotation = Quaternion.Euler(value); }

		// ---- world values through the parent chain ----
		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var m = Matrix4x4.TRS(_localPosition, _localRotation, _localScale);
				return _parent == null ? m : _parent.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

		public Vector3 position
		{
			get => _parent == null ? _localPosition : _parent.localToWorldMatrix.MultiplyPoint(_localPosition);
			set => _localPosition = _parent == null ? value : _parent.worldToLocalMatrix.MultiplyPoint(value);
		}
		public Quaternion rotation
		{
			get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
			set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

		public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint(p);
	}

	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }

		internal Vector2 _anchorMin = new Vector2(0.5f, 0.5f), _anchorMax = new Vector2(0.5f, 0.5f);
		internal Vector2 _sizeDelta = new Vector2(100, 100), _pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMin { get => _anchorMin; set => _anchorMin = value; }
		public Vector2 anchorMax { get => _anchorMax; set => _anchorMax = value; }
		public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }

		// The local x and y (anchors are not laid out).
		public Vector2 anchoredPosition
		{
			get => new Vector2(_localPosition.x, _localPosition.y);
			set => _localPosition = new Vector3(value.x, value.y, _localPosition.z);
		}

		Vector2 ParentSize => _parent is RectTransform p ? p.rect.size : Vector2.zero;

		// The size: sizeDelta plus the part of the parent's size the anchors span; placed by the pivot.
		public Rect rect
		{
			get
			{
				Vector2 ps = ParentSize;
				float w = _sizeDelta.x + ps.x * (_anchorMax.x - _anchorMin.x);
				float h = _sizeDelta.y + ps.y * (_anchorMax.y - _anchorMin.y);
				return new Rect(-_pivot.x * w, -_pivot.y * h, w, h);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Vector2 ps = ParentSize;
			if (axis == Axis.Horizontal) _sizeDelta.x = size - ps.x * (_anchorMax.x - _anchorMin.x);
			else _sizeDelta.y = size - ps.y * (_anchorMax.y - _anchorMin.y);
		}
	}
}
