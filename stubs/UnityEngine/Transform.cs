// Stand-in for the Unity engine: the transform hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal virtual void CopyFrom(Transform t)
		{
			localPosition = t.localPosition;
			localRotation = t.localRotation;
			localScale = t.localScale;
		}

		// Setting the parent keeps the local values.
		public Transform parent
		{
			get { return parentValue; }
			// Unity's setter keeps the world position by rewriting the local values; here the
			// world position follows the new parent instead.
			set
			{
				bool was = gameObject.activeInHierarchy;
				SetParentRaw(value);
				bool now = gameObject.activeInHierarchy;
				if (Host.loading > 0 || was == now) return;
				if (now) Host.Activate(gameObject, true);
				else Host.Deactivate(gameObject);
			}
		}

		internal void SetParentRaw(Transform value)
		{
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = value;
			if (value != null) value.children.Add(this);
		}

		public int childCount { get { return children.Count; } }

		// Index-based, as Unity's: a child removed while iterating makes the next one be skipped.
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < children.Count; i++) yield return children[i];
		}

		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }

		public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			var q = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parent == null ? q : parent.TransformPoint(q);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var q = parent == null ? p : parent.InverseTransformPoint(p);
			var r = Quaternion.Inverse(localRotation) * (q - localPosition);
			return new Vector3(Div(r.x, localScale.x), Div(r.y, localScale.y), Div(r.z, localScale.z));
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public void Translate(Vector3 translation) { position += rotation * translation; }
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// A settable field that starts at 100 by 100 from the origin; in Unity rect is read-only
		/// and computed from anchors, pivot and size.
		/// </summary>
		public Rect rect = new Rect(0, 0, 100, 100);

		internal override void CopyFrom(Transform t)
		{
			base.CopyFrom(t);
			if (t is RectTransform r) rect = r.rect;
		}
	}
}
