/*
 * Static helpers for locating components: sphere queries around a point, filters over collider
 * arrays, and walks up the hierarchy. FindExplosionVictims builds on the sphere queries and then
 * drops candidates that a ray fails on. The FindOnUnit family searches beneath the object that
 * GetRootOfGameObject finds directly under an ObjectHolder-tagged parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Searcher
{
	public static T[] FindAllTInsideSphere<T>(Vector3 explosionPoint, float radius, float maxDistance) where T : Component
	{
		// WhereCast uses OfType, so this keeps colliders that are themselves a T rather than
		// looking up T on their GameObjects.
		return Physics.OverlapSphere(explosionPoint, radius).WhereCast<Collider, T>().ToArray();
	}

	public static U[] FindAllTInsideSphereAsU<T, U>(Vector3 explosionPoint, float radius, float maxDistance)
		where T : Component
		where U : Component
	{
		return Physics.OverlapSphere(explosionPoint, radius)
			.Where(HasComponent<T, U>)
			.WhereCast<Collider, U>()
			.ToArray();
	}

	public static T[] FindExplosionVictims<T>(Vector3 explosionPoint, float radius, float maxDistance) where T : MonoBehaviour
	{
		var possibleColliders = FindAllTInsideSphereAsU<T, Collider>(explosionPoint, radius, maxDistance).ToList();
		var ray = new Ray(explosionPoint, Vector3.zero);
		// i only advances when a candidate is kept, because RemoveAt shifts the next entry into
		// slot i.
		for (int i=0; i < possibleColliders.Count; )
		{
			var possibleCollider = possibleColliders[i];
			ray.direction = possibleCollider.bounds.center - explosionPoint;
			Debug.DrawRay(ray.origin, ray.direction, Color.red);
			RaycastHit hit;
			// With no length given the ray is unlimited. A hit keeps the candidate, and no hit
			// removes it.
			if (Physics.Raycast(ray, out hit))
				++i;
			else
				possibleColliders.RemoveAt(i);
		}
		return possibleColliders.Select(c => c.GetComponent<T>()).ToArray();
	}

	private static bool HasComponent<T, U>(Collider c) where T : Component where U : Component
	{
		return c.GetComponent<T>() != null;
	}

	public static IEnumerable<TT> WhereCast<T, TT>(this IEnumerable<T> source) where T : Component where TT : Component
	{
		// An array source is used as it is; anything else is materialised once so Count and OfType
		// do not enumerate it twice.
		var sourceArray = source as T[] ?? source.ToArray();
		var fromInputList = new List<TT>(sourceArray.Count());
		fromInputList.AddRange(sourceArray.OfType<TT>());
		return fromInputList;
	}

	public static Transform GetRootOfGameObject(Transform current)
	{
		// Example: starting from Wheel in Holder > Car > Wheel, with Holder tagged ObjectHolder,
		// this returns Car. With no such tag it returns the topmost ancestor.
		while ((current.parent != null) && (current.parent.tag != "ObjectHolder"))
		{
			current = current.parent;
		}
		return current;
	}
	public static T FindOnUnit<T>(Transform t) where T : Component
	{
		return GetRootOfGameObject(t).GetComponentInChildren<T>();
	}

	public static T FindOnUnit<T>(Transform t, string exceptionMessage) where T : Component
	{
		var cClosestOne = GetRootOfGameObject(t).GetComponentInChildren<T>();
		if (cClosestOne == null)
			throw new Exception(exceptionMessage);
		return cClosestOne;
	}

	public static bool GetFirstItemOfType<T>(Collider[] colliders, out T t) where T : Component
	{
		foreach (var collider in colliders)
		{
			t = collider.GetComponent<T>();
			if (t != null)
				return true;
		}
		t = null;
		return false;
	}

	public static bool GetClosestItemOfType<T>(Collider[] colliders, Vector3 midPoint, out T t) where T : Component
	{
		float closestDistance = float.PositiveInfinity;
		t = null;
		foreach (var collider in colliders)
		{
			var cExp = collider.GetComponent<T>();
			if (cExp == null)
				continue;
			var distance = Vector3.Distance(midPoint, collider.transform.position);
			// Strict less-than keeps the earlier collider when distances are equal. An empty or
			// unmatched array leaves t null and returns false.
			if (distance < closestDistance)
			{
				closestDistance = distance;
				t = cExp;
			}
		}
		return t != null;
	}

	public static T[] FindAllOnUnit<T>(Transform t) where T : Component
	{
		return GetRootOfGameObject(t).GetComponentsInChildren<T>();
	}

	public static Transform FindUp<T>(Transform transform) where T : Component
	{
		// The search starts at the parent, not at the transform itself. If no ancestor has T, the
		// topmost ancestor is returned, and a parentless transform returns itself.
		var anUp = transform;
		while (anUp.parent != null)
		{
			anUp = anUp.parent;
			if (anUp.GetComponent<T>() != null)
				break;
		}
		return anUp;
	}
}
