using Game.Gameplay;
using UnityEngine;

public class GameCamera : MonoBehaviour
{
	readonly float cameraSpeed = 30;
	Vector2 limitPosition1;
	Vector2 limitPosition2;
	Camera cam;
	GameManager gameManager;

	/// <summary>
	/// v1 holds the minimum x/z and v2 the maximum; Mathf.Clamp needs min ≤ max on each axis.
	/// </summary>
	public void Init(Vector2 v1, Vector2 v2)
	{
		limitPosition1 = v1;
		limitPosition2 = v2;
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
		// Disabling stops Update, so the camera can no longer be moved after the game ends.
		enabled = false;
	}

	void Update()
	{
		float h = Input.GetAxis("Horizontal");
		float v = Input.GetAxis("Vertical");

		Vector3 pos = transform.position;
		// Scaled by deltaTime, so the speed is 30 world units per second at full axis input,
		// whatever the frame rate.
		float frameSpeed = cameraSpeed * Time.deltaTime;
		pos.x = Mathf.Clamp(pos.x + h * frameSpeed, limitPosition1.x, limitPosition2.x);
		pos.z = Mathf.Clamp(pos.z + v * frameSpeed, limitPosition1.y, limitPosition2.y);

		transform.position = pos;
	}

	public Camera Cam => cam;
}
