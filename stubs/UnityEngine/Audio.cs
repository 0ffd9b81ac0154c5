// Stand-in for the Unity engine: audio (AudioSource, AudioClip, AudioListener). Nothing sounds; a source "plays"
// for the length of its clip in game time, and every member holds its value.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		private float m_PlayStart = -1f;
		private bool m_Paused;
		private float m_PausedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public int priority { get; set; } = 128;
		public float time
		{
			get { return m_PlayStart < 0f ? 0f : (m_Paused ? m_PausedAt : Time.time) - m_PlayStart; }
			set { m_PlayStart = (m_Paused ? m_PausedAt : Time.time) - value; }
		}
		public bool isPlaying
		{
			get
			{
				if (m_PlayStart < 0f || m_Paused) return false;
				if (loop) return true;
				float len = (object)clip == null ? 0f : clip.length;
				return Time.time - m_PlayStart < len;
			}
		}
		public void Play() { m_PlayStart = Time.time; m_Paused = false; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { m_PlayStart = -1f; m_Paused = false; }
		public void Pause() { if (m_PlayStart >= 0f && !m_Paused) { m_Paused = true; m_PausedAt = Time.time; } }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
