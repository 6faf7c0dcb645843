using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;

using Base_Lib.Settings;
using Base_Lib.ExceptionHandling;

using BelviVex.Settings;


namespace SyroLia {
  /// <summary>
  /// Overridden app Settings handler
  /// </summary>
  public class Settings : BelviVex.Settings.Settings {

    #region Variables

    /// <summary>
    /// Provides a global current settings cust instance, for faster access. 
    /// </summary>
    private static new Settings _currSettingsCust;

    /// <summary>
    /// Gets the current settings as this application's settings
    /// </summary>
    public static new Settings CurrSettings {
      get {
        if(_currSettingsCust==null) {
          _currSettingsCust = Base_Lib.Settings.Settings._currSettings as Settings;
        }
        return _currSettingsCust;
      }
    }

    
    /// <summary>
    /// Holds the most recently loaded requests file path
    /// </summary>
    protected string _mostRecentlyLoadedRequestsFilePath = String.Empty;


    /// <summary>
    /// Holds the requests database folder path
    /// </summary>
    protected string _requestsDatabaseFolderPath = String.Empty;


    /// <summary>
    /// Holds the request session id
    /// </summary>
    /// <remarks>When this is not null, this is a signal that the program should not run normal SPIROLA mode, but "Worksite assessment" mode.</remarks>
    protected long? _requestsSessionId = null;
    #endregion Variables

    /// <summary>
    /// Constructor
    /// </summary>
    public Settings() {
    }



    /// <summary>
    /// Provides an event when a new setting will be read
    /// </summary>
    /// <param name="key">Setting key</param>
    /// <param name="value">Setting value</param>
    /// <param name="settingNode">Setting node</param>
    /// <returns>True to say no other processing is necessary for this reading</returns>
    protected override bool OnNewSettingIsRead(string key, string value, XmlNode settingNode) {

      //Check the base class first
      if (base.OnNewSettingIsRead(key, value, settingNode)) return true;

      //Prepare for reading of custom settings
      const long invalidLongValue=-1;
      long newLongValue=invalidLongValue;

      if(String.Compare(key, KEYS.REQUESTS_DATABASE_FOLDER_PATH_KEY, true) == 0) {
        RequestsDatabaseFolderPath = value;
      } else if(String.Compare(key, KEYS.MOST_RECENTLY_LOADED_REQUESTS_PATH_KEY, true) == 0) {
        MostRecentlyLoadedRequestsFilePath = value;
      } else if(String.Compare(key, KEYS.REQUESTS_SESSION_ID_KEY, true) == 0) {
        if(Int64.TryParse(value, out newLongValue)) {
          RequestsSessionId = newLongValue;
        }
      } else {
        return false;
      }
      return true;
    }

    /// <summary>
    /// An event indicating that the settings has been read and all new settings where provided
    /// </summary>
    /// <param name="loadedAppConfigXmlDoc">Settings xml document</param>
    protected override void OnSettingsReadingOver(XmlDocument loadedAppConfigXmlDoc) {
      base.OnSettingsReadingOver(loadedAppConfigXmlDoc);

      //Make sure the requests folder exists
      if(_requestsDatabaseFolderPath==String.Empty) {
        RequestsDatabaseFolderPath=Path.Combine(Application.StartupPath, "Requests");
      }
    }

    /// <summary>
    /// Gets the userSettings folder name. Set per application.
    /// </summary>
    /// <returns>UserSettings folder name</returns>
    protected override string GetSettingsFolderName() {
      bool isSpirola = true;
      #region Release configurations
#if Debug
      isSpirola=false;
#endif
      #endregion Release configurations
      if(isSpirola) {
        return "SyroLia";
      } else {
        return AssemblyProductAttributeValue;
      }
    }

    public String MostRecentlyLoadedRequestsFilePath {
      get {
        return this._mostRecentlyLoadedRequestsFilePath;
      }
      set {
        if(value!=null) {
          this._mostRecentlyLoadedRequestsFilePath=value.Trim();
          SetAppConfigValue(KEYS.MOST_RECENTLY_LOADED_REQUESTS_PATH_KEY, MostRecentlyLoadedRequestsFilePath);
        }
      }
    }

    public String RequestsDatabaseFolderPath {
      get {
        return this._requestsDatabaseFolderPath;
      }
      set {
        string oldPath=this._requestsDatabaseFolderPath;

        if(value!=null) {
          this._requestsDatabaseFolderPath=value.Trim();
          SetAppConfigValue(KEYS.REQUESTS_DATABASE_FOLDER_PATH_KEY, RequestsDatabaseFolderPath);
        }
        if(String.Compare(this._requestsDatabaseFolderPath, oldPath, true)!=0) {
          try {
            if(!Directory.Exists(this._requestsDatabaseFolderPath)) {
              Directory.CreateDirectory(this._requestsDatabaseFolderPath);
            }
          } catch(Exception err) {
            ExceptionProcessor.ProcessException(err, false);
          }

        }
      }
    }

    public long? RequestsSessionId {
      get {
        return this._requestsSessionId;
      }
      set {
        this._requestsSessionId = value;
        SetAppConfigValue(KEYS.REQUESTS_SESSION_ID_KEY, RequestsSessionId.ToString());
      }
    }

    /// <summary>
    /// Defines access to the keys in the config file
    /// </summary>
    public class KEYS {
      public const string MOST_RECENTLY_LOADED_REQUESTS_PATH_KEY = "MOST_RECENTLY_LOADED_REQUESTS_PATH";
      public const string REQUESTS_DATABASE_FOLDER_PATH_KEY = "REQUESTS_DATABASE_FOLDER_PATH";
      public const string REQUESTS_SESSION_ID_KEY = "REQUESTS_SESSION_ID";
    }
  }
}
