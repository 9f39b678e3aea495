using UnityEngine;

// The four settings and share scripts say `using Debuger;`, so Debuger is a namespace; its
// Debuger class logs through the engine's log.
namespace Debuger
{
	public static class Debuger
	{
		public static void Log(object message)
		{
			Debug.Log(message);
		}
	}
}
