using System.Collections;
using UnityEngine;

/// <summary>
/// Player statistics logger
/// </summary>
public class PlayerStatistics : MonoBehaviour 
{
    #region Members

    /// <summary>
    /// The instance
    /// </summary>
    static PlayerStatistics m_instance;

    float m_totalTimePlayed = 0f;
    public int daysPlayed = 0;
    public int hoursPlayed = 0;
    public float minutesPlayed = 0;
    public float secondsPlayed = 0;
    public int timesHit = 0;
    public int bulletsFired = 0;
    public float kDRatio = 0;
    public int grenadesUsed = 0;
    public int c4Used = 0;
    public int landMinesUsed = 0;
    public string preferredWeapon;
    public int timesOut = 0;
    public int playersOuted = 0;
    public int level = 1;
    public string playerName;

    public int playerID = 0;
    public int pPoints = 0;
    public int cPoints = 0;

    /// <summary>
    /// Defaults to all-zero (transparent black) until GetUserData fetches the colour.
    /// </summary>
    Color m_paintballColor;

    #endregion

    #region Properties

    /// <summary>
    /// Instance property
    /// </summary>
    public static PlayerStatistics instance
    {
        // Lazily creates the persistent singleton on first access.
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameObject("PlayerStatisticsSingleton").AddComponent<PlayerStatistics>();
            }

            return m_instance;
        }
    }

    public float totalTimePlayed
    {
        get { return m_totalTimePlayed; }
        set { m_totalTimePlayed = value; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Init
    /// </summary>
    public static void Init()
    {
        if (m_instance == null)
        {
            m_instance = new GameObject("PlayerStatisticsSingleton").AddComponent<PlayerStatistics>();
        }
    }

    /// <summary>
    /// Persist scene
    /// </summary>
    void Awake()
    {   
        //Set as ourselves so we can persist across scenes
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Paintball color
    /// </summary>
    public Color paintballColor
    {
        get { return m_paintballColor; }
        set { m_paintballColor = value;  }
    }

    /// <summary>
    /// Login with id.
    /// </summary>
    public void LoggedIn(int l_playerID)
    {
        // Set before starting the coroutine because every request posts it.
        playerID = l_playerID;
        StartCoroutine(GetUserData());
    }

    /// <summary>
    /// Logout
    /// </summary>
    public void LoggedOut()
    {
        // Level, colour and play-time fields keep their values.
        playerName = string.Empty;
        playerID = 0;
        pPoints = 0;
        cPoints = 0;
    }

    /// <summary>
    /// Fetch the player's points, level and paintball color
    /// </summary>
    public IEnumerator GetUserData()
    {
        //Get perma points and normal points
        string l_columnName = "total_pp";
        // One POST per column; the response text is parsed as that column's single value.
        WWWForm form = new WWWForm();
        form.AddField("playerID", playerID);
        form.AddField("columnName", l_columnName);
        string url = "http://game-server.example/webplayer/datarequest.php";
        WWW w = new WWW(url, form);
        yield return w;

        // Errors are only logged and parsing still runs. If the text is not an integer, the value
        // becomes 0 and the later values still load.
        if (w.error != null)
        {
            Debug.Log(w.error);
        }

        int.TryParse(w.text, out pPoints);

        l_columnName = "total_pc";
        form = new WWWForm();
        form.AddField("playerID", playerID);
        form.AddField("columnName", l_columnName);
        w = new WWW(url, form);
        yield return w;

        if (w.error != null)
        {
            Debug.Log(w.error);
        }

        int.TryParse(w.text, out cPoints);

        l_columnName = "current_level";
        form = new WWWForm();
        form.AddField("playerID", playerID);
        form.AddField("columnName", l_columnName);
        w = new WWW(url, form);
        yield return w;

        if (w.error != null)
        {
            Debug.Log(w.error);
        }

        int.TryParse(w.text, out level);

        l_columnName = "paintball_color";
        form = new WWWForm();
        form.AddField("playerID", playerID);
        form.AddField("columnName", l_columnName);
        w = new WWW(url, form);
        yield return w;

        if (w.error != null)
        {
            Debug.Log(w.error);
        }

        // Needs a GameObject named MenuHelper with a MenuHelper component in the scene when this
        // response arrives.
        paintballColor = GameObject.Find("MenuHelper").GetComponent<MenuHelper>().HexToRGB(w.text);
        Debug.Log(pPoints.ToString() + " " + cPoints.ToString() + " " + level.ToString());
    }

    /// <summary>
    /// What we do when we're playing
    /// </summary>
    public void TimePlayed()
    {
        // Adds no time itself; the caller advances secondsPlayed. Example: 61.5 seconds becomes
        // one more minute and 1.5 seconds.
        if (secondsPlayed >= 60)
        {
            minutesPlayed++;
            secondsPlayed -= 60;
            
            // 60 minutes in an hour
            if (minutesPlayed >= 60)
            {
                hoursPlayed++;
                minutesPlayed = 0;
                if(hoursPlayed >= 24)
                {
                    hoursPlayed = 0;
                    daysPlayed++;
                }
            }
        }
    }

    public void TimesHit(int hit)
    {

    }

    #endregion
}
