using UnityEngine;

namespace ProGrids2
{
	public static class PGExtensions
	{
		/// <summary>
		/// Compares with ==, so a match is by reference; an empty array returns false.
		/// </summary>
		public static bool Contains(this Transform[] t_arr, Transform t)
		{
			for(int i = 0; i < t_arr.Length; i++)
				if(t_arr[i] == t)
					return true;
			return false;
		}

		/**
		 * Returns the sum of all Vector3 components x + y + z
		 */
		public static float Sum(this Vector3 v)
		{
			return v.x + v.y + v.z;
		}

		/**
		 * Returns true if point is within a Cameras viewport frustum.
		 */
		public static bool InFrustum(this Camera cam, Vector3 point)
		{
			Vector3 vp = cam.WorldToViewportPoint(point);

			// The z check rejects points behind the camera, which can still map into 0..1 on x and
			// y.
			return vp.x >= 0f && vp.x <= 1f && vp.y >= 0f && vp.y <= 1f && vp.z >= 0f;
		}
	}
}
