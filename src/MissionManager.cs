/*
 * Runs a mission from the start panel through to its end. StartMission spawns the props, path and
 * action script under one missionObj, places the vehicle and may start a per-second countdown.
 * Update then advances missionTime and checks the finish, reach and fail conditions. FinishMission
 * and FailMission pause the game, build a result panel, add the coin reward and call CleanUp;
 * CloseFinishFailPanel resumes play. The missionActive flag keeps a mission from ending twice, and
 * RestartMission cancels the current run before starting it again. An optional action script
 * receives SendMessage calls at start, after the countdown, and on finish or fail.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionManager : MonoBehaviour {

    public IngameUI ingameUI;
    public Transform CanvasTransform;
    public Text countdownText;
    public Animation countdownTextAnim;
    public GameObject UIStartPanel;
    public Text UIStartMissionName;
    public Text UIStartMissionDiscription;
    public Text UIStartMissionReward;
    public Image[] UIStartDifficultyStars = new Image[3];
    [Space(10)]
    public ObjectRespawnManager StartMissionRespawnManager;
    public Mission[] missions = new Mission[1];
    public GameObject[] AIVehicles = new GameObject[15];
    /// <summary>
    /// Remembered so that RestartMission can start the same mission again.
    /// </summary>
    int currentMissionIndex;
    /// <summary>
    /// Parent of all spawned props, the path copy and the action script, so CleanUp can remove them
    /// with a single Destroy.
    /// </summary>
    GameObject missionObj;
    GameObject actionScript;
    /// <summary>
    /// The countdown value shown on screen. It goes negative once the countdown has finished or
    /// when the mission has none, and Update only runs the timer while it is below zero.
    /// </summary>
    float countdown;
    Camera mainCam;
    /// <summary>
    /// The time label inside missionUIs. It is set only when the mission has UIs and a UITime index
    /// of 0 or more.
    /// </summary>
    Text UITime;
    [HideInInspector]
    public bool missionActive;
    [HideInInspector]
    public Mission currentMission;
    [HideInInspector]
    public float missionTime;
    [HideInInspector]
    public int CoinReward;
    [HideInInspector]
    public GameObject FinishPanel;
    [HideInInspector]
    public GameObject FailPanel;
    [HideInInspector]
    public GameObject missionUIs;

    void Start() {

        mainCam = Camera.main;

        IngameUI.ResetGameObject.Add(gameObject);

    }

    // Starts the selected mission
    // missionIndex: The index of the selected mission
    public void StartMission(int missionIndex, string name) {

        #region init mission
        // missionIndex must be a valid index into missions; it is not checked.
        currentMission = missions[missionIndex];
        currentMissionIndex = missionIndex;

        // Objects disabled here are enabled again in CleanUp, which runs on finish, fail and
        // cancel.
        StartMissionRespawnManager.DisableObjects();
        HideStartPanel();

        missionObj = new GameObject(currentMission.MissionName);
        missionObj.transform.SetParent(transform);
        #endregion
        #region UIs
        ingameUI.DragToRotationPlane.EndRotation();

        // spawn props
        for (int i = 0; i < currentMission.Props.Length; i++) {

            GameObject prop = currentMission.Props[i];
            // Each prop is spawned at the prefab's own stored position and rotation.
            prop = Instantiate(prop, prop.transform.position, prop.transform.rotation) as GameObject;
            prop.transform.SetParent(missionObj.transform);

        }

        // spawn mission UIs
        if (currentMission.UIsMission != null) {

            missionUIs = Instantiate(currentMission.UIsMission, Vector3.zero, Quaternion.identity) as GameObject;
            missionUIs.transform.SetParent(CanvasTransform);
            RectTransform missionUIsRect = missionUIs.GetComponent<RectTransform>();
            // SetParent keeps the world position, so scale, anchoredPosition and sizeDelta are
            // copied back from the prefab to restore its layout on the canvas.
            missionUIsRect.localScale = Vector3.one;
            RectTransform currentMissionUIsRect = currentMission.UIsMission.GetComponent<RectTransform>();
            missionUIsRect.anchoredPosition = currentMissionUIsRect.anchoredPosition;
            missionUIsRect.sizeDelta = currentMissionUIsRect.sizeDelta;

            if (currentMission.UITimeIndex > -1) {
                UITime = missionUIs.transform.GetChild(currentMission.UITimeIndex).GetComponent<Text>();
            }

        }
        #endregion

        // Set before any countdown starts, so the label shows the start value while counting down.
        missionTime = currentMission.StartTime;

        #region path spawn
        // spawn A star path gameobject as child of this gameobject & assign the path 
        if (currentMission.completePath) {

            GameObject AIPathObj = Instantiate(currentMission.AIPath.gameObject, currentMission.AIPath.transform.position, 
                currentMission.AIPath.transform.rotation) as GameObject;
            AIPathObj.transform.SetParent(missionObj.transform);
            // The name argument is used only to name this path copy; RestartMission passes
            // "Restart".
            AIPathObj.name = name;

            VehicleManager.driving.SetPath(currentMission.AIPath);

        }
        #endregion
        #region start position
        // set vehicle to given start position
        if (currentMission.startPosition) {

            // The vehicle is stopped before it is moved, and then placed at the stored position
            // and rotation.
            VehicleManager.driving.StopVehicle();

            VehicleManager.driving.transform.position = currentMission.StartPositionVec;
            VehicleManager.driving.transform.rotation = currentMission.StartPositionQuat;

        }
        #endregion
        #region countdown
        // countdown before mission starts
        if (currentMission.countdown) {

            countdown = currentMission.CountdownTime;

            countdownText.gameObject.SetActive(true);
            // The first tick runs at once and later ticks follow every second. Driving stays off
            // until Countdown reaches 0.
            InvokeRepeating("Countdown", 0, 1);

            VehicleManager.driving.active = false;

        }
        else {
            countdown = -1;
        }
        #endregion
        #region action script
        // add an action script, which runs on this script (send mission object, send mission manager, countdown finished, finish data, fail data)
        if (currentMission.ActionScript != null) {

            actionScript = Instantiate(currentMission.ActionScript, currentMission.ActionScript.transform.position, 
            currentMission.ActionScript.transform.rotation) as GameObject;
            actionScript.transform.SetParent(missionObj.transform);
            // DontRequireReceiver lets an action script leave out any of these handlers without an
            // error.
            actionScript.SendMessage("SetMissionObject", currentMission, SendMessageOptions.DontRequireReceiver);
            actionScript.SendMessage("SetMissionManager", this, SendMessageOptions.DontRequireReceiver);

        }
        #endregion

        // Set last, so Update does not check any conditions until the mission is fully set up.
        missionActive = true;
        ingameUI.OnMissionStart();
    }

    void Update() {

        if (missionActive && UITime != null) {
            UITime.text = missionTime.ToString("n2");
        }

        // Without a countdown, countdown starts below zero, so the timer runs at once.
        if (missionActive && countdown < 0) {

            // count up
            if (!currentMission.TimeCountDown) {
                // Example: with StartTime 0, FinishTime 30 and FinishTimeIsBiggerThan set, the
                // mission finishes on the first frame where missionTime is 30 or more.
                missionTime += Time.deltaTime;
            }
            // count down
            else {
                missionTime -= Time.deltaTime;
            }

            // Finish is checked before fail. FinishMission clears missionActive, so a fail check
            // in the same frame does nothing.
            if (currentMission.FinishTimeIsBiggerThan) {
                if (currentMission.finishTime && missionTime >= currentMission.FinishTime) {
                    FinishMission();
                }
            }
            else {
                if (currentMission.finishTime && missionTime <= currentMission.FinishTime) {
                    FinishMission();
                }
            }
            #region reach position
            if (currentMission.reachPosition && Vector3.Distance(VehicleManager.Vehicle.transform.position, currentMission.ReachPositionVec) <= currentMission.ReachPositionRadius) {
                FinishMission();
            }
            #endregion
            if (currentMission.FailTimeIsBiggerThan) {
                if (currentMission.failTime && missionTime >= currentMission.FailTime) {
                    FailMission();
                }
            }
            else {
                // Example: counting down from StartTime 60 with FailTime 0 and
                // FailTimeIsBiggerThan cleared, the mission fails once missionTime reaches 0 or
                // below.
                if (currentMission.failTime && missionTime <= currentMission.FailTime) {
                    FailMission();
                }
            }

        }

    }

    // called by vehicle driving script
    public void FinishedPath(int Laps) {

        // Only an exact lap-count match finishes the mission.
        if (currentMission.Laps == Laps) {
            FinishMission();
        }

    }

    /// <summary>
    /// Trace with CountdownTime 3: the ticks show 3, 2, 1, then "Go!" at 0, which re-enables
    /// driving. After that tick countdown is -1, so Update's timer starts. The next tick hides the
    /// text, cancels the repeat, and leaves countdown at -2.
    /// </summary>
    void Countdown() {

        countdownTextAnim.Play("CountdownText");
        countdownText.text = countdown.ToString();

        // means countdown finished
        if (countdown == 0) {

            VehicleManager.driving.active = true;

            if (actionScript != null) {
                actionScript.SendMessage("FinishedCountdown", SendMessageOptions.DontRequireReceiver);
            }

            countdownText.text = "Go!";

        }
        else if (countdown <= -1) {
            countdownText.gameObject.SetActive(false);
            CancelInvoke("Countdown");
        }

        countdown--;
    }

    // called by action scrip || triggered by finish
    public void FinishMission() {

        // The guard ensures that only the first of several finish or fail triggers builds a panel
        // and pays coins.
        if (missionActive) {

            PauseGame();

            CoinReward = currentMission.FinishCoinReward;
            FinishPanel = Instantiate(currentMission.UIFinishPanel, Vector3.zero, Quaternion.identity) as GameObject;
            FinishPanel.transform.SetParent(CanvasTransform);
            RectTransform finishPanelRect = FinishPanel.GetComponent<RectTransform>();
            finishPanelRect.localScale = Vector3.one;
            RectTransform currentFinishPanelRect = currentMission.UIFinishPanel.GetComponent<RectTransform>();
            finishPanelRect.anchoredPosition = currentFinishPanelRect.anchoredPosition;
            finishPanelRect.sizeDelta = currentFinishPanelRect.sizeDelta;

            if (actionScript) {
                actionScript.SendMessage("SetFinishData", SendMessageOptions.DontRequireReceiver);
            }

            #region FinishPanel UI Init
            if (currentMission.UIFinishTimeIndex > -1) {
                // Language 0 gives an English label; any other value gives German.
                FinishPanel.transform.GetChild(currentMission.UIFinishTimeIndex).GetComponent<Text>().text = (Options.Language == 0 ? "Time: " : "Zeit: ") + missionTime.ToString("n2") + " sec";
            }
            if (currentMission.UIFinishCoinRewardIndex > -1) {
                FinishPanel.transform.GetChild(currentMission.UIFinishCoinRewardIndex).GetComponent<Text>().text = "+" + CoinReward.ToString("n0") + " Coins";
            }
            if (currentMission.UIFinishOkButtonIndex > -1) {
                FinishPanel.transform.GetChild(currentMission.UIFinishOkButtonIndex).GetComponent<Button>().onClick.AddListener(CloseFinishFailPanel);
            }
            #endregion

            GlobalVariables.Coins += CoinReward;
            // CleanUp removes the mission objects but not FinishPanel. The panel remains until
            // CloseFinishFailPanel destroys it and unpauses.
            missionActive = false;

            CleanUp();
            ingameUI.OnMissionEnd();

        }

    }

    // called by action script || triggered by fail
    public void FailMission() {

        if (missionActive) {

            PauseGame();

            CoinReward = currentMission.FailCoinReward;
            FailPanel = Instantiate(currentMission.UIFailPanel, Vector3.zero, Quaternion.identity) as GameObject;
            FailPanel.transform.SetParent(CanvasTransform);
            RectTransform failPanelRect = FailPanel.GetComponent<RectTransform>();
            failPanelRect.localScale = Vector3.one;
            RectTransform currentFailPanelRect = currentMission.UIFailPanel.GetComponent<RectTransform>();
            failPanelRect.anchoredPosition = currentFailPanelRect.anchoredPosition;
            failPanelRect.sizeDelta = currentFailPanelRect.sizeDelta;

            if (actionScript) {
                actionScript.SendMessage("SetFailData", SendMessageOptions.DontRequireReceiver);
            }

            #region FailPanel UI Init
            if (currentMission.UIFailTimeIndex > -1) {
                FailPanel.transform.GetChild(currentMission.UIFailTimeIndex).GetComponent<Text>().text = (Options.Language == 0 ? "Time: " : "Zeit: ") + missionTime.ToString("n2") + " sec";
            }
            if (currentMission.UIFailCoinRewardIndex > -1) {
                // The fail reward is shown with a leading "+" as well; it is added to the coins
                // the same way as the finish reward.
                FailPanel.transform.GetChild(currentMission.UIFailCoinRewardIndex).GetComponent<Text>().text = "+" + CoinReward.ToString("n0") + " Coins";
            }
            if (currentMission.UIFailOkButtonIndex > -1) {
                FailPanel.transform.GetChild(currentMission.UIFailOkButtonIndex).GetComponent<Button>().onClick.AddListener(CloseFinishFailPanel);
            }
            if (currentMission.CanRestart) {
                if (currentMission.UIFailRestartButtonIndex > -1) {
                    // Restart first closes the panel to unpause, and only then rebuilds the
                    // mission.
                    FailPanel.transform.GetChild(currentMission.UIFailRestartButtonIndex).GetComponent<Button>().onClick.AddListener(() => {
                        CloseFinishFailPanel();
                        RestartMission();
                    });
                }
            }
            else {
                if (currentMission.UIFailRestartButtonIndex > -1) {
                    // When restarting is not allowed, the restart button is hidden instead of left
                    // without a listener.
                    FailPanel.transform.GetChild(currentMission.UIFailRestartButtonIndex).gameObject.SetActive(false);
                }
            }
            #endregion

            GlobalVariables.Coins += CoinReward;
            missionActive = false;

            CleanUp();
            ingameUI.OnMissionEnd();

        }

    }

    public void RestartMission() {

        // Cancelling first destroys the old mission objects and any running countdown, so the new
        // start does not create duplicates.
        CancelMission();
        StartMission(currentMissionIndex, "Restart");

    }

    public void CancelMission() {

        missionActive = false;
        CancelInvoke("Countdown");
        countdownText.gameObject.SetActive(false);
        // Driving is turned back on because a countdown may have switched it off.
        VehicleManager.driving.active = true;

        CleanUp();
        ingameUI.OnMissionEnd();

    }

    void PauseGame() {

        ingameUI.SetGameUIActive(false);
        ingameUI.EnableBlur(true);
        VehicleManager.driving.active = false;

    }
    void UnPauseGame() {

        ingameUI.SetGameUIActive(true);
        ingameUI.EnableBlur(false);
        VehicleManager.driving.active = true;

    }

    public void CloseFinishFailPanel() {

        // Only one of the two panels is normally set; both are destroyed so either result can be
        // closed.
        Destroy(FinishPanel);
        Destroy(FailPanel);
        UnPauseGame();

    }

    #region Start Panel
    public void ShowStartPanel(int missionIndex) {

        UIStartPanel.SetActive(true);

        #region name / discription
        // Any language value other than 0 or 1 leaves the name and description from the previous
        // call in place.
        if (Options.Language == 0) {
            UIStartMissionName.text = missions[missionIndex].MissionName;
        }
        else if (Options.Language == 1) {
            UIStartMissionName.text = missions[missionIndex].MissionNameDE;
        }
        if (Options.Language == 0) {
            UIStartMissionDiscription.text = missions[missionIndex].MissionDiscription;
        }
        else if (Options.Language == 1) {
            UIStartMissionDiscription.text = missions[missionIndex].MissionDiscriptionDE;
        }
        #endregion

        #region reward
        if (missions[missionIndex].finishCoinReward) {
            // A custom reward string replaces the number, but only when finishCoinReward is set;
            // otherwise the reward text is cleared.
            if (missions[missionIndex].customCoinReward) {
                UIStartMissionReward.text = missions[missionIndex].CustomCoinReward;
            }
            else {
                UIStartMissionReward.text = missions[missionIndex].FinishCoinReward.ToString("n0") + " Coins";
            }
        }
        else {
            UIStartMissionReward.text = string.Empty;
        }
        #endregion

        #region difficulty stars
        // Any difficulty outside 0 to 2 leaves the star colours from the previous mission shown.
        switch (missions[missionIndex].Difficulty) {
            case 0:
                UIStartDifficultyStars[0].color = Color.green;
                UIStartDifficultyStars[1].color = Color.white;
                UIStartDifficultyStars[2].color = Color.white;
                break;
            case 1:
                UIStartDifficultyStars[0].color = Color.yellow;
                UIStartDifficultyStars[1].color = Color.yellow;
                UIStartDifficultyStars[2].color = Color.white;
                break;
            case 2:
                UIStartDifficultyStars[0].color = Color.red;
                UIStartDifficultyStars[1].color = Color.red;
                UIStartDifficultyStars[2].color = Color.red;
                break;
        }
        #endregion

    }
    public void HideStartPanel() {

        UIStartPanel.SetActive(false);

    }
    #endregion

    /// <summary>
    /// The finish and fail panels are not destroyed here; CloseFinishFailPanel destroys them.
    /// </summary>
    void CleanUp() {

        Destroy(missionObj);
        Destroy(missionUIs);
        StartMissionRespawnManager.EnableObjects();

    }

    public void ResetObject() {

        // Start adds this GameObject to IngameUI.ResetGameObject; resetting only hides the start
        // panel.
        UIStartPanel.SetActive(false);

    }

}
