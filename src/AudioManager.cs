/*
 * Plays all game audio through three AudioSources it adds to its own GameObject: looping music,
 * overlapping effects and the character's sound. Clips are loaded from Resources by folder and
 * name, so a scene's music must sit at Music/<scene>. Music either switches at once through
 * PlayMusic or fades out and back in through the CrossFade coroutine, which calls PlayMusic at its
 * midpoint. Awake must run before Init or any volume property, since they all reach into the
 * sources.
 */
using System.Collections;
using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// Music per scene with cross-fade, sound effects by name and the character's own source.
    /// Clips are loaded by name: "Music/<scene>" and "Sounds/<name>".
    /// </summary>
    [Prefab("AudioManager")]
    public class AudioManager : SingletonMonoBehaviour<AudioManager>
    {
        private const string MusicFolder = "Music";
        private const string SoundsFolder = "Sounds";
        private const string KeyPressSound = "KeyPress";

        /// <summary>
        /// Total cross-fade seconds: with 2, music fades out for 1 second and the new track fades
        /// in for the next 1.
        /// </summary>
        [SerializeField]
        private float _crossFadeTime;

        /// <summary>
        /// Number of key-press variants; clips must be named KeyPress0 up to one less than this.
        /// </summary>
        [SerializeField]
        private int _keyPressSoundsCount;

        private AudioSource _musicSource;
        private AudioSource _sfxSource;
        private AudioSource _characterSource;
        /// <summary>
        /// The running cross-fade, kept so a new one can stop it; null when none runs.
        /// </summary>
        private Coroutine _crossFade;

        public bool MusicSourcePaused { get; private set; }

        public float MusicVolume
        {
            get { return _musicSource.volume; }
            set { _musicSource.volume = value; }
        }

        public float SoundVolume
        {
            get { return _sfxSource.volume; }
            set
            {
                _sfxSource.volume = value;
                _characterSource.volume = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // The sources exist only after this, so the volume properties throw before Awake; only
            // music loops.
            _musicSource = gameObject.AddComponent<AudioSource>();
            _musicSource.loop = true;
            _sfxSource = gameObject.AddComponent<AudioSource>();
            _characterSource = gameObject.AddComponent<AudioSource>();
        }

        public void Init()
        {
            MusicVolume = GameSettings.MusicVolume;
            SoundVolume = GameSettings.SoundVolume;
        }

        #region Music
        private AudioClip MusicClip(GameScenes scene)
        {
            return Resources.Load<AudioClip>(string.Format("{0}/{1}", MusicFolder, scene));
        }

        public void PlayMusic(GameScenes scene)
        {
            AudioClip clip = MusicClip(scene);
            // Playing is skipped only when the same clip is already playing; a paused or stopped
            // one is played again.
            if (_musicSource.clip == clip && _musicSource.isPlaying)
                return;

            _musicSource.clip = clip;
            _musicSource.volume = GameSettings.MusicVolume;
            _musicSource.Play();
        }

        public void CrossFadeMusic(GameScenes scene)
        {
            // Compares the clip only, so asking for the current scene's music does nothing even
            // when it is paused.
            if (_musicSource.clip == MusicClip(scene))
                return;

            if (_crossFade != null)
                StopCoroutine(_crossFade);
            _crossFade = StartCoroutine(CrossFade(scene));
        }

        private IEnumerator CrossFade(GameScenes scene)
        {
            // Fades start from the settings volume, not the source's current level.
            float volume = GameSettings.MusicVolume;
            float half = _crossFadeTime / 2;

            for (float t = 0; t < half; t += Time.deltaTime)
            {
                _musicSource.volume = Mathf.Lerp(volume, 0, t / half);
                yield return null;
            }

            // PlayMusic swaps the clip and sets full volume, which the next loop's first step
            // brings back to 0 in the same frame.
            PlayMusic(scene);

            for (float t = 0; t < half; t += Time.deltaTime)
            {
                _musicSource.volume = Mathf.Lerp(0, volume, t / half);
                yield return null;
            }

            // The loops stop before t reaches half, so the last step is below full volume; this
            // sets it exactly.
            _musicSource.volume = volume;
            _crossFade = null;
        }

        public void PauseMusic(bool pause)
        {
            MusicSourcePaused = pause;

            if (pause)
                _musicSource.Pause();
            else
                _musicSource.UnPause();
        }
        #endregion Music

        #region Sound effects
        public void PlaySfx(string name)
        {
            _sfxSource.PlayOneShot(Resources.Load<AudioClip>(string.Format("{0}/{1}", SoundsFolder, name)));
        }

        public void StopSfx()
        {
            _sfxSource.Stop();
        }

        public void PlayRandomKeyPressSound()
        {
            // With a count of 3 this picks KeyPress0, KeyPress1 or KeyPress2, since the integer
            // Random.Range excludes its upper bound.
            PlaySfx(string.Format("{0}{1}", KeyPressSound, Random.Range(0, _keyPressSoundsCount)));
        }
        #endregion Sound effects

        #region Character
        public void PlayCharacterSound(string name, bool loop)
        {
            _characterSource.clip = Resources.Load<AudioClip>(string.Format("{0}/{1}", SoundsFolder, name));
            _characterSource.loop = loop;
            _characterSource.Play();
        }

        public void PauseCharacterSound()
        {
            _characterSource.Pause();
        }

        public void ResumeCharacterSound()
        {
            _characterSource.UnPause();
        }

        public void StopCharacterSound()
        {
            _characterSource.Stop();
        }

        public void MuteCharacterSound()
        {
            // Muting leaves the clip playing silently, so unmuting picks up at the current point,
            // not where it was muted.
            _characterSource.mute = true;
        }

        public void UnMuteCharacterSound()
        {
            _characterSource.mute = false;
        }
        #endregion Character
    }
}
