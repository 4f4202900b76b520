using UnityEngine;

/// <summary>
/// Turns its object steadily while enabled: m_Speed degrees a second about each local axis.
/// </summary>
public class CCRotate : MonoBehaviour
{
	[SerializeField]
	Vector3 m_Speed = new Vector3(0f, 20f, 0f);

	void Update()
	{
		transform.Rotate(m_Speed * Time.deltaTime);
	}
}
