/*
 * Empty Unity component whose Start and Update hooks do nothing.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class BagTest : MonoBehaviour
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Start()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
	}
}
