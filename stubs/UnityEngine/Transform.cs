// Stand-in for the Unity engine: Transform, an object's place in the hierarchy and its local pose
// (position, rotation, scale), with the world pose worked out through its parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform()
		{
		}

		public Vector3 localPosition { get; set; } = Vector3.zero;
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		// Setting the parent keeps the world pose; an object moved under an inactive parent (or out
		// of one) gets OnDisable (or OnEnable).
		public Transform parent
		{
			get { return parentValue; }
			set
			{
				if(ReferenceEquals(value, parentValue))
				{
					return;
				}
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = LossyScale();
				bool wasActive = gameObject.activeInHierarchy;
				if(parentValue != null)
				{
					parentValue.children.Remove(this);
				}
				parentValue = value;
				if(value != null)
				{
					value.children.Add(this);
					Vector3 s = value.LossyScale();
					worldScale = new Vector3(worldScale.x / s.x, worldScale.y / s.y, worldScale.z / s.z);
				}
				position = worldPosition;
				rotation = worldRotation;
				localScale = worldScale;
				if(wasActive != gameObject.activeInHierarchy)
				{
					gameObject.ActiveChanged(!wasActive);
				}
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		// The child of that name, or a path of names below this one ("A/B"); inactive ones too.
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach(string part in name.Split('/'))
			{
				Transform next = null;
				foreach(Transform child in t.children)
				{
					if(child.name == part)
					{
						next = child;
						break;
					}
				}
				if(next == null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		// The children as they were when the loop began.
		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		// The scales multiplied up the hierarchy (exact when rotations keep the axes).
		internal Vector3 LossyScale()
		{
			return parentValue == null ? localScale : Vector3.Scale(parentValue.LossyScale(), localScale);
		}

		public Vector3 up { get { return rotation * Vector3.up; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return parentValue == null ? local : parentValue.localToWorldMatrix * local;
			}
		}

		// A point in this object's space to world space.
		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localRotation * Vector3.Scale(localScale, point) + localPosition;
			return parentValue == null ? p : parentValue.TransformPoint(p);
		}

		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentValue == null ? point : parentValue.InverseTransformPoint(point);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}
	}
}
