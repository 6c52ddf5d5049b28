/*
 * Plays looping background music and one-shot sounds through a single AudioSource on a scene
 * component. It also passes the frame loop, application pause and destroy events on to
 * VoiceEngine. The static Instance is set when Start begins, and every static entry point returns
 * quietly while it is null, so calls made before then are dropped, not queued. Named clips arrive
 * through a callback from AssertUtil.LoadAudio, so playback starts only when that callback fires.
 */
using UnityEngine;
using System.Collections;
using com.norvevik.comm;
using System.Collections.Generic;
using StringBuilder = System.Text.StringBuilder;

using UnityEngine.Events;

namespace com.norvevik.util
{
    public class AudioUtil : MonoBehaviour
    {
        AudioClip mClip = null;
        [LuaInterface.NoToLuaAttribute]
        public AudioSource mAudio;

        static private AudioUtil Instance = null;
        /// <summary>
        /// Instance is set on the first frame, before the wait. The recording directory is cleared
        /// only once FileUtil reports Ready, which is checked at the end of each frame.
        /// </summary>
        IEnumerator Start()
        {
            Instance = this;
            while (!FileUtil.Ready)
            {
                yield return new WaitForEndOfFrame();
            }
            VoiceEngine.ClearRecordingDir();
        }

        void Update()
        {
            VoiceEngine.Loop();
        }

        [LuaInterface.NoToLuaAttribute]
        public void OnApplicationPause(bool pauseStatus)
        {
            VoiceEngine.OnApplicationPause(pauseStatus);
        }


        void OnDestroy()
        {
            VoiceEngine.OnDestroy();
        }
        void _StopMusic()
        {
            mAudio.Stop();
        }

        public static void StopMusic()
        {
            if (Instance == null)
                return;
            Instance._StopMusic();
        }
        public static void PauseMusic()
        {
            if (Instance == null)
                return;
            Instance.mAudio.Pause();
        }
        public static void ResumeMusic()
        {
            if (Instance == null)
                return;
            Instance.mAudio.Play();
        }

        /// <summary>
        /// Looping is switched on before the new clip is swapped in. A null clip stops the current
        /// track rather than leaving the old one playing.
        /// </summary>
        public static void StartMusic(string name)
        {
            if (Instance == null)
                return;

            AssertUtil.LoadAudio(name, delegate (AudioClip clip)
            {
                if (clip != null)
                {
                    Instance.mAudio.loop = true;
                    Instance.mAudio.clip = clip;
                    Instance.mAudio.Play();
                }
                else
                {
                    Instance.mAudio.Stop();
                }
            });
        }
        /// <summary>
        /// PlayOneShot mixes the sound over the current music on the same source without replacing
        /// its clip. If loading yields a null clip, nothing plays.
        /// </summary>
        public static void PlaySound(string name)
        {
            if (Instance == null)
                return;

            AssertUtil.LoadAudio(name, delegate (AudioClip clip)
            {
                if (clip != null)
                {
                    Instance.mAudio.PlayOneShot(clip);
                }
            });
        }
        public static void PlaySound(AudioClip clip)
        {
            if (Instance == null || clip == null)
                return;
            Instance.mAudio.PlayOneShot(clip);
        }
    }
}
