/*
 * Grid coordinate value type. Equals is true only when both x and y match.
 */
namespace Game {
	public struct Node {
		public int x;
		public int y;

		public Node(int x, int y) {
			this.x = x;
			this.y = y;
		}

		public bool Equals(Node other) {
			return x == other.x && y == other.y;
		}
	}

}
