// Stand-in for the Unity engine: the host's part, which runs the scene one frame at a time in
// Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

public static class Engine {
	internal const float step = 0.02f;
	internal class Coroutine { public MonoBehaviour owner; public string name; public IEnumerator routine; public float due; }
	internal static List<Coroutine> coroutines = new List<Coroutine>();
	static int frames;

	/* One frame of 0.02 s: Awake, Start, FixedUpdate, the physics step, Update, due coroutines,
	   OnGUI, on the enabled scripts of active objects */
	public static void Frame() {
		Time.time = ++frames * step;
		Each("Awake", b => !b.woken && (b.woken = true));
		Each("Start", b => !b.started && (b.started = true));
		Each("FixedUpdate", b => b.started);
		Physics.Step();
		Each("Update", b => b.started);
		foreach (Coroutine c in coroutines.ToArray())
			if (c.due <= Time.time && c.owner.gameObject.active && coroutines.Contains(c)) {
				coroutines.Remove(c);
				Resume(c);
			}
		Each("OnGUI", b => b.started);
	}

	static void Each(string method, Func<MonoBehaviour, bool> due) {
		foreach (MonoBehaviour b in Object.FindObjectsOfType(typeof(MonoBehaviour)))
			if (b.enabled && b.gameObject.active && !b.gameObject.destroyed && due(b))
				b.Call(method, null);
	}

	/* Runs a coroutine to its next yield and keeps it until the time it waits for */
	internal static void Resume(Coroutine c) {
		if (c.routine == null || !c.routine.MoveNext())
			return;
		WaitForSeconds wait = c.routine.Current as WaitForSeconds;
		c.due = Time.time + (wait != null ? wait.seconds : 0);
		coroutines.Add(c);
	}
}

}
