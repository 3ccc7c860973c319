/*
 * Wraps an integer hash. Equality, both operators and the hash code all use only m_HashID, and
 * Equals returns false for any object that is not a NameHash.
 */
using System;

namespace ObdeNix
{
	[Serializable]
	public struct NameHash
	{
		public int m_HashID;

		public static bool operator != (NameHash a, NameHash b)
		{
			return a.m_HashID != b.m_HashID;
		}

		public static bool operator == (NameHash a, NameHash b)
		{
			return a.m_HashID == b.m_HashID;
		}

		public override bool Equals (object obj)
		{
			if (obj is NameHash)
				return ((NameHash)obj).m_HashID == this.m_HashID;
			return false;
		}

		public override int GetHashCode ()
		{
			return m_HashID.GetHashCode ();
		}
	}
}
