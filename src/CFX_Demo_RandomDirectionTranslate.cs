/*
 * Moves the object each frame along a direction chosen at start, plus world gravity when enabled.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour
{
	public float speed = 30;
	public Vector3 baseDir = Vector3.zero;
	Vector3 dir;

	public Vector3 axis = Vector3.forward;
	public bool gravity;

	void Start()
	{
		dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f)).normalized;
		// Scaling by axis zeroes excluded components; baseDir is added afterwards, so the length
		// is not kept at one.
		dir.Scale(axis);
		dir += baseDir;
	}
	
	void Update()
	{
		transform.Translate(dir * speed * Time.deltaTime);
		if (gravity)
			transform.Translate(Physics.gravity * Time.deltaTime);
	}
}
