using System;
using System.Collections.Generic;

namespace Game.Gameplay
{
	/// <summary>
	/// Grid of blocked cells with an A* search that steps to the four side neighbours.
	/// </summary>
	public class PathFinder
	{
		private bool[,] grid;
		private int width;
		private int height;

		/// <summary>
		/// Replaces the grid with one of free cells of the given size.
		/// </summary>
		public void Init(int width, int height)
		{
			this.width = width;
			this.height = height;
			grid = new bool[width, height];
		}

		/// <summary>
		/// Cells outside the grid are ignored.
		/// </summary>
		public void SetGrid(int x, int y, bool blocked)
		{
			if (!OutsideBound(x, y))
				grid[x, y] = blocked;
		}

		/// <summary>
		/// True where the cell is blocked; a cell outside the grid counts as blocked.
		/// </summary>
		public bool GetGridValue(int x, int y) => OutsideBound(x, y) || grid[x, y];

		public bool OutsideBound(int x, int y) => x < 0 || y < 0 || x >= width || y >= height;

		/// <summary>
		/// Shortest path over free cells from start to end, both included. A blocked start or end,
		/// or an end no free path reaches, gives an empty array.
		/// </summary>
		public Node[] GetPath(Node start, Node end)
		{
			if (GetGridValue(start.x, start.y) || GetGridValue(end.x, end.y))
				return new Node[0];

			Position goal = new Position(end.x, end.y);
			List<Position> open = new List<Position> { new Position(start.x, start.y) { Cost = Distance(start, end) } };
			bool[,] closed = new bool[width, height];

			while (open.Count > 0)
			{
				Position current = open[0];
				foreach (Position position in open)
					if (position.TotalCost < current.TotalCost)
						current = position;
				open.Remove(current);

				if (current.Equals(goal))
				{
					List<Node> path = new List<Node>();
					for (; current != null; current = current.Previous)
						path.Add(current.Node);
					path.Reverse();
					return path.ToArray();
				}

				closed[current.PositionX, current.PositionY] = true;
				foreach (Node node in GetNeigbours(current.Node))
				{
					if (closed[node.x, node.y])
						continue;

					Position next = new Position(node.x, node.y) { TraversalCount = current.TraversalCount + 1, Cost = Distance(node, end), Previous = current };
					Position known = open.Find(position => position.Equals(next));
					if (known == null)
						open.Add(next);
					else if (next.TraversalCount < known.TraversalCount)
					{
						known.TraversalCount = next.TraversalCount;
						known.Previous = current;
					}
				}
			}

			return new Node[0];
		}

		/// <summary>
		/// The free side neighbours inside the grid.
		/// </summary>
		public Node[] GetNeigbours(Node node)
		{
			Node[] sides = { new Node(node.x + 1, node.y), new Node(node.x - 1, node.y), new Node(node.x, node.y + 1), new Node(node.x, node.y - 1) };
			List<Node> neighbours = new List<Node>();
			foreach (Node side in sides)
				if (!GetGridValue(side.x, side.y))
					neighbours.Add(side);
			return neighbours.ToArray();
		}

		/// <summary>
		/// Steps between two cells on the grid, |dx| + |dy|.
		/// </summary>
		public int Distance(Node a, Node b) => Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y);
	}
}
