/*
 * Pans the camera across the ground plane using the horizontal and vertical input axes, clamped to
 * the bounds given in Init. Init also enables the component, and the game-ended event disables it
 * so panning stops.
 */
using Game.Gameplay;
using UnityEngine;

public class GameCamera : MonoBehaviour
{
	readonly float cameraSpeed = 30;
	Vector2 minPosition;
	Vector2 maxPosition;
	Camera cam;
	GameManager gameManager;

	/// <summary>
	/// Limits of x/z; Mathf.Clamp needs min ≤ max on each axis.
	/// </summary>
	public void Init(Vector2 min, Vector2 max)
	{
		minPosition = min;
		maxPosition = max;
		enabled = true;
	}

	private void Start()
	{
		cam = GetComponent<Camera>();
		gameManager = FindObjectOfType<GameManager>();
		gameManager.GameEndedEvent += OnGameEnded;
	}

	void OnGameEnded(bool win)
	{
		enabled = false;
	}

	void Update()
	{
		float h = Input.GetAxis("Horizontal");
		float v = Input.GetAxis("Vertical");

		Vector3 pos = transform.position;
		float frameSpeed = cameraSpeed * Time.deltaTime;
		pos.x = Mathf.Clamp(pos.x + h * frameSpeed, minPosition.x, maxPosition.x);
		// The bound's y component limits world z; at 30 units per second and a 0.02 s frame, full
		// input moves the camera 0.6 units.
		pos.z = Mathf.Clamp(pos.z + v * frameSpeed, minPosition.y, maxPosition.y);

		transform.position = pos;
	}

	public Camera Cam => cam;
}
