/*
 * Returns Physics.RaycastAll's hits sorted in place by ascending distance, so the nearest hit
 * comes first.
 */
using UnityEngine;
using System;

public static class Utils
{
	/// <summary>
	/// Physics.RaycastAll sorted nearest first.
	/// </summary>
	public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
	{
		RaycastHit[] hits = Physics.RaycastAll(origin, direction, distance);
		Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
		return hits;
	}
}
