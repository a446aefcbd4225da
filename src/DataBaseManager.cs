/*
 * Talks to a set of server PHP scripts over HTTP POST to create, find, load and save the local
 * player's account, and pushes each answer into MultiplayerParams.Instance.localPlayer and the
 * Home scene UI. Every request method builds a WWWForm, records its TypeOfRequest in
 * currentRequest and starts WaitForDBAnswer, which routes the answer to SendSuccessOperation or
 * SendFailOperation. Those two switches chain further requests. A found ID loads user data, then
 * chapas, then formations. A missing ID creates an account and uploads default data, chapas and
 * formations before the tutorial scene loads. The shared _initializingUser flag decides whether
 * each answer continues the chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;
using UnityEngine.SceneManagement;

public class DataBaseManager : MonoBehaviour {
    /// <summary>
    /// Singleton: the first instance to run Awake keeps itself across scene loads, and any later
    /// copy destroys its own GameObject.
    /// </summary>
    private static DataBaseManager instance = null;

    public static DataBaseManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// dailyRewards, gs and loadingAnim are set only by OnLoadedScene when a scene named Home
    /// loads, so they stay null until then; answers that use them need Home to have loaded first.
    /// </summary>
    private DailyRewardsSetup dailyRewards;

    private GameSystem gs;

    private Animator loadingAnim;

    ////php paths
    [Header("Data Base Info")]
    [Tooltip("Web page where the PHPs are hosted in")]
    [SerializeField]
    private string server_url = "localhost/pennyfootball/";
    /// <summary>
    /// Request URLs are server_url + folder + script name, joined with no separator, so both values
    /// need a trailing slash.
    /// </summary>
    [Tooltip("Folder where the PHPs are located, if different than main folder.")]
    [SerializeField]
    private string folder = "pennyfootball/";

    /// <summary>
    /// Script names appended after server_url and folder; GetUser and GetFBUser share getUserIDPHP.
    /// </summary>
    private string createUserIDPHP = "CreateUserID.php";
    private string createUserDataPHP = "CreateUserData.php";
    private string getUserIDPHP = "GetUserID.php";
    private string setUserChapasPHP = "SetUserChapas.php";
    private string setUserFormationsPHP = "SetUserFormations.php";
    private string getUserChapasPHP = "GetUserChapas.php";
    private string getUserFormationsPHP = "GetUserFormations.php";
    private string getUserDataPHP = "GetUserData.php";
    private string updateUserDataPHP = "UpdateUserData.php";
    private string updateUserCurrencyPHP = "UpdateUserCurrency.php";
    private string updateUserStatisticsPHP = "UpdateUserStatistics.php";
    private string linkFBUserPHP = "LinkFBUser.php";
    private string updateUserMissionProgressPHP = "UpdateUserMissionProgress.php";
    private string updateUserNamePHP = "UpdateUserName.php";
    private string deleteUserIDPHP = "DeleteUserID.php";

    /// <summary>
    /// _initializingUser is true while a sign-in or account-creation chain runs; answers check it
    /// to decide whether to start the next step, and the last step or a failure clears it.
    /// </summary>
    private bool _initializingUser = false,
                _shouldTutorial = false;

    /// <summary>
    /// Type of the request most recently started; both answer switches read it, and WaitForDBAnswer
    /// restores its own value before dispatch because a newer request may have overwritten it.
    /// </summary>
    private TypeOfRequest currentRequest;

    #region MonoBehaviourCalls
    private void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;

            // Only the kept instance subscribes to sceneLoaded.
            SceneManager.sceneLoaded += OnLoadedScene;
        } else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLoadedScene;
    }

    private void OnLoadedScene(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "Home")
        {
            // GameObject.Find returns null when no active object has the name, and GetComponent on
            // that null throws.
            gs = GameObject.Find("Canvas-Main").GetComponent<GameSystem>();
            loadingAnim = GameObject.Find("LoadingScreenCanvas").GetComponent<Animator>();
            dailyRewards = GameObject.Find("Canvas-TopBar").GetComponent<DailyRewardsSetup>();
        }
    }
    #endregion
    #region PublicCalls

    /// <summary>
    /// Creates an account for a device ID; the SET_ID answer is expected to be the new numeric DB
    /// index, which starts the creation chain.
    /// </summary>
    public void CreateUser(string unique_id)
    {
        WWWForm form = new WWWForm();
        form.AddField("unique_id", unique_id);

        WWW request = new WWW(server_url + folder + createUserIDPHP, form);

        currentRequest = TypeOfRequest.SET_ID;
        StartCoroutine(WaitForDBAnswer(request));
    }

    /// <summary>
    /// The SET_FBID answer reloads user data without setting _initializingUser, so GET_USERDATA
    /// stops after loading and no chapas or formations are fetched.
    /// </summary>
    private void LinkFBUser(string id, string facebook_id)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        form.AddField("facebook_id", facebook_id);

        WWW request = new WWW(server_url + folder + linkFBUserPHP, form);

        currentRequest = TypeOfRequest.SET_FBID;
        StartCoroutine(WaitForDBAnswer(request));
    }

    /// <summary>
    /// Starts sign-in: a numeric answer becomes the DB index and begins the loading chain, and a
    /// failure falls back to CreateUser with the device ID.
    /// </summary>
    public void GetUser(string unique_id)
    {
        WWWForm form = new WWWForm();
        form.AddField("unique_id", unique_id);

        WWW request = new WWW(server_url + folder + getUserIDPHP, form);

        currentRequest = TypeOfRequest.GET_ID;
        StartCoroutine(WaitForDBAnswer(request));
    }

    /// <summary>
    /// Sends the Facebook ID under the same unique_id field to the same script as GetUser; if that
    /// fails, the answer falls back to GetUser with the device ID.
    /// </summary>
    public void GetFBUser(string fb_id)
    {
        WWWForm form = new WWWForm();
        form.AddField("unique_id", fb_id);

        WWW request = new WWW(server_url + folder + getUserIDPHP, form);

        currentRequest = TypeOfRequest.GET_FBID;
        StartCoroutine(WaitForDBAnswer(request));
    }
    #endregion

    #region ConvenienceCalls

    /// <summary>
    /// The default name is "Guest" plus the DB index, so index 42 gives "Guest42", the same name
    /// the SET_ID answer sets locally. SetDBIndex must already have run, because both fields read
    /// it.
    /// </summary>
    private void CreateUserData(string text)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", MultiplayerParams.Instance.localPlayer.GetDBIndex().ToString());
        form.AddField("name", "Guest" + MultiplayerParams.Instance.localPlayer.GetDBIndex());

        WWW request = new WWW(server_url + folder + createUserDataPHP, form);

        currentRequest = TypeOfRequest.SET_USERDATA;
        StartCoroutine(WaitForDBAnswer(request));
    }

    /// <summary>
    /// Uploads chapa levels as the JSON object that GetArrayJson writes, which leaves out zero
    /// levels; during account creation its answer chains to SetFormationsData.
    /// </summary>
    public void SetChapasData()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", MultiplayerParams.Instance.localPlayer.GetDBIndex().ToString());
        form.AddField("maxchapas", 40);

        string chapasJson;
        List<int> chapas;
        MultiplayerParams.Instance.localPlayer.GetAllChapas(out chapas);
        GetArrayJson(ref chapas, out chapasJson);

        form.AddField("chapasJSON", chapasJson);

        WWW request = new WWW(server_url + folder + setUserChapasPHP, form);

        currentRequest = TypeOfRequest.SET_CHAPAS;
        StartCoroutine(WaitForDBAnswer(request));
    }

    /// <summary>
    /// Uploads unlocked formations as a JSON array of indices; during account creation the
    /// SET_FORMATIONS answer ends the chain.
    /// </summary>
    public void SetFormationsData()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", MultiplayerParams.Instance.localPlayer.GetDBIndex().ToString());

        string formationsJson;
        List<bool> formations;
        MultiplayerParams.Instance.localPlayer.GetAllFormations(out formations);
        GetArrayJson(ref formations, out formationsJson);

        form.AddField("formationsJSON", formationsJson);

        WWW request = new WWW(server_url + folder + setUserFormationsPHP, form);

        currentRequest = TypeOfRequest.SET_FORMATIONS;
        StartCoroutine(WaitForDBAnswer(request));
    }

    /// <summary>
    /// UPDATE_USERNAME, like the other UPDATE_* types used below, has no case in either answer
    /// switch, so its answer is only logged.
    /// </summary>
    public void UpdateUserName()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", MultiplayerParams.Instance.localPlayer.GetDBIndex().ToString());
        form.AddField("name", MultiplayerParams.Instance.localPlayer.GetPlayerName());

        WWW request = new WWW(server_url + folder + updateUserNamePHP, form);

        currentRequest = TypeOfRequest.UPDATE_USERNAME;
        StartCoroutine(WaitForDBAnswer(request));
    }

    /// <summary>
    /// An answer of "null" counts as failure, which deletes the device's account and recreates it.
    /// </summary>
    private void GetUserData()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", MultiplayerParams.Instance.localPlayer.GetDBIndex().ToString());

        WWW request = new WWW(server_url + folder + getUserDataPHP, form);

        currentRequest = TypeOfRequest.GET_USERDATA;
        StartCoroutine(WaitForDBAnswer(request));
    }

    private void GetUserChapas()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", MultiplayerParams.Instance.localPlayer.GetDBIndex().ToString());

        WWW request = new WWW(server_url + folder + getUserChapasPHP, form);

        currentRequest = TypeOfRequest.GET_CHAPAS;
        StartCoroutine(WaitForDBAnswer(request));
    }

    private void GetUserFormations()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", MultiplayerParams.Instance.localPlayer.GetDBIndex().ToString());

        WWW request = new WWW(server_url + folder + getUserFormationsPHP, form);

        currentRequest = TypeOfRequest.GET_FORMATIONS;
        StartCoroutine(WaitForDBAnswer(request));
    }

    public void UpdateUserCurrency()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", MultiplayerParams.Instance.localPlayer.GetDBIndex());
        form.AddField("coins", MultiplayerParams.Instance.localPlayer.GetPlayerCoins());
        form.AddField("billetes", MultiplayerParams.Instance.localPlayer.GetPlayerBilletes());

        WWW request = new WWW(server_url + folder + updateUserCurrencyPHP, form);

        currentRequest = TypeOfRequest.UPDATE_USERCURRENCY;
        StartCoroutine(WaitForDBAnswer(request));
    }

    public void UpdateUserMissionProgress()
    {
        var player = MultiplayerParams.Instance.localPlayer;
        WWWForm form = new WWWForm();
        form.AddField("id", player.GetDBIndex());
        form.AddField("mission", player.GetMission());

        WWW request = new WWW(server_url + folder + updateUserMissionProgressPHP, form);

        currentRequest = TypeOfRequest.UPDATE_USERMISSION;
        StartCoroutine(WaitForDBAnswer(request));
    }

    /// <summary>
    /// Tagged UPDATE_USERDATA, which no answer case handles.
    /// </summary>
    public void UpdateUserStatistics()
    {
        var player = MultiplayerParams.Instance.localPlayer;

        WWWForm form = new WWWForm();
        form.AddField("id", player.GetDBIndex());
        form.AddField("coins", player.GetPlayerCoins());
        form.AddField("wongames", player.GetWonGames());
        form.AddField("totalgames", player.GetTotalGames());
        form.AddField("goals", player.GetGoals());

        WWW request = new WWW(server_url + folder + updateUserStatisticsPHP, form);

        currentRequest = TypeOfRequest.UPDATE_USERDATA;
        StartCoroutine(WaitForDBAnswer(request));
    }

    /// <summary>
    /// Used when an ID exists without data: a successful DEL_ID answer recreates the account
    /// through CreateUser, restarting the creation chain.
    /// </summary>
    public void DeleteUser(string unique_id)
    {
        WWWForm form = new WWWForm();
        form.AddField("unique_id", unique_id);

        WWW request = new WWW(server_url + folder + deleteUserIDPHP, form);

        currentRequest = TypeOfRequest.DEL_ID;
        StartCoroutine(WaitForDBAnswer(request));
    }

    #endregion
    #region RequestAnswers
    /// <summary>
    /// yield return on a WWW resumes once the download finishes. Success needs no transport error
    /// and a body other than "FAIL"; every other outcome goes to SendFailOperation with the body or
    /// error text.
    /// </summary>
    IEnumerator WaitForDBAnswer(WWW request)
    {
        // Each answer is handled as the request it belongs to, even if another started meanwhile.
        TypeOfRequest type = currentRequest;
        yield return request;
        currentRequest = type;
        Debug.Log(currentRequest.ToString() + ": " + request.text);
        Debug.Log(currentRequest.ToString() + ": " + request.error);
        if (request.error == null)
        {
            if(request.text == "FAIL")
            {
                //getting a response and not being green is bad
                SendFailOperation(request.text);
            } else
            {
                //getting a response save for specific errors is ok
                SendSuccessOperation(request.text);
            }
            
        } else
        {
            SendFailOperation(request.error);
        }
        request.Dispose();
    }
    
    /// <summary>
    /// Dispatches on currentRequest. Several cases start the next request, which overwrites
    /// currentRequest, but by then the switch has already chosen its case.
    /// </summary>
    private void SendSuccessOperation(string text)
    {
        int parsedInt;
        switch (currentRequest)
        {
            case TypeOfRequest.GET_ID:
                // The answer must be the numeric DB index, such as "17"; anything else is only
                // logged, and sign-in goes no further.
                if (int.TryParse(text, out parsedInt))
                {
                    MultiplayerParams.Instance.localPlayer.SetDBIndex(parsedInt);
                    _initializingUser = true;
                    GetUserData();
                } else
                {
                    Debug.Log("Couldn't parse db answer into proper int");
                }
                break;
            case TypeOfRequest.GET_FBID:
                if (int.TryParse(text, out parsedInt))
                {
                    MultiplayerParams.Instance.localPlayer.SetDBIndex(parsedInt);
                    // Unlike GET_ID, local progress is reset before the account's data is loaded.
                    MultiplayerParams.Instance.localPlayer.ResetProgress();
                    _initializingUser = true;
                    GetUserData();
                }
                else
                {
                    Debug.Log("Couldn't parse db answer into proper int");
                }
                break;
            case TypeOfRequest.SET_ID:
                Debug.Log("id created: " + text);
                // A non-numeric answer goes to SendFailOperation while currentRequest is still
                // SET_ID, which calls gs.FailOnConnect.
                if(int.TryParse(text, out parsedInt))
                {
                    MultiplayerParams.Instance.localPlayer.SetDBIndex(parsedInt);
                    MultiplayerParams.Instance.localPlayer.SetPlayerName("Guest" + parsedInt);
                    _initializingUser = true;
                    // CreateUserData only starts the SET_USERDATA request, so the progress reset
                    // and top bar refresh below run before that answer arrives.
                    CreateUserData(text);
                    MultiplayerParams.Instance.localPlayer.ResetProgress();
                    TopBarScript.instance.UpdatePlayerName();
                    TopBarScript.instance.UpdateBarData();
                } else
                {
                    SendFailOperation(text);
                }
                break;
            case TypeOfRequest.SET_FBID:
                Debug.Log("ID Linked: " + text);
                if (int.TryParse(text, out parsedInt))
                {
                    MultiplayerParams.Instance.localPlayer.SetDBIndex(parsedInt);
                    MultiplayerParams.Instance.localPlayer.ResetProgress();
                    GetUserData();
                } else
                {
                    Debug.Log("Couldn't parse db answer");
                }
                break;
            case TypeOfRequest.GET_USERDATA:
                // The literal body "null" means the ID has no data; SendFailOperation then deletes
                // and recreates the account.
                if (text!="null")
                {
                    var json = JSONNode.Parse(text).AsObject;
                    MultiplayerParams.Instance.localPlayer.LoadFromJSON(json);
                    TopBarScript.instance.UpdateBarData();
                    TopBarScript.instance.UpdatePlayerName();
                    if(_initializingUser)
                    {
                        //user is getting info after creation
                        GetUserChapas();
                    }
                } else
                {
                    SendFailOperation(text);
                }
                break;
            case TypeOfRequest.SET_USERDATA:
                if (_initializingUser)
                {
                    //user is getting info after creation
                    SetChapasData();
                }
                Debug.Log("user data created");
                break;
            case TypeOfRequest.GET_CHAPAS:
                // The answer is a JSON object mapping index to level, the shape GetArrayJson
                // writes. The local list is padded with zeros up to each key: with 2 entries, key
                // "5" grows it to 6 before levels[5] is set. Indices missing from the answer keep
                // their local value.
                if (text != string.Empty)//DB returned something
                {
                    List<int> levels;
                    MultiplayerParams.Instance.localPlayer.GetAllChapas(out levels);
                    foreach (KeyValuePair<string, JSONNode> chapa in JSONNode.Parse(text).AsObject)
                    {
                        int index = int.Parse(chapa.Key);
                        while (levels.Count <= index) levels.Add(0);
                        levels[index] = int.Parse(chapa.Value);
                    }
                    MultiplayerParams.Instance.localPlayer.SetChapasUnlocked(levels);
                }

                if (_initializingUser)
                {
                    //user is getting chapas from server after creation
                    GetUserFormations();
                }
                break;
            case TypeOfRequest.SET_CHAPAS:
                if (_initializingUser)
                {
                    //user is creating chapas from server after creation
                    SetFormationsData();
                }
                break;
            case TypeOfRequest.GET_FORMATIONS:
                if (text != string.Empty)//DB returned something
                {
                    // The answer is a JSON array of unlocked formation indices, so [0,2] unlocks 0
                    // and 2; formations are only unlocked here, never locked.
                    var array = JSONNode.Parse(text).AsArray;
                    for (int i =0; i<array.Count;i++)
                    {
                        MultiplayerParams.Instance.localPlayer.UnlockFormation(int.Parse(array[i]));
                    }
                }

                // Only the end of the sign-in chain clears the flag, loads the player prefs and
                // checks the daily reward.
                if (_initializingUser)
                {
                    _initializingUser = false;
                    MultiplayerParams.Instance.LoadPlayerPrefsStuff();

                    dailyRewards.CheckDailyReward();

                    if (_shouldTutorial)
                    {
                        MultiplayerParams.Instance.SetUpTutorial();
                        SceneManager.LoadScene("LocalScene");
                        // return leaves before the default chapa setup and PlayerLogged below.
                        return;
                    }

                    loadingAnim.SetTrigger("Loaded");
                }
                //Set up first chapa by default
                if (MultiplayerParams.Instance.localPlayer.GetChapaLevel(0)==0)
                {
                    // Runs on every GET_FORMATIONS success, not only during sign-in, so chapa 0
                    // never stays at level 0 after loading.
                    MultiplayerParams.Instance.localPlayer.LevelUpChapa(0);
                    MultiplayerParams.Instance.localPlayer.SetChapaSelected(0);
                }
                    loadingAnim.SetTrigger("Loaded");
                    gs.PlayerLogged();
                break;
            case TypeOfRequest.SET_FORMATIONS:
                // Final step of account creation: marks the first session, sets 500 coins and
                // loads LocalScene with the tutorial set up.
                gs.PlayerLogged();
                if (_initializingUser)
                {
                    _initializingUser = false;
                    MultiplayerParams.Instance.SetFirstSession(true);
                    MultiplayerParams.Instance.localPlayer.SetPlayerCoins(500);
                    MultiplayerParams.Instance.SetUpTutorial();
                    SceneManager.LoadScene("LocalScene");
                }
                break;
            case TypeOfRequest.DEL_ID:
                _initializingUser = true;
                // Recreates the account for this device; the SET_ID answer then runs the full
                // creation chain.
                CreateUser(SystemInfo.deviceUniqueIdentifier);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// GET_ID creates a new account, GET_FBID retries with the device ID and GET_USERDATA deletes
    /// and recreates the account. SET_ID, SET_USERDATA and DEL_ID failures, and chapa or formation
    /// failures during a chain, end in gs.FailOnConnect.
    /// </summary>
    private void SendFailOperation(string text)
    {
        switch (currentRequest)
        {
            case TypeOfRequest.GET_ID:
                CreateUser(SystemInfo.deviceUniqueIdentifier);
                // Setting the flag after CreateUser is still in time, because the coroutine it
                // started stays suspended at its yield until the answer arrives.
                _initializingUser = true;
                break;
            case TypeOfRequest.GET_FBID:
                Debug.Log("No fb id found, checking existing user on device...");
                GetUser(SystemInfo.deviceUniqueIdentifier);
                break;
            case TypeOfRequest.SET_ID:
                gs.FailOnConnect();
                Debug.Log("REKT");
                break;
            case TypeOfRequest.GET_USERDATA:
                Debug.Log("id found but no data is set");
                DeleteUser(SystemInfo.deviceUniqueIdentifier);
                break;
            case TypeOfRequest.SET_USERDATA:
                Debug.Log("error creating userdata");
                _initializingUser = false;
                gs.FailOnConnect();
                break;
            case TypeOfRequest.GET_CHAPAS:
            case TypeOfRequest.SET_CHAPAS:
            case TypeOfRequest.GET_FORMATIONS:
            case TypeOfRequest.SET_FORMATIONS:
                // Chapa and formation failures abort only inside a sign-in or creation chain;
                // otherwise nothing happens.
                if (_initializingUser)
                {
                    _initializingUser = false;
                    gs.FailOnConnect();
                }
                break;
            case TypeOfRequest.DEL_ID:
                gs.FailOnConnect();
                break;
            default:
                break;
        }
    }
    #endregion

    /// <summary>
    /// Writes non-zero entries as a JSON object of string index to string level: [3,0,2] gives {
    /// "0":"3","2":"2" }. The Remove drops the trailing comma, or the space after "{" when every
    /// entry is zero, which yields "{ }".
    /// </summary>
    private void GetArrayJson(ref List<int> array, out string json)
    {
        json = "{ ";
        for(int i=0;i< array.Count; i++)
        {
            if(array[i]!=0)
            {
                json += "\"" + i.ToString() + "\":\"" + array[i].ToString() + "\",";
            }
        }
        json = json.Remove(json.Length - 1, 1);
        json += " }";
    }

    /// <summary>
    /// Writes the indices of true entries as a JSON array: [true,false,true] gives [0,2]; with none
    /// true, the comma check leaves "[]".
    /// </summary>
    private void GetArrayJson(ref List<bool> array, out string json)
    {
        json = "[";
        for (int i = 0; i < array.Count; i++)
        {
            if (array[i])
            {
                json += i.ToString() + ',';
            }
        }
        if (json.EndsWith(","))
        {
            json = json.Remove(json.Length - 1, 1);
        }
        json += "]";
    }

    #region HelperData
    /// <summary>
    /// Tags each request so that WaitForDBAnswer and both answer switches know which reply they are
    /// handling.
    /// </summary>
    private enum TypeOfRequest
    {
        GET_ID,
        SET_ID,
        GET_USERDATA,
        SET_USERDATA,
        GET_CHAPAS,
        SET_CHAPAS,
        GET_FORMATIONS,
        SET_FORMATIONS,
        UPDATE_USERDATA,
        UPDATE_USERCURRENCY,
        UPDATE_USERNAME,
        UPDATE_USERMISSION,
        GET_FBID,
        SET_FBID,
        DEL_ID
    }
    #endregion
}
