/*
 * Plain holder pairing a firing velocity with an audio volume.
 */
using UnityEngine;

public class ChakramFiringInfo {
	public Vector3 Velocity;
	public float Volume;
}
