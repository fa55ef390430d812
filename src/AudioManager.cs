/*
 * Plays background music chosen from the loaded scene index and the current stage's world. It also
 * plays named sound effects and one looping effect, through two AudioSource components that Start
 * adds to an object kept across scene loads. The name-based static methods reach those sources and
 * the clip set through the static instance, and they return early while it is unset. Each frame,
 * Update mutes or unmutes the whole listener from GameManager.Data.SfxOnOff. In scenes whose name
 * contains "Level", it also stops the music once the game is won or over.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent audio player: _audio carries world background music and by-name effects, _loopAudio
/// carries one looping effect at a time. Static members let other scripts play sounds without a
/// reference.
/// </summary>
public class AudioManager : MonoBehaviour
{

    /// <summary>
    /// Both sources are created in Start and stay null until then. _audio holds the looping music
    /// clip and also carries one-shot effects, so effects layer over the music without replacing
    /// its clip.
    /// </summary>
    private static AudioSource _audio, _loopAudio;
    private static AudioManager instance;

    /// <summary>
    /// Prefab spawned from the "Audio" pool for pooled one-shots; it must carry an AudioSource,
    /// since its component is fetched and played.
    /// </summary>
    public GameObject oneShotPrefab;
    /// <summary>
    /// Clips are assigned in the inspector. Play2D and PlayLoop2D map string names to these fields,
    /// and OnLevelWasLoaded picks world or level1 to level7.
    /// </summary>
    public AudioClipSet audios = new AudioClipSet();

    string currentSceneName;

    /// <summary>
    /// Serializable so Unity shows and saves the nested clip fields in the inspector.
    /// </summary>
    [System.Serializable]
    public class AudioClipSet
    {
        public AudioClip world, sea;
        public AudioClip level1, level2, level3, level4, level5, level6, level7;
        public AudioClip swing, unswing, plup, click, undo, hint, takeHint, clickDisable, clickBack, levelSelect, tileSlide, tileSelect, tileFall, fireworks;
        public AudioClip run, closeUp, star, rotateTile, assembleTile, freezeTile, tictac, magic, ninoWin, ninaWin, walk;
    }


    /// <summary>
    /// Stops the music when this component or its object is disabled or destroyed.
    /// </summary>
    private void OnDisable()
    {
        _audio.Stop();
    }

    void Awake()
    {
        // Passing the component keeps its whole GameObject alive across scene loads, including
        // both added AudioSources, so OnLevelWasLoaded can switch the music on the same sources.
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        instance = this;

        _audio = gameObject.AddComponent<AudioSource>();
        _loopAudio = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Unity passes the build index of the newly loaded scene. Index 1 loops the world clip, and
    /// index 0 or 2 stops the music. Index 3 or higher picks a clip by the current stage's IdWorld;
    /// for example, index 5 with IdWorld 3 loops audios.level3. An IdWorld outside 1 to 7, or an
    /// unassigned clip, leaves clip null, so the music stops.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        AudioClip clip = null;

        if (level == 1) // WorldMap Level
        {

            clip = audios.world;
        }
        else if (level == 2) // Choose Level
        {

            clip = null;
        }
        else if (level >= 3)  // Game Level
        {

            // Requires CurrentStageID to index a valid entry in Stages before a game scene loads.
            switch (GameManager.Data.Stages[GameManager.Data.CurrentStageID].IdWorld)
            {
                case 1:
                    clip = audios.level1;
                    break;
                case 2:
                    clip = audios.level2;
                    break;
                case 3:
                    clip = audios.level3;
                    break;
                case 4:
                    clip = audios.level4;
                    break;
                case 5:
                    clip = audios.level5;
                    break;
                case 6:
                    clip = audios.level6;
                    break;
                case 7:
                    clip = audios.level7;
                    break;
            }
        }

        if (clip != null)
        {
            _audio.clip = clip;
            _audio.loop = true;
            _audio.Play();
        }
        else
            _audio.Stop();
    }

    void StopBGM()
    {
        _audio.Stop();
    }

    void Update()
    {
        // This is the global listener volume, so turning SfxOnOff off silences the music and every
        // other source as well, not only effects. Play2D and PlayLoop2D also skip new sounds while
        // it is off.
        if (GameManager.Data.SfxOnOff)
            AudioListener.volume = 1.0f;
        else
            AudioListener.volume = 0f;

        // Checked every frame, so the music stays stopped for as long as ShowWin or IsGameOver
        // remains true in such a scene.
        if (SceneManager.GetActiveScene().name.Contains("Level"))
        {
            if (GameManager.Data.ShowWin || GameManager.Data.IsGameOver)
            {
                _audio.Stop();
            }
        }
    }



    public static void Play3D(string _clip, Vector3 position)
    {
        AudioClip clip = new AudioClip();

        if (clip == null)
            return;

        var poolAudio = PoolManager.Pools["Audio"].Spawn(instance.oneShotPrefab, position, Quaternion.identity);
        var source = poolAudio.GetComponent<AudioSource>();
        source.clip = clip;
        source.Play();
        PoolManager.Pools["Audio"].Despawn(poolAudio, clip.length);
    }

    public static void _Play2D(string _clip)
    {
        AudioClip clip = new AudioClip();

        if (clip == null)
            return;


        var poolAudio = PoolManager.Pools["Audio"].Spawn(instance.oneShotPrefab, Vector3.zero, Quaternion.identity);
        var source = poolAudio.GetComponent<AudioSource>();

        source.volume = 0.3f;
        source.PlayOneShot(clip);
        PoolManager.Pools["Audio"].Despawn(poolAudio, clip.length);
    }

    /// <summary>
    /// Only "Sea" and "Walk" assign a clip, and looping restarts on the single _loopAudio source,
    /// so one loop plays at a time. Any other name leaves the current clip in place before Play is
    /// called.
    /// </summary>
    public static void PlayLoop2D(string clip)
    {
        if (!GameManager.Data.SfxOnOff) return;

        if (!instance) return;

        switch (clip)
        {
            case "Sea":
                {
                    _loopAudio.clip = instance.audios.sea;
                    break;
                }
            case "Walk":
                {
                    _loopAudio.clip = instance.audios.walk;
                    break;
                }
        }

        _loopAudio.loop = true;
        _loopAudio.Play();
    }

    /// <summary>
    /// Clearing the clip as well as stopping means a later PlayLoop2D call with an unknown name has
    /// no previous clip to play again.
    /// </summary>
    public static void StopLoop2D()
    {
        if (!instance) return;

        _loopAudio.clip = null;
        _loopAudio.Stop();
    }

    /// <summary>
    /// Names must match a case exactly, including capitals, and an unknown name plays nothing.
    /// Adding an effect needs a field in AudioClipSet, an inspector assignment and a case here.
    /// </summary>
    public static void Play2D(string clip)
    {
        if (!GameManager.Data.SfxOnOff) return;

        if (!instance) return;

       


        switch (clip)
        {
            case "Swing":
                {
                    _audio.PlayOneShot(instance.audios.swing);
                    break;
                }
            case "Unswing":
                {
                    _audio.PlayOneShot(instance.audios.unswing);
                    break;
                }
            case "Plup":
                {
                    _audio.PlayOneShot(instance.audios.plup);
                    break;
                }
            case "Click":
                {
                    _audio.PlayOneShot(instance.audios.click);
                    break;
                }
            case "Undo":
                {
                    _audio.PlayOneShot(instance.audios.undo);
                    break;
                }
            case "Hint":
                {
                    _audio.PlayOneShot(instance.audios.hint);
                    break;
                }
            case "TakeHint":
                {
                    _audio.PlayOneShot(instance.audios.takeHint);
                    break;
                }
            case "LevelSelect":
                {
                    _audio.PlayOneShot(instance.audios.levelSelect);
                    break;
                }
            case "ClickDisable":
                {
                    _audio.PlayOneShot(instance.audios.clickDisable);
                    break;
                }
            case "ClickBack":
                {
                    _audio.PlayOneShot(instance.audios.clickBack);
                    break;
                }
            case "TileSlide":
                {
                    _audio.PlayOneShot(instance.audios.tileSlide);
                    break;
                }
            case "TileSelect":
                {
                    _audio.PlayOneShot(instance.audios.tileSelect);
                    break;
                }

            case "TileFall":
                {
                    _audio.PlayOneShot(instance.audios.tileFall);
                    break;
                }

            case "Fireworks":
                {
                    _audio.PlayOneShot(instance.audios.fireworks);
                    break;
                }
            case "Run":
                {
                    _audio.PlayOneShot(instance.audios.run);
                    break;
                }
            case "CloseUp":
                {
                    _audio.PlayOneShot(instance.audios.closeUp);
                    break;
                }
            case "Star":
                {
                    _audio.PlayOneShot(instance.audios.star);
                    break;
                }
            case "RotateTile":
                {
                    _audio.PlayOneShot(instance.audios.rotateTile);
                    break;
                }
            case "AssembleTile":
                {
                    _audio.PlayOneShot(instance.audios.assembleTile);
                    break;
                }
            case "FreezeTile":
                {
                    _audio.PlayOneShot(instance.audios.freezeTile);
                    break;
                }
            case "TicTac":
                {
                    _audio.PlayOneShot(instance.audios.tictac);
                    break;
                }
            case "Magic":
                {
                    _audio.PlayOneShot(instance.audios.magic);
                    break;
                }
            case "NinoWin":
                {
                    _audio.PlayOneShot(instance.audios.ninoWin);
                    break;
                }
            case "NinaWin":
                {
                    _audio.PlayOneShot(instance.audios.ninaWin);
                    break;
                }
        }
    }

}
