using System.Collections.Generic;
using UnityEngine;

namespace DALTETEC.Core
{
	/// <summary>
	/// A list of (object, method name) targets; Send calls the named method on each live target.
	/// </summary>
	public class MessageSignal
	{
		private struct Target
		{
			public GameObject gameObject;
			public string methodName;
		}

		private readonly List<Target> targets = new List<Target>();

		public void AddTarget(GameObject target, string methodName)
		{
			targets.Add(new Target { gameObject = target, methodName = methodName });
		}

		public void RemoveTarget(GameObject target)
		{
			targets.RemoveAll(t => t.gameObject == target);
		}

		public void RemoveAllTargets()
		{
			targets.Clear();
		}

		public void Send(object sender)
		{
			// A copy, so receivers may add or remove targets while the signal is sent.
			foreach (Target t in targets.ToArray())
			{
				if (t.gameObject != null)
					t.gameObject.SendMessage(t.methodName, sender, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
