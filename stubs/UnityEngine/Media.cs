// Stand-in for Unity's sound, animation, rendering and UI components: what they would play or
// show is written to the engine's log; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		/// <summary>
		/// Only the name and length are kept: channels and stream are ignored and no sample data
		/// exists, unlike Unity's clip.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		float _startTime = float.NegativeInfinity;

		/// <summary>For the clip's length after Play, or from Play on while loop is set.</summary>
		public bool isPlaying => loop ? _startTime > float.NegativeInfinity : Time.time < _startTime + (clip == null ? 0 : clip.length);

		public void Play()
		{
			_startTime = Time.time;
			Engine.Write("sound", name);
		}
	}

	public class Animator : Behaviour
	{
		public void SetTrigger(string name)
		{
			Engine.Write("trigger", this.name + " " + name);
		}

		public void Play(string stateName)
		{
			Engine.Write("animator", name + " " + stateName);
		}
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length;
		public AnimationEvent[] events = new AnimationEvent[0];
	}

	/// <summary>Plays clips by name; as a clip's time passes, each event calls its method on the object's scripts.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		readonly Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
		AnimationClip _playing;
		float _startTime;
		int _nextEvent;

		public void AddClip(AnimationClip clip, string newName)
		{
			_clips[newName] = clip;
		}

		public bool Play()
		{
			return Play(clip, clip?.name);
		}

		public bool Play(string animation)
		{
			return Play(_clips.GetValueOrDefault(animation), animation);
		}

		bool Play(AnimationClip played, string clipName)
		{
			if (played == null)
			{
				return false;
			}
			_playing = played;
			_startTime = Time.time;
			_nextEvent = 0;
			Engine.Write("animation", name + " " + clipName);
			return true;
		}

		internal void Tick()
		{
			float elapsed = Time.time - _startTime + 1e-4f;
			while (_playing != null && _nextEvent < _playing.events.Length && _playing.events[_nextEvent].time <= elapsed)
			{
				Engine.SendMessage(gameObject, _playing.events[_nextEvent++].functionName);
			}
			if (_playing != null && elapsed >= _playing.length)
			{
				_playing = null;
			}
		}
	}

	public class ParticleSystem : Component
	{
		public void Play()
		{
			Engine.Write("particles", name);
		}
	}

	public class Material : Object
	{
		public Color color;
	}

	public class Renderer : Component
	{
		public Material[] materials = new Material[0];
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
	}

	public class Canvas : Behaviour
	{
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public float fillAmount = 1;

		/// <summary>
		/// Casts whatever transform the object has, so it throws on an object without a
		/// RectTransform; Unity gives UI graphics one when they are added.
		/// </summary>
		public RectTransform rectTransform => (RectTransform)transform;
	}
}
