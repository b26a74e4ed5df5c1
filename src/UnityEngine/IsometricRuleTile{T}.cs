/*
 * Isometric rule tile whose neighbor type is fixed to the type argument T; the override is sealed,
 * so subclasses cannot change it.
 */
using System;

namespace UnityEngine
{
	public class IsometricRuleTile<T> : IsometricRuleTile
	{
		public sealed override Type m_NeighborType
		{
			get
			{
				return typeof(T);
			}
		}
	}
}
