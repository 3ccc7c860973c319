/*
 * Maps a world point seen by one camera to the world point under the same screen position in
 * another camera. The first Convert keeps the source depth, while the second sets the depth
 * explicitly.
 */
using UnityEngine;

namespace ObdeNix
{
	[System.Serializable]
	public struct SpaceTranslator
	{
		public Camera fromCamera;
		public Camera toCamera;

		public Vector3 Convert(Vector3 sourceSpace)
		{
			// Can't convert, return as-is.
			if (fromCamera == null || toCamera == null)
				return sourceSpace;

			var screenPos = fromCamera.WorldToScreenPoint(sourceSpace);
			return toCamera.ScreenToWorldPoint(screenPos);
		}

		public Vector3 Convert(Vector3 sourceSpace, float screenDepth)
		{
			// Can't convert, return as-is
			if (fromCamera == null || toCamera == null)
				return sourceSpace;

			var screenPos = fromCamera.WorldToScreenPoint(sourceSpace);
			screenPos.z = screenDepth;
			return toCamera.ScreenToWorldPoint(screenPos);
		}
	}
}
