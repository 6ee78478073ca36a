/*
 * Builds the game's field, pooling, animation, sound and effect components in Awake, passing each
 * one this MonoBehaviour. Its own Update then advances those components in a fixed order. Start
 * brings up analytics, social, purchase and ad services. Level start and restore go through this
 * object. Player data is saved on quit or loss of focus, but only after at least one Update has
 * run.
 */
#region Using Statements
using SmartLocalization;
using UnityEngine;

#endregion

/// <summary>
/// This file registers reference to various components of the game and serve
/// a boot-strapper for the new instance with Match3.Instance
/// </summary>
public class Match3 : MonoBehaviour {
    /// <summary>
    /// Cached by the Instance getter and filled lazily by a scene search, not in Awake.
    /// </summary>
    private static Match3 m_Instance;

    //Main Components
    private GameField m_GameField;
    private GameFieldIntegrator m_GameFieldIntegrator;
    private GameFieldSpawner m_GameFieldSpawner;
    private GameFieldPool m_GameFieldTokensPool;
    private GameFieldController m_GameFieldController;
    private GameFieldLogic m_GameFieldLogic;
    private GameFieldWarehouse m_GameFieldWarehouse;
    private SoundPlayer m_SoundPlayer;
    private PlayerStats m_PlayerStats;
    private GameEffects m_GameEffects;
    private GameFieldTokenAnimator m_GameFieldTokenAnimator;

    //Public references needed for initial setting
    public GameObject            m_GameFieldGO;
    public GameObject            m_GameFieldTokensGO;
    public Transform             m_GameFieldOriginPosition;        //Left bottom

    /// <summary>
    /// Four group colors, white unless set in the Inspector.
    /// </summary>
    public Color                 m_TokenGroupColor0 = Color.white;
    public Color                 m_TokenGroupColor1 = Color.white;
    public Color                 m_TokenGroupColor2 = Color.white;
    public Color                 m_TokenGroupColor3 = Color.white;

    private EnergyGenerator m_EnergyGenerator = new EnergyGenerator();
    private UfoGenerator m_UfoGenerator = new UfoGenerator();

    #region Getters && Setters

    public GameField GameField {
        get {
            return m_GameField;
        }
    }

    public GameFieldIntegrator GameFieldIntegrator {
        get {
            return m_GameFieldIntegrator;
        }
    }

    public GameFieldSpawner GameFieldSpawner {
        get {
            return m_GameFieldSpawner;
        }
    }

    public GameFieldPool GameFieldPool {
        get {
            return m_GameFieldTokensPool;
        }
    }

    public GameFieldController GameFieldController {
        get {
            return m_GameFieldController;
        }
    }

    public GameFieldLogic GameFieldLogic {
        get {
            return m_GameFieldLogic;
        }
    }

    public SoundPlayer SoundPlayer {
        get {
            return m_SoundPlayer;
        }
    }

    public PlayerStats PlayerStats {
        get {
            return m_PlayerStats;
        }
    }

    public GameEffects GameEffects {
        get {
            return m_GameEffects;
        }
    }

    public GameFieldWarehouse GameFieldWarehouse {
        get {
            return m_GameFieldWarehouse;
        }
    }

    public GameFieldTokenAnimator GameFieldTokenAnimator {
        get {
            return m_GameFieldTokenAnimator;
        }
    }

    /// <summary>
    /// Searches the scene while the cache compares equal to null, and Unity's null check is also
    /// true for a destroyed object. So an absent or destroyed instance triggers a fresh
    /// FindObjectOfType on each access, and the result can still be null.
    /// </summary>
    public static Match3 Instance {
        get {
            if (m_Instance == null) {
                m_Instance = FindObjectOfType<Match3>();
            }
            return m_Instance;
        }
    }

    #endregion

    #region MonoBehaviour

    /// <summary>
    /// All components are created here, before any Start or Update, so every constructor receives
    /// this object while later fields are still unset; PlayerStats is taken first from its own
    /// singleton.
    /// </summary>
    private void Awake() {
        m_PlayerStats               = PlayerStats.Instance;

        m_GameField                 = new GameField(this);
        m_GameFieldIntegrator       = new GameFieldIntegrator(this);
        m_GameFieldSpawner          = new GameFieldSpawner(this);
        m_GameFieldTokensPool       = new GameFieldPool(this);
        m_GameFieldController       = new GameFieldController(this);
        m_GameFieldLogic            = new GameFieldLogic(this);
        m_SoundPlayer               = new SoundPlayer(this);
        
        m_GameEffects               = new GameEffects(this);
        m_GameFieldWarehouse        = new GameFieldWarehouse(this);
        
        m_GameFieldTokenAnimator    = new GameFieldTokenAnimator(this);

        var notif                   = AnalyticsHelper.Instance;

        LocalNotificationsController.RegisterForLocalNotifications();
    }

    private void Start() {
        AnalyticsWrapper.Initialize();
        SocialUtils.Instance.Initialize();
        
        //Ads must be the last to Initialize
        IAPManager.Instance.Initialize();
        var ads = AdManager.Instance;
    }

    private void Update() {
        // Input control runs only while the game-state object is active in the hierarchy; logic,
        // integration, warehouse and animation keep updating regardless.
        if (Glue.Instance.m_GameStateObject.activeInHierarchy) {
            m_GameFieldController.Update();
        }

        m_GameFieldLogic.Update();
        m_GameFieldIntegrator.Update();
        m_GameFieldWarehouse.Update();
        m_GameFieldTokenAnimator.Update();

        m_EnergyGenerator.Update();
        m_UfoGenerator.Update();

        // Stamped every frame with the unbiased clock, so the stored value stays close to the last
        // moment the app was running.
        PlayerStats.Instance.EnergyGeneratorLastUpdateTimeStamp = UnbiasedTime.Instance.Now();

        // Set only at the end of a full Update, so the save calls below skip serializing until the
        // first frame has completed.
        m_AtLeastOneFrameUpdated = true;
    }
    #endregion

    /// <summary>
    /// Logic starts the level before the warehouse is told, the same order RestoreLevel uses.
    /// </summary>
    public void StartLevel() {
        m_GameFieldLogic.StartLevel();
        m_GameFieldWarehouse.OnLevelStart();
    }

    public void RestoreLevel() {
        m_GameFieldLogic.RestoreLevel();
        m_GameFieldWarehouse.OnLevelRestore();
    }

    private void OnApplicationQuit() {
        if (m_AtLeastOneFrameUpdated) {
            PlayerStats.SerializeData();
        }
    }

    void OnApplicationFocus(bool status) {
        // Losing focus re-schedules local notifications by cancelling and then setting them up
        // again, and saves data; regaining focus cancels pending ones, fetches an incentivized ad
        // and reports the resume.
        if (status == false) {
            LocalNotificationsController.CancelAllNotifications();
            LocalNotificationsController.SetupNotifications();
            if (m_AtLeastOneFrameUpdated) {
                PlayerStats.SerializeData();
            }
        } else {
            LocalNotificationsController.CancelAllNotifications();
            AdManager.Instance.FetchIncentivizedAd();
            GameEventDispatcher.Instance.AppResumed();
        }
    }

    void OnApplicationPause() {
        // Marks that a pause callback has happened.
        LeftApp = true;
    }

    public bool LeftApp;

    private bool m_AtLeastOneFrameUpdated;
}
