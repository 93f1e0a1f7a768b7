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
	}
}
