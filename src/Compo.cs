/*
 * Gives static access to the scene's single instances of UI and service components. On first read,
 * each property finds a GameObject by a fixed name with GameObject.Find and caches its component
 * in a static field. Unity's overloaded == reports a destroyed component as null, so after a scene
 * reload the property searches again. GameObject.Find sees only active objects, so each object
 * must exist and be active under exactly that name when its property is first read. Only the
 * AdfurikunUtility lookup catches failures and yields null; the others throw. AdfuriType holds
 * numeric codes grouped as Inter, Footer and Header.
 */
using UnityEngine;

public class Compo : MonoBehaviour
{
    private static Menu _Menu;
    /// <summary>
    /// The first read does the scene search and stores the result; later reads return the stored
    /// component without searching, until it is destroyed.
    /// </summary>
    public static Menu Menu
    {
        get
        {
            if (_Menu == null)
            {
                // If no active object is named Menu, Find returns null and GetComponent throws
                // NullReferenceException; if the object exists but lacks a Menu component, null is
                // cached and the search repeats on the next read.
                _Menu = GameObject.Find("Menu").GetComponent<Menu>();
            }
            return _Menu;
        }
    }
    
    private static TitleBar _TitleBar;
    public static TitleBar TitleBar
    {
        get
        {
            if (_TitleBar == null)
            {
                _TitleBar = GameObject.Find("TitleBar").GetComponent<TitleBar>();
            }
            return _TitleBar;
        }
    }
    
    private static Canvas _MainCanvas;
    public static Canvas MainCanvas
    {
        get
        {
            if (_MainCanvas == null)
            {
                _MainCanvas = GameObject.Find("MainCanvas").GetComponent<Canvas>();
            }
            return _MainCanvas;
        }
    }

    private static EventHandler _EventHandler;
    public static EventHandler EventHandler
    {
        get
        {
            if (_EventHandler == null)
            {
                _EventHandler = GameObject.Find("EventHandler").GetComponent<EventHandler>();
            }
            return _EventHandler;
        }
    }

    private static LocalizeMaster _LocalizeMaster;
    public static LocalizeMaster LocalizeMaster
    {
        get
        {
            if (_LocalizeMaster == null)
            {
                _LocalizeMaster = GameObject.Find("LocalizeMaster").GetComponent<LocalizeMaster>();
            }
            return _LocalizeMaster;
        }
    }

    private static MainPanel _MainPanel;
    public static MainPanel MainPanel
    {
        get
        {
            if (_MainPanel == null)
            {
                _MainPanel = GameObject.Find("MainPanel").GetComponent<MainPanel>();
            }
            return _MainPanel;
        }
    }

    private static DetailView _DetailView;
    public static DetailView DetailView
    {
        get
        {
            if (_DetailView == null)
            {
                _DetailView = GameObject.Find("DetailView").GetComponent<DetailView>();
            }
            return _DetailView;
        }
    }

    private static StageDetailPanel _StageDetailPanel;
    public static StageDetailPanel StageDetailPanel
    {
        get
        {
            if (_StageDetailPanel == null)
            {
                _StageDetailPanel = GameObject.Find("StageDetailPanel").GetComponent<StageDetailPanel>();
            }
            return _StageDetailPanel;
        }
    }

    private static DialogStageCreate _DialogStageCreate;
    public static DialogStageCreate DialogStageCreate
    {
        get
        {
            if (_DialogStageCreate == null)
            {
                _DialogStageCreate = GameObject.Find("DialogStageCreate").GetComponent<DialogStageCreate>();
            }
            return _DialogStageCreate;
        }
    }

    private static DialogCharacterSelect _DialogCharacterSelect;
    public static DialogCharacterSelect DialogCharacterSelect
    {
        get
        {
            if (_DialogCharacterSelect == null)
            {
                _DialogCharacterSelect = GameObject.Find("DialogCharacterSelect").GetComponent<DialogCharacterSelect>();
            }
            return _DialogCharacterSelect;
        }
    }

    private static DialogSocial _DialogSocial;
    public static DialogSocial DialogSocial
    {
        get
        {
            if (_DialogSocial == null)
            {
                _DialogSocial = GameObject.Find("DialogSocial").GetComponent<DialogSocial>();
            }
            return _DialogSocial;
        }
    }

    private static StageLoadingPanel _StageLoadingPanel;
    public static StageLoadingPanel StageLoadingPanel
    {
        get
        {
            if (_StageLoadingPanel == null)
            {
                _StageLoadingPanel = GameObject.Find("StageLoadingPanel").GetComponent<StageLoadingPanel>();
            }
            return _StageLoadingPanel;
        }
    }

    private static AudioMaster _AudioMaster;
    public static AudioMaster AudioMaster
    {
        // Reading this does not run AudioMaster's Start; setting Enabled through it still needs
        // Start to have created the sources.
        get
        {
            if (_AudioMaster == null)
            {
                _AudioMaster = GameObject.Find("AudioMaster").GetComponent<AudioMaster>();
            }
            return _AudioMaster;
        }
    }

    private static MyScore _MyScore;
    public static MyScore MyScore
    {
        get
        {
            if (_MyScore == null)
            {
                _MyScore = GameObject.Find("MyScore").GetComponent<MyScore>();
            }
            return _MyScore;
        }
    }

    private static ApiClient _ApiClient;
    /// <summary>
    /// This only locates the instance; login is started by ApiClient's own Awake, not by reading
    /// this property.
    /// </summary>
    public static ApiClient ApiClient
    {
        get
        {
            if (_ApiClient == null)
            {
                _ApiClient = GameObject.Find("ApiClient").GetComponent<ApiClient>();
            }
            return _ApiClient;
        }
    }

    /// <summary>
    /// Values repeat across groups: ADFURI_INTER_EXIT and ADFURI_FOOTER_CLEAR are both 2, and
    /// ADFURI_INTER_MISS and ADFURI_HEADER_MISS are both 4. A switch on this enum therefore cannot
    /// list both names of a pair as cases, and casting 2 back cannot tell them apart.
    /// </summary>
    public enum AdfuriType
    {
        //      Inter
        ADFURI_INTER_EXIT = 2,
        ADFURI_INTER_BACK = 3,
        ADFURI_INTER_MISS = 4,
        //      Footer
        ADFURI_FOOTER_CLEAR = 2,
        ADFURI_FOOTER_MISS = 3,
        //      Header
        ADFURI_HEADER_MISS = 4,
    }
    
    private static AdfurikunUtility _AdfurikunUtility;
    public static AdfurikunUtility AdfurikunUtility
    {
        get
        {
            if (_AdfurikunUtility == null)
            {
                // When no active object has that name, Find returns null and GetComponent throws.
                // The exception is swallowed, so the property returns null and retries on the next
                // read; callers must check for null.
                try
                {
                    _AdfurikunUtility = GameObject.Find("AdfurikunUtility").GetComponent<AdfurikunUtility>();
                }
                catch (System.Exception)
                {
                }
            }
            return _AdfurikunUtility;
        }
    }

    private static FreewordPanel _FreewordPanel;
    public static FreewordPanel FreewordPanel
    {
        get
        {
            if (_FreewordPanel == null)
            {
                _FreewordPanel = GameObject.Find("FreewordPanel").GetComponent<FreewordPanel>();
            }
            return _FreewordPanel;
        }
    }
    
    private static DialogConfirm _DialogConfirm;
    public static DialogConfirm DialogConfirm
    {
        get
        {
            if (_DialogConfirm == null)
            {
                _DialogConfirm = GameObject.Find("DialogConfirm").GetComponent<DialogConfirm>();
            }
            return _DialogConfirm;
        }
    }

    private static GameData _GameData;
    public static GameData GameData
    {
        get
        {
            if (_GameData == null)
            {
                _GameData = GameObject.Find("GameData").GetComponent<GameData>();
            }
            return _GameData;
        }
    }
    
    private static DialogThumbnail _DialogThumbnail;
    public static DialogThumbnail DialogThumbnail
    {
        get
        {
            if (_DialogThumbnail == null)
            {
                _DialogThumbnail = GameObject.Find("DialogThumbnail").GetComponent<DialogThumbnail>();
            }
            return _DialogThumbnail;
        }
    }

}
