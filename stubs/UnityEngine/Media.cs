// Stand-in for the game engine's audio and legacy animation: placeholder clips with a name and a
// length, sources and animations that play for that length of virtual time.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int frequency { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour, IEngineHooks
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        [System.NonSerialized] float playedAt = -1f;
        [System.NonSerialized] AudioClip oneShot;
        [System.NonSerialized] float oneShotAt = -1f;

        public bool isPlaying
        {
            get { return clip != null && playedAt >= 0 && (loop || Time.time - playedAt < clip.length); }
        }
        /// <summary>
        /// The setter ignores its value, unlike Unity, where setting time seeks within the clip.
        /// </summary>
        public float time { get { return isPlaying ? Time.time - playedAt : 0f; } set { } }

        /// <summary>What is sounding now, for the host's screen: the clip or the last one-shot.</summary>
        public string Sounding
        {
            get
            {
                if (isPlaying) return clip.name;
                if (oneShot != null && Time.time - oneShotAt < oneShot.length) return oneShot.name;
                return null;
            }
        }

        public void Play() { playedAt = Time.time; }
        /// <summary>
        /// The delay is ignored and playback starts at once, whereas Unity waits the given number
        /// of samples.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void Stop() { playedAt = -1f; }
        /// <summary>
        /// Pause here acts as Stop, and UnPause does nothing, so a paused source never resumes as
        /// it would in Unity.
        /// </summary>
        public void Pause() { playedAt = -1f; }
        public void UnPause() { }
        public void PlayOneShot(AudioClip shot) { PlayOneShot(shot, 1f); }
        /// <summary>
        /// volumeScale is ignored, and Unity would scale the one-shot's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip shot, float volumeScale)
        {
            if (shot == null) return;
            oneShot = shot;
            oneShotAt = Time.time;
        }

        void IEngineHooks.Enabled() { if (playOnAwake && clip != null && playedAt < 0) Play(); }
        void IEngineHooks.Disabled() { Stop(); }
    }

    public class AnimationClip : Object
    {
        public float length { get; private set; }
        public bool legacy = true;
        public WrapMode wrapMode;
        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationState
    {
        internal Animation owner;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public float speed = 1f;
        public float weight = 1f;
        public bool enabled;
        public WrapMode wrapMode;
        public float length { get { return clip.length; } }
        public float time
        {
            get { return owner.Playing == this ? Time.time - owner.playedAt : 0f; }
            set { }
        }
        public float normalizedTime { get { return length > 0 ? time / length : 1f; } set { } }
    }

    public class Animation : Behaviour, IEnumerable, IEngineHooks
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        [System.NonSerialized] List<AnimationState> states;
        [System.NonSerialized] AnimationState playing;
        [System.NonSerialized] internal float playedAt;
        public List<AnimationClip> clips = new List<AnimationClip>();

        List<AnimationState> States
        {
            get
            {
                if (states == null)
                    states = clips.Select(c => new AnimationState { owner = this, clip = c, name = c.name }).ToList();
                return states;
            }
        }

        internal AnimationState Playing
        {
            get
            {
                if (playing != null && playing.clip.wrapMode != WrapMode.Loop && wrapMode != WrapMode.Loop && Time.time - playedAt >= playing.clip.length) playing = null;
                return playing;
            }
        }

        public void AddClip(AnimationClip c, string newName)
        {
            clips.Add(c);
            // newName is used only if the states list already exists. Otherwise the lazily built
            // list names the state after the clip, while Unity always uses newName.
            if (states != null) states.Add(new AnimationState { owner = this, clip = c, name = newName });
            if (clip == null) clip = c;
        }

        public AnimationState this[string name] { get { return States.FirstOrDefault(s => s.name == name); } }
        public IEnumerator GetEnumerator() { return States.ToList().GetEnumerator(); }
        public int GetClipCount() { return clips.Count; }
        public AnimationClip GetClip(string name) { var s = this[name]; return s == null ? null : s.clip; }

        public bool isPlaying { get { return Playing != null; } }
        public bool IsPlaying(string name) { var p = Playing; return p != null && p.name == name; }
        /// <summary>The name of the clip playing now, for the host's screen.</summary>
        public string PlayingName { get { var p = Playing; return p == null ? null : p.name; } }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string name)
        {
            var s = this[name] ?? States.FirstOrDefault(x => x.clip != null && x.clip.name == name);
            if (s == null || !gameObject.activeInHierarchy) return false;
            playing = s;
            playedAt = Time.time;
            return true;
        }
        public bool Play(string name, PlayMode mode) { return Play(name); }
        /// <summary>
        /// Switches at once, without Unity's blend over the fade length.
        /// </summary>
        public void CrossFade(string name) { Play(name); }
        public void Stop() { playing = null; }
        public void Stop(string name) { if (playing != null && playing.name == name) playing = null; }
        public void Rewind() { }
        public void Sample() { }

        void IEngineHooks.Enabled() { if (playAutomatically) Play(); }
        void IEngineHooks.Disabled() { playing = null; }
    }
}
