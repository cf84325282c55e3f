/*
 * Stand-in for the iTween tweening plug-in: ValueTo runs a tween on the target object, sending
 * onupdate with the value moved linearly from "from" to "to" every frame for "time" seconds, then
 * oncomplete once. Linear is the only easetype the game uses.
 */
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	private Hashtable _args;
	private float _elapsed;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		target.AddComponent<iTween>()._args = args;
	}

	private void Update()
	{
		_elapsed += Time.deltaTime;
		float from = Convert.ToSingle(_args["from"]), to = Convert.ToSingle(_args["to"]), time = Convert.ToSingle(_args["time"]);
		bool done = _elapsed >= time;
		gameObject.SendMessage((string)_args["onupdate"], done ? to : from + (to - from) * _elapsed / time);
		if (!done)
			return;
		Destroy(this);
		if (_args.ContainsKey("oncomplete"))
			gameObject.SendMessage((string)_args["oncomplete"]);
	}
}
