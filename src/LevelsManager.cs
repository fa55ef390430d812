/*
 * Runs the in-level HUD and menus: Start reads the current level from GameManager.Data, sets up
 * the move target, the optional countdown or star bar and the button listeners, and Update then
 * polls the shared GameManager.Data flags each frame to refresh counters, run the timer and open
 * the win or game-over panel. Panels are shown and hidden with GUIAnimSystem or GAui
 * move-in/move-out animations, and Invoke delays let an exit animation finish before the HUD
 * returns. GameManager.Data.IsPaused is the shared gate: most panels set it when they open,
 * ShowTopPanel, ShowMenu, CloseHelpPanel and CloseWarning clear it, and several openers return
 * early while it is set. Scene changes go through LoadScene, which fades out, saves through
 * DataManager and activates the new scene only once it has loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelsManager : MonoBehaviour
{
    public LevelLabels labels = new LevelLabels();

    public PanelSet panels = new PanelSet();

    public ButtonSet buttons = new ButtonSet();

    public IconSet icons = new IconSet();

    public HudBar bars = new HudBar();

    /// <summary>
    /// Result stars on the win panel. Non-star levels index entries 0 to 2, so at least three are
    /// needed; star levels index up to CurrentLevelStars - 1.
    /// </summary>
    public List<GameObject> stars;

    /// <summary>
    /// Language flag sprites, indexed 0 to 11 in the order SetLanguage cycles through, so twelve
    /// entries are expected.
    /// </summary>
    public List<Sprite> flags;

    /// <summary>
    /// GameRestarts count at or above which the hint panel opens automatically after a level start
    /// or an in-place restart.
    /// </summary>
    public int restartsToShowHint = 5;

    /// <summary>
    /// Set in Start only when the level has a TargetTime above zero; Update runs the countdown only
    /// when it is true.
    /// </summary>
    bool byTime;
    /// <summary>
    /// Seconds left on the countdown. Start, Hint and an in-place Restart refill it from the
    /// level's TargetTime, and Update lowers it by Time.deltaTime.
    /// </summary>
    float solveTime;

    TileManager tileManager;

    bool nextIsNewStage;

    /// <summary>
    /// Panel that ShowTopPanel deactivates. ShowHintPanel and ShowAdPanel set it to the hint panel,
    /// and it stays set after ShowTopPanel runs.
    /// </summary>
    GameObject currentPanel;

    /// <summary>
    /// Star count saved from an earlier play of a star-mode level, shown on the stars bar at start.
    /// </summary>
    int lastLevelStars;
    /// <summary>
    /// Destination chosen by GetNextLevelName when the win panel opens: a level name, "World" or
    /// "LevelSelect". The next button reads it.
    /// </summary>
    string nextLevel;

    /// <summary>
    /// Makes sure Update opens the win panel only once, even though GameManager.Data.ShowWin stays
    /// true.
    /// </summary>
    bool isWinPanelShowed;

    /// <summary>
    /// True while the BlinkTimer coroutine is meant to run, so Update starts it only once per
    /// refill.
    /// </summary>
    bool blinkTimer;
    /// <summary>
    /// Font size of the timer label captured in Start, before any blink pulse. It restores the size
    /// when BlinkTimer is stopped halfway through a +2 pulse.
    /// </summary>
    int timerFontSize;

    /// <summary>
    /// Set by LoadScene and never cleared here. It blocks Escape handling and the focus-loss pause
    /// while a scene change is in progress.
    /// </summary>
    bool isLoading;

    public void Awake()
    {
        // The GUIAnimSystem settings apply only when this component is enabled. Saved data is
        // loaded in every case, before Start reads GameManager.Data.
        if (enabled)
        {
            GUIAnimSystem.Instance.m_AutoAnimation = false;
            GUIAnimSystem.Instance.m_GUISpeed = 4.0f;
        }
        DataManager.Load();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Waits 5 seconds and then samples the smoothed frame rate every 0.1 s while shadows are on.
    /// Below 20 FPS during active play, with the help panel already destroyed and the warning panel
    /// still present, it pauses, hides the HUD and slides the warning in. The warning sets
    /// IsPaused, so later samples fail the test and the panel is not opened again.
    /// </summary>
    IEnumerator CheckFPS()
    {
        yield return new WaitForSeconds(5f);
        while (GameManager.Data.ShadowOnOff)
        {
            float fps = 1.0f / Time.smoothDeltaTime;
            Debug.Log("FPS: " + fps);
            if (fps < 20f && !GameManager.Data.IsPaused && !GameManager.Data.IsPathComplete && !GameManager.Data.IsGameOver && !GameManager.Data.IsHintMode
                && panels.help == null && panels.warning != null)
            {
                // Showing the warning sets GameManager.Data.Hints to 16. Start starts this check
                // only when Hints is at or below zero and decrements it on each start, so from 16
                // the next 16 level starts run without the check (16 down to 1), and the 17th
                // start, at 0, runs it again.
                GameManager.Data.Hints = 16;
                panels.top.SetActive(false);
                panels.bottom.SetActive(false);
                GameManager.Data.IsPaused = true;
                panels.warning.SetActive(true);
                GUIAnimSystem.Instance.MoveIn(panels.warning.transform, true);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    void OkWarning()
    {
        // ShadowOnOff is a toggle. The warning appears only while shadows are on, so this call
        // turns them off and switches the light to LightShadows.None.
        ShadowOnOff();
        CloseWarning();
    }

    void CloseWarning()
    {
        // The coroutine was started by its string name, which is what lets this stop it by name.
        // Destroying the warning makes later `panels.warning` checks false, so Update's Escape
        // handling and HideAll skip it.
        StopCoroutine("CheckFPS");
        Destroy(panels.warning);
        GameManager.Data.IsPaused = false;
        panels.top.SetActive(true);
        panels.bottom.SetActive(true);
    }

    /// <summary>
    /// Runs as a coroutine so the HUD can stay hidden during the one-second fade-in from black.
    /// tileManager is assigned only after that wait, which is why Update checks it before the undo
    /// test.
    /// </summary>
    IEnumerator Start()
    {
        // Read before anything can start BlinkTimer, so the stored value is the unpulsed size.
        timerFontSize = labels.targetTime.fontSize;
        // Turns off the tagged scene light's shadows when the player has disabled them or the
        // device does not support them.
        if (!GameManager.Data.ShadowOnOff || !GameManager.Data.SupportsShadow)
        {
            GameObject.FindGameObjectWithTag("Light").GetComponent<Light>().shadows = LightShadows.None;
        }
        if (!GameManager.Data.SupportsShadow)
        {
            Destroy(panels.warning);
        }
        else if (GameManager.Data.ShadowOnOff)
        {
            // The FPS check and the warning button listeners are set up only on the starts where
            // the Hints counter has reached zero or below (see CheckFPS). The counter is
            // decremented on every start while shadows are on.
            if (GameManager.Data.Hints <= 0)
            {
                StartCoroutine("CheckFPS");
                buttons.okWarning.onClick.AddListener(() =>
                {
                    OkWarning();
                });
                buttons.closeWarning.onClick.AddListener(() =>
                {
                    CloseWarning();
                });
            }
            GameManager.Data.Hints--;
        }
        else
        {
            Destroy(panels.warning);
        }
        // HideAll also hides the stage banner. ShowStageLevel brings it back one second later
        // through Invoke.
        HideAll();
        panels.top.SetActive(false);
        panels.bottom.SetActive(false);
        iTween.CameraFadeAdd();
        iTween.CameraFadeFrom(1.0f, 1.0f);
        yield return new WaitForSeconds(1f);
        panels.top.SetActive(true);
        panels.bottom.SetActive(true);
        foreach (GameObject star in stars)
        {
            star.SetActive(false);
        }
        // This load counts as a restart too, so the threshold check near the end of Start includes
        // it.
        GameManager.Data.GameRestarts++;
        // The level name is split on '-' ("-"[0] is that char). For "Level-2-7", Stages[2].Name is
        // shown as the stage and "7" as the level number.
        string[] levelNames = GameManager.Data.CurrentLevelName.Split("-"[0]);
        labels.levelName.text = I2.Loc.ScriptLocalization.Get("Stage") + " " + GameManager.Data.Stages[int.Parse(levelNames[1])].Name + "\n" + I2.Loc.ScriptLocalization.Get("Level") + " " + levelNames[2];
        labels.targetMoves.text = GameManager.Data.Levels[GameManager.Data.CurrentLevelID].TargetMoves + string.Empty;
        if(GameManager.Data.Levels[GameManager.Data.CurrentLevelID].TargetTime > 0)
        {
            bars.time.SetActive(true);
            solveTime = GameManager.Data.Levels[GameManager.Data.CurrentLevelID].TargetTime;
            byTime = true;
        }
        else
        {
            bars.time.SetActive(false);
        }
        // Star-mode levels show the stars bar instead of the move target. The run's star count
        // starts at 0, and the label shows the stars already saved for this level.
        if (GameManager.Data.Levels[GameManager.Data.CurrentLevelID].IsStarMode)
        {
            GameManager.Data.CurrentLevelStars = 0;
            lastLevelStars = GameManager.Data.LevelProps[GameManager.Data.CurrentLevelPropsID].Stars;
            bars.target.SetActive(false);
            bars.stars.SetActive(true);
            labels.stars.text = lastLevelStars + string.Empty;
        }
        else
        {
            bars.target.SetActive(true);
            bars.stars.SetActive(false);
        }
        // Both restart buttons restart in place. The win and game-over restart buttons call
        // Restart(false), which reloads the scene instead.
        buttons.restart.onClick.AddListener(() =>
        {
            Restart(true);
        });
        buttons.restart2.onClick.AddListener(() =>
        {
            Restart(true);
        });
        buttons.winRestart.onClick.AddListener(() =>
        {
            Restart(false);
        });
        buttons.next.onClick.AddListener(() =>
        {
            LoadNextLevel();
        });
        buttons.home.onClick.AddListener(() =>
        {
            StartCoroutine(LoadScene("LevelSelect"));
        });
        buttons.levelSelect.onClick.AddListener(() =>
        {
            StartCoroutine(LoadScene("LevelSelect"));
        });
        buttons.levels.onClick.AddListener(() =>
        {
            StartCoroutine(LoadScene("World"));
        });
        buttons.pause.onClick.AddListener(() =>
        {
            Pause();
        });
        buttons.resume.onClick.AddListener(() =>
        {
            Resume();
        });
        buttons.hint2.onClick.AddListener(() =>
        {
            Hint2();
        });
        buttons.hint.onClick.AddListener(() =>
        {
            Hint();
        });
        buttons.hintClose.onClick.AddListener(() =>
        {
            CloseHintPanel();
        });
        buttons.adClose.onClick.AddListener(() =>
        {
            CloseAdPanel();
        });
        buttons.goLevels.onClick.AddListener(() =>
        {
            StartCoroutine(LoadScene("LevelSelect"));
        });
        buttons.goRestart.onClick.AddListener(() =>
        {
            Restart(false);
        });
        buttons.goHint.onClick.AddListener(() =>
        {
            Hint();
        });
        buttons.music.onClick.AddListener(() =>
        {
            MusicOnOff();
        });
        buttons.language.onClick.AddListener(() =>
        {
            SetLanguage();
        });
        // The shadow button gets a click listener only on devices that support shadows. Otherwise
        // it shows the disabled icon and the unsupported-shadows label.
        if (GameManager.Data.SupportsShadow)
        {
            labels.shadowSupport.gameObject.SetActive(false);
            buttons.shadow.onClick.AddListener(() =>
            {
                ShadowOnOff();
            });
            if (GameManager.Data.ShadowOnOff)
            {
                buttons.shadow.GetComponent<Image>().sprite = icons.on;
            }
            else
            {
                buttons.shadow.GetComponent<Image>().sprite = icons.off;
            }
        }
        else
        {
            labels.shadowSupport.gameObject.SetActive(true);
            buttons.shadow.GetComponent<Image>().sprite = icons.disable;
        }
        buttons.helpClose.onClick.AddListener(() =>
        {
            CloseHelpPanel();
        });
        // The hint panel takes priority over the help panel. Both wait 0.5 s, and both return
        // early if something has paused the game by then.
        if (GameManager.Data.GameRestarts >= restartsToShowHint)
        {
            Invoke("ShowHintPanel", 0.5f);
        }
        else if (panels.help)
        {
            Invoke("ShowHelpPanel", 0.5f);
        }
        // Needs a GameObject tagged "TileManager" with a TileManager component in the scene.
        tileManager = GameObject.FindWithTag("TileManager").GetComponent<TileManager>();
        // The stage banner slides in after 1 s, starts sliding out 5 s later, and is deactivated 2
        // s after that.
        Invoke("ShowStageLevel", 1f);
    }
    /// <summary>
    /// Picks a help page index from the current level name. Only a few levels have one, and
    /// "Level-0-8" gets page 7 only until it has been completed. When no page applies, the help
    /// panel is destroyed, so later `if (panels.help)` checks in Restart, HideAll and Update skip
    /// it for the rest of the scene. A pause already in place (such as the FPS warning) makes it
    /// return without destroying, so an in-place restart can try again.
    /// </summary>
    void ShowHelpPanel()
    {
        if (GameManager.Data.IsPaused)
        {
            return;
        }
        int helpToShow = -1;
        switch (GameManager.Data.CurrentLevelName)
        {
            case "Level-0-1":
                {
                    helpToShow = 0;
                }
                break;
            case "Level-0-16":
                {
                    helpToShow = 1;
                }
                break;
            case "Level-1-1":
                {
                    helpToShow = 2;
                }
                break;
            case "Level-2-1":
                {
                    helpToShow = 3;
                }
                break;
            case "Level-3-1":
                {
                    helpToShow = 4;
                }
                break;
            case "Level-4-1":
                {
                    helpToShow = 5;
                }
                break;
            case "Level-7-1":
                {
                    helpToShow = 6;
                }
                break;
            case "Level-0-8":
                {
                    if (GameManager.Data.LevelProps[GameManager.Data.CurrentLevelPropsID].LevelComplete)
                    {
                        helpToShow = -1;
                    }
                    else
                    {
                        helpToShow = 7;
                    }
                }
                break;
        }
        if (helpToShow == -1)
        {
            Destroy(panels.help);
            return;
        }
        // Pauses the game and hides the HUD before showing the page. CloseHelpPanel undoes this.
        GameManager.Data.IsPaused = true;
        panels.top.SetActive(false);
        panels.bottom.SetActive(false);
        panels.help.SetActive(true);
        GUIAnimSystem.Instance.MoveIn(panels.help.transform, true);
        HelpManager.ShowHelp(helpToShow);
    }

    void CloseHelpPanel()
    {
        // Destroying the panel means it appears at most once per scene load.
        Destroy(panels.help);
        GameManager.Data.IsPaused = false;
        panels.top.SetActive(true);
        panels.bottom.SetActive(true);
    }

    /// <summary>
    /// Resets every panel to hidden. The help, stage-banner and warning panels can already have
    /// been destroyed, so they are checked before use.
    /// </summary>
    void HideAll()
    {
        panels.win.SetActive(false);
        panels.pause.SetActive(false);
        panels.hint.SetActive(false);
        panels.gameOver.SetActive(false);
        panels.ad.SetActive(false);
        panels.loading.SetActive(false);
        if (panels.help && panels.help.activeSelf)
        {
            panels.help.SetActive(false);
        }
        if (panels.stageLevel)
        {
            panels.stageLevel.SetActive(false);
        }
        if(panels.warning)
        {
            panels.warning.SetActive(false);
        }
        HideStagePanel();
    }

    /// <summary>
    /// Toggles GameManager.Data.SfxOnOff and swaps the button icon to match. Despite the method
    /// name, the sound-effects flag is what changes.
    /// </summary>
    void MusicOnOff()
    {
        AudioManager.Play2D("Click");
        if (GameManager.Data.SfxOnOff)
        {
            GameManager.Data.SfxOnOff = false;
            buttons.music.GetComponent<Image>().sprite = icons.off;
        }
        else
        {
            GameManager.Data.SfxOnOff = true;
            buttons.music.GetComponent<Image>().sprite = icons.on;
        }
    }

    /// <summary>
    /// Flips the saved shadow setting and applies it straight away to the scene light tagged
    /// "Light": off uses LightShadows.None and on uses LightShadows.Hard.
    /// </summary>
    void ShadowOnOff()
    {
        AudioManager.Play2D("Click");
        if (GameManager.Data.ShadowOnOff)
        {
            GameManager.Data.ShadowOnOff = false;
            buttons.shadow.GetComponent<Image>().sprite = icons.off;
            GameObject.FindGameObjectWithTag("Light").GetComponent<Light>().shadows = LightShadows.None;
        }
        else
        {
            GameManager.Data.ShadowOnOff = true;
            buttons.shadow.GetComponent<Image>().sprite = icons.on;
            GameObject.FindGameObjectWithTag("Light").GetComponent<Light>().shadows = LightShadows.Hard;
        }
    }

    /// <summary>
    /// Moves to the next language in a fixed cycle: English, Spanish, Portuguese, Russian, French,
    /// German, Italian, Chinese, Korean, Japanese, Arabic, Armenian, then back to English. An
    /// unknown value resets to English. The flag index matches the position in this cycle, and the
    /// choice is applied to I2 Localization at the end.
    /// </summary>
    void SetLanguage()
    {
        AudioManager.Play2D("Click");
        switch(GameManager.Data.Language)
        {
            case "English":
                GameManager.Data.Language = "Spanish";
                buttons.language.GetComponent<Image>().sprite = flags[1];
                break;
            case "Spanish":
                GameManager.Data.Language = "Portuguese";
                buttons.language.GetComponent<Image>().sprite = flags[2];
                break;
            case "Portuguese":
                GameManager.Data.Language = "Russian";
                buttons.language.GetComponent<Image>().sprite = flags[3];
                break;
            case "Russian":
                GameManager.Data.Language = "French";
                buttons.language.GetComponent<Image>().sprite = flags[4];
                break;
            case "French":
                GameManager.Data.Language = "German";
                buttons.language.GetComponent<Image>().sprite = flags[5];
                break;
            case "German":
                GameManager.Data.Language = "Italian";
                buttons.language.GetComponent<Image>().sprite = flags[6];
                break;
            case "Italian":
                GameManager.Data.Language = "Chinese";
                buttons.language.GetComponent<Image>().sprite = flags[7];
                break;
            case "Chinese":
                GameManager.Data.Language = "Korean";
                buttons.language.GetComponent<Image>().sprite = flags[8];
                break;
            case "Korean":
                GameManager.Data.Language = "Japanese";
                buttons.language.GetComponent<Image>().sprite = flags[9];
                break;
            case "Japanese":
                GameManager.Data.Language = "Arabic";
                buttons.language.GetComponent<Image>().sprite = flags[10];
                break;
            case "Arabic":
                GameManager.Data.Language = "Armenian";
                buttons.language.GetComponent<Image>().sprite = flags[11];
                break;
            case "Armenian":
                GameManager.Data.Language = "English";
                buttons.language.GetComponent<Image>().sprite = flags[0];
                break;
            default:
                GameManager.Data.Language = "English";
                buttons.language.GetComponent<Image>().sprite = flags[0];
                break;
        }
        I2.Loc.LocalizationManager.CurrentLanguage = GameManager.Data.Language;
    }

    /// <summary>
    /// Starts the stage-banner chain: slide in, slide out after 5 s, deactivate 2 s after that.
    /// Restart's CancelInvoke cuts this chain before starting it again.
    /// </summary>
    void ShowStageLevel()
    {
        panels.stageLevel.SetActive(true);
        panels.stageLevel.GetComponent<GAui>().MoveIn();
        Invoke("HideStageLevel", 5);
    }

    void HideStageLevel()
    {
        panels.stageLevel.GetComponent<GAui>().MoveOut();
        Invoke("HideStagePanel", 2);
    }

    void HideStagePanel()
    {
        panels.stageLevel.SetActive(false);
    }

    /// <summary>
    /// Spends one hint and enters hint mode. It does nothing if hint mode is already on, and with
    /// no hints left it offers the ad panel instead. It also clears game over and path complete,
    /// refills the countdown, closes the game-over and ad panels, resets the tiles if any move was
    /// made, and then asks the TileManager for the first hint tile.
    /// </summary>
    void Hint()
    {
        if (GameManager.Data.IsHintMode)
        {
            return;
        }
        if (GameManager.Data.AvailableHints <= 0)
        {
            ShowAdPanel();
            return;
        }
        GameManager.Data.AvailableHints--;
        GameManager.Data.IsHintMode = true;
        GameManager.Data.CurrentHintID = 0;
        GameManager.Data.IsGameOver = false;
        GameManager.Data.IsPathComplete = false;
        // Refilling the timer also stops the blink and restores the label's colour and size.
        // Clearing blinkTimer lets Update start the blink again once the time drops to 10 seconds.
        if (GameManager.Data.Levels[GameManager.Data.CurrentLevelID].TargetTime > 0f)
        {
            solveTime = GameManager.Data.Levels[GameManager.Data.CurrentLevelID].TargetTime;
            labels.targetTime.color = Color.white;
            StopCoroutine("BlinkTimer");
            blinkTimer = false;
            labels.targetTime.fontSize = timerFontSize;
        }
        if (panels.gameOver.activeSelf)
        {
            GUIAnimSystem.Instance.MoveOut(panels.gameOver.transform, true);
            // ShowTopPanel runs after the 0.25 s slide-out, then deactivates the game-over panel,
            // restores the HUD and unpauses.
            Invoke("ShowTopPanel", 0.25f);
        }
        if (panels.ad.activeSelf)
        {
            GUIAnimSystem.Instance.MoveOut(panels.ad.transform, true);
        }
        AudioManager.Play2D("Hint");
        if (GameManager.Data.Moves > 0)
        {
            tileManager.ResetTile();
        }
        tileManager.GetCurrentTileToHint();
    }

    /// <summary>
    /// Opens the ad panel on its own with its close button visible. It does nothing while paused or
    /// when no ad is available. currentPanel is set to the hint panel so that ShowTopPanel
    /// deactivates it too.
    /// </summary>
    void ShowAdPanel()
    {
        if (GameManager.Data.IsPaused || !AdsManager.isAdAvailable)
        {
            return;
        }
        GameManager.Data.IsPaused = true;
        currentPanel = panels.hint;
        panels.top.SetActive(false);
        panels.bottom.SetActive(false);
        panels.ad.SetActive(true);
        buttons.adClose.gameObject.SetActive(true);
        GUIAnimSystem.Instance.MoveIn(panels.ad.transform, true);
    }

    /// <summary>
    /// Hint button on the hint panel. Unlike Hint, it does not check for hint mode and does not
    /// reset tiles or the timer. With no hints left it does nothing; otherwise it closes the hint
    /// and ad panels, restores the HUD after 0.25 s, spends a hint and starts hint mode.
    /// </summary>
    void Hint2()
    {
        if (GameManager.Data.AvailableHints <= 0)
        {
            return;
        }
        AudioManager.Play2D("Hint");
        GUIAnimSystem.Instance.MoveOut(panels.hint.transform, true);
        if (panels.ad.activeSelf)
        {
            GUIAnimSystem.Instance.MoveOut(panels.ad.transform, true);
        }
        Invoke("ShowTopPanel", 0.25f);
        GameManager.Data.AvailableHints--;
        GameManager.Data.IsHintMode = true;
        GameManager.Data.CurrentHintID = 0;
        tileManager.GetCurrentTileToHint();
    }

    /// <summary>
    /// Reloads a scene by build index, which Restart(false) uses for the current scene. It fades to
    /// black and shows the loading panel, then after 1 s shows an ad half of the time (Random.value
    /// &gt;= 0.5) and saves. After 1 s more it loads asynchronously.
    /// </summary>
    IEnumerator LoadScene(int buildIndex)
    {
        isLoading = true;
        HideAll();
        panels.top.SetActive(false);
        panels.bottom.SetActive(false);
        iTween.CameraFadeAdd();
        iTween.CameraFadeTo(1.0f, 1.0f);
        panels.loading.SetActive(true);
        yield return new WaitForSeconds(1f);
        if (Random.value >= 0.5f)
        {
            CBIManager.ShowAdInLevel();
        }
        DataManager.Save();
        yield return new WaitForSeconds(1f);
        AsyncOperation async = SceneManager.LoadSceneAsync(buildIndex);
        // With activation held back, Unity stops reporting progress at 0.9 once loading is done,
        // so the loop waits for that value before letting the scene switch.
        async.allowSceneActivation = false;
        while (async.progress < 0.9f)
        {
            yield return null;
        }
        async.allowSceneActivation = true;
    }

    /// <summary>
    /// Same sequence as the build-index overload, loading by scene name. The chance of an ad is
    /// skipped when the target is "World" or "LevelSelect".
    /// </summary>
    IEnumerator LoadScene(string levelName)
    {
        isLoading = true;
        HideAll();
        panels.top.SetActive(false);
        panels.bottom.SetActive(false);
        iTween.CameraFadeAdd();
        iTween.CameraFadeTo(1.0f, 1.0f);
        panels.loading.SetActive(true);
        yield return new WaitForSeconds(1f);
        if (!levelName.Equals("World") && !levelName.Equals("LevelSelect") && Random.value >= 0.5f)
        {
            CBIManager.ShowAdInLevel();
        }
        DataManager.Save();
        yield return new WaitForSeconds(1f);
        AsyncOperation async = SceneManager.LoadSceneAsync(levelName);
        async.allowSceneActivation = false;
        while (async.progress < 0.9f)
        {
            yield return null;
        }
        async.allowSceneActivation = true;
    }

    /// <summary>
    /// inPlace = true resets the level without reloading: it fades in, saves, refills the timer,
    /// resets the tiles and reruns the start-up timers. inPlace = false reloads the active scene
    /// through LoadScene.
    /// </summary>
    void Restart(bool inPlace)
    {
        AudioManager.Play2D("Click");
        GameManager.Data.IsHintMode = false;
        GameManager.Data.CurrentHintID = 0;
        if (inPlace)
        {
            // Re-enables the hint button, which Update disables while hint mode was on.
            buttons.hint.enabled = true;
            panels.stageLevel.SetActive(false);
            panels.top.SetActive(false);
            panels.bottom.SetActive(false);
            iTween.CameraFadeAdd();
            iTween.CameraFadeFrom(1.0f, 1.0f);
            DataManager.Save();
            if (GameManager.Data.Levels[GameManager.Data.CurrentLevelID].TargetTime > 0f)
            {
                solveTime = GameManager.Data.Levels[GameManager.Data.CurrentLevelID].TargetTime;
                labels.targetTime.color = Color.white;
                StopCoroutine("BlinkTimer");
                blinkTimer = false;
                labels.targetTime.fontSize = timerFontSize;
            }
            tileManager.ResetTile();
            // Cancels every pending Invoke on this component, including the stage-banner chain and
            // any pending hint or help panel. Resume comes afterwards so that its ShowMenu call is
            // not cancelled.
            CancelInvoke();
            Resume();
            GameManager.Data.GameRestarts++;
            if (GameManager.Data.GameRestarts >= restartsToShowHint)
            {
                Invoke("ShowHintPanel", 0.5f);
            }
            else if (panels.help)
            {
                Invoke("ShowHelpPanel", 0.5f);
            }
            Invoke("ShowStageLevel", 1f);
        }
        else
        {
            StartCoroutine(LoadScene(SceneManager.GetActiveScene().buildIndex));
        }
    }

    /// <summary>
    /// Opens the hint panel, unless something else already paused the game. With an ad available it
    /// also slides in the ad panel, without its close button, so it can only be dismissed along
    /// with the hint panel.
    /// </summary>
    void ShowHintPanel()
    {
        if (GameManager.Data.IsPaused)
        {
            return;
        }
        GameManager.Data.IsPaused = true;
        currentPanel = panels.hint;
        panels.top.SetActive(false);
        panels.bottom.SetActive(false);
        panels.hint.SetActive(true);
        GUIAnimSystem.Instance.MoveIn(panels.hint.transform, true);
        labels.hintAvailableHints.text = GameManager.Data.AvailableHints + string.Empty;
        if (GameManager.Data.AvailableHints <= 0)
        {
            buttons.hint2.GetComponent<Image>().sprite = icons.hint2Off;
        }
        if (AdsManager.isAdAvailable)
        {
            panels.ad.SetActive(true);
            buttons.adClose.gameObject.SetActive(false);
            GUIAnimSystem.Instance.MoveIn(panels.ad.transform, true);
        }
    }

    /// <summary>
    /// Slides the ad panel out. ShowTopPanel runs 0.5 s later to deactivate it and whatever
    /// currentPanel holds, then restores the HUD.
    /// </summary>
    void CloseAdPanel()
    {
        AudioManager.Play2D("Click");
        GUIAnimSystem.Instance.MoveOut(panels.ad.transform, true);
        Invoke("ShowTopPanel", 0.5f);
    }

    /// <summary>
    /// Resetting GameRestarts to 0 means the panel will not open automatically again until
    /// restartsToShowHint more restarts have happened. The 1 s delay lets both slide-out animations
    /// finish.
    /// </summary>
    void CloseHintPanel()
    {
        AudioManager.Play2D("Click");
        GameManager.Data.GameRestarts = 0;
        GUIAnimSystem.Instance.MoveOut(panels.hint.transform, true);
        if(panels.ad.activeSelf)
        {
            GUIAnimSystem.Instance.MoveOut(panels.ad.transform, true);
        }
        Invoke("ShowTopPanel", 1.0f);
    }

    /// <summary>
    /// Shared close step for the hint, ad and game-over panels: deactivates them, shows the top and
    /// bottom bars and clears IsPaused.
    /// </summary>
    void ShowTopPanel()
    {
        if (currentPanel)
        {
            currentPanel.SetActive(false);
        }
        if (panels.ad.activeSelf)
        {
            panels.ad.SetActive(false);
        }
        if (panels.gameOver.activeSelf)
        {
            panels.gameOver.SetActive(false);
        }
        panels.top.SetActive(true);
        panels.bottom.SetActive(true);
        GameManager.Data.IsPaused = false;
    }

    /// <summary>
    /// Turns nextLevel into the scene to load. For a level name it first looks up the level and
    /// props indexes by CurrentLevelName (FindIndex gives -1 when there is no match) and returns
    /// "Level" plus the current stage's IdWorld. "World" and "LevelSelect" are returned unchanged.
    /// </summary>
    string SetNextSceneName()
    {
        if (!nextLevel.Equals("World") && !nextLevel.Equals("LevelSelect"))
        {
            GameManager.Data.CurrentLevelID = GameManager.Data.Levels.FindIndex(item => item.Name.Equals(GameManager.Data.CurrentLevelName));
            GameManager.Data.CurrentLevelPropsID = GameManager.Data.LevelProps.FindIndex(item => item.Name.Equals(GameManager.Data.CurrentLevelName));
            return "Level" + GameManager.Data.Stages[GameManager.Data.CurrentStageID].IdWorld;
        }
        return nextLevel;
    }

    void LoadNextLevel()
    {
        AudioManager.Play2D("Click");
        GameManager.Data.GameRestarts = 0;
        GameManager.Data.IsHintMode = false;
        // CurrentLevelName is set first because SetNextSceneName looks up the new level's indexes
        // by that name.
        GameManager.Data.CurrentLevelName = nextLevel;
        string sceneName = SetNextSceneName();
        StartCoroutine(LoadScene(sceneName));
    }

    /// <summary>
    /// Pauses and opens the pause menu. The language button is given the flag for the current
    /// language, using the same index order as SetLanguage, with English as the fallback.
    /// </summary>
    void Pause()
    {
        GameManager.Data.IsPaused = true;
        HideAll();
        panels.top.SetActive(false);
        panels.bottom.SetActive(false);
        panels.pause.SetActive(true);
        panels.pause.GetComponentInChildren<GAui>().MoveIn();
        switch (GameManager.Data.Language)
        {
            case "English":
                buttons.language.GetComponent<Image>().sprite = flags[0];
                break;
            case "Spanish":
                buttons.language.GetComponent<Image>().sprite = flags[1];
                break;
            case "Portuguese":
                buttons.language.GetComponent<Image>().sprite = flags[2];
                break;
            case "Russian":
                buttons.language.GetComponent<Image>().sprite = flags[3];
                break;
            case "French":
                buttons.language.GetComponent<Image>().sprite = flags[4];
                break;
            case "German":
                buttons.language.GetComponent<Image>().sprite = flags[5];
                break;
            case "Italian":
                buttons.language.GetComponent<Image>().sprite = flags[6];
                break;
            case "Chinese":
                buttons.language.GetComponent<Image>().sprite = flags[7];
                break;
            case "Korean":
                buttons.language.GetComponent<Image>().sprite = flags[8];
                break;
            case "Japanese":
                buttons.language.GetComponent<Image>().sprite = flags[9];
                break;
            case "Arabic":
                buttons.language.GetComponent<Image>().sprite = flags[10];
                break;
            case "Armenian":
                buttons.language.GetComponent<Image>().sprite = flags[11];
                break;
            default:
                buttons.language.GetComponent<Image>().sprite = flags[0];
                break;
        }
    }

    /// <summary>
    /// Plays the pause panel's exit animation if it is open. ShowMenu runs 0.5 s later to
    /// deactivate it, show the HUD and unpause.
    /// </summary>
    void Resume()
    {
        AudioManager.Play2D("Click");
        if (panels.pause.activeSelf)
        {
            panels.pause.GetComponentInChildren<GAui>().MoveOut();
        }
        Invoke("ShowMenu", 0.5f);
    }
    void ShowMenu()
    {
        GameManager.Data.IsPaused = false;
        panels.top.SetActive(true);
        panels.bottom.SetActive(true);
        panels.pause.SetActive(false);
    }

    /// <summary>
    /// Pauses automatically when the app loses focus, except when it is already paused, the level
    /// has ended, the win panel is up or a scene is loading.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus && !GameManager.Data.IsPaused && !GameManager.Data.IsGameOver && !GameManager.Data.IsPathComplete && !panels.win.activeSelf && !isLoading)
        {
            Pause();
        }
    }

    void Update()
    {
        // Escape closes the topmost overlay in order: help, warning, hint. Otherwise it leaves an
        // ended level for LevelSelect, closes the ad panel, resumes from a pause, or pauses.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isLoading)
            {
                return;
            }
            if(panels.help && panels.help.activeSelf)
            {
                CloseHelpPanel();
            }
            else if(panels.warning && panels.warning.activeSelf)
            {
                CloseWarning();
            }
            else if (panels.hint.activeSelf)
            {
                CloseHintPanel();
            }
            else
            {
                // A completed path with TheyMet still false leaves Escape with no effect.
                if (GameManager.Data.IsPathComplete && !GameManager.Data.TheyMet)
                {
                    return;
                }
                if (GameManager.Data.IsGameOver || panels.win.activeSelf)
                {
                    StartCoroutine(LoadScene("LevelSelect"));
                }
                else if (panels.ad.activeSelf)
                {
                    CloseAdPanel();
                }
                else if (GameManager.Data.IsPaused)
                {
                    ShowMenu();
                }
                else
                {
                    Pause();
                }
            }
        }
        // Returning here skips the rest of this frame's HUD update, so the win panel opens before
        // anything else runs.
        if (GameManager.Data.ShowWin && !isWinPanelShowed)
        {
            ShowWinPanel();
            return;
        }
        if (GameManager.Data.AvailableHints <= 0)
        {
            buttons.goHint.GetComponent<Image>().sprite = icons.hint2Off; // go hint
            buttons.hint2.GetComponent<Image>().sprite = icons.hint2Off; // hint2
        }
        else
        {
            buttons.goHint.GetComponent<Image>().sprite = icons.hint2On;
            buttons.hint2.GetComponent<Image>().sprite = icons.hint2On;
        }
        labels.hintAvailableHints.text = GameManager.Data.AvailableHints + string.Empty;
        labels.goAvailableHints.text = GameManager.Data.AvailableHints + string.Empty;
        // Once the game is over or the path is complete, the HUD stays hidden and the frame ends
        // here, so the countdown below stops.
        if (GameManager.Data.IsGameOver || GameManager.Data.IsPathComplete)
        {
            panels.stageLevel.SetActive(false);
            panels.top.SetActive(false);
            panels.bottom.SetActive(false);
            if (panels.warning)
            {
                panels.warning.SetActive(false);
            }
            return;
        }
        if (byTime && !GameManager.Data.IsPathComplete)
        {
            // Format "#00:00" shows minutes and seconds. For example 75.4 s gives Floor(75.4 / 60)
            // = 1 shown as "01" and Floor(75.4) % 60 = 15, so the text is "01:15".
            labels.targetTime.text = FloatToTime(solveTime, "#00:00");
            // Below 10 seconds the timer starts blinking once; a refill through restart or hint
            // clears blinkTimer, so it starts again.
            if (solveTime <= 10.0f && !blinkTimer)
            {
                StartCoroutine("BlinkTimer");
                blinkTimer = true;
            }
            // Time does not run down during hint mode or a pause. At 60 FPS each frame takes off
            // about 0.0167 s.
            if (!GameManager.Data.IsHintMode && !GameManager.Data.IsPaused)
            {
                solveTime -= Time.deltaTime;
            }
            // Reaching zero stops the blink, marks the game as over and opens the game-over panel.
            // The IsGameOver check near the top of Update keeps this from running again on the
            // next frames.
            if (solveTime <= 0)
            {
                StopCoroutine("BlinkTimer");
                GameManager.Data.IsGameOver = true;
                ShowGameOverPanel();
                Debug.LogError("Game Over");
            }
        }
        labels.currentMoves.text = GameManager.Data.Moves + string.Empty;
        labels.currentMoves2.text = GameManager.Data.Moves + string.Empty;
        labels.availableHints.text = GameManager.Data.AvailableHints + string.Empty;
        if (GameManager.Data.Moves > 0)
        {
            buttons.restart2.GetComponent<Image>().sprite = icons.restartOn;
            buttons.restart2.enabled = true;
        }
        else
        {
            buttons.restart2.GetComponent<Image>().sprite = icons.restartOff;
            buttons.restart2.enabled = false;
        }
        // Undo is disabled when the TileManager reports no undos left, and always during hint
        // mode.
        if ((tileManager && tileManager.TilesUndos <= 0) || GameManager.Data.IsHintMode)
        {
            buttons.undo.GetComponent<Image>().sprite = icons.undoOff;
            buttons.undo.enabled = false;
        }
        else
        {
            buttons.undo.GetComponent<Image>().sprite = icons.undoOn;
            buttons.undo.enabled = true;
        }
        // During hint mode the hint button is disabled once, and only an in-place Restart turns it
        // back on. Outside hint mode only its sprite follows the hint count.
        if (GameManager.Data.IsHintMode)
        {
            if (buttons.hint.enabled)
            {
                buttons.hint.GetComponent<Image>().sprite = icons.hintOff;
                buttons.hint.enabled = false;
            }
        }
        else if (GameManager.Data.AvailableHints <= 0)
        {
            buttons.hint.GetComponent<Image>().sprite = icons.hintOff;
        }
        else if (GameManager.Data.AvailableHints > 0)
        {
            buttons.hint.GetComponent<Image>().sprite = icons.hintOn;
        }
        //Clean memory
        if (Time.frameCount % 30 == 0)
        {
            System.GC.Collect();
        }
    }

    /// <summary>
    /// Turns the timer label red and then pulses it forever: a tick sound, font size +2 for 0.5 s,
    /// then back for 0.5 s. It waits without pulsing while the game is paused, over or complete.
    /// Callers stop it by name and restore timerFontSize, since stopping it can leave the label 2
    /// points larger.
    /// </summary>
    IEnumerator BlinkTimer()
    {
        labels.targetTime.color = Color.red;
        while (true)
        {
            while (GameManager.Data.IsPaused || GameManager.Data.IsGameOver || GameManager.Data.IsPathComplete)
            {
                yield return null;
            }
            AudioManager.Play2D("TicTac");
            labels.targetTime.fontSize += 2;
            yield return new WaitForSeconds(0.5f);
            labels.targetTime.fontSize -= 2;
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Slides in the game-over panel with the current hint count. With an ad available, the ad
    /// panel appears beside it without its close button.
    /// </summary>
    void ShowGameOverPanel()
    {
        panels.gameOver.SetActive(true);
        GUIAnimSystem.Instance.MoveIn(panels.gameOver.transform, true);
        labels.goAvailableHints.text = GameManager.Data.AvailableHints + string.Empty;
        if (GameManager.Data.AvailableHints <= 0)
        {
            buttons.goHint.GetComponent<Image>().sprite = icons.hint2Off;
        }
        if (AdsManager.isAdAvailable)
        {
            panels.ad.SetActive(true);
            buttons.adClose.gameObject.SetActive(false);
            GUIAnimSystem.Instance.MoveIn(panels.ad.transform, true);
        }
    }

    /// <summary>
    /// Works out where the next button leads and unlocks progress. For "Level-2-7", 7 &lt; 16 gives
    /// "Level-2-8", whose props entry is unlocked, or added if it is missing. That happens only if
    /// the current stage is unlocked; otherwise the result is "LevelSelect". Any level numbered 16
    /// or above marks the current stage completed, unlocks stage index 3 if it exists and returns
    /// "World".
    /// </summary>
    string GetNextLevelName()
    {
        string[] levelName = GameManager.Data.CurrentLevelName.Split("-"[0]);
        string nextLevel = null;
        if (int.Parse(levelName[2]) < 16)
        {
            if (!GameManager.Data.Stages[GameManager.Data.CurrentStageID].Unlock)
            {
                nextLevel = "LevelSelect";
                return nextLevel;
            }
            nextLevel = levelName[0] + "-" + levelName[1] + "-" + (int.Parse(levelName[2]) + 1);
            int indexOfNextLevel = GameManager.Data.LevelProps.FindIndex(item => item.Name.Equals(nextLevel));
            if (indexOfNextLevel < 0)
            {
                GameManager.Data.LevelProps.Add(new LevelProps()
                {
                    Name = nextLevel,
                    LevelUnlock = true
                });
            }
            else
            {
                GameManager.Data.LevelProps[indexOfNextLevel].LevelUnlock = true;
            }
        }
        else
        {
            int indexOfNextWorld = int.Parse(levelName[1]) + 1;
            GameManager.Data.Stages[GameManager.Data.CurrentStageID].Completed = true;
            if (indexOfNextWorld < GameManager.Data.Stages.Count)
            {
                GameManager.Data.Stages[indexOfNextWorld].Unlock = true;
            }
            nextLevel = "World";
        }
        return nextLevel;
    }

    /// <summary>
    /// Records the play time, marks the level complete, shows the stars earned, saves the best star
    /// count and best move count, and picks the next destination.
    /// </summary>
    void ShowWinPanel()
    {
        isWinPanelShowed = true;
        GameManager.Data.PlayedTime += Time.timeSinceLevelLoad;
        panels.win.SetActive(true);
        panels.win.GetComponent<GAui>().MoveIn();
        GameManager.Data.LevelProps[GameManager.Data.CurrentLevelPropsID].LevelComplete = true;
        if (GameManager.Data.Levels[GameManager.Data.CurrentLevelID].IsStarMode)
        {
            // Star mode shows the stars collected in this run, and the saved count only ever goes
            // up.
            for (int i = 0; i < GameManager.Data.CurrentLevelStars; i++)
            {
                stars[i].SetActive(true);
            }
            if (GameManager.Data.CurrentLevelStars > GameManager.Data.LevelProps[GameManager.Data.CurrentLevelPropsID].Stars)
            {
                GameManager.Data.LevelProps[GameManager.Data.CurrentLevelPropsID].Stars = GameManager.Data.CurrentLevelStars;
            }
            labels.winTargetMoves.text = "-";
        }
        else
        {
            // Stars come from target moves divided by moves used. With a target of 12: 12 moves
            // gives 1.0 and three stars, 15 moves gives 0.8 and two, 20 moves gives 0.6 and one.
            // Three stars always overwrite the saved count, while two or one only raise it.
            float percent = ((float)GameManager.Data.Levels[GameManager.Data.CurrentLevelID].TargetMoves / GameManager.Data.Moves);
            if (percent >= 1.0f)
            {
                GameManager.Data.LevelProps[GameManager.Data.CurrentLevelPropsID].Stars = 3;
                stars[0].SetActive(true);
                stars[1].SetActive(true);
                stars[2].SetActive(true);
            }
            else if (percent >= 0.75f)
            {
                stars[0].SetActive(true);
                stars[1].SetActive(true);
                if (GameManager.Data.LevelProps[GameManager.Data.CurrentLevelPropsID].Stars < 2)
                {
                    GameManager.Data.LevelProps[GameManager.Data.CurrentLevelPropsID].Stars = 2;
                }
            }
            else
            {
                stars[0].SetActive(true);
                if (GameManager.Data.LevelProps[GameManager.Data.CurrentLevelPropsID].Stars < 1)
                {
                    GameManager.Data.LevelProps[GameManager.Data.CurrentLevelPropsID].Stars = 1;
                }
            }
            labels.winTargetMoves.text = GameManager.Data.Levels[GameManager.Data.CurrentLevelID].TargetMoves + string.Empty;
        }
        foreach (GameObject star in stars)
        {
            if (star.activeSelf)
            {
                star.GetComponent<GAui>().MoveIn();
            }
        }
        labels.winTotalMoves.text = GameManager.Data.Moves + string.Empty;
        // The medal needs a previous best to beat. A BestMoves of 0 means no record yet, so a
        // first clear shows no medal but still saves its move count below.
        if (GameManager.Data.Moves < GameManager.Data.LevelProps[GameManager.Data.CurrentLevelPropsID].BestMoves)
        {
            panels.medal.SetActive(true);
        }
        if (GameManager.Data.LevelProps[GameManager.Data.CurrentLevelPropsID].BestMoves == 0 || GameManager.Data.Moves < GameManager.Data.LevelProps[GameManager.Data.CurrentLevelPropsID].BestMoves)
        {
            GameManager.Data.LevelProps[GameManager.Data.CurrentLevelPropsID].BestMoves = GameManager.Data.Moves;
        }
        labels.winBestMoves.text = GameManager.Data.LevelProps[GameManager.Data.CurrentLevelPropsID].BestMoves + string.Empty;
        nextLevel = GetNextLevelName();
    }

    /// <summary>
    /// Formats a number of seconds for a timer label. The minute-based formats use Floor(t / 60)
    /// and Floor(t) % 60, and the fraction formats take digits from (t * 10^n) % 10^n. A format not
    /// listed leaves cvrt as it was first set. For example, "#0:00.0" with 65.37 gives "1:05.3".
    /// </summary>
    public string FloatToTime(float toConvert, string format)
    {
        string cvrt = string.Empty;
        switch (format)
        {
            case "00.0":
                cvrt = string.Format("{0:00}:{1:0}", (Mathf.Floor(toConvert) % 60), Mathf.Floor((toConvert * 10) % 10));
                break;
            case "#0.0":
                cvrt = string.Format("{0:#0}:{1:0}", (Mathf.Floor(toConvert) % 60), Mathf.Floor((toConvert * 10) % 10));
                break;
            case "00.00":
                cvrt = string.Format("{0:00}:{1:00}", (Mathf.Floor(toConvert) % 60), Mathf.Floor((toConvert * 100) % 100));
                break;
            case "00.000":
                cvrt = string.Format("{0:00}:{1:000}", (Mathf.Floor(toConvert) % 60), Mathf.Floor((toConvert * 1000) % 1000));
                break;
            case "#00.000":
                cvrt = string.Format("{0:#00}:{1:000}", (Mathf.Floor(toConvert) % 60), Mathf.Floor((toConvert * 1000) % 1000));
                break;
            case "#0:00":
                cvrt = string.Format("{0:#0}:{1:00}", Mathf.Floor(toConvert / 60), (Mathf.Floor(toConvert) % 60));
                break;
            case "#00:00":
                cvrt = string.Format("{0:#00}:{1:00}", Mathf.Floor(toConvert / 60), (Mathf.Floor(toConvert) % 60));
                break;
            case "0:00.0":
                cvrt = string.Format("{0:0}:{1:00}.{2:0}", Mathf.Floor(toConvert / 60), (Mathf.Floor(toConvert) % 60), Mathf.Floor((toConvert * 10) % 10));
                break;
            case "#0:00.0":
                cvrt = string.Format("{0:#0}:{1:00}.{2:0}", Mathf.Floor(toConvert / 60), (Mathf.Floor(toConvert) % 60), Mathf.Floor((toConvert * 10) % 10));
                break;
            case "0:00.00":
                cvrt = string.Format("{0:0}:{1:00}.{2:00}", Mathf.Floor(toConvert / 60), (Mathf.Floor(toConvert) % 60), Mathf.Floor((toConvert * 100) % 100));
                break;
            case "#0:00.00":
                cvrt = string.Format("{0:#0}:{1:00}.{2:00}", Mathf.Floor(toConvert / 60), (Mathf.Floor(toConvert) % 60), Mathf.Floor((toConvert * 100) % 100));
                break;
            case "0:00.000":
                cvrt = string.Format("{0:0}:{1:00}.{2:000}", Mathf.Floor(toConvert / 60), (Mathf.Floor(toConvert) % 60), Mathf.Floor((toConvert * 1000) % 1000));
                break;
            case "#0:00.000":
                cvrt = string.Format("{0:#0}:{1:00}.{2:000}", Mathf.Floor(toConvert / 60), (Mathf.Floor(toConvert) % 60), Mathf.Floor((toConvert * 1000) % 1000));
                break;
            default:
                break;
        }
        return cvrt;
    }
}
