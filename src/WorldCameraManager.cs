/*
 * Drives the world-map menu scene: on wake it loads saved data and computes star and level totals,
 * then it animates the stage buttons into place and wires the config, shop, rate and preview
 * panels to their buttons. Each frame it turns taps into actions by raycasting against the stages
 * layer first and the world layer second, and it uses the Animator's "Init" state to tell the
 * starting view from one reached by tapping a world. The panelIsActive flag is set by HideMenu or
 * the preview and cleared by ShowMenu or HidePanel, and it blocks taps while an overlay is open.
 * Closing a panel plays a move-out animation and then restores the menu through a delayed Invoke.
 * Choosing an unlocked stage saves data and loads the LevelSelect scene asynchronously.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WorldCameraManager : MonoBehaviour {

    /// <summary>
    /// Inspector-assigned texts; the starting text of stageDesc is cached in Start as the template
    /// that the preview fills in and HidePanel restores.
    /// </summary>
    [Serializable]
    public class WorldLabels {

        public Text stageName;
        public Text stageDesc;
        public Text shadowSupport;
        public Text stars;
    }

    [Serializable]
    public class WorldPanels {

        public GameObject top;
        public GameObject bottom;
        public GameObject preview;
        public GameObject config;
        public GameObject shop;
        public GameObject props;
        public GameObject credits;
        public GameObject rate;
        public GameObject loading;
        public GameObject startHere;

    }

    [Serializable]
    public class WorldButtons {

        public Button preview;
        public Button unlock;
        public Button previewClose;
        public Button config;
        public Button configClose;
        public Button credits;
        public Button backCredits;
        public Button music;
        public Button shadow;
        public Button language;
        public Button shop;
        public Button closeShop;
        public Button rate;
        public Button closeRate;

    }

    [Serializable]
    public class WorldIcons {
        public Sprite on;
        public Sprite off;
        public Sprite disable;
    }

    private Animator animator;

    public WorldButtons uibuttons = new WorldButtons();
    public WorldLabels labels = new WorldLabels();
    public WorldPanels panels = new WorldPanels();
    public WorldIcons icons = new WorldIcons();

    public GameObject buttonFX;
    /// <summary>
    /// Stage buttons in the same order as GameManager.Data.Stages; ShowButtons pairs them by
    /// position, so this list must not be longer than Stages.
    /// </summary>
    public List<Transform> buttons;
    /// <summary>
    /// The stage button hit on the last mouse press; LevelSelect acts only when the release lands
    /// on this same button, and ResetButtons clears it.
    /// </summary>
    private Transform lastButton;

    /// <summary>
    /// Raycast masks: a hit on the world layer selects a world, and hits on the stages layer press
    /// and release stage buttons.
    /// </summary>
    public LayerMask world;
    public LayerMask stages;

    /// <summary>
    /// Flag sprites indexed in the language-cycle order used by SetLanguage and ShowConfigPanel, so
    /// the list needs at least twelve entries.
    /// </summary>
    public List<Sprite> flags;

    private GameObject currentPanel;
    /// <summary>
    /// The original description text with its placeholder; ShowPreviewPanel replaces the
    /// placeholder and HidePanel writes this back so the next preview can replace it again.
    /// </summary>
    private string stageDesc;

    /// <summary>
    /// While true, Update ignores mouse taps, though Escape still works; HideMenu sets it from its
    /// argument, and ShowMenu and HidePanel clear it.
    /// </summary>
    private bool panelIsActive;

    /// <summary>
    /// Delay between stage buttons rising in ShowButtons; tapping a world sets it to zero, so the
    /// remaining buttons rise with no delay and no sound.
    /// </summary>
    private float waitForSeconds = 0.2f;

    public Transform[] blocks;

    /// <summary>
    /// Set once a scene load starts; Back then returns early, so no world-back animation plays
    /// during the load.
    /// </summary>
    private bool isLoading;

    /// <summary>
    /// Guards the shop block shift so it is applied once per scene instance rather than each time
    /// the shop opens.
    /// </summary>
    private bool blocksMoved;

    public void Awake() {

        // The GUI animation settings are changed only when this component is enabled at wake.
        if (enabled) {
            GUIAnimSystem.Instance.m_AutoAnimation = false;
            GUIAnimSystem.Instance.m_GUISpeed = 4f;
        }

        LocalizationManager.CurrentLanguage = GameManager.Data.Language;

        // Totals are computed after Load so they reflect the loaded level data; Awake runs before
        // Start, which writes TotalStars to the stars label.
        DataManager.Load();

        // The stars come back in x and the completed levels in y, and both are cast back to int
        // here.
        Vector2 result = GetTotalStarsLevels();
        GameManager.Data.TotalStars = (int)result.x;
        GameManager.Data.TotalLevels = (int)result.y;

    }

    // Use this for initialization
    private void Start() {

        if(GameManager.Data.Stages[23].Completed) {
            GameManager.Data.Stages[24].Unlock = true;
        }

        // Hidden at once and shown half a second later by ShowStartHere, which leaves it hidden
        // when the first level is already complete.
        panels.startHere.SetActive(false);
        Invoke("ShowStartHere", 0.5f);

        animator = GetComponent<Animator>();

        // Runs over several frames: each stage button drops, is coloured, and rises back in turn.
        StartCoroutine("ShowButtons");

        // The overlay panels start inactive; the top and bottom bars keep their state from the
        // scene.
        panels.preview.SetActive(false);
        panels.config.SetActive(false);
        panels.shop.SetActive(false);
        panels.rate.SetActive(false);
        panels.loading.SetActive(false);

        uibuttons.previewClose.onClick.AddListener(delegate {
            ClosePreviewPanel();
        });

        uibuttons.configClose.onClick.AddListener(delegate {
            CloseConfigPanel();
        });

        uibuttons.closeShop.onClick.AddListener(delegate {
            CloseShopPanel();
        });

        uibuttons.preview.onClick.AddListener(delegate {
            StartCoroutine(LoadSceneAsync("LevelSelect"));
        });

        uibuttons.config.onClick.AddListener(delegate {
            ShowConfigPanel();
        });

        uibuttons.credits.onClick.AddListener(delegate {
            ShowCreditsPanel();
        });

        uibuttons.backCredits.onClick.AddListener(delegate {
            ShowPropsPanel();
        });

        uibuttons.shop.onClick.AddListener(delegate {
            ShowShopPanel();
        });

        uibuttons.rate.onClick.AddListener(delegate {
            Rate();
        });

        uibuttons.closeRate.onClick.AddListener(delegate {
            CloseRatePanel();
        });

        uibuttons.music.onClick.AddListener(delegate {
            MusicOnOff();
        });

        // The shadow toggle gets a listener only when shadows are supported; otherwise the button
        // keeps the disabled icon, its click does nothing here, and the support notice is shown.
        if (GameManager.Data.SupportsShadow) {
            labels.shadowSupport.gameObject.SetActive(false);

            uibuttons.shadow.onClick.AddListener(delegate {
                ShadowOnOff();
            });

            if (GameManager.Data.ShadowOnOff) {
                uibuttons.shadow.GetComponent<Image>().sprite = icons.on;
            } else {
                uibuttons.shadow.GetComponent<Image>().sprite = icons.off;
            }
        } else {
            labels.shadowSupport.gameObject.SetActive(true);
            uibuttons.shadow.GetComponent<Image>().sprite = icons.disable;
        }

        uibuttons.language.onClick.AddListener(delegate {
            SetLanguage();
        });


        // Cached before any preview replaces the placeholder in this text.
        stageDesc = labels.stageDesc.text;
        labels.stars.text = GameManager.Data.TotalStars + "";
        AudioManager.PlayLoop2D("Sea");


        // Counts scene starts, and the rate panel opens once the count exceeds 10; starting from
        // 0, it opens on the 11th start. CloseRatePanel sets the count to 0 and Rate sets it to
        // -99999.
        GameManager.Data.RateTime++;
        if (GameManager.Data.RateTime > 10) {
            ShowRatePanel();
        }
    }

    /// <summary>
    /// A missing Level-0-1 entry gives index -1, so the marker still shows; the marker is skipped
    /// only when that level exists and is complete.
    /// </summary>
    private void ShowStartHere()
    {

        int findIndex = GameManager.Data.LevelProps.FindIndex(item => item.Name.Equals("Level-0-1"));
        if (findIndex >= 0 && GameManager.Data.LevelProps[findIndex].LevelComplete)
        {
            return;
        }

        panels.startHere.SetActive(true);

        // The aspect ratio is scaled by 100 and rounded, so an aspect of 1.777 gives 178; only the
        // four listed values move the marker, and any other value keeps its scene position.
        int aspect = Mathf.RoundToInt(Camera.main.aspect * 100);

        switch (aspect)
        {
            case 160:
                panels.startHere.transform.localPosition = new Vector3(-146f, -53f, 0f);
                break;

            case 178:
                panels.startHere.transform.localPosition = new Vector3(-134f, -44f, 0f);
                break;

            case 133:
                panels.startHere.transform.localPosition = new Vector3(-174f, -76f, 0f);
                break;

            case 150:
                panels.startHere.transform.localPosition = new Vector3(-154f, -62f, 0f);
                break;

        }

    }

    /// <summary>
    /// HideMenu(true) blocks taps until the ShowMenu call that CloseRatePanel schedules.
    /// </summary>
    private void ShowRatePanel() {
        HideMenu(true);
        panels.rate.SetActive(true);
        GUIAnimSystem.Instance.MoveInAll();
    }

    /// <summary>
    /// Resetting the count brings the panel back after 11 more starts; the half-second Invoke lets
    /// the move-out play before ShowMenu deactivates the rate panel and restores the bars.
    /// </summary>
    private void CloseRatePanel() {
        GameManager.Data.RateTime = 0;
        GUIAnimSystem.Instance.MoveOutAll();
        Invoke("ShowMenu", 0.5f);
    }

    /// <summary>
    /// Opens the URL and then overwrites the 0 set by CloseRatePanel with -99999, so Start must
    /// increment the count 100010 times before it exceeds 10 again.
    /// </summary>
    private void Rate() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.puzzlegame");
        CloseRatePanel();
        GameManager.Data.RateTime = -99999;
    }

    /// <summary>
    /// Sums the stars over every level entry and counts the completed ones; entries with 3, 2 and 0
    /// stars, where the first two are complete, give (5, 2), and an empty list gives (0, 0).
    /// </summary>
    private Vector2 GetTotalStarsLevels() {
        int stars = 0;
        int levels = 0;

        for (int i = 0; i < GameManager.Data.LevelProps.Count; i++) {
            stars += GameManager.Data.LevelProps[i].Stars;
            if (GameManager.Data.LevelProps[i].LevelComplete) {
                levels++;
            }
        }

        return new Vector2(stars, levels);
    }

    /// <summary>
    /// Advances the language one step through a fixed cycle of twelve and shows that language's
    /// flag. Japanese becomes Arabic with flags[10], Armenian wraps to English, and any
    /// unrecognised value resets to English. The result is applied to the localization system and
    /// saved.
    /// </summary>
    private void SetLanguage() {

        AudioManager.Play2D("Click");

        switch (GameManager.Data.Language) {
            case "English":
                GameManager.Data.Language = "Spanish";
                uibuttons.language.GetComponent<Image>().sprite = flags[1];
                break;

            case "Spanish":
                GameManager.Data.Language = "Portuguese";
                uibuttons.language.GetComponent<Image>().sprite = flags[2];
                break;

            case "Portuguese":
                GameManager.Data.Language = "Russian";
                uibuttons.language.GetComponent<Image>().sprite = flags[3];
                break;

            case "Russian":
                GameManager.Data.Language = "French";
                uibuttons.language.GetComponent<Image>().sprite = flags[4];
                break;

            case "French":
                GameManager.Data.Language = "German";
                uibuttons.language.GetComponent<Image>().sprite = flags[5];
                break;

            case "German":
                GameManager.Data.Language = "Italian";
                uibuttons.language.GetComponent<Image>().sprite = flags[6];
                break;

            case "Italian":
                GameManager.Data.Language = "Chinese";
                uibuttons.language.GetComponent<Image>().sprite = flags[7];
                break;

            case "Chinese":
                GameManager.Data.Language = "Korean";
                uibuttons.language.GetComponent<Image>().sprite = flags[8];
                break;

            case "Korean":
                GameManager.Data.Language = "Japanese";
                uibuttons.language.GetComponent<Image>().sprite = flags[9];
                break;

            case "Japanese":
                GameManager.Data.Language = "Arabic";
                uibuttons.language.GetComponent<Image>().sprite = flags[10];
                break;

            case "Arabic":
                GameManager.Data.Language = "Armenian";
                uibuttons.language.GetComponent<Image>().sprite = flags[11];
                break;

            case "Armenian":
                GameManager.Data.Language = "English";
                uibuttons.language.GetComponent<Image>().sprite = flags[0];
                break;

            default:
                GameManager.Data.Language = "English";
                uibuttons.language.GetComponent<Image>().sprite = flags[0];
                break;
        }

        LocalizationManager.CurrentLanguage = GameManager.Data.Language;

        DataManager.Save();
    }

    private void ShowShopPanel() {

        // Runs once per scene instance and only when SpendProbability is the string "1": the first
        // two blocks move down by 320 and the next four move up by 160. When it runs, blocks must
        // hold at least six entries.
        if (blocks.Length > 0 && GameManager.Data.SpendProbability.Equals("1") && !blocksMoved) {
            blocksMoved = true;
            blocks[0].localPosition -= new Vector3(0f, 320f, 0f);
            blocks[1].localPosition -= new Vector3(0f, 320f, 0f);
            blocks[2].localPosition += new Vector3(0f, 160f, 0f);
            blocks[3].localPosition += new Vector3(0f, 160f, 0f);
            blocks[4].localPosition += new Vector3(0f, 160f, 0f);
            blocks[5].localPosition += new Vector3(0f, 160f, 0f);

        }

        HideMenu(true);
        panels.shop.SetActive(true);
        GUIAnimSystem.Instance.MoveInAll();
    }

    /// <summary>
    /// Animates every GUI element out, unlike the single-panel move used by the config panel;
    /// ShowMenu deactivates the shop half a second later.
    /// </summary>
    private void CloseShopPanel() {
        GUIAnimSystem.Instance.MoveOutAll();
        Invoke("ShowMenu", 0.5f);
    }

    /// <summary>
    /// The shared end of each close path: it restores the top and bottom bars, deactivates the
    /// preview, config, shop and rate panels, and re-enables taps.
    /// </summary>
    private void ShowMenu() {
        panelIsActive = false;
        panels.top.SetActive(true);
        panels.bottom.SetActive(true);
        panels.preview.SetActive(false);
        panels.config.SetActive(false);
        panels.shop.SetActive(false);
        panels.rate.SetActive(false);
    }

    /// <summary>
    /// Passing false, as a world tap does, hides the bars but leaves taps enabled; the start marker
    /// is hidden in either case.
    /// </summary>
    private void HideMenu(bool blockTaps) {
        panelIsActive = blockTaps;
        panels.top.SetActive(false);
        panels.bottom.SetActive(false);
        panels.startHere.SetActive(false);
    }

    /// <summary>
    /// Flips the SfxOnOff flag and swaps the icon to match; unlike SetLanguage, no save call is
    /// made here.
    /// </summary>
    private void MusicOnOff() {

        AudioManager.Play2D("Click");

        if (GameManager.Data.SfxOnOff) {
            GameManager.Data.SfxOnOff = false;
            uibuttons.music.GetComponent<Image>().sprite = icons.off;
        } else {
            GameManager.Data.SfxOnOff = true;
            uibuttons.music.GetComponent<Image>().sprite = icons.on;
        }
    }

    /// <summary>
    /// The same toggle for ShadowOnOff; Start wires it up only when shadows are supported.
    /// </summary>
    private void ShadowOnOff() {

        AudioManager.Play2D("Click");

        if (GameManager.Data.ShadowOnOff) {
            GameManager.Data.ShadowOnOff = false;
            uibuttons.shadow.GetComponent<Image>().sprite = icons.off;
        } else {
            GameManager.Data.ShadowOnOff = true;
            uibuttons.shadow.GetComponent<Image>().sprite = icons.on;
        }
    }

    private void ShowCreditsPanel() {
        AudioManager.Play2D("Click");
        panels.props.SetActive(false);
        panels.credits.SetActive(true);
    }

    private void ShowPropsPanel() {
        AudioManager.Play2D("Click");
        panels.props.SetActive(true);
        panels.credits.SetActive(false);
    }

    /// <summary>
    /// Refreshes the sound, shadow and language icons from the stored data before showing the
    /// panel, so they match any change made elsewhere; the panel always opens on the props page
    /// with the credits hidden.
    /// </summary>
    private void ShowConfigPanel() {

        panels.props.SetActive(true);
        panels.credits.SetActive(false);

        if (GameManager.Data.SfxOnOff) {
            uibuttons.music.GetComponent<Image>().sprite = icons.on;
        } else {
            uibuttons.music.GetComponent<Image>().sprite = icons.off;
        }

        if (!GameManager.Data.SupportsShadow) {
            uibuttons.shadow.GetComponent<Image>().sprite = icons.disable;
        } else if (GameManager.Data.ShadowOnOff) {
            uibuttons.shadow.GetComponent<Image>().sprite = icons.on;
        } else {
            uibuttons.shadow.GetComponent<Image>().sprite = icons.off;
        }

        // Uses the same index order as SetLanguage, so the flag shown matches the language that
        // SetLanguage stored.
        switch (GameManager.Data.Language) {
            case "English":
                uibuttons.language.GetComponent<Image>().sprite = flags[0];
                break;

            case "Spanish":
                uibuttons.language.GetComponent<Image>().sprite = flags[1];
                break;

            case "Portuguese":
                uibuttons.language.GetComponent<Image>().sprite = flags[2];
                break;

            case "Russian":
                uibuttons.language.GetComponent<Image>().sprite = flags[3];
                break;

            case "French":
                uibuttons.language.GetComponent<Image>().sprite = flags[4];
                break;

            case "German":
                uibuttons.language.GetComponent<Image>().sprite = flags[5];
                break;

            case "Italian":
                uibuttons.language.GetComponent<Image>().sprite = flags[6];
                break;

            case "Chinese":
                uibuttons.language.GetComponent<Image>().sprite = flags[7];
                break;

            case "Korean":
                uibuttons.language.GetComponent<Image>().sprite = flags[8];
                break;

            case "Japanese":
                uibuttons.language.GetComponent<Image>().sprite = flags[9];
                break;

            case "Arabic":
                uibuttons.language.GetComponent<Image>().sprite = flags[10];
                break;

            case "Armenian":
                uibuttons.language.GetComponent<Image>().sprite = flags[11];
                break;

            default:
                uibuttons.language.GetComponent<Image>().sprite = flags[0];
                break;
        }

        // Only the config panel's own GAui element moves in, whereas the shop and rate panels
        // animate every element.
        HideMenu(true);
        panels.config.SetActive(true);
        panels.config.GetComponent<GAui>().MoveIn();
    }

    /// <summary>
    /// The half-second Invoke gives the move-out time to play before ShowMenu deactivates the
    /// panel.
    /// </summary>
    private void CloseConfigPanel() {
        panels.config.GetComponent<GAui>().MoveOut();
        Invoke("ShowMenu", 0.5f);
    }

    /// <summary>
    /// Closes the config panel at once, with no move-out animation.
    /// </summary>
    private void HideConfigPanel() {
        ShowMenu();
        panels.config.SetActive(false);
    }


    /// <summary>
    /// Sets isLoading first so Back is ignored, then stops the looping sound, saves, and shows the
    /// loading panel for one second before loading. Activation is held until progress reaches 0.9,
    /// the point where Unity has finished loading and waits for activation, and is then released.
    /// </summary>
    private IEnumerator LoadSceneAsync(string scene) {

        isLoading = true;

        AudioManager.StopLoop2D();
        DataManager.Save();

        panels.loading.SetActive(true);

        yield return new WaitForSeconds(1f);

        AsyncOperation async = SceneManager.LoadSceneAsync(scene);
        async.allowSceneActivation = false;

        while (async.progress < 0.9f) {
            yield return null;
        }

        async.allowSceneActivation = true;
    }

    /// <summary>
    /// Every button is first lowered by 2 units and then raised back by iTween, one at a time. The
    /// index ties each button to the Stages entry at the same position: an unlocked, complete stage
    /// turns green; an unlocked, incomplete stage turns blue and gets a buttonFX child 0.2 above
    /// it; a locked stage keeps its material.
    /// </summary>
    private IEnumerator ShowButtons() {

        int index = 0;

        foreach (Transform button in buttons) {
            button.position -= new Vector3(0f, 2f, 0f);
        }

        foreach (Transform button in buttons) {

            if (GameManager.Data.Stages[index].Unlock) {
                Renderer[] renderers = button.GetComponentsInChildren<Renderer>();

                foreach (Renderer r in renderers) {
                    // Only renderers named Button are recoloured; other child renderers are left
                    // as they are.
                    if (r.name.Equals("Button")) {
                        if (GameManager.Data.Stages[index].Completed) {
                            r.material.SetColor("_Color", new Color(0f, 1f, 0f, 1f));
                        } else {
                            r.material.SetColor("_Color", new Color(0.27f, 0.64f, 1.0f, 1f));

                            GameObject fx = Instantiate(buttonFX, Vector3.zero, Quaternion.identity);
                            fx.transform.parent = button;
                            fx.transform.localPosition = new Vector3(0f, 0.2f, 0f);
                            fx.transform.localRotation = Quaternion.identity;
                            fx = null;
                        }
                    }
                }
            }

            Hashtable args = new Hashtable();
            // The target is the lowered position plus 2, which is where the button sat before the
            // first loop.
            args["y"] = button.position.y + 2f;
            args["speed"] = 3f;
            args["easetype"] = iTween.EaseType.easeInOutBounce;
            iTween.MoveTo(button.gameObject, args);

            index++;

            // No sound plays when the delay is zero, so buttons that rise at once after a world
            // tap stay silent.
            if (waitForSeconds > 0) {
                AudioManager.Play2D("Plup");
            }
            yield return new WaitForSeconds(waitForSeconds);
        }

    }

    // Update is called once per frame
    private void Update() {

        // Escape is handled before the tap block, so it works while a panel is open. An open
        // preview closes first. A non-Init state means a world was entered, so Back runs. An open
        // config, shop or rate panel returns to the menu without animation. Otherwise a set
        // CBIManager.isMoreAppsShowed flag is cleared instead of quitting.
        if (Input.GetKeyDown(KeyCode.Escape)) {

            if (panels.preview.activeSelf) {
                ClosePreviewPanel();
            } else if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Init")) {
                Back();
            } else if (panels.config.activeSelf || panels.shop.activeSelf || panels.rate.activeSelf) {
                ShowMenu();
            } else {
                if (CBIManager.isMoreAppsShowed) {
                    CBIManager.isMoreAppsShowed = false;
                } else {
                    Application.Quit();
                }
            }
        }

        if (panelIsActive) {
            return;
        }

        // On press, a stage hit outside the Init state marks that button as pressed and skips the
        // world check. In Init, a world hit fires the trigger named after the hit object, removes
        // the button delay and hides the bars without blocking taps; a world hit in any other
        // state goes back.
        if (Input.GetMouseButtonDown(0)) {

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 1000f, stages)) {

                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Init")) {
                    LevelPress(hit.transform);
                    return;
                }
            }

            if (Physics.Raycast(ray, out hit, 1000f, world)) {

                if (animator.GetCurrentAnimatorStateInfo(0).IsName("Init")) {
                    AudioManager.Play2D("Swing");
                    animator.SetTrigger(hit.transform.name);
                    waitForSeconds = 0f;
                    HideMenu(false);
                } else {
                    Back();
                }
            }
        }

        // On a release over a stage outside Init, LevelSelect decides what happens; any other
        // release clears the pressed button.
        if (Input.GetMouseButtonUp(0)) {

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 1000f, stages)) {

                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Init")) {
                    LevelSelect(hit.transform);
                    return;
                }
            }

            ResetButtons();
        }
        // The A key runs MoveInAll directly, without showing a panel or setting the tap block.
        if (Input.GetKeyDown(KeyCode.A))
        {
            GUIAnimSystem.Instance.MoveInAll();
        }


    }

    /// <summary>
    /// Plays the back trigger for whichever state from World1 to World7 is current; in any other
    /// state no trigger fires, but the menu is still restored half a second later.
    /// </summary>
    private void Back() {

        if (isLoading) {
            return;
        }

        AudioManager.Play2D("Unswing");

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("World1")) {
            animator.SetTrigger("World1Back");
        } else if (animator.GetCurrentAnimatorStateInfo(0).IsName("World2")) {
            animator.SetTrigger("World2Back");
        } else if (animator.GetCurrentAnimatorStateInfo(0).IsName("World3")) {
            animator.SetTrigger("World3Back");
        } else if (animator.GetCurrentAnimatorStateInfo(0).IsName("World4")) {
            animator.SetTrigger("World4Back");
        } else if (animator.GetCurrentAnimatorStateInfo(0).IsName("World5")) {
            animator.SetTrigger("World5Back");
        } else if (animator.GetCurrentAnimatorStateInfo(0).IsName("World6")) {
            animator.SetTrigger("World6Back");
        } else if (animator.GetCurrentAnimatorStateInfo(0).IsName("World7")) {
            animator.SetTrigger("World7Back");
        }

        Invoke("ShowMenu", 0.5f);
    }

    /// <summary>
    /// A button whose name contains Stage is split on '-' and its second part is matched against
    /// the stage names, so "Stage-3" looks up "3". The press animation then plays and the button is
    /// remembered for the release.
    /// </summary>
    private void LevelPress(Transform button) {

        if (button.name.Contains("Stage")) {

            string[] stage = button.name.Split('-');

            GameManager.Data.CurrentStageID = GameManager.Data.Stages.FindIndex(item => item.Name.Equals(stage[1]));

            button.GetComponent<Animator>().SetTrigger("Press");
            lastButton = button;
            AudioManager.Play2D("Click");
        }
    }

    /// <summary>
    /// Acts only when the release lands on the pressed button: the stage is looked up again, an
    /// unlocked stage loads LevelSelect and a locked one opens the preview. A release on any other
    /// button clears the press.
    /// </summary>
    private void LevelSelect(Transform button) {

        if(lastButton == button) {
            string[] stage = button.name.Split('-');

            GameManager.Data.CurrentStageID = GameManager.Data.Stages.FindIndex(item => item.Name.Equals(stage[1]));

            if (GameManager.Data.Stages[GameManager.Data.CurrentStageID].Unlock) {
                StartCoroutine(LoadSceneAsync("LevelSelect"));
            } else {
                ShowPreviewPanel();
            }
                
        } else {
            ResetButtons();
        }
    }

    /// <summary>
    /// Unity's implicit bool on a Transform is false once it is null or destroyed, so this does
    /// nothing when no button is pressed.
    /// </summary>
    private void ResetButtons() {
        if (lastButton) {
            lastButton.GetComponent<Animator>().SetTrigger("Unpress");
            lastButton = null;
        }
    }

    /// <summary>
    /// Blocks taps and fills the texts: the name is the localized word Stage plus the stage name,
    /// and the XXX placeholder in the description takes the previous stage's name, so for index 5
    /// the name at index 4 is used.
    /// </summary>
    private void ShowPreviewPanel() {

        panelIsActive = true;
        panels.preview.SetActive(true);
        GUIAnimSystem.Instance.MoveInAll();

        labels.stageName.text = ScriptLocalization.Get("Stage") + " " + GameManager.Data.Stages[GameManager.Data.CurrentStageID].Name;
        labels.stageDesc.text = labels.stageDesc.text.Replace("XXX", GameManager.Data.Stages[GameManager.Data.CurrentStageID - 1].Name);
    }

    /// <summary>
    /// Records the preview so that HidePanel, which runs 0.3 seconds later after the move-out,
    /// knows which panel to deactivate.
    /// </summary>
    private void ClosePreviewPanel() {

        currentPanel = panels.preview;

        GUIAnimSystem.Instance.MoveOutAll();

        Invoke("HidePanel", 0.3f);
    }

    /// <summary>
    /// Restores the cached description so the XXX placeholder is there for the next preview, then
    /// re-enables taps.
    /// </summary>
    private void HidePanel() {
        panelIsActive = false;
        labels.stageDesc.text = stageDesc;
        currentPanel.SetActive(false);

        currentPanel = null;
    }

}
