using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset scene: no objects, no invokes, time 0, empty saves, and the
/// game's shared state loaded again from those empty saves.
/// </summary>
public abstract class TestScene
{
	protected TestScene ()
	{
		Engine.Reset ();
		IngameUI.ResetGameObject.Clear ();
		IngameUI.Acc = Vector3.zero;
		GlobalVariables.Load ();
	}
}
