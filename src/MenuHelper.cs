/*
 * Holds inspector-set tables of levels and player ranks and offers lookups between a level's scene
 * name and its display name. It converts colors to and from six-digit hex strings. Its coroutines
 * post a column name with the current player's id, either to store a value or to fetch one into
 * returnValue. GetLevel walks the rank table against the player's points and also updates the
 * stored level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuHelper : MonoBehaviour {
	
	[Serializable]
	public class Level
	{
		public string name;
		public string nametoDisplay;
		public GameObject thumbnail;
		public string description;
		public int votes;
		/// <summary>
		/// Loads the scene named by the argument, not by the instance it is called on.
		/// </summary>
		public void LoadLevel(Level levelToLoad)
		{
			string levelName = levelToLoad.name;
			
			Application.LoadLevel( levelName );
		}
	}
	
	public Level[] levels;
	
	
	[NonSerialized]
	public string returnValue = string.Empty;
	
	/// <summary>
	/// Linear search that returns the first match, or null when no level has that display name.
	/// </summary>
	public string FindLevelNameByDisplayName(string displayName)
	{
		for (int i = 0; i < levels.Length; i++)
		{
			if (levels[i].nametoDisplay == displayName)
				return levels[i].name;
		}
		return null;
	}
	
	public string FindLevelDisplayNameByName(string levelName)
	{
		for (int i = 0; i < levels.Length; i++)
		{
			if (levels[i].name == levelName)
				return levels[i].nametoDisplay;
		}
		return null;
	}

    //Methods for editing player paintball color

    #region HexColorMethods

    private string GetHex(int n)
    {
        // n must be 0 to 15; RGBToHex keeps it in that range because it divides channels of 0 to
        // 255 by 16.
        string hex = "0123456789ABCDEF";
        return string.Empty + hex[n];
    }

    /// <summary>
    /// Each channel is scaled to 0–255, then split into a high and a low hex digit; (1, 0.5, 0)
    /// becomes 255, 128, 0 and so FF8000. Alpha is dropped.
    /// </summary>
    public string RGBToHex(Color color)
    {
        int r = Mathf.RoundToInt(color.r * 255);
        int g = Mathf.RoundToInt(color.g * 255);
        int b = Mathf.RoundToInt(color.b * 255);

        string part1 = GetHex(r / 16);
        string part2 = GetHex(r % 16);

        string part3 = GetHex(g / 16);
        string part4 = GetHex(g % 16);

        string part5 = GetHex(b / 16);
        string part6 = GetHex(b % 16);

        return part1 + part2 + part3 + part4 + part5 + part6;
    }

    /// <summary>
    /// Expects at least six characters with no leading '#', each pair read as high * 16 + low;
    /// FF8000 gives (1, about 0.502, 0). Alpha is always set to 1.
    /// </summary>
    public Color HexToRGB(string color)
    {
        float red = (HexToInt(color[1]) + (HexToInt(color[0]) * 16)) / 255f;
        float green = (HexToInt(color[3]) + (HexToInt(color[2]) * 16)) / 255f;
        float blue = (HexToInt(color[5]) + (HexToInt(color[4]) * 16)) / 255f;
        Color paintballColor = new Color();
        paintballColor.r = red;
        paintballColor.g = green;
        paintballColor.b = blue;
        paintballColor.a = 1;

        return paintballColor;
    }

    /// <summary>
    /// Accepts only the characters 0–9 and uppercase A–F; any other character, including lowercase
    /// letters, returns 99.
    /// </summary>
    private int HexToInt(char hexChar)
    {
        string hexCharAsString = string.Empty + hexChar;
        switch (hexCharAsString)
        {
            case "0":
                return 0;
            case "1":
                return 1;
            case "2":
                return 2;
            case "3":
                return 3;
            case "4":
                return 4;
            case "5":
                return 5;
            case "6":
                return 6;
            case "7":
                return 7;
            case "8":
                return 8;
            case "9":
                return 9;
            case "A":
                return 10;
            case "B":
                return 11;
            case "C":
                return 12;
            case "D":
                return 13;
            case "E":
                return 14;
            case "F":
                return 15;

        }
        return 99;
    }

    #endregion

    #region SQLSendMethods
	
	/// <summary>
	/// Posts the player id, column name and value and waits for the request to finish; the reply is
	/// not read.
	/// </summary>
	public IEnumerator SendData(string l_columnName, string l_value)
    {
		WWWForm form = new WWWForm();
		form.AddField("playerID", PlayerStatistics.instance.playerID);
		form.AddField("columnName", l_columnName);
		form.AddField("value", l_value);
		string url = "http://portal.example/webplayer/datasend.php";
		WWW w = new WWW (url, form);
		yield return w;
	}

    #endregion

    #region SQLGetMethods

    public IEnumerator GetData(string l_columnName)
    {
        WWWForm form = new WWWForm();
        form.AddField("playerID", PlayerStatistics.instance.playerID);
        form.AddField("columnName", l_columnName);
        string url = "http://portal.example/webplayer/datarequest.php";
        WWW w = new WWW(url, form);
        yield return w;
        if (w.error != null)
        {
            Debug.Log("Error requesting data!"); 
        }
        // On error the value is set to empty, so an empty value can mean either no data or a
        // failed request.
        returnValue = w.error == null ? w.text : string.Empty;

        yield return new WaitForSeconds(1);

        returnValue = string.Empty;
    }

    #endregion

    #region PlayerLevelMethods

    [Serializable]
    public class PlayerRank
    {
        public string levelName;
        public int level;
        public int ppNeeded;
    }

    public PlayerRank[] playerLevels;

    /// <summary>
    /// Returns the last rank in table order whose points threshold is met and whose level is at
    /// least the stored level, writing each match's level to the statistics. With ranks 1 (0), 2
    /// (100) and 3 (300), 150 points and stored level 1, ranks 1 and 2 match, so rank 2 is returned
    /// and stored. The method returns null when nothing matches.
    /// </summary>
    public PlayerRank GetLevel()
    {
        PlayerRank levelNode = null;
        for (int i = 0; i < playerLevels.Length; i++)
        {
            if(playerLevels[i].ppNeeded <= PlayerStatistics.instance.pPoints && PlayerStatistics.instance.level <= playerLevels[i].level)
            {
                PlayerStatistics.instance.level = playerLevels[i].level;
                levelNode = playerLevels[i];
            }
        }

        return levelNode;
        
    }

    #endregion
    
}
