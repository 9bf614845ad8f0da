// Stand-in for Unity's Transform and RectTransform; every rotation in this game is about z, so a rotation is one angle.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		float angle;

		internal void CopyLocal(Transform source) {
			localPosition = source.localPosition;
			localScale = source.localScale;
			angle = source.angle;
			if (this is RectTransform r) r.sizeDelta = ((RectTransform)source).sizeDelta;
		}

		internal void Attach(Transform newParent) {
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
		}

		static Vector3 Rotated(Vector3 v, float degrees) {
			double r = degrees * Math.PI / 180.0;
			float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
			return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
		}

		static Vector3 Scaled(Vector3 v, Vector3 s, bool divide) {
			return divide ? new Vector3(v.x / s.x, v.y / s.y, v.z / s.z) : new Vector3(v.x * s.x, v.y * s.y, v.z * s.z);
		}

		public Vector3 TransformPoint(Vector3 local) {
			Vector3 p = localPosition + Rotated(Scaled(local, localScale, false), angle);
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 world) {
			Vector3 p = parentTransform == null ? world : parentTransform.InverseTransformPoint(world);
			return Scaled(Rotated(p - localPosition, -angle), localScale, true);
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		internal float worldAngle { get { return angle + (parentTransform == null ? 0 : parentTransform.worldAngle); } }

		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Scaled(localScale, parentTransform.lossyScale, false); } }

		public Vector3 localEulerAngles {
			get { return new Vector3(0, 0, angle); }
			set { angle = value.z; }
		}

		public Vector3 up {
			get { return Rotated(Vector3.up, worldAngle); }
			set { angle += (float)(Math.Atan2(-value.x, value.y) * 180.0 / Math.PI) - worldAngle; }
		}

		/// <summary>
		/// Rotate ignores x and y in this stub and turns only about z, unlike Unity, which rotates
		/// about all three axes.
		/// </summary>
		public void Rotate(float x, float y, float z) { angle += z; }

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays) {
			Vector3 pos = position, scale = lossyScale;
			float world = worldAngle;
			bool wasActive = gameObject.activeInHierarchy;
			Attach(newParent);
			if (worldPositionStays) {
				angle = world - (newParent == null ? 0 : newParent.worldAngle);
				localScale = newParent == null ? scale : Scaled(scale, newParent.lossyScale, true);
				position = pos;
			}
			if (wasActive != gameObject.activeInHierarchy) Engine.Refresh(gameObject);
		}

		/// <summary>
		/// Find here matches only a direct child's exact name, unlike Unity's Transform.Find, which
		/// also follows a slash-separated path down to deeper descendants.
		/// </summary>
		public Transform Find(string childName) {
			foreach (Transform child in children) if (child.name == childName) return child;
			return null;
		}

		public Transform GetChild(int index) { return children[index]; }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}
}
