/*
 * Mutable grid cell with a traversal count, a cost and a link to the previous position, so a chain
 * of positions can be followed back. TotalCost is the sum of the count and the cost. Equals
 * compares only the coordinates and ignores both costs.
 */
using UnityEngine;

namespace Game
{
	class Position
	{
		public int PositionX;
		public int PositionY;
		public int TraversalCount;
		public int Cost;
		public Position Previous;

		public Position(int x, int y)
		{
			PositionX = x;
			PositionY = y;
		}

		public int TotalCost
		{
			get { return TraversalCount + Cost; }
		}

		public bool Equals(Position position)
		{
			if (position.PositionX == PositionX && position.PositionY == PositionY)
				return true;

			return false;
		}

		/// <summary>
		/// This returns a new Node with the same coordinates each time it is read.
		/// </summary>
		public Node Node
		{
			get { return new Node(PositionX, PositionY); }
		}
	}
}
