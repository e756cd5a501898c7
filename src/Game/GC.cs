//-----
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TMPro;

// in-app purchases
using UnityEngine.Purchasing;

// random
using CenterSpace.Free;
//-----


namespace Game {
public class GC : MonoBehaviour {

    /// <summary>
    /// Filled by LoadGameParams from the gameparams XML resource: each child element of the root
    /// becomes an entry keyed by its element name, with its inner text as the value. A repeated
    /// element name overwrites the earlier entry.
    /// </summary>
    public Dictionary<string, string> GameParams = new Dictionary<string, string>();
    /// <summary>
    /// Defaults that stand only when the params file has no numchapters or levelsperchapter entry.
    /// Start multiplies the two into CONSTS.NUMLEVELS, so with these defaults 6 * 10 = 60 levels.
    /// </summary>
    public int NUMCHAPTERS = 6;
    /// <summary>
    /// Divisor in GetChapter and GetLevelInChapter, so a params value of 0 would make both divide
    /// by zero.
    /// </summary>
    public int LEVELSPERCHAPTER = 10;
    public int NUMMAPBGS = 9;

    /// <summary>
    /// Keyed by the "ind" attribute of each mapimgavail element. Its Count sets the length of
    /// mapimgon in InitializeGameSaveArrays, so LoadGameParams has to run before LoadGame.
    /// </summary>
    public Dictionary<int, int> MAPIMGAVAIL = new Dictionary<int, int>();
    /// <summary>
    /// Keyed by the "ind" attribute of each artifactprice element, with the element text parsed as
    /// the price.
    /// </summary>
    public Dictionary<int, int> ARTIFACTPRICE = new Dictionary<int, int>();
    /// <summary>
    /// Holds 18 ascending entries from 3 to 58, which all fall inside the default 1..60 level
    /// range. The count matches CLTYPE and the 18-slot diamondwon and hourglasswon arrays.
    /// </summary>
    public int[] CLAVAIL = {
        3, 5, 8, 12, 17, 19, 21, 25, 30, 32, 36, 39, 42, 46, 48, 51, 54, 58
    };
    /// <summary>
    /// Holds one entry for each CLAVAIL entry, at the same index, and every value is 1, 2 or 3.
    /// </summary>
    public int[] CLTYPE = {
        1, 3, 2, 1, 2, 3, 1, 3, 2, 1, 3, 2, 1, 3, 2, 1, 2, 3
    };

    // ingameobj inspector

    // cameras
    public Camera camMain;
    /// <summary>
    /// Every SetupScreen method gives camUI the same position, aspect, orthographic size and
    /// viewport rect as camMain, so UI and world coordinates stay in step.
    /// </summary>
    public Camera camUI;

    // materials
    public Material matSpriteDefault;
    public Material matSprite;
    public Material matPixelSnap;

    // anchors
    public Transform AnchorTLG,
                     AnchorTLS,AnchorTCS,AnchorTRS,
                     AnchorBLS,AnchorBCS,AnchorBRS;

    // refs
    public InvObj refIO;
    public PieceFlying refPCF;
    public CLOToFind refCLOTF;

    // game objects
    public GameObject goDimLoc,
                      goDimGame;

    // faders
    public Fader faderDimLoc,
                 faderDimGame;

    // particle systems
    public ParticleSystem psHintMark,
                          psHintTravel,
                          psCLOFlying;

    // mm themes
    public CTC ctc;

    public GameObject goSkip,
                      refChapterAnnouncement;

    // mainframes
    public MainFrame MFH,
                     MFV;

    // materials
    public Material matExtAlpha,
                    matExtAlphaStencil,
                    matSilhouetteExtAlpha;

    // shaders
    public Shader shExtAlphaStencil,
                  shSMSpriteDefault;

    public float SCRASPECT;

    /// <summary>
    /// Read once in Start, so deviceaspect does not follow later changes in screen size.
    /// </summary>
    public int curscrw;
    public int curscrh;
    /// <summary>
    /// deviceaspect is the physical width/height ratio. curaspect is the ratio the cameras are
    /// actually given after clamping.
    /// </summary>
    public float deviceaspect,
                 curaspect;

    /// <summary>
    /// Captured in Start before any SetupScreen call moves the camera. FrameMove_LoadScene restores
    /// both values before every scene load, and SetupScreenIntroOutro moves both cameras back to
    /// CAMORG.
    /// </summary>
    public Vector3 CAMORG;
    public float CAMORTSIZE;

    /// <summary>
    /// Set by SetupScreenLevel. It is true when the device ratio is closer to 4:3 than to 16:9, and
    /// it selects MFH and the horizontal anchor and offset layout.
    /// </summary>
    public bool Horizontal;

    /// <summary>
    /// These are 16/9 and 4/3. They bound the aspect the start screen and the level screens will
    /// render at.
    /// </summary>
    private const float MAXASPECT = 1.7777778f;
    private const float MINASPECT = 1.3333334f;
    /// <summary>
    /// Assigned to dt when the game resumes. Update overwrites dt with Time.deltaTime on its next
    /// run, so the value only lasts until then.
    /// </summary>
    private const float RESUMEDT = 0.01f;

    // static

    public static GC Instance = null;

    /// <summary>
    /// Static pointer state, refreshed at the top of every Update and by UpdateMPosW. mposw and
    /// mposwui are the pointer in camMain and camUI world space, with z forced to 0.
    /// </summary>
    public static Vector3 mpointer,
                          mposw,
                          mposwui;

    /// <summary>
    /// Step counter inside the current state. The FrameMove_* methods branch on values such as 0,
    /// 1, 2, 10, 20, 30 and 100. nextphase is applied only when a scene load finishes.
    /// </summary>
    public int phase,
               nextphase;

    /// <summary>
    /// gs chooses which FrameMove_* method runs each frame. nextgs is staged by LoadScene and
    /// copied into gs once the new scene is active.
    /// </summary>
    public GS gs,
              nextgs;

    /// <summary>
    /// Sub-state checked by FrameMove_Menu and FrameMove_Map. Like gs, it is swapped to nextss at
    /// the end of a scene load.
    /// </summary>
    public SS ss,
              nextss;

    /// <summary>
    /// Set at the start of Update, so every FrameMove step in one frame uses the same delta. It
    /// becomes 0 while Time.timeScale is 0.
    /// </summary>
    [HideInInspector] public static float dt;

    /// <summary>
    /// Shared countdown used by the start-screen phases and by the LoadScene delay. gs selects only
    /// one of these per frame, so they never count down at the same time.
    /// </summary>
    private float gptimer;

    /// <summary>
    /// Sampled in Update before FrameMove runs. pressed and released are true only on the frame the
    /// button changes, while isdown stays true for as long as the button is held.
    /// </summary>
    public bool lmbpressed,
                lmbisdown,
                lmbreleased;

    private bool rmbisdown;

    /// <summary>
    /// Backing field for curlevel. Writes should go through the property so that curchapter is
    /// recomputed.
    /// </summary>
    private int _curlevel;

    /// <summary>
    /// Raw string values from the save file, keyed by element name. LoadGame clears it before
    /// reading.
    /// </summary>
    public Dictionary<string, string> GameSave = new Dictionary<string, string>();
    /// <summary>
    /// The field initialisers apply only until LoadGame runs. LoadGame resets all five before
    /// reading the save, and it sets lastplayedlevel to 0, not -1.
    /// </summary>
    public int   lastcompletedlevel,
                 highestenabledlevel,
                 lastplayedlevel = -1,
                 curclevel,
                 diamondsowned;

    /// <summary>
    /// Length equals MAPIMGAVAIL.Count at the time InitializeGameSaveArrays runs.
    /// </summary>
    public bool[] mapimgon;
    /// <summary>
    /// Allocated with 18 slots each, the same count as CLAVAIL.
    /// </summary>
    public bool[]  diamondwon,
                   hourglasswon;

    /// <summary>
    /// Allocated with 12 slots each. Any "ind" read from the save must be below 12, or the
    /// assignment throws.
    /// </summary>
    public bool[] artifactbought,
                  artifactshown;

    /// <summary>
    /// InitializeGameSaveArrays sets bought to true and shown to false. The save overrides them
    /// only when it holds the matching element.
    /// </summary>
    public bool   fbartifactbought,
                  fbartifactshown;

    /// <summary>
    /// 14 slots each, indexed by casting a TROPHIES value to int. TROPHYNAME holds one name for
    /// each slot at the same index.
    /// </summary>
    public bool[] trophywon,
                  trophyshown;

    /// <summary>
    /// Six slots each.
    /// </summary>
    public bool[] photowon,
                  photoshown;

    /// <summary>
    /// Not reset by InitializeGameSaveArrays. LoadGame assigns it only when the save contains
    /// fbalbumrevealed.
    /// </summary>
    public bool   fbalbumrevealed;

    /// <summary>
    /// Sized CONSTS.NUMLEVELS + 1 so that level numbers 1..NUMLEVELS index directly, with slot 0
    /// unused by that numbering. With 60 levels the arrays hold 61 entries.
    /// </summary>
    public bool[] mousewon,
                  solvedwithouthint;
    public float hintmeter,
                 skippuzzlemeter;

    public int lastwonmouse = -1;
    /// <summary>
    /// Linear volumes in the 0..1 range. SetMixerGroupVolume turns them into decibels through
    /// Vol2dB.
    /// </summary>
    public float musvolume,
                 ambvolume,
                 aswlvolume,
                 sfxvolume;

    /// <summary>
    /// curchapter is normally recomputed by the curlevel setter. The -1 initialisers mean that
    /// nothing has been won yet.
    /// </summary>
    public int curchapter,
               lastwondiamond = -1,
               lastwonhourglass = -1,
               lastsolvedwithouthint = -1;

    // language
    private string newscenename = "";

    private Canvas cvsSelectLanguage;

    /// <summary>
    /// Maps localization codes to the region-qualified codes sent as the "lang" parameter.
    /// InitMSParams indexes it directly, so the current language code must be one of these keys or
    /// a KeyNotFoundException is thrown.
    /// </summary>
    public Dictionary<string, string> MSLangCode = new Dictionary<string, string> {
            {"en-US", "en-US"},
            {"de-DE", "de-DE"},
            {"es-ES", "es-ES"},
            {"fr-FR", "fr-FR"},
            {"it-IT", "it-IT"},
            {"nl-NL", "nl-NL"},
            {"pt-BR", "pt-BR"},
            {"sv-SE", "sv-SE"},
            {"pl", "pl-PL"},
            {"ru", "ru-RU"},
            {"id", "id-ID"},
            {"ja", "ja-JP"},
            {"ko", "ko-KR"},
            {"th", "th-TH"},
            {"tl", "tl-PH"},
            {"vi", "vi-VN"},
            {"zh-CN", "zh-HANS"},
            {"zh-TW", "zh-HANT"}
    };

    /// <summary>
    /// Maps Unity's SystemLanguage to codes that are all keys of MSLangCode. Chinese and
    /// ChineseSimplified both resolve to zh-CN.
    /// </summary>
    public Dictionary<SystemLanguage, string> SystemLangTable = new Dictionary<SystemLanguage, string> {
            {SystemLanguage.English,  "en-US"},
            {SystemLanguage.German,   "de-DE"},
            {SystemLanguage.Spanish,  "es-ES"},
            {SystemLanguage.French,   "fr-FR"},
            {SystemLanguage.Italian,  "it-IT"},
            {SystemLanguage.Dutch,    "nl-NL"},
            {SystemLanguage.Portuguese, "pt-BR"},
            {SystemLanguage.Swedish, "sv-SE"},
            {SystemLanguage.Polish, "pl"},
            {SystemLanguage.Russian, "ru"},
            {SystemLanguage.Indonesian, "id"},
            {SystemLanguage.Japanese, "ja"},
            {SystemLanguage.Korean, "ko"},
            {SystemLanguage.Thai, "th"},
            {SystemLanguage.Vietnamese, "vi"},
            {SystemLanguage.Chinese, "zh-CN"},
            {SystemLanguage.ChineseSimplified, "zh-CN"},
            {SystemLanguage.ChineseTraditional, "zh-TW"}
    };

    // play game
    private bool gameup = false;
    /// <summary>
    /// Static flag set and cleared only by PauseGame. OnApplicationFocus checks it so that repeated
    /// focus events do not pause or resume twice.
    /// </summary>
    public static bool gamepaused = false;

    private DKSprite dspSplash;
    private int splashind = 1;
    private Texture2D splashtex;

    // generic ui
    public bool blockUI,
                zoomingallowed = true;

    // start screen
    private Canvas cvsStartScreen;
    /// <summary>
    /// Assigned by InitStartScreenMenu from the canvas found in the StartScreen scene.
    /// </summary>
    public CvsManager_StartScreen cvsmgrStartScreen;

    // menu
    public CvsManager_MainMenu cvsmgrMainMenu;

    // game menu
    public Dictionary<string, string> MSParams = new Dictionary<string, string>();
    /// <summary>
    /// Numeric keys mapped to subject strings. A value chosen from here can be placed in
    /// MSParams["subject"] before BuildRedirectorURL runs.
    /// </summary>
    public Dictionary<int, string> MSSubjects = new Dictionary<int, string>() {
			{1, "hm3"},
			{2, "fabulous3"},
			{3, "dc1"},
			{4, "ss1"},
			{5, "mc1"},
			{6, "d14"},
			{7, "fabulous2"},
			{8, "unknown"}
	};

    // map
    public MainFrame MF;

    public Hourglass HG;
    public GameObject BtnTRExit,
                      BtnPrivateCollection,
                      BtnTrophy,
                      BtnPhotoAlbum,
                      BtnMapArrowLeft,
                      BtnMapArrowRight,
                      BtnMapMenu;

    public Map MapInstance;

    // mixers
    public AudioMixer AMixer;
    public AudioMixerGroup amgMus,
        amgAmb,
        amgSfx;

    // sound controllers
    public SoundController mus,
        amb,
        aswl,
        sfx;

    // sounds
    public SND curmusic,
               curamb=SND.AMB_NONE,
               curaswl=SND.ASWL_NONE;

    public Material DefaultMaterial;

    public MersenneTwister MT = new MersenneTwister();

    // gameloop
    public bool gameintrofrommap;

    // servo
    public bool androidisgoogle;

    // debug msgs
    public TextMeshPro tmptDebugMsgs;
    public Material matLineWhite;
    public Scaler scTapMarkerDown,
                  scTapMarkerUp;
    public TextMeshPro tmptFPS;

    // trophy names
    public string[] TROPHYNAME = {
		"Complete level 1",
		"Complete chapter 1",
		"Complete chapter 2",
		"Complete chapter 3",
		"Complete chapter 4",
		"Complete chapter 5",
		"Complete chapter 6",
		"Find all the mice in the game",
		"Purchase all the objects from the auctioneer",
		"Watch the credits of the game",
		"Earn a green checkmark for each level",
		"Complete all the challenge levels",
		"Collect all the hourglasses",
		"Collect all the photos for the album"
	};

    // artifact names
    public string[] ARTIFACTNAME = {
		"Knight Templar Shield",
		"A bronze statue of the cat goddess Bastet",
		"Faberge egg",
		"Crown of Boleslaw I the Brave from Poland",
		"Lepenski Vir figurine",
		"Statue of Pegasus",
		"Topaz vase",
		"Buddha",
		"Jade dragon",
		"Tiki Mask",
		"Katana",
		"Matryoshka dolls",
		"Spartan helmet"
	};

    /// <summary>
    /// Destroyed in Start, after the save has been loaded and before the main menu is initialised.
    /// </summary>
    public Purchaser purchaser;

    // dim game
    public float dimgameDur = 0f;

    /// <summary>
    /// The setter keeps curchapter tied to the level. For example, with 10 levels per chapter,
    /// setting 15 gives chapter 2. Setting -2, the LoadGame default, gives -2 % 10 = -2 and -2 / 10
    /// = 0, so the chapter is 1.
    /// </summary>
    public int curlevel {
        get {
            return _curlevel;
        }
        set {
            _curlevel = value;
            curchapter = GetChapter(_curlevel);
        }
    }

    private void AppsFlyer_Init()
    {
    }

    public void Track_app_opened(){
    }

    #region MORE_GAMES_TRACK

    public void Track_more_games_clicked(){
    }

    public void Track_more_games_game_clicked(string game){
    }

    public void Track_more_games_game_play(string game){
    }

    #endregion

    #region FACEBOOK_TRACK

    public void Track_facebook_login(){
    }

    public void Track_facebook_share_started(){
    }

    public void Track_facebook_share_completed(string result, string postid){
    }

    #endregion

    public void Track_story_skipped(string level, string position){
    }
    public void Track_story_completed(string level, string position){
    }

    public void Track_level_started(string level){
    }

    public void Track_level_played(string level, string mouse_found, string hints_used){
    }

    public void Track_clevel_started(string level){
    }

    public void Track_clevel_played(string level, string hourglas_achieved){
    }

    public void Track_level_quit(string level){
    }

    public void Track_clevel_quit(string level){
    }

    public void Track_achievement_read(string achievement_name){
    }

    public void Track_achievement_unlocked(string achievement_name){
    }

    public void Track_photobook_read(string page){
    }

    public void Track_photobook_photoviewed(){
    }

    public void Track_metagame_purchase(string item_name){
    }

    public void Track_metagame_read(string item_name){
    }

    public void Track_Paywall_show(){
    }

    // INAPP PURCHASE

    public void Track_af_initiated_checkout(string platform, string productid, string currency, string price){
    }

    public void Track_af_purchase(string platform, string productid, string currency, string price){
    }

    // unlock chapters

    public void UnlockChapters(int start, int end){
    }

    // rating

    public void RequestRatingLocalized() {
        
    }

    // playing
    void FrameMove_Playing() {

    }

    // start sequence 

    void Awake () {
        // Passing the component keeps its whole GameObject across scene loads. This matters
        // because LoadScene replaces the scene while the state machine lives here. Instance is set
        // here so other scripts can reach it before any Start runs.
        DontDestroyOnLoad(this);
        Instance = this;
        // Asks Unity for 60 frames per second. dt still comes from the real frame time.
        Application.targetFrameRate = 60;

        // TRACKER EVENTS
        AppsFlyer_Init ();
    }

    /// <summary>
    /// Runs as a coroutine. Start-up order: screen size and aspect, then the transparent sprite
    /// pass, camera origin, making objects persist across scenes, file manager, params, NUMLEVELS,
    /// save, then volumes. LoadGame depends on NUMLEVELS and MAPIMGAVAIL being set first.
    /// </summary>
    IEnumerator Start () {
        // appsflyer track
        Track_app_opened ();

        // destroy screen log
        Destroy(tmptDebugMsgs.gameObject);
        // Destroy is deferred to the end of the frame, so the reference is also nulled to stop
        // later code from using the object.
        tmptDebugMsgs = null;

        // screen w, h
        curscrw = Screen.width;
        curscrh = Screen.height;

        // some settings imho
        CheckForTransparentSpriteRenderersInCurrentScene();

        // aspect
        deviceaspect = (float)curscrw / curscrh;

        // cam
        CAMORG = camMain.transform.localPosition;
        // These are the values FrameMove_LoadScene restores before every scene load.
        CAMORTSIZE = camMain.orthographicSize;

        // The cameras, the anchors and both dim objects must survive the single-mode loads done by
        // LoadScene, because every SetupScreen method and the fader calls reference them.
        DontDestroyOnLoad (camMain);
        DontDestroyOnLoad (camUI);

        DontDestroyOnLoad(AnchorBLS);
        DontDestroyOnLoad(AnchorBCS);
        DontDestroyOnLoad(AnchorBRS);

        DontDestroyOnLoad(AnchorTLS);
        DontDestroyOnLoad(AnchorTCS);
        DontDestroyOnLoad(AnchorTRS);

        DontDestroyOnLoad(AnchorTLG);

        DontDestroyOnLoad(goDimLoc);
        DontDestroyOnLoad(goDimGame);

        // load doc from appdata
        fileManager.initialize ();

        // load game params
        LoadGameParams();

        // NUMLEVELS comes from the chapter counts the params file gives.
        CONSTS.NUMLEVELS = NUMCHAPTERS * LEVELSPERCHAPTER;

        #region FILE_LOADING_WRITING

        // load game save
        LoadGame ();

        #endregion

        // cur chapter
        curchapter = GetChapter (curlevel);

        // volumes
        SetMixerGroupVolume ("musvol", musvolume);
        // The strings are exposed parameter names on AMixer. The volumes come from LoadGame, so
        // these calls must follow it.
        SetMixerGroupVolume ("ambvol", ambvolume);
        SetMixerGroupVolume ("sfxvol", sfxvolume);


        // The coroutine then resumes one frame later. Because gameup is still false during that
        // frame, FrameMove_Start keeps waiting and the splash cannot begin before the menu and
        // MSParams are ready.
        Destroy(purchaser.gameObject);
        yield return null;

        // InitMSParams, called next, reads LocalizationManager.CurrentLanguageCode, which LoadGame
        // set at its end.
        cvsmgrMainMenu.Init ();

        // game menu
        InitMSParams();

        // set game up flag
        gameup = true;
    }

    /// <summary>
    /// Clamps the rendered aspect into the 4:3..16:9 range and letterboxes the rest. For a device
    /// ratio of 2.0, curaspect becomes 1.7778, wfactor becomes 1.7778 / 2 = 0.8889 and xpos becomes
    /// 0.0556, so the viewport has bars on the left and right. For a ratio of 1.25, hfactor becomes
    /// 1.25 / 1.3333 = 0.9375 and ypos becomes 0.03125, giving bars at the top and bottom.
    /// </summary>
    public void SetupScreenStartScreen() {
        // cam main pos
        Vector3 camPos = new Vector3 (0, 0, camMain.transform.position.z);

        // Both cameras are centred on the world origin, and each keeps its own z.
        camUI.transform.position = camPos;
        camMain.transform.position = camPos;

        // r-factors
        float wfactor = 1f,
              hfactor = 1f;

        // aspect
        curaspect = deviceaspect;
        // An orthographic size of 576 shows 576 world units above and below centre, so the visible
        // height is 1152.
        camMain.orthographicSize = camUI.orthographicSize = 576f;

        // check device aspect
        if (deviceaspect < MINASPECT) {
            // reset curaspect
            curaspect = MINASPECT;

            // adjust r-factors
            wfactor = 1;
            hfactor = deviceaspect / curaspect;
        } else if (deviceaspect > MAXASPECT) {
            // reset curaspect
            curaspect = MAXASPECT;

            // adjust r-factors
            hfactor = 1;
            wfactor = curaspect / deviceaspect;
        } else {
            
        }
        // Giving the cameras the clamped ratio makes the projection match the shrunken viewport
        // rect and avoids stretching.
        camMain.aspect = camUI.aspect = curaspect;

        // compute the topleft and bottomright of the camera screen in world units
        AnchorTLS.position = new Vector3(-1152*curaspect/2,576);
        // The half-width is 1152 * curaspect / 2 = 576 * curaspect, which is 1024 at 16:9 and 768
        // at 4:3. AnchorBCS and AnchorTLG are left wherever they were.
        AnchorTCS.position = new Vector3(0,576);
        AnchorTRS.position = new Vector3(1152*curaspect/2,576);

        AnchorBLS.position = new Vector3(-1152*curaspect/2,-576);
        AnchorBRS.position = new Vector3(1152*curaspect/2,-576);

        // update cam rects
        // left
        float xpos = (1 - wfactor) / 2;
            // center
        float ypos = (1 - hfactor) / 2;
        // center

        // rect
        Rect r = new Rect(xpos, ypos, wfactor, hfactor);

        // set cam rects
        camUI.rect = camMain.rect = r;
    }

    /// <summary>
    /// Always renders at the fixed introaspect ratio and letterboxes whichever side does not fit,
    /// while leaving curaspect at the device value. For a 16:9 device (1.7778), wfactor = 1.6302 /
    /// 1.7778 = 0.917 and xpos is about 0.0415.
    /// </summary>
    public void SetupScreenIntroOutro() {
        const float introaspect = 1.6302084f;

        // r-factors
        float wfactor = 1,
            hfactor = 1;

        // aspect
        curaspect = deviceaspect;

        // check device aspect
        if (deviceaspect < introaspect) {
            // reset curaspect
            wfactor = 1;

            // adjust r-factors
            hfactor = deviceaspect / introaspect;
        } else if (deviceaspect > introaspect) {
            // reset curaspect
            hfactor = 1;

            // adjust r-factors
            wfactor = introaspect / deviceaspect;
        } else {
            
        }
        // Unlike the other setup methods, the camera aspect here is the fixed introaspect and does
        // not depend on curaspect.
        camMain.aspect = camUI.aspect = introaspect;

        // set orthographic size
        camMain.orthographicSize = camUI.orthographicSize = 576f;

        // anchors
        camMain.transform.position = camUI.transform.position = Instance.CAMORG;
        // With a size of 576, the x offset is 576 * 1.6302084, which is about 939, so this anchor
        // sits at the right edge of the intro frame.
        AnchorBRS.position = new Vector3(camMain.transform.position.x + camMain.orthographicSize * introaspect, camMain.transform.position.y - camMain.orthographicSize);
        AnchorBCS.position = new Vector3(camMain.transform.position.x, camMain.transform.position.y - camMain.orthographicSize);

        AnchorTCS.position = new Vector3(camMain.transform.position.x, camMain.transform.position.y + camMain.orthographicSize);

        // -939 equals -576 * introaspect, which mirrors the right-edge offset above when CAMORG.x
        // is 0.
        AnchorTLG.position = new Vector3 (-939f, 576f);

        // update cam rects
        // left
        float xpos = (1 - wfactor) / 2;
            // center
        float ypos = (1 - hfactor) / 2;
            // center

        // rect
        Rect r = new Rect(xpos, ypos, wfactor, hfactor);

        // set cam rects
        camUI.rect = camMain.rect = r;
    }

    /// <summary>
    /// Picks one of two fixed layouts. For a device ratio of 1.5, the distances to 4:3 and 16:9 are
    /// 0.167 and 0.278, so Horizontal becomes true and curaspect becomes 4:3. Because 1.5 &gt;
    /// 1.333, wfactor becomes 1.3333 / 1.5 = 0.8889. The switch point is about 1.5556; an exact tie
    /// counts as not horizontal because the comparison is strict.
    /// </summary>
    public void SetupScreenLevel() {
        // cam main pos
        Vector3 camPos = new Vector3 (0, 0, camMain.transform.position.z);

        camUI.transform.position = camPos;
        camMain.transform.position = camPos;

        // horvert or other
        bool askothers = false;

        // horizontal
        Horizontal = System.Math.Abs (deviceaspect - MINASPECT) < System.Math.Abs (deviceaspect - MAXASPECT);

        // r-factors
        float wfactor = 1,
                hfactor = 1;

        // aspect
        curaspect = deviceaspect;

        // check device aspect
        if (Horizontal) {
            // reset curaspect
            curaspect = MINASPECT;

            // adjust r-factors
            wfactor = 1;
            hfactor = deviceaspect / curaspect;

            // ask others
            if (!askothers) {
                // If the device is narrower than the chosen aspect, the bars go at the top and
                // bottom. If it is wider, they go left and right. If it is equal, the factors stay
                // at 1.
                if (deviceaspect < curaspect) {
                    wfactor = 1;
                    hfactor = deviceaspect / curaspect;
                } else if (deviceaspect > curaspect) {
                    hfactor = 1;
                    wfactor = curaspect / deviceaspect;
                } else {

                }
            }

            // camorthosizezoomout
            CONSTS.CAMORTSIZEZOOMOUT = 686f;

            // compute the topleft and bottomright of the camera screen in world units
            AnchorTLS.position = new Vector3(-914,686);
            // With a size of 686 at 4:3, the half-width is 686 * 4/3, about 914.7, so ±914 marks
            // the screen edges.
            AnchorTCS.position = new Vector3(0,686);
            AnchorTRS.position = new Vector3(914,686);

            AnchorBLS.position = new Vector3(-914,-686);
            AnchorBRS.position = new Vector3(914,-686);

            // Sits 50 units further left than AnchorTLS.
            AnchorTLG.position = new Vector3 (-964, 686);

            // zoom position
            CONSTS.ZOOMPOS = new Vector3(471.5f, -100f);

            // mainframe
            MF = MFH;
            // Only the vertical frame is deactivated here. Nothing in this method reactivates MFH,
            // so the frame left active is whichever one this layout uses.
            MFV.gameObject.SetActive(false);

            // inv obj offset position
            CONSTS.IOOFFSET = new Vector3(205, 0);

            // clo offset position
            CONSTS.CLOOFFSET = new Vector3(200, 0);
        } else {
            // reset curaspect
            curaspect = MAXASPECT;

            // adjust r-factors
            hfactor = 1;
            // In the vertical layout the ratio is clamped to 16:9, and the inner branch below then
            // decides which side gets the bars.
            wfactor = curaspect / deviceaspect;

            // ask others
            if (!askothers) {
                // The same letterbox rule as in the horizontal branch, applied against 16:9.
                if (deviceaspect < curaspect) {
                    wfactor = 1;
                    hfactor = deviceaspect / curaspect;
                } else if (deviceaspect > curaspect) {
                    hfactor = 1;
                    wfactor = curaspect / deviceaspect;
                } else {

                }
            }

            // camorthosizezoomout
            CONSTS.CAMORTSIZEZOOMOUT = 576f;

            // compute the topleft and bottomright of the camera screen in world units
            AnchorTLS.position = new Vector3(-1024,576);
            // 576 * 16/9 = 1024, which is the half-width at this aspect.
            AnchorTCS.position = new Vector3(0,576);
            AnchorTRS.position = new Vector3(1024,576);

            AnchorBLS.position = new Vector3(-1024,-576);
            AnchorBRS.position = new Vector3(1024,-576);

            // 170 units inside the left edge at -1024.
            AnchorTLG.position = new Vector3 (-854f, 576f);

            // zoom position
            CONSTS.ZOOMPOS = new Vector3(446.5f, -100f);

            // mainframe
            MF = MFV;
            // The vertical layout uses MFV, and the horizontal frame is switched off.
            MFH.gameObject.SetActive(false);

            // inv obj offset position
            CONSTS.IOOFFSET = new Vector3(0, 201);

            // clo offset position
            CONSTS.CLOOFFSET = new Vector3(0, 200);
        }
        // Assigned after the branch because curaspect depends on the layout chosen. The zoom-in
        // size is then half the zoom-out size, for example 343 in the horizontal layout.
        camMain.aspect = camUI.aspect = curaspect;

        // camorthosizezoomin
        CONSTS.CAMORTSIZEZOOMIN = CONSTS.CAMORTSIZEZOOMOUT / 2;

        // set orthographic size
        camMain.orthographicSize = camUI.orthographicSize = CONSTS.CAMORTSIZEZOOMOUT;

        // update cam rects
        // left
        float xpos = (1 - wfactor) / 2;
            // center
        float ypos = (1 - hfactor) / 2;
            // center

        // rect
        Rect r = new Rect(xpos, ypos, wfactor, hfactor);

        // set cam rects
        camUI.rect = r;
        // Both cameras get the same rect, so UI and world stay aligned.
        camMain.rect = r;
    }

    /// <summary>
    /// Allocates fresh progress arrays, all entries false. The map and level-sized arrays depend on
    /// MAPIMGAVAIL and CONSTS.NUMLEVELS, so both must be set before this runs. It also clears the
    /// tutorial controller's data before LoadGame reloads it.
    /// </summary>
    public void InitializeGameSaveArrays() {
        // map images
        mapimgon = new bool[MAPIMGAVAIL.Count];

        // diamond and hourglasses won
        diamondwon = new bool[18];
        hourglasswon = new bool[18];

        // artifacts bought
        artifactbought = new bool[12];
        artifactshown = new bool[12];

        // trophies won
        trophywon = new bool[14];
        trophyshown = new bool[14];

        // photos won
        photowon = new bool[6];
        photoshown = new bool[6];

        // mouse won
        mousewon = new bool[CONSTS.NUMLEVELS+1];
        // Sized from NUMLEVELS, so a change in chapter counts from the params file changes how
        // many entries are allocated and saved.
        solvedwithouthint = new bool[CONSTS.NUMLEVELS+1];

        // tutorials
        TutorialController.Instance.Clear();

        // fb artifact
        fbartifactbought = true;
        // These two defaults stand until a save entry overrides them.
        fbartifactshown = false;
    }

    /// <summary>
    /// Must run after LoadGame, because the "lang" value depends on the language LoadGame sets. All
    /// eight keys are created here, and BuildRedirectorURL reads all of them.
    /// </summary>
    private void InitMSParams() {
        // action and subject are set by the caller before BuildRedirectorURL
        MSParams["action"] = "";
        // Left empty so callers fill them in. BuildRedirectorURL always writes "ac=" but leaves
        // out the subject while it is empty.
        MSParams["subject"] = "";
        MSParams["game"] = Application.identifier;
        MSParams["lang"] = MSLangCode[LocalizationManager.CurrentLanguageCode];
        // The partner value comes only from the androidisgoogle flag.
        MSParams["partner"] = androidisgoogle ? "google" : "amazon";
        MSParams["pf"] = Application.platform.ToString();
        MSParams["udid"] = SystemInfo.deviceUniqueIdentifier;
        MSParams["version"] = Application.version;
    }

    /// <summary>
    /// Reads the bundled params XML. Setting XmlResolver to null stops the parser from resolving
    /// external DTDs or entities. A missing resource makes Resources.Load return null, which throws
    /// at .text, and any non-integer numeric value throws FormatException.
    /// </summary>
    private void LoadGameParams(){
        // instantiate document ect
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        string xml = Resources.Load<TextAsset>("gamedata/gameparams").text;
        xmlDoc.LoadXml(xml);
        // Only the root's direct children become GameParams entries. Nested elements such as
        // mapimgavail are collected separately below.
        if(xmlDoc.ChildNodes.Count > 0) {
            XmlNodeList vars = xmlDoc.DocumentElement.ChildNodes;
            foreach(XmlNode node in vars) {
                GameParams[node.Name] = node.InnerText;
            }
        }
        string value;
        // Each count is replaced only when its key is present, so a partial params file keeps the
        // field defaults for the rest.
        if (GameParams.TryGetValue ("numchapters", out value)) {
            NUMCHAPTERS = int.Parse (value);
        }
        if (GameParams.TryGetValue ("levelsperchapter", out value)) {
            LEVELSPERCHAPTER = int.Parse (value);
        }
        if (GameParams.TryGetValue ("nummapbgs", out value)) {
            NUMMAPBGS = int.Parse (value);
        }

        // map images available
        XmlNodeList nodes = xmlDoc.GetElementsByTagName("mapimgavail");
        // GetElementsByTagName matches at any depth. A missing "ind" attribute throws, and a
        // repeated ind overwrites the earlier price or count.
        foreach(XmlNode node in nodes) {
            MAPIMGAVAIL[int.Parse(node.Attributes["ind"].Value)] = int.Parse(node.InnerText);
        }
        // artifacts prices
        nodes = xmlDoc.GetElementsByTagName("artifactprice");
        foreach(XmlNode node in nodes) {
            // Same rules as for mapimgavail, filling ARTIFACTPRICE instead.
            ARTIFACTPRICE[int.Parse(node.Attributes["ind"].Value)] = int.Parse(node.InnerText);
        }
    }

    /// <summary>
    /// Runs in a fixed order: it clears the raw values, reallocates the arrays, reads the file,
    /// applies defaults, overrides them from the save, fills the arrays, then the volumes, hint
    /// meter and tutorials, and sets the language last. When the file yields no nodes, every
    /// default stands.
    /// </summary>
    public void LoadGame() {
        // clear
        GameSave.Clear();

        // reset arrays
        InitializeGameSaveArrays();

        // This language is used unless the save has a langcode entry.
        string locale = "en-US";

        // If the returned document has no child nodes, for example because no save exists yet,
        // only the defaults below apply.
        XmlDocument doc = fileManager.loadXMLFile (fileManager.docPath, "gamedata", "gamesave", "xml", "encrypt");

        if(doc.ChildNodes.Count > 0) {
            XmlNodeList vars = doc.DocumentElement.ChildNodes;
            foreach(XmlNode node in vars) {
                GameSave[node.Name] = node.InnerText;
            }
        }
        // Through the property this also sets curchapter, which is 1 for -2 with 10 levels per
        // chapter. Each value below is replaced only if the save has the matching element.
        curlevel = -2;
        highestenabledlevel = 1;
        lastcompletedlevel = 0;
        lastplayedlevel = 0;
        lastwonmouse = -1;
        diamondsowned = 0;

        string value;
        // Held in locale and applied at the end, after the tutorials have loaded.
        if (GameSave.TryGetValue ("langcode", out value)) {
            locale = value;
        }
        if (GameSave.TryGetValue ("curlevel", out value)) {
            curlevel = int.Parse (value);
        }
        if (GameSave.TryGetValue ("lastplayedlevel", out value)) {
            lastplayedlevel = int.Parse (value);
        }
        if (GameSave.TryGetValue ("lastwonmouse", out value)) {
            lastwonmouse = int.Parse (value);
        }
        if (GameSave.TryGetValue ("lastcompletedlevel", out value)) {
            lastcompletedlevel = int.Parse (value);
        }
        if (GameSave.TryGetValue ("highestenabledlevel", out value)) {
            highestenabledlevel = int.Parse (value);
        }
        if (GameSave.TryGetValue ("diamondsowned", out value)) {
            diamondsowned = int.Parse (value);
        }
        if (GameSave.TryGetValue ("fbartifactbought", out value)) {
            fbartifactbought = bool.Parse (value);
        }
        if (GameSave.TryGetValue ("fbartifactshown", out value)) {
            fbartifactshown = bool.Parse (value);
        }
        if (GameSave.TryGetValue ("fbalbumrevealed", out value)) {
            fbalbumrevealed = bool.Parse (value);
        }
        // Each entry's "ind" attribute picks the slot. It must be below mapimgon.Length, which
        // depends on MAPIMGAVAIL.Count, or the assignment throws IndexOutOfRangeException.
        XmlNodeList nodes = doc.GetElementsByTagName("MapImgOn");
        if(nodes.Count>0) {
            foreach(XmlNode node in nodes) {
                mapimgon[int.Parse(node.Attributes["ind"].Value)] = bool.Parse(node.InnerText);
            }
        }

        // diamond and hourglasses
        nodes = doc.GetElementsByTagName("DiamondWon");
        // Indices here and for HourglassWon must be below 18.
        if(nodes.Count>0) {
            foreach(XmlNode node in nodes) {
                diamondwon[int.Parse(node.Attributes["ind"].Value)] = bool.Parse(node.InnerText);
            }
        }
        nodes = doc.GetElementsByTagName("HourglassWon");
        if(nodes.Count>0) {
            foreach(XmlNode node in nodes) {
                hourglasswon[int.Parse(node.Attributes["ind"].Value)] = bool.Parse(node.InnerText);
            }
        }

        //artifacts bought
        nodes = doc.GetElementsByTagName("ArtifactBought");
        // Indices for both artifact lists must be below 12.
        if(nodes.Count>0) {
            foreach(XmlNode node in nodes) {
                artifactbought[int.Parse(node.Attributes["ind"].Value)] = bool.Parse(node.InnerText);
            }
        }
        nodes = doc.GetElementsByTagName("ArtifactShown");
        if(nodes.Count>0) {
            foreach(XmlNode node in nodes) {
                artifactshown[int.Parse(node.Attributes["ind"].Value)] = bool.Parse(node.InnerText);
            }
        }

        // trophies won
        nodes = doc.GetElementsByTagName("TrophyWon");
        // Indices for trophies must be below 14.
        if(nodes.Count>0) {
            foreach(XmlNode node in nodes) {
                trophywon[int.Parse(node.Attributes["ind"].Value)] = bool.Parse(node.InnerText);
            }
        }
        nodes = doc.GetElementsByTagName("TrophyShown");
        if(nodes.Count>0) {
            foreach(XmlNode node in nodes) {
                trophyshown[int.Parse(node.Attributes["ind"].Value)] = bool.Parse(node.InnerText);
            }
        }

        // photos won
        nodes = doc.GetElementsByTagName("PhotoWon");
        // Indices for photos must be below 6.
        if(nodes.Count>0) {
            foreach(XmlNode node in nodes) {
                photowon[int.Parse(node.Attributes["ind"].Value)] = bool.Parse(node.InnerText);
            }
        }
        nodes = doc.GetElementsByTagName("PhotoShown");
        if(nodes.Count>0) {
            foreach(XmlNode node in nodes) {
                photoshown[int.Parse(node.Attributes["ind"].Value)] = bool.Parse(node.InnerText);
            }
        }

        // mouse won
        nodes = doc.GetElementsByTagName("MouseWon");
        // Indices for both per-level lists must be at most NUMLEVELS.
        if(nodes.Count>0) {
            foreach(XmlNode node in nodes) {
                mousewon[int.Parse(node.Attributes["ind"].Value)] = bool.Parse(node.InnerText);
            }
        }

        nodes = doc.GetElementsByTagName("SolvedWithoutHint");
        if(nodes.Count>0) {
            foreach(XmlNode node in nodes) {
                solvedwithouthint[int.Parse(node.Attributes["ind"].Value)] = bool.Parse(node.InnerText);
            }
        }

        // music volume
        musvolume = 0.5f;
        // The defaults are 0.5 for music, 0.7 for ambience and 1.0 for effects when the save has
        // no value. The strings are parsed with the current culture, as SaveGame writes them.
        if (GameSave.TryGetValue ("musvolume", out value)) {
            musvolume = float.Parse (value);
        }
        // ambient sounds volume
        ambvolume = 0.7f;
        if (GameSave.TryGetValue ("ambvolume", out value)) {
            ambvolume = float.Parse (value);
        }
        // sfx volume
        sfxvolume = 1f;
        if (GameSave.TryGetValue ("sfxvolume", out value)) {
            sfxvolume = float.Parse (value);
        }

        // hint meter
        nodes = doc.GetElementsByTagName ("hintmeter");
        // If several hintmeter elements exist, the last one wins. If there are none, hintmeter
        // keeps the value it already had, because this method does not reset it.
        foreach (XmlNode node in nodes) {
            hintmeter = float.Parse (node.InnerText);
        }

        // load tutorials
        TutorialController.Instance.LoadData(doc);

        // set language
        LocalizationManager.CurrentLanguageCode = locale;
    }

    /// <summary>
    /// Writes the same element names LoadGame reads. Each bool array becomes one element per index,
    /// with the index in the "ind" attribute. The tutorial controller adds its own data to the same
    /// document before the file is written.
    /// </summary>
    public void SaveGame() {
        // xml doc
        XmlDocument doc = new XmlDocument();
        // The single-entry values array is reused. values[0] is rewritten with the index before
        // each createXMLElement call.
        string[] attribs = new string[] {"ind"};
        string[] values = new string[] {""};
        // create save element
        XmlElement save = fileManager.createXMLElement(doc, "save", "");
        doc.AppendChild(save);

        // write down all variables
        save.AppendChild(fileManager.createXMLElement(doc, "langcode", LocalizationManager.CurrentLanguageCode));
        save.AppendChild(fileManager.createXMLElement(doc, "curlevel", curlevel.ToString()));
        // Read through Instance, which is this object whenever this component is the singleton.
        save.AppendChild(fileManager.createXMLElement(doc, "lastplayedlevel", Instance.lastplayedlevel.ToString()));
        save.AppendChild(fileManager.createXMLElement(doc, "lastcompletedlevel", lastcompletedlevel.ToString()));
        save.AppendChild(fileManager.createXMLElement(doc, "highestenabledlevel", highestenabledlevel.ToString()));
        save.AppendChild(fileManager.createXMLElement(doc, "diamondsowned", diamondsowned.ToString()));
        save.AppendChild(fileManager.createXMLElement(doc, "lastwonmouse", Instance.lastwonmouse.ToString()));

        // music
        save.AppendChild(fileManager.createXMLElement(doc, "musvolume", musvolume.ToString()));
        save.AppendChild(fileManager.createXMLElement(doc, "ambvolume", ambvolume.ToString()));
        save.AppendChild(fileManager.createXMLElement(doc, "sfxvolume", sfxvolume.ToString()));

        // hintmeter
        save.AppendChild(fileManager.createXMLElement(doc, "hintmeter", hintmeter.ToString()));

        // artifact bought
        save.AppendChild(fileManager.createXMLElement(doc, "fbartifactbought", fbartifactbought.ToString()));
        save.AppendChild(fileManager.createXMLElement(doc, "fbartifactshown", fbartifactshown.ToString()));
        save.AppendChild(fileManager.createXMLElement(doc, "fbalbumrevealed", fbalbumrevealed.ToString()));

        // map images
        if(mapimgon != null && mapimgon.Length > 0) {
            // Writes every slot, including false ones, so a reload restores the full array at its
            // current length.
            for(int i=0; i<mapimgon.Length; i++) {
                values[0] = i.ToString();
                save.AppendChild(fileManager.createXMLElement(doc, "MapImgOn", mapimgon[i].ToString(), attribs, values));
            }
        }

        // diamonds and hourglassse
        if(diamondwon != null && diamondwon.Length > 0) {
            for(int i=0; i<diamondwon.Length; i++) {
                values[0] = i.ToString();
                save.AppendChild(fileManager.createXMLElement(doc, "DiamondWon", diamondwon[i].ToString(), attribs, values));
            }
        }
        if(hourglasswon != null && hourglasswon.Length > 0) {
            for(int i=0; i<hourglasswon.Length; i++) {
                values[0] = i.ToString();
                save.AppendChild(fileManager.createXMLElement(doc, "HourglassWon", hourglasswon[i].ToString(), attribs, values));
            }
        }

        // artifact
        if(artifactbought != null && artifactbought.Length > 0) {
            for(int i=0; i<artifactbought.Length; i++) {
                values[0] = i.ToString();
                save.AppendChild(fileManager.createXMLElement(doc, "ArtifactBought", artifactbought[i].ToString(), attribs, values));
            }
        }
        if(artifactshown != null && artifactshown.Length > 0) {
            for(int i=0; i<artifactshown.Length; i++) {
                values[0] = i.ToString();
                save.AppendChild(fileManager.createXMLElement(doc, "ArtifactShown", artifactshown[i].ToString(), attribs, values));
            }
        }

        // trophies
        if(trophywon != null && trophywon.Length > 0) {
            for(int i=0; i<trophywon.Length; i++) {
                values[0] = i.ToString();
                save.AppendChild(fileManager.createXMLElement(doc, "TrophyWon", trophywon[i].ToString(), attribs, values));
            }
        }
        if(trophyshown != null && trophyshown.Length > 0) {
            for(int i=0; i<trophyshown.Length; i++) {
                values[0] = i.ToString();
                save.AppendChild(fileManager.createXMLElement(doc, "TrophyShown", trophyshown[i].ToString(), attribs, values));
            }
        }

        // photos
        if(photowon != null && photowon.Length > 0) {
            for(int i=0; i<photowon.Length; i++) {
                values[0] = i.ToString();
                save.AppendChild(fileManager.createXMLElement(doc, "PhotoWon", photowon[i].ToString(), attribs, values));
            }
        }
        if(photoshown != null && photoshown.Length > 0) {
            for(int i=0; i<photoshown.Length; i++) {
                values[0] = i.ToString();
                save.AppendChild(fileManager.createXMLElement(doc, "PhotoShown", photoshown[i].ToString(), attribs, values));
            }
        }

        // mouse
        if(mousewon != null && mousewon.Length > 0) {
            for(int i=0; i<mousewon.Length; i++) {
                values[0] = i.ToString();
                save.AppendChild(fileManager.createXMLElement(doc, "MouseWon", mousewon[i].ToString(), attribs, values));
            }
        }

        if(solvedwithouthint != null && solvedwithouthint.Length > 0) {
            for(int i=0; i<solvedwithouthint.Length; i++) {
                values[0] = i.ToString();
                save.AppendChild(fileManager.createXMLElement(doc, "SolvedWithoutHint", solvedwithouthint[i].ToString(), attribs, values));
            }
        }

        // tutorials
        TutorialController.Instance.SaveData(doc);

        // save
        fileManager.createXMLFile (fileManager.docPath, "gamedata", "gamesave", "xml", doc.InnerXml, "encrypt");
    }

    private void InitMap() {
    }

    private void FreeMap() {
    }

    /// <summary>
    /// Only the SS_MAP_NORMAL sub-state is handled. Any other ss value leaves the map state idle
    /// for that frame.
    /// </summary>
    private void FrameMove_Map() {
        if (ss == SS.SS_MAP_NORMAL)
            FrameMove_Map_Normal ();
    }

    private void FrameMove_Map_Normal() {
    }

    #region MENU

    // start screen

    private void InitStartScreenMenu() {
        // screen setup
        SetupScreenStartScreen();

        // music start screen
        MusicFadeIn(SND.MUS_MAINMENU, true, 0.5f);

        // get hold of cvsmgrmainmenu
        cvsmgrMainMenu.SetupForStartScreen ();

        // Looks the canvas up by name, so this must run after the StartScreen scene is active. It
        // does, because phase 0 starts only once FrameMove_LoadScene has handed over. A missing or
        // renamed canvas throws NullReferenceException.
        cvsStartScreen = GameObject.Find ("Canvas StartScreen").GetComponent<Canvas> ();
        cvsmgrStartScreen = cvsStartScreen.GetComponent<CvsManager_StartScreen> ();
        cvsmgrStartScreen.Init ();
        cvsmgrStartScreen.UpdateCanvasAnchors ();
    }

    private void FreeStartSceenMenu() {
    }

    private void FrameMove_Menu() {
        if (ss == SS.SS_STARTSCREEN)
            FrameMove_Menu_StartScreen ();
    }

    /// <summary>
    /// Phase 0 builds the screen and sets a 0.1 s wait. Phase 1 counts that down, then shows the
    /// buttons and fades out the dim left by the scene load. Phase 2 is where input is handled.
    /// </summary>
    private void FrameMove_Menu_StartScreen() {
        if (phase == 0) {
            InitStartScreenMenu ();

            // dt is 0 while paused, so this wait also stops during a pause.
            gptimer = 0.1f;
            phase++;
        }
        else if(phase == 1) {
            gptimer -= dt;
            if(gptimer <= 0) {
                // show buttons in start canvas
                cvsmgrStartScreen.ShowMainButtons (0);

                // fade in
                UnDimGame (0.3f);
                phase++;
            }
        }
        else if(phase == 2) {
            if (lmbpressed) {
            }
            else if(Input.GetKeyDown(KeyCode.Escape)) {
            }
        }
    }
    #endregion

    /// <summary>
    /// A Cinematics object, if present, takes priority and is jumped to phase 50. Only if there is
    /// none is a GameIntro skipped instead.
    /// </summary>
    public void OnClickSkip() {
        Cinematics cin = GameObject.FindObjectOfType<Cinematics>();
        if(cin != null)
            cin.phase = 50;
        else {
            GameIntro gi = GameObject.FindObjectOfType<GameIntro>();
            if(gi != null)
                gi.Skip();
        }
    }

    /// <summary>
    /// Chapters are 1-based and level 0 maps to chapter 0. With 10 levels per chapter, level 10 is
    /// chapter 1 and level 11 is chapter 2.
    /// </summary>
    public int GetChapter(int level) {
        return (level % LEVELSPERCHAPTER == 0) ? level/LEVELSPERCHAPTER : level/LEVELSPERCHAPTER + 1;
    }

    /// <summary>
    /// Returns the 1-based position inside the chapter. With 10 per chapter, level 10 gives 10,
    /// level 11 gives 1 and level 0 gives 0.
    /// </summary>
    public int GetLevelInChapter(int level) {
        if (level == 0) return 0;
        return (level % LEVELSPERCHAPTER == 0) ? LEVELSPERCHAPTER : (level % LEVELSPERCHAPTER);
    }

    /// <summary>
    /// Acts only on the first unlock, so repeated calls neither replay the chime nor re-send the
    /// event. Nothing is saved here; the flag persists only once SaveGame runs.
    /// </summary>
    public void UnlockAchievement(TROPHIES trophy) {
        if (!trophywon [(int)trophy]) {
            Instance.Track_achievement_unlocked (TROPHYNAME [(int)trophy]);
            SfxPlay (SND.SFX_CHIME);
            trophywon [(int)trophy] = true;
        }
    }

    /// <summary>
    /// Concatenates the MSParams values in a fixed order and leaves out subject when it is empty.
    /// InitMSParams must have run first, because a missing key throws KeyNotFoundException.
    /// </summary>
    public string BuildRedirectorURL() {
        string url = "http://studio.example/redirect?";
        url = url + "ac=" + MSParams["action"];
        url = url + "&game=" + MSParams["game"];
        if(!String.IsNullOrEmpty(MSParams["subject"]))
            url = url + "&subject=" + MSParams["subject"];
        url = url + "&lang=" + MSParams["lang"];
        url = url + "&partner=" + MSParams["partner"];
        url = url + "&pf=" + MSParams["pf"];
        url = url + "&udid=" + MSParams["udid"];
        url = url + "&version=" + MSParams["version"];
        Debug.LogFormat ("BuildRedirectURL:\n{0}", url);
        return url;
    }

    /// <summary>
    /// The new GameObject is parented with worldPositionStays false, so it sits at the parent's
    /// origin. The DKSpline is initialised with the same parent Transform it is attached under.
    /// </summary>
    public DKSpline CreateSpline(Transform Object, List<Vector3> points, float time, bool normalize, bool localpos, bool autodestruct) {
        // game object
        GameObject go = new GameObject("Spline");
        go.transform.SetParent(Object, false);

        // spline
        DKSpline spline = go.AddComponent<DKSpline>();
        spline.Init(Object, points, time, normalize, localpos, autodestruct);

        return spline;
    }

    /// <summary>
    /// The component is added to the given object itself rather than to a new child.
    /// </summary>
    public DKBallistic CreateBallistic(GameObject go, Vector3 src, Vector3 dst, float g, float apexy, bool uselocal = false) {
        // ballistic
        DKBallistic ballistic = go.AddComponent<DKBallistic>();
        ballistic.Init(src, dst, g, apexy, uselocal);

        return ballistic;
    }

    /// <summary>
    /// Activates the dim object before fading, because a fade on an inactive object would not be
    /// visible. The full dim goes from 0 to 1, while DimLoc only goes up to 0.7.
    /// </summary>
    public void DimGame(float dur = 0.3f) {
        goDimGame.SetActive(true);
        faderDimGame.Fade(0, 1, dur);
    }

    /// <summary>
    /// The fade starts from 1, the value DimGame ends at, and passes SAEB.SAEB_DEACTIVATE as the
    /// end behaviour.
    /// </summary>
    public void UnDimGame(float dur = 0.3f) {
        faderDimGame.Fade(1, 0, dur, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE);
    }

    /// <summary>
    /// The partial 0.7 dim; UnDimLoc fades it back from that same value.
    /// </summary>
    public void DimLoc(float dur = 0.3f) {
        goDimLoc.SetActive(true);
        faderDimLoc.Fade(0, 0.7f, dur);
    }

    public void UnDimLoc(float dur = 0.3f) {
        faderDimLoc.Fade(0.7f, 0, dur, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE);
    }

/// <summary>
/// Returns true only when the plain-text level save exists, has a LevelData element, and the first
/// such element's ID attribute equals curlevel. A LevelData element without ID throws
/// NullReferenceException.
/// </summary>
public	bool CheckLevelState() {
        // xml document
        XmlDocument doc = fileManager.loadXMLFile(fileManager.docPath, "gamedata", "levelsave", "xml", "plaintext");

        if(doc.ChildNodes.Count <= 0) {
            return false;
        }

        XmlNodeList nodes;
        XmlAttributeCollection atrbts;

        nodes = doc.GetElementsByTagName("LevelData");
        if(nodes.Count <= 0) {
            return false;
        }

        XmlNode node = nodes[0];
        atrbts = node.Attributes;
        if (int.Parse (atrbts ["ID"].Value) != curlevel) {
            return false;
        }

        return true;
    }

    #region SOUNDS

    // set mixer group volume
    public void SetMixerGroupVolume(string mgname, float volume) {
        // Converts before setting. For example, 0.5 becomes about -6.02 dB and 1 becomes 0 dB.
        AMixer.SetFloat (mgname, Vol2dB (volume));
    }

    // MUSIC
    public void MusicPlay(SND music, bool loop, bool destroy = true) {
        // MUS_NONE is ignored. The track plays at the controller's current volume. When destroy is
        // false, the track's Sound object is also kept across scene loads.
        if(music != SND.MUS_NONE) {
            mus.Play(music, loop, mus.Volume, destroy);
            curmusic = music;
            if(!destroy)
                DontDestroyOnLoad(mus.Sounds[music]);
        }
    }

    /// <summary>
    /// Only touches the destroy flag when the track exists in the controller. The flag is cleared
    /// before pausing or set after pausing, depending on destroyvalue.
    /// </summary>
    public void MusicPause(SND music, bool pause, bool setdestroy = false, bool destroyvalue = true) {
        if(music != SND.MUS_NONE) {
            Sound s = null;
            mus.Sounds.TryGetValue(music, out s);
            if(setdestroy && !destroyvalue && s != null)
                mus.SetDestroy(music, false);

            mus.Pause(music, pause);

            if(setdestroy && destroyvalue && s != null)
                mus.SetDestroy(music, true);            
        }
    }

    /// <summary>
    /// Does nothing when no music is tracked, and clears the tracking after stopping.
    /// </summary>
    public void MusicStop() {
        if(curmusic != SND.MUS_NONE) {
            mus.Stop(curmusic);
            curmusic = SND.MUS_NONE;
        }
    }

    // fade functions
    public void MusicFadeIn(SND music, bool loop, float dur, bool destroy = true) {
        // A track that is already current is not restarted; it just fades in from its present
        // volume. Any other track is started at volume 0 first.
        if(music != SND.MUS_NONE) {
            if(curmusic != music)
                mus.Play(music, loop, 0, destroy);
            mus.FadeIn(music, dur);
            curmusic = music;
            if(!destroy)
                DontDestroyOnLoad(mus.Sounds[music]);
        }
    }

    /// <summary>
    /// Tracking is cleared immediately, even though the fade is still running.
    /// </summary>
    public void MusicFadeOutCurrent(float dur, bool stop = true) {
        if(curmusic != SND.MUS_NONE) {
            mus.FadeOut(curmusic, dur, stop);
            curmusic = SND.MUS_NONE;
        }
    }

    // AMBIENCE SOUNDS
    public void AmbPlay(SND a, bool loop, bool destroy = true) {
        // Same pattern as MusicPlay, on the ambience controller.
        if(a != SND.AMB_NONE) {
            amb.Play(a, loop, amb.Volume, destroy);
            curamb = a;
            if (!destroy)
                DontDestroyOnLoad (amb.Sounds [a]);
        }
    }

    /// <summary>
    /// Same flag handling as MusicPause.
    /// </summary>
    public void AmbPause(SND a, bool pause, bool setdestroy = false, bool destroyvalue = true) {
        if(a != SND.AMB_NONE) {
            Sound s = null;
            amb.Sounds.TryGetValue(a, out s);
            if(setdestroy && !destroyvalue && s != null)
                amb.SetDestroy(a, false);

            amb.Pause(a, pause);

            if(setdestroy && destroyvalue && s != null)
                amb.SetDestroy(a, true);            
        }
    }

    public void AmbStop() {
        if(curamb != SND.AMB_NONE) {
            amb.Stop(curamb);
            curamb = SND.AMB_NONE;
        }
    }

    // fade functions
    public void AmbFadeIn(SND a, bool loop, float dur, bool destroy = true) {
        // Starts from volume 0 only when the sound differs from curamb. Unlike MusicFadeIn, there
        // is no AMB_NONE check.
        if(curamb != a)
            amb.Play(a, loop, 0, destroy);
        amb.FadeIn(a, dur);
        curamb = a;
        if(!destroy)
            DontDestroyOnLoad(amb.Sounds[a]);
    }

    public void AmbFadeOutCurrent(float dur, bool stop = true) {
        if(curamb != SND.AMB_NONE) {
            amb.FadeOut(curamb, dur, stop);
            curamb = SND.AMB_NONE;
        }
    }

    // AMBIENCE WITH LOOP SOUNDS
    public void AswlPlay(SND asw, bool loop, bool destroy = true) {
        // curaswl is assigned even for ASWL_NONE. Passing ASWL_NONE therefore clears the tracking
        // without stopping the playing sound.
        if(asw != SND.ASWL_NONE) {
            aswl.Play(asw, loop, aswl.Volume, destroy);
            if (!destroy)
                DontDestroyOnLoad (aswl.Sounds [asw]);
        }
        curaswl = asw;
    }

    public void AswlPause(SND asw, bool pause, bool setdestroy = false, bool destroyvalue = true) {
        if(asw != SND.ASWL_NONE) {
            Sound s = null;
            aswl.Sounds.TryGetValue(asw, out s);
            if(setdestroy && !destroyvalue && s != null)
                aswl.SetDestroy(asw, false);

            aswl.Pause(asw, pause);

            if(setdestroy && destroyvalue && s != null)
                aswl.SetDestroy(asw, true);            
        }
    }

    public void AswlStop() {
        if(curaswl != SND.ASWL_NONE) {
            aswl.Stop(curaswl);
            curaswl = SND.ASWL_NONE;
        }
    }

    // fade functions
    public void AswlFadeIn(SND asw, bool loop, float dur, bool destroy = true) {
        // Same restart rule as AmbFadeIn.
        if(curaswl != asw)
            aswl.Play(asw, loop, 0, destroy);
        aswl.FadeIn(asw, dur);
        curaswl = asw;
        if(!destroy)
            DontDestroyOnLoad(aswl.Sounds[asw]);
    }

    public void AswlFadeOutCurrent(float dur, bool stop = true) {
        if(curaswl != SND.ASWL_NONE) {
            aswl.FadeOut(curaswl, dur, stop);
            curaswl = SND.ASWL_NONE;
        }
    }

    // sfx
    public void SfxPlay(SND snd, bool loop = false, float volume = 1, bool destroy = true) {
        // Sound effects are not tracked as current, so callers stop or fade them by name.
        sfx.Play(snd, loop, volume, destroy);
    }

    public void SfxStop(SND snd) {
        sfx.Stop(snd);
    }

    // fade functions
    public void SfxFadeIn(SND snd, bool loop, float dur, bool destroy = true) {
        // Always starts at volume 0, even if the effect is already playing.
        sfx.Play(snd, loop, 0, destroy);
        sfx.FadeIn(snd, dur);
        if(!destroy)
            DontDestroyOnLoad(sfx.Sounds[snd]);
    }

    public void SfxFadeOut(SND snd, float dur, bool stop=true) {
        sfx.FadeOut(snd, dur, stop);
    }

#region EXTCONTROL
    /// <summary>
    /// Plays on the ambience controller without updating curamb. AmbStop and AmbFadeOutCurrent
    /// therefore affect this sound only if it is also the tracked one.
    /// </summary>
    public void PlayAmb(SND snd, bool loop = false, float volume = 1, bool destroy = true) {
        amb.Play(snd, loop, volume, destroy);
    }
#endregion

    // conversion
    public float Vol2dB (float linear) {
        // Converts with 20 * log10. For example, 1 gives 0 dB, 0.5 gives -6.02 dB and 0.1 gives
        // -20 dB. Zero is mapped to -144 because log10(0) is negative infinity.
        return linear != 0? 20.0f*Mathf.Log10(linear) : -144;
    }

    public float dB2Vol (float dB) {
        // The inverse of Vol2dB. -6.02 dB gives 0.5, but -144 dB gives about 6.3e-8 rather than
        // exactly 0.
        return Mathf.Pow (10.0f, dB / 20.0f);
    }

    #endregion

    public void SetAPCIPos2ALBG(InvObj io, Vector3 pos) {
        // pos is taken as a local point of Level.Instance.ALBG. It is converted to world space and
        // then into io's local space, so APCI ends up at that spot.
        io.APCI.localPosition = io.transform.InverseTransformPoint(Level.Instance.ALBG.transform.TransformPoint(pos));
    }

    // indestructible transform
    public Transform GetADestroy() {
        // Finds or creates the root object named ADESTROY and returns its transform.
        GameObject go = GameObject.Find("ADESTROY");
        if(go == null) {
            go = new GameObject("ADESTROY");
        }

        return go.transform;
    }

    // get the actual mouse pos in world units
    public Vector3 UpdateMPosW() {
        // Same computation as in Update, for callers that need fresh values mid-frame.
        mpointer = Input.mousePosition;
        mposw = camMain.ScreenToWorldPoint(mpointer);
        mposw.z = 0;
        mposwui = camUI.ScreenToWorldPoint(mpointer);
        mposwui.z = 0;

        return mposw;
    }

    /// <summary>
    /// With the default wposstays of false, the child keeps its local values under the new parent.
    /// </summary>
    public void ChildToIndestructibleTransform(GameObject go, Transform t, bool wposstays=false) {
        go.transform.SetParent(t, wposstays);
    }

    // check for non seen spritesource transparent partss
    public void CheckForTransparentSpriteRenderersInCurrentScene() {
        // Collects the SpriteRenderers under every root of the active scene, including inactive
        // ones because of the true argument.
        List<SpriteRenderer> components = new List<SpriteRenderer>();
        
        Scene s = SceneManager.GetActiveScene();
        foreach(var rootgo in s.GetRootGameObjects()) {
            components.AddRange(rootgo.GetComponentsInChildren<SpriteRenderer>(true));
        }

        CheckForTransparentSpriteRenderersInList(components);
    }


    // check for non seen spritesource transparents parts
    public void CheckForTransparentSpriteRenderersOnGameObject(GameObject go) {
        List<SpriteRenderer> components = new List<SpriteRenderer>();
            
        // Covers go and all its descendants, inactive ones included.
        components.AddRange(go.GetComponentsInChildren<SpriteRenderer>(true));           

        CheckForTransparentSpriteRenderersInList(components);
    }

    /// <summary>
    /// Renderers without a sprite get an SRUpdaterForExtAlpha component; the others are processed
    /// at once. src holds the renderer being processed, so the log can name it if an exception
    /// stops the loop.
    /// </summary>
    private void CheckForTransparentSpriteRenderersInList(List<SpriteRenderer> components) {
        // set external alpha
        if (components.Count > 0) {
            SpriteRenderer src = null;
            try {
                foreach (SpriteRenderer sr in components) {
                    src = sr;
                    if (src.sprite == null) {
                        sr.gameObject.AddComponent<SRUpdaterForExtAlpha> ();
                    } else {
                        SetExtAlphaMPBOnSR (src);
                    }
                }
            } catch {
                // Reports the active scene and the renderer being processed when the exception was
                // thrown.
                Debug.LogError (string.Format ("Ex! Scene: {0}, Object: {1}", SceneManager.GetActiveScene ().name, src.name));
            }
        }
    }

    /// <summary>
    /// Acts only when the sprite's texture name is listed in TTextureDB and a matching texture
    /// exists under Resources "Sprites/A/". An explicit mat always wins. Otherwise the mask is
    /// looked for on the object, then through a SpriteMaskingComponent's owner, then on the
    /// ancestors, and matExtAlpha is assigned only when none is found. sr.sprite must not be null.
    /// </summary>
    public void SetExtAlphaMPBOnSR(SpriteRenderer sr, Material mat = null) {
        if (TTextureDB.Instance.atextures.Contains (sr.sprite.texture.name)) {
            string alphatexname = sr.sprite.texture.name;
            Texture2D alphatex = Resources.Load <Texture2D> ("Sprites/A/" + alphatexname);
            if (alphatex != null) {

                // default is ext alpha
                if (mat != null) {
                    sr.sharedMaterial = mat;
                } else {
                    // get sprite mask
                    SpriteMask sm = sr.gameObject.GetComponent <SpriteMask> ();

                    // if sprite mask is null, maybe this sprite renderer is a child of a masking component
                    if(sm == null) {
                        // When the object has no SpriteMask of its own, a SpriteMaskingComponent
                        // points to the mask that owns it.
                        SpriteMaskingComponent smc = sr.gameObject.GetComponent<SpriteMaskingComponent>();
                        if(smc == null) {
                            // ok so it is not a sprite mask and child of a masking component
                            // so we find spritemask in parents
                            sm = FindSpriteMaskInParents(sr.transform);
                            // The material is replaced only in this no-mask case. When a mask is
                            // found, the renderer keeps its material, and the mask is told to
                            // update the sprites under this transform.
                            if(sm == null) {
                                // no masking component - use external alpha
                                sr.sharedMaterial = matExtAlpha;
                            }
                        } else {
                            sm = smc.owner;
                        }
                    }

                    // still null, just use default
                    if(sm != null)
                        sm.updateSprites (sr.transform);
                }

                // The existing block is read first so that other per-renderer properties survive;
                // only _AlphaTex is overwritten.
                MaterialPropertyBlock mpb = new MaterialPropertyBlock ();
                sr.GetPropertyBlock (mpb);
                {
                    mpb.SetTexture ("_AlphaTex", alphatex);
                }
                sr.SetPropertyBlock (mpb);

                // set this ext alpha tex to asign the right ext alpha thing for the diff clips
                UpdateAlphaTexHolder(sr, alphatex);
            }
        }
    }

    /// <summary>
    /// Adds an AlphaTexHolder only if the object has none, then stores the texture on it.
    /// </summary>
    private void UpdateAlphaTexHolder(SpriteRenderer sr, Texture2D alphatex) {
        if(sr.gameObject.GetComponent<AlphaTexHolder>() == null) {
            sr.gameObject.AddComponent<AlphaTexHolder>();
        }
        sr.gameObject.GetComponent<AlphaTexHolder>().t2dAlpha = alphatex;
    }

    /// <summary>
    /// Checks t itself first, then each parent up to the root. It returns the nearest SpriteMask
    /// found, or null.
    /// </summary>
    private SpriteMask FindSpriteMaskInParents(Transform t) {
        SpriteMask sm = null;
        // walk until root
        while(t != null) {
            sm = t.GetComponent<SpriteMask>();
            if(sm != null)
                break;
            t = t.parent;
        }

        return sm;
    }

    /// <summary>
    /// Like the scene scan above, but for any component type: it covers the active scene only and
    /// includes inactive objects.
    /// </summary>
    private List<T> FindObjectsOfTypeAll<T>()
    {
        List<T> components = new List<T>();
        Scene s = SceneManager.GetActiveScene();
        foreach(var go in s.GetRootGameObjects()) {
            components.AddRange(go.GetComponentsInChildren<T>(true));
        }

        return components;
    }

    /// <summary>
    /// Rounds half up rather than flooring. For example, 2.5 gives 3, 2.4 gives 2 and -2.5 gives
    /// -2.
    /// </summary>
    public float Floor(float value) {
        return Mathf.Floor (value + 0.5f);
    }

    /// <summary>
    /// Returns the decimal digit at position digitind, counting from the units digit as 0. For
    /// example, 4725 with digitind 2 gives 7. Negative numbers give negative digits, so -47 with
    /// digitind 0 gives -7.
    /// </summary>
    private int GetDigit(int number, int digitind) {
        if(digitind==0)
            return number%10;
        for(int i=0; i<digitind; i++) {
            number/=10;
        }
        return number%10;
    }

    // convert texture to tex 2d
    private Texture2D TexToTex2D(Texture tex) {
        // The cast requires tex to be a Texture2D whose pixels can be read. The result is a
        // separate copy created with the same size.
        Color[] pixels = ((Texture2D) tex).GetPixels();
        Texture2D tex2d = new Texture2D(tex.width, tex.height);
        tex2d.SetPixels(pixels);
        tex2d.Apply();
        return tex2d;
    }

    public void DebugLog(string dbgstring) {
    }

    public void DebugMsg(string dbgstring) {
    }

    /// <summary>
    /// Timing comes first, then input, then the state step, so FrameMove always sees this frame's
    /// dt and button flags.
    /// </summary>
    void Update () {
        // set dt
        dt = Time.deltaTime;

        // update mouse buttons
        bool mframeupdate = true;
        if (mframeupdate) {
            mpointer = Input.mousePosition;
            lmbpressed = Input.GetMouseButtonDown (0);
            lmbisdown = Input.GetMouseButton (0);
            lmbreleased = Input.GetMouseButtonUp (0);
        }

        // get the actual mouse pos in world units
        mposw = camMain.ScreenToWorldPoint(mpointer);
        mposw.z = 0;
        mposwui = camUI.ScreenToWorldPoint(mpointer);
        mposwui.z = 0;
        
        // Check For Button Presses And Wait Accordingly...
        FrameMove ();
    }

	/// <summary>
	/// Dispatches on gs. A GS value that is not listed here runs nothing for that frame.
	/// </summary>
	void FrameMove() {
		if (gs == GS.GS_START)
			FrameMove_Start ();
		else if (gs == GS.GS_SPLASH)
			FrameMove_Splash ();
		else if (gs == GS.GS_MENU)
			FrameMove_Menu ();
		else if (gs == GS.GS_MAP)
			FrameMove_Map ();
		else if (gs == GS.GS_PLAYING)
			FrameMove_Playing ();
        else if (gs == GS.GS_LOADSCENE)
            FrameMove_LoadScene ();
    }

	/// <summary>
	/// Waits until the Start coroutine has set gameup, then moves to the splash state at phase 0.
	/// </summary>
	void FrameMove_Start() {
		// start game ++ or other parameters initialization
		if (gameup) {
			gs = GS.GS_SPLASH;
			phase = 0;
		}
	}

	/// <summary>
	/// Phase 0 only moves to 100, so the load starts one frame later. LoadScene then changes gs, so
	/// phase 100 runs only once.
	/// </summary>
	void FrameMove_Splash() {
		if (phase == 0) {
			phase = 100;
		} else if(phase == 100) { 
			LoadScene ("StartScreen");
		} 
	}

    // load scene basically
    public void LoadScene(string scname, bool dimgame = true, float delay = 0f) {
        // Each known scene name sets the state to enter once loading is done. An unknown name
        // leaves nextgs, nextss and nextphase at their previous values.
        if(scname == "StartScreen") {
            nextgs = GS.GS_MENU;
            nextss = SS.SS_STARTSCREEN;
            nextphase = 0;
        }
        else if(scname == "Map") {
            nextgs = GS.GS_MAP;
            nextss = SS.SS_MAP_NORMAL;
            nextphase = 0;
        }
        else if(scname == "GameIntro") {
            nextgs = GS.GS_PLAYING;
            nextss = SS.SS_PLAYING_NORMAL;
            nextphase = 0;
        }

        newscenename = scname;
        // The delay is counted down in phase 0 or phase 10, whichever applies.
        gptimer = delay;
        gs = GS.GS_LOADSCENE;

        // With dimgame, phase 0 fades to black before loading. Without it, phase 10 only waits out
        // the delay.
        if(dimgame)
            phase = 0;
        else
            phase = 10;
    }

    /// <summary>
    /// Phase 0 waits out the delay and then starts DimGame. Phase 1 waits until the fader stops.
    /// Phase 10 is the no-dim wait. Phase 20 restores the camera and loads. Phase 30 polls until
    /// the new scene is active and then applies the staged state.
    /// </summary>
    void FrameMove_LoadScene() {
        if(phase == 0) {
            gptimer -= dt;
            if(gptimer <= 0) {
                // dimgameDur is used only when it was set above 0. The default is 0.3 s.
                if(dimgameDur > 0f) {
                    DimGame(dimgameDur);
                }
                else
                    DimGame(0.3f);
                // Reset so that a custom duration applies to a single load only.
                dimgameDur = 0;
                phase++;
            }
        }
        else if(phase == 1) {
            // The load waits for the fade to finish so the switch happens behind a fully dimmed
            // screen.
            if(!faderDimGame.fading) {
                phase = 20;
            }
        }
        else if(phase == 10) {
            gptimer -= dt;
            if(gptimer <= 0) {
                phase = 20;
            }
        }
        else if(phase == 20) {
            // reset camera
            camMain.transform.localPosition = CAMORG;
            // Undoes any zoom or pan from the previous scene before the new one starts.
            camMain.orthographicSize = CAMORTSIZE;

            // load
            SceneManager.LoadScene(newscenename);
            // A single-mode LoadScene completes on a later frame, which is why phase 30 checks the
            // active scene's name.
            phase = 30;
        }
        else if(phase == 30) {
            // Until the names match, gs stays GS_LOADSCENE and this check repeats every frame.
            if(SceneManager.GetActiveScene().name == newscenename) {
                gs = nextgs;
                ss = nextss;
                phase = nextphase;
            }
        }
    }

    void OnApplicationQuit() {
        // clean up
        SM.Clear ();// clear all pooled lookups
        SM.Purge ();// destroy each lookup because thsi might not happen if not stored in the ADESTROY GO
    }

    /// <summary>
    /// Losing focus pauses and regaining it resumes. The gamepaused check turns duplicate events
    /// into no-ops.
    /// </summary>
    void OnApplicationFocus(bool focusstatus) {
        if(focusstatus && gamepaused) {
            PauseGame(false);
        }
        else if(!focusstatus && !gamepaused) {
            PauseGame(true);
        }
    }


    /// <summary>
    /// Pausing flags the game, pauses each existing sound controller and sets timeScale to 0, which
    /// makes dt 0 and freezes every gptimer countdown. Resuming restores timeScale before unpausing
    /// the sounds, then sets dt to RESUMEDT.
    /// </summary>
    private void PauseGame(bool pause) {
        if(pause) {
            // pause sounds
            gamepaused = true;
            if(mus != null) mus.PauseAll(true);
            if(amb != null) amb.PauseAll(true);
            if(aswl != null) aswl.PauseAll(true);
            if(sfx != null) sfx.PauseAll(true);

            // full pause everything
            // freeze everything
            Time.timeScale = 0;
        }
        else {
            // resume
            Time.timeScale = 1;

            // resume sounds
            if(mus != null) mus.PauseAll(false);
            if(amb != null) amb.PauseAll(false);
            if(aswl != null) aswl.PauseAll(false);
            if(sfx != null) sfx.PauseAll(false);

            // no longer gamepaused
            gamepaused = false;

            // unfreeze everything
            // delayed dt
            dt = RESUMEDT;
        }
    }
}
}
