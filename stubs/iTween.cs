// Stand-in for the iTween tween library: MoveBy moves the object by the hash's x, y and z at once,
// with no easing over time.
using System;
using System.Collections;
using UnityEngine;

public class iTween
{
	public enum LoopType { none }
	public enum EaseType { easeOutQuad }

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Func<string, float> by = key => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0;
		target.transform.position += new Vector3(by("x"), by("y"), by("z"));
	}
}
