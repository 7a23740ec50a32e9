// Stand-in for UnityEngine.Audio.AudioMixer: keeps the exposed parameters set with SetFloat so they
// can be read back with GetFloat; no sound is mixed. The public constructor is for the host's part
// (in Unity a mixer is an asset).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> parameters = new Dictionary<string, float> ();

		public AudioMixer () { }

		public bool SetFloat (string name, float value)
		{
			parameters[name] = value;
			return true;
		}

		public bool GetFloat (string name, out float value) { return parameters.TryGetValue (name, out value); }
	}
}
