using UnityEngine;

namespace Game
{
	/// <summary>
	/// Put on a collider below a DestroyableObject so hits on it reach that object.
	/// </summary>
	public class DestroyableObjectCollider : MonoBehaviour
	{
		private DestroyableObject destroyableObject;

		/// <summary>
		/// Looked up on first use, since the object above may be added after this collider.
		/// </summary>
		public DestroyableObject Object
		{
			get
			{
				if (destroyableObject == null)
				{
					destroyableObject = GetComponentInParent<DestroyableObject>();
				}

				return destroyableObject;
			}
		}

		/// <summary>
		/// The destroyable object a collider belongs to: on the collider itself, or through a
		/// DestroyableObjectCollider on it; null for anything else.
		/// </summary>
		public static DestroyableObject Find(Collider collider)
		{
			DestroyableObject target = collider.GetComponent<DestroyableObject>();
			if (target == null)
			{
				DestroyableObjectCollider objectCollider = collider.GetComponent<DestroyableObjectCollider>();
				if (objectCollider != null)
				{
					target = objectCollider.Object;
				}
			}

			return target;
		}
	}
}
