/*
 * Extension methods that search below a Transform by predicate, by name or by component type. None
 * of them test the starting transform itself. findFirstChild and findChildren go depth first: each
 * child, then its subtree, before the next sibling. findComponentInChildren checks every direct
 * child before descending into any of them. The name-based overload combines a findFirstChild
 * search with a GetComponent on the match.
 */
using System;
using System.Collections.Generic;


namespace evrovel.unity
{
	//------------------------------------------------------------------------------------------------------
	// evrovel unity utility
	//------------------------------------------------------------------------------------------------------
	using UnityEngine;


	public static class TransformExtensions
	{
		/// <summary>
		/// With separate false only direct children are tested. With true, the recursion, which
		/// always uses the default true, covers the whole subtree.
		/// </summary>
		public static Transform findFirstChild(this Transform transform, Func<Transform, bool> cond, bool separate = true)
		{
			var n = transform.childCount;
			for (int i = 0; i < n; i++) {
				var child = transform.GetChild(i);
				if (cond(child)) {
					return child;
				}
				if (separate) {
					var subResult = child.findFirstChild(cond);
					if (subResult != null) {
						return subResult;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns every match in depth-first order, or an empty array when none match; nested
		/// same-named transforms are all included.
		/// </summary>
		public static Transform[] findChildren(this Transform parent, string name, bool isDeepSearch = true) {
			var n = parent.childCount;
			var childList = new List<Transform>();
			for (int i = 0; i < n; i++) {
				var child = parent.GetChild(i);
				if (child.name == name) {
					childList.Add(child);
				}
				// Leaves are skipped to avoid a recursive call that would only return an empty
				// array.
				if (isDeepSearch && child.childCount > 0) {
					childList.AddRange(findChildren(child, name));
				}
			}
			return childList.ToArray();
		}

		public static bool hasComponent<T>(this Transform transform) where T : Component {
			return transform.GetComponent<T>() != null;
		}
	}

	public static class ComponentExtensions
	{
		/// <summary>
		/// Unlike the Type overload, this one does not check component for null.
		/// </summary>
		public static T findComponentInChildren<T>(this Component component, bool isDeepSearch = false) where T : Component
		{
			var transform = component.transform;
			var childNum = transform.childCount;

			for (int i = 0; i < childNum; i++) {
				var childTransform = transform.GetChild(i);
				var childComponent = childTransform.GetComponent<T>();
				if (childComponent != null) {
					return childComponent;
				}
			}
			if (!isDeepSearch) {
				return null;
			}
			// The second pass runs only after no direct child matched, so a component on child B
			// wins over one on a grandchild under child A.
			for (int i = 0; i < childNum; i++) {
				var childTransform = transform.GetChild(i);
				var childComponent = findComponentInChildren<T>(childTransform, true);
				if (childComponent != null) {
					return childComponent;
				}
			}
			return null;
		}

		public static Object findComponentInChildren(this Component component, Type type, bool isDeepSearch = false)
		{
			if (component == null) {
				return null;
			}
			var transform = component.transform;
			var childNum = transform.childCount;

			for (int i = 0; i < childNum; i++) {
				var childTransform = transform.GetChild(i);
				var childComponent = childTransform.GetComponent(type);
				if (childComponent != null) {
					return childComponent;
				}
			}
			if (!isDeepSearch) {
				return null;
			}
			for (int i = 0; i < childNum; i++) {
				var childTransform = transform.GetChild(i);
				var childComponent = findComponentInChildren(childTransform, type, true);
				if (childComponent != null) {
					return childComponent;
				}
			}
			return null;
		}

	
		/// <summary>
		/// Takes the first descendant, at any depth, whose name matches, and returns its T or null.
		/// A named match without a T stops the search there.
		/// </summary>
		public static T findComponentInChildren<T>(this Component component, string name, bool isDeepSearch = false) where T : Component
		{
			var v = name;
            var childTrans = component.transform.findFirstChild(t => t.name == v);
			if (childTrans == null) {
				return null;
			}
			return childTrans.GetComponent<T>();
		}
	}
}
