/*
 * Initialize must run before any sound plays: it builds the sources and the pool, loads the clips
 * and applies the BGM volume, and until then TakePlay returns null. A one-shot goes from Play or
 * PlayPos through TakePlay, which takes a pooled source, scales its volume by the SFX level and
 * starts it; a coroutine then hands the source back once it stops. The Change methods store
 * master-times-channel levels; the BGM sources get theirs at once, pooled sources only when next
 * taken.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AS
{
    /// <summary>
    /// Sound singleton, created on first access and kept across scenes: the two BGM sources,
    /// a pool of sources for one-shots and the clip table keyed by FXSound.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        // Resources folder of the clips, one per FXSound name.
        public const string SOUND_RESOURCE_PATH = "Sound";

        /// <summary>
        /// Also set by Awake, which Unity runs inside AddComponent in the getter, so the getter's
        /// assignment only repeats it.
        /// </summary>
        private static SoundManager _instance = null;

        public static SoundManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject soundObj = new GameObject();
                    soundObj.name = "SoundManager";
                    _instance = soundObj.AddComponent<SoundManager>();
                }

                return _instance;
            }
        }

        private AudioSource _globalBGM = null;
        public AudioSource GlobalBGM { get { return _globalBGM; } }

        private AudioSource _globalInstrumentBGM = null;
        public AudioSource GlobalInstrumentBGM { get { return _globalInstrumentBGM; } }

        private ObjectPool<AudioSource> _sourcePool = null;

        private Dictionary<FXSound, AudioClip> _clipList = new Dictionary<FXSound, AudioClip>();

        /// <summary>
        /// Each holds master times channel volume and starts at 1. _sfxVolume is read only when a
        /// source is taken, so a change does not reach sources already playing.
        /// </summary>
        private float _bgmVolume = 1.0f;
        private float _sfxVolume = 1.0f;

        private void Awake()
        {
            _instance = this;
            // Unity's DontDestroyOnLoad works only on root objects, hence the detach first.
            transform.parent = null;
            DontDestroyOnLoad(this);
        }

        // Safe to call again: sources and the pool are made once.
        public void Initialize()
        {
            if (_globalBGM == null)
            {
                _globalBGM = CreateSource("GlobalBGM");
                _globalInstrumentBGM = CreateSource("GlobalInstrumentBGM");
            }

            if (_sourcePool == null)
            {
                // Five sources are built on the first Take, then one more whenever every pooled
                // source is out; the pool has no upper limit.
                _sourcePool = new ObjectPool<AudioSource>
                {
                    InitializeCreateCount = 5,
                    ExpandCreateCount = 1,
                    OnCreate = () => { return CreateSource("SFX"); },
                    OnRelease = (source) =>
                    {
                        if (source)
                        {
                            // Clearing the clip makes a pending PlayDelay on this source skip its
                            // Play.
                            source.Stop();
                            source.clip = null;
                        }
                    },
                };
            }

            // This runs on every call, so repeating Initialize reloads all clips.
            LoadDefaultSound();
            ApplyBGMVolume();
        }

        // Refills the clip table from Resources ("Sound/<FXSound name>").
        public void LoadDefaultSound()
        {
            // Indexer assignment replaces earlier entries, so a reload never hits a duplicate key.
            foreach (FXSound sound in Enum.GetValues(typeof(FXSound)))
            {
                if (sound != FX.None)
                {
                    _clipList[sound] = ResourceLoad.Load<AudioClip>(SOUND_RESOURCE_PATH + "/" + sound);
                }
            }
        }

        public AudioClip GetAudioClip(FXSound sound)
        {
            AudioClip clip;
            // An unknown sound, or None, gives null, which makes TakePlay return null.
            return _clipList.TryGetValue(sound, out clip) ? clip : null;
        }

        // 2D one-shot; the source goes back to the pool when the clip ends.
        public void Play(FXSound sound, float volume)
        {
            PlayOneShot(sound, transform.position, volume);
        }

        public void PlayPos(FXSound sound, Vector3 position, float volume)
        {
            PlayOneShot(sound, position, volume);
        }

        private void PlayOneShot(FXSound sound, Vector3 position, float volume)
        {
            var wrapper = TakePlay(GetAudioClip(sound), volume, 1.0f, 0.0f, false);
            if (wrapper != null)
            {
                // New sources keep AudioSource's default spatialBlend of 0, fully 2D, so this
                // position is not heard unless the blend is changed.
                wrapper.Value.transform.position = position;
                StartCoroutine(ReleaseAtEnd(wrapper));
            }
        }

        /// <summary>
        /// A pooled source playing clip after delay seconds. The caller releases it.
        /// </summary>
        public ObjectPoolWrapper<AudioSource> TakePlay(AudioClip clip, float volume, float speed, float delay, bool repeat)
        {
            // This is also the result before Initialize, since the pool does not exist yet.
            if (clip == null || _sourcePool == null)
            {
                return null;
            }

            var wrapper = _sourcePool.Take();
            if (wrapper == null)
            {
                return null;
            }

            AudioSource source = wrapper.Value;
            source.clip = clip;
            // The caller's volume times the stored SFX level: 0.8 with master 0.5 and sfx 0.5
            // gives 0.2.
            source.volume = volume * _sfxVolume;
            source.pitch = speed;
            source.loop = repeat;

            // The clip is assigned first, so PlayDelay can later check whether the source still
            // holds it.
            if (delay > 0.0f)
            {
                StartCoroutine(PlayDelay(source, clip, delay));
            }
            else
            {
                source.Play();
            }

            return wrapper;
        }

        public void ChangeBGMVolume(float master, float bgm)
        {
            // The product of both levels: master 0.5 and bgm 0.8 give 0.4 on both BGM sources.
            _bgmVolume = master * bgm;
            ApplyBGMVolume();
        }

        public void ChangeSFXVolume(float master, float sfx)
        {
            _sfxVolume = master * sfx;
        }

        /// <summary>
        /// The argument order here is bgm, sfx, master, unlike the two calls it makes.
        /// </summary>
        public void ChangeMasterVolume(float bgm, float sfx, float master)
        {
            ChangeBGMVolume(master, bgm);
            ChangeSFXVolume(master, sfx);
        }

        private void ApplyBGMVolume()
        {
            // Both BGM sources are created together, so checking one covers the other; before
            // Initialize, only the level is stored.
            if (_globalBGM)
            {
                _globalBGM.volume = _bgmVolume;
                _globalInstrumentBGM.volume = _bgmVolume;
            }
        }

        private AudioSource CreateSource(string sourceName)
        {
            GameObject sourceObj = new GameObject();
            sourceObj.name = sourceName;
            sourceObj.transform.SetParent(transform, false);
            return sourceObj.AddComponent<AudioSource>();
        }

        // Skipped when the source was released or reused meanwhile.
        private IEnumerator PlayDelay(AudioSource source, AudioClip clip, float delay)
        {
            yield return new WaitForSeconds(delay);

            if (source && source.clip == clip)
            {
                source.Play();
            }
        }

        private IEnumerator ReleaseAtEnd(ObjectPoolWrapper<AudioSource> wrapper)
        {
            yield return null;

            // The loop also ends when the source object is destroyed, and the pool then drops it
            // on release.
            while (wrapper.Value && wrapper.Value.isPlaying)
            {
                yield return null;
            }

            wrapper.Release();
        }
    }
}
