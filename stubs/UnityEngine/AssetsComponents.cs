// Stand-in for Unity's AudioSource, Animator, Camera and PolygonCollider2D components (engine not
// available here). They keep the state their methods set; nothing sounds, animates or renders.
using System;

namespace UnityEngine
{
    /// <summary>A sound source with no device: Play/Pause/Stop keep the playing state, and a
    /// non-looping clip of known length stops counting as playing once that much game time
    /// (Time.time) has passed.</summary>
    public class AudioSource : Behaviour
    {
        private bool _playing, _paused;
        private float _startTime, _playedBefore;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!_playing || clip == null) return false;
                if (loop || clip.length <= 0f) return true;
                return _playedBefore + (Time.time - _startTime) < clip.length;
            }
        }

        /// <summary>Plays the clip: resumes after Pause, starts from the beginning otherwise.</summary>
        public void Play()
        {
            if (clip == null) return;
            if (!_paused) _playedBefore = 0f;
            _paused = false;
            _playing = true;
            _startTime = Time.time;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _playedBefore = 0f;
        }

        public void Pause()
        {
            if (!_playing || _paused) return;
            _playedBefore += Time.time - _startTime;
            _paused = true;
            _playing = false;
        }

        /// <summary>Nothing sounds, and a one-shot does not change isPlaying: only a null clip is reported.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) Debug.LogError("PlayOneShot was given a null AudioClip");
        }
    }

    /// <summary>An animator that remembers the state it was told to play.</summary>
    public class Animator : Behaviour
    {
        /// <summary>NOT Unity API (stand-in, for tests): the state name last given to Play (kept after Stop).</summary>
        public string stateName { get; private set; }

        /// <summary>NOT Unity API (stand-in, for tests): true from Play until Stop.</summary>
        public bool playing { get; private set; }

        public void Play(string stateName)
        {
            this.stateName = stateName;
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    /// <summary>A camera: only its callback delegate type is used.</summary>
    public class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);
    }

    /// <summary>A polygon outline. Stand-in's space: points are relative to the object's
    /// transform.position (x, y); rotation and scale are ignored. OverlapPoint takes a world point
    /// and tests it against the polygon (even-odd rule).</summary>
    public class PolygonCollider2D : Behaviour
    {
        private Vector2[] _points = new Vector2[0];

        public Vector2[] points
        {
            get { return (Vector2[])_points.Clone(); }
            set { _points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public bool OverlapPoint(Vector2 point)
        {
            if (_points.Length < 3) return false;
            Vector3 origin = transform.position;
            float px = point.x - origin.x, py = point.y - origin.y;
            bool inside = false;
            for (int i = 0, j = _points.Length - 1; i < _points.Length; j = i++)
            {
                Vector2 a = _points[i], b = _points[j];
                if ((a.y > py) != (b.y > py) && px < (b.x - a.x) * (py - a.y) / (b.y - a.y) + a.x)
                    inside = !inside;
            }
            return inside;
        }
    }
}
