/*
 * Holds Unity helpers: growing a list by cloning its first element, a raycast cast forward and
 * then back, filling a parent with copies of its children, sorting hits by distance, wrapping
 * euler angles and setting a layer on a whole hierarchy. ValuePair and ValueTriple are
 * serializable tuples that also act as comparers by Key, so one instance can be passed to
 * List.Sort.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Default
{
	using Utils;

	namespace Utils
	{
		public static class Utils
		{
			/// <summary>
			/// If index is already in range, the element there is returned. Otherwise elements[0]
			/// is cloned under its own parent until Count passes index, and the last clone is
			/// returned. With Count 2 and index 4, three clones are added and the one at index 4 is
			/// returned. The list needs at least one element.
			/// </summary>
			public static T GetElementOrClone<T>(this List<T> elements, int index) where T : MonoBehaviour
			{
				if (elements.Count > index)
				{
					return elements[index];
				}
				else
				{
					T newElement = null;
					while (elements.Count <= index)
					{
						T original = elements[0];
						newElement = UnityEngine.Object.Instantiate(original, original.transform.parent);
						elements.Add(newElement);
					}
					return newElement;
				}
			}

			public static bool TCPRaycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
			{
				RaycastHit result;
				Vector3 start;
				float dist;
				// The forward ray stops at the first hit, or at maxDistance if nothing is hit.
				// That end point is where the backward ray starts.
				if (Physics.Raycast(origin, direction, out result, maxDistance, layerMask))
				{
					start = result.point;
					dist = result.distance;
				}
				else
				{
					start = origin + direction.normalized * maxDistance;
					dist = maxDistance;
				}
				// This ray runs from the end point back toward origin over the same distance, so
				// hitInfo is the surface nearest that end point. The method returns false if this
				// backward ray hits nothing.
				if (Physics.Raycast(start, direction * -1, out hitInfo, dist, layerMask))
				{
					return true;
				}
				return false;
			}

			/// <summary>
			/// The existing children act as templates, cloned in turn until childCount reaches
			/// count. With children A and B and a count of 5, the clones are A, B, A. Nothing
			/// happens if there are no children or already enough.
			/// </summary>
			public static void GenerateObjects(Transform parent, int count)
			{
				if (parent.childCount < 1)
				{
					return;
				}

				List<GameObject> templates = new List<GameObject>();

				for (int i = 0; i < parent.childCount; i++)
				{
					templates.Add(parent.GetChild(i).gameObject);
				}

				int index = 0;
				while (parent.childCount < count)
				{
					UnityEngine.Object.Instantiate(templates[index], parent);
					index = (index + 1) % templates.Count;
				}
			}

			/// <summary>
			/// Sorts in place in ascending order of distance, repeating passes until a pass makes
			/// no swap.
			/// </summary>
			public static void SortRaycastResult(RaycastHit[] raycastResult)
			{
				bool swaped;
				do
				{
					swaped = false;
					for (int i = 0; i < raycastResult.Length - 1; i++)
					{
						if (raycastResult[i].distance > raycastResult[i + 1].distance)
						{
							RaycastHit temp = raycastResult[i + 1];
							raycastResult[i + 1] = raycastResult[i];
							raycastResult[i] = temp;
							swaped = true;
						}
					}
				} while (swaped);
			}

			/// <summary>
			/// Each axis is shifted by at most one 360, so only inputs within (-540, 540) land in
			/// [-180, 180]. For example, 270 becomes -90 but 600 becomes 240.
			/// </summary>
			public static Vector3 NormolizedAngle(Vector3 angle)
			{
				Vector3 result = angle;

				if (result.x < -180)
				{
					result.x += 360;
				}
				else if (result.x > 180)
				{
					result.x -= 360;
				}

				if (result.y < -180)
				{
					result.y += 360;
				}
				else if (result.y > 180)
				{
					result.y -= 360;
				}

				if (result.z < -180)
				{
					result.z += 360;
				}
				else if (result.z > 180)
				{
					result.z -= 360;
				}

				return result;
			}

			/// <summary>
			/// Recurses through every descendant, not only the direct children.
			/// </summary>
			public static void SetLayer(GameObject gameObject, int layer)
			{
				gameObject.layer = layer;
				for (int i = 0; i < gameObject.transform.childCount; i++)
				{
					SetLayer(gameObject.transform.GetChild(i).gameObject, layer);
				}
			}
		}

		[Serializable]
		public class ValuePair<T, K> : IComparer<ValuePair<int, K>>, IComparer<ValuePair<float, K>>
		{
			public T Key;
			public K Value;

			public ValuePair(T key, K value)
			{
				Key = key;
				Value = value;
			}

			public ValuePair()
			{
				Key = default(T);
				Value = default(K);
			}

			public int Compare(ValuePair<int, K> x, ValuePair<int, K> y)
			{
				return x.Key.CompareTo(y.Key);
			}

			public int Compare(ValuePair<float, K> x, ValuePair<float, K> y)
			{
				return x.Key.CompareTo(y.Key);
			}
		}
		[Serializable]
		public class ValueTriple<T, K, H> : ValuePair<T, K>, IComparer<ValueTriple<float, int, float>>, IComparer<ValueTriple<int, int, float>>
		{
			public H SecondValue;

			public ValueTriple()
			{
				SecondValue = default(H);
			}

			public ValueTriple(T key, K value, H secondValue) : base(key, value)
			{
				SecondValue = secondValue;
			}

			public int Compare(ValueTriple<float, int, float> x, ValueTriple<float, int, float> y)
			{
				return x.Key.CompareTo(y.Key);
			}

			public int Compare(ValueTriple<int, int, float> x, ValueTriple<int, int, float> y)
			{
				return x.Key.CompareTo(y.Key);
			}
		}
	}
}
