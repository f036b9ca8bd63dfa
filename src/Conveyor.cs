using UnityEngine;

// A conveyor belt; BoxSpawn keeps its speed in step with the boxes.
public class Conveyor : MonoBehaviour {
	public int speed = 10;
}
