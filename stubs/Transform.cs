// Stand-in for UnityEngine's Transform and RectTransform: a local pose (position, rotation, scale)
// under an optional parent, world values computed through the parents, sibling order kept.
// Left-handed, Y up, Z forward, degrees, as in Unity. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint (localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint (value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			get { return parentTransform == null ? localScl : Vector3.Scale (parentTransform.lossyScale, localScl); }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value.x, value.y, value.z); } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler (value.x, value.y, value.z); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		internal Vector3 TransformPoint (Vector3 point)
		{
			Vector3 p = localPos + localRot * Vector3.Scale (localScl, point);
			return parentTransform == null ? p : parentTransform.TransformPoint (p);
		}

		public Vector3 InverseTransformPoint (Vector3 point)
		{
			Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint (point);
			return Vector3.Divide (Quaternion.Inverse (localRot) * (p - localPos), localScl);
		}

		public Transform parent { get { return parentTransform; } set { SetParent (value); } }

		public void SetParent (Transform newParent)
		{
			if (newParent == parentTransform) return;
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			Engine.ChangeActive (gameObject, () => {
				if (parentTransform != null) parentTransform.children.Remove (this);
				parentTransform = newParent;
				if (newParent != null) newParent.children.Add (this);
			});
			position = worldPos;
			rotation = worldRot;
			localScl = newParent == null ? worldScale : Vector3.Divide (worldScale, newParent.lossyScale);
		}

		internal void Detach () { parentTransform = null; }

		public int childCount { get { return children.Count; } }

		public Transform GetChild (int index) { return children[index]; }

		/// <summary>
		/// Only direct children are matched by exact name, unlike Unity, where a name containing
		/// slashes is followed as a path down the hierarchy.
		/// </summary>
		public Transform FindChild (string name) { return children.Find (c => c.name == name); }

		public void Rotate (float xAngle, float yAngle, float zAngle) { localRot = localRot * Quaternion.Euler (xAngle, yAngle, zAngle); }

		public void Rotate (Vector3 eulers) { Rotate (eulers.x, eulers.y, eulers.z); }

		public void LookAt (Transform target) { rotation = Quaternion.LookRotation (target.position - position); }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get; set; }
		public Vector2 sizeDelta { get; set; }
		/// <summary>
		/// The rect is always centred on the pivot, as if the pivot were (0.5, 0.5), and anchors
		/// play no part here, unlike Unity, which places it from the actual pivot.
		/// </summary>
		public Rect rect { get { return new Rect (-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
}
