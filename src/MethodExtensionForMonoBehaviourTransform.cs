using UnityEngine;

namespace cyberio
{
	public static class MethodExtensionForMonoBehaviourTransform {
		/// <summary>
		/// Gets or add a component. Usage example:
		/// BoxCollider boxCollider = transform.GetOrAddComponent<BoxCollider>();
		/// </summary>
		public static T GetOrAddComponent<T>(this Component child) where T: Component {
			// Returns the existing component if there is one. A new component is added only when
			// the GameObject has none.
			T result = child.GetComponent<T>();
			if (result == null) {
				result = child.gameObject.AddComponent<T>();
			}
			return result;
		}
	}
}
