/*
 * Holds one static flag, false at start, shared across the whole program without any instance.
 */
using UnityEngine;

public static class ContainerClass {

	public static bool sessionStarted = false;
		
}
