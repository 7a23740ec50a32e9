/*
 * Runs the per-car tuning screen for seven upgrades, each with a level, a max level and a base
 * price. Levels for the current car sit in tuningStats: they are copied from
 * GlobalVariables.Tuning when the screen opens and saved to player prefs under "Tuning" plus the
 * car index when they change. Update redraws labels, bars, buy buttons and prices every frame.
 * Upgrade spends coins and, for nitro, enlarges the car's tank. The static LoadTuningStats refills
 * GlobalVariables.Tuning for every car from saved data.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tuning : MonoBehaviour
{
    public Text TopSpeedLvlText;
    public Text AccelerationLvlText;
    public Text MassLvlText;
    public Text CoinMultiplierLvlText;
    public Text BrakesLvlText;
    public Text AirControlLvlText;
    public Text NitroLvlText;
    public ProgressBar TopSpeedLvlBar;
    public ProgressBar AccelerationLvlBar;
    public ProgressBar MassLvlBar;
    public ProgressBar CoinMultiplierLvlBar;
    public ProgressBar BrakesLvlBar;
    public ProgressBar AirControlLvlBar;
    public ProgressBar NitroLvlBar;
    public Garage garage;
    public Text[] AddValueText;
    /// <summary>
    /// Indexes 0 to 6 of these arrays follow the same upgrade order as tuningStats.
    /// </summary>
    public Button[] BuyButtons = new Button[7];
    public int[] TuningMaxLevel = new int[7];
    public int[] TuningPrices = new int[7];
    public Text[] TuningPricesText = new Text[7];
    /// <summary>
    /// Levels of the current car only, in the order set by IntArrayFromTuningStats.
    /// </summary>
    private int[] tuningStats = new int[7];

    /// <summary>
    /// Stats and the current car's step texts are reloaded each time the screen opens, so changes
    /// made elsewhere show up.
    /// </summary>
    private void OnEnable()
    {
        LoadTuningStats();
        GlobalVariables.GetCoins();
        tuningStats = IntArrayFromTuningStats(GlobalVariables.CurrentCar);
        AddValueText[0].text = "+" + garage.RealVehicles[GlobalVariables.CurrentCar].TopSpeedTuning;
        AddValueText[1].text = "+" + garage.RealVehicles[GlobalVariables.CurrentCar].AccelerationTuning;
        AddValueText[2].text = "+" + garage.RealVehicles[GlobalVariables.CurrentCar].MassTuning;
        // The coin multiplier step is fixed at 1; the other steps come from the car's own data.
        AddValueText[3].text = "+1";
        AddValueText[4].text = "+" + garage.RealVehicles[GlobalVariables.CurrentCar].BrakesTuning;
        AddValueText[5].text = "+" + garage.RealVehicles[GlobalVariables.CurrentCar].AirControlTuning;
        AddValueText[6].text = "+" + garage.RealVehicles[GlobalVariables.CurrentCar].NitroTankTuning;
    }

    private void Update()
    {
        // F3 resets all of the current car's levels to 0 and saves. F1 and F2 add or remove 1000
        // coins on every frame the key is held.
        if (Input.GetKeyDown(KeyCode.F3))
        {
            for (var i = 0; i < tuningStats.Length; i++)
                tuningStats[i] = 0;
            SaveTuningStats();
        }

        if (Input.GetKey(KeyCode.F1))
        {
            GlobalVariables.Coins += 1000;
            GlobalVariables.SetCoins();
        }

        if (Input.GetKey(KeyCode.F2))
        {
            GlobalVariables.Coins -= 1000;
            GlobalVariables.SetCoins();
        }

        TopSpeedLvlText.text = "Level " + tuningStats[0] + " / Level " + TuningMaxLevel[0];
        AccelerationLvlText.text = "Level " + tuningStats[1] + " / Level " + TuningMaxLevel[1];
        MassLvlText.text = "Level " + tuningStats[2] + " / Level " + TuningMaxLevel[2];
        CoinMultiplierLvlText.text = "Level " + tuningStats[3] + " / Level " + TuningMaxLevel[3];
        BrakesLvlText.text = "Level " + tuningStats[4] + " / Level " + TuningMaxLevel[4];
        AirControlLvlText.text = "Level " + tuningStats[5] + " / Level " + TuningMaxLevel[5];
        NitroLvlText.text = "Level " + tuningStats[6] + " / Level " + TuningMaxLevel[6];

        // Bars show level over max, so level 3 of 10 gives 0.3.
        TopSpeedLvlBar.Value = (float) tuningStats[0] / TuningMaxLevel[0];
        AccelerationLvlBar.Value = (float) tuningStats[1] / TuningMaxLevel[1];
        MassLvlBar.Value = (float) tuningStats[2] / TuningMaxLevel[2];
        CoinMultiplierLvlBar.Value = (float) tuningStats[3] / TuningMaxLevel[3];
        BrakesLvlBar.Value = (float) tuningStats[4] / TuningMaxLevel[4];
        AirControlLvlBar.Value = (float) tuningStats[5] / TuningMaxLevel[5];
        NitroLvlBar.Value = (float) tuningStats[6] / TuningMaxLevel[6];

        // The next level costs (level + 1) × price, so at level 2 with price 500 the button needs
        // 1500 coins. It is also locked at max level, where its label becomes MaxLevel.
        for (var i = 0; i < BuyButtons.Length; i++)
            if ((tuningStats[i] + 1) * TuningPrices[i] > GlobalVariables.Coins ||
                tuningStats[i] == TuningMaxLevel[i])
            {
                BuyButtons[i].interactable = false;
                if (tuningStats[i] == TuningMaxLevel[i])
                    BuyButtons[i].transform.GetChild(0).GetComponent<Text>().text = "MaxLevel";
            }
            else
            {
                BuyButtons[i].interactable = true;
                if (Options.Language == 0)
                    BuyButtons[i].transform.GetChild(0).GetComponent<Text>().text = "Buy";
                else if (Options.Language == 1)
                    BuyButtons[i].transform.GetChild(0).GetComponent<Text>().text = "Kaufen";
            }

        // Shows the same next-level price with thousands separators.
        for (var i = 0; i < TuningPricesText.Length; i++)
            TuningPricesText[i].text = ((tuningStats[i] + 1) * TuningPrices[i]).ToString("N0");
    }

    public void Upgrade(int TuningStatsIndex)
    {
        // The level rises before the charge, so the coins taken match the price Update displayed:
        // from level 2 at price 500, the level becomes 3 and 1500 is taken.
        tuningStats[TuningStatsIndex]++;
        GlobalVariables.Coins -= tuningStats[TuningStatsIndex] * TuningPrices[TuningStatsIndex];
        Save();

        // The nitro tank becomes the car's NitroTankMax plus level × NitroTankTuning, for example
        // 100 + 3 × 20 = 160, and is then saved.
        if (TuningStatsIndex == 6)
        {
            GlobalVariables.NitroTank[GlobalVariables.CurrentCar] = garage.RealVehicles[GlobalVariables.CurrentCar]
                                                                        .NitroTankMax + tuningStats[TuningStatsIndex] *
                                                                    garage.RealVehicles[GlobalVariables.CurrentCar]
                                                                        .NitroTankTuning;
            GlobalVariables.SetNitroTank();
        }
    }

    private void Save()
    {
        GlobalVariables.SetCoins();
        SaveTuningStats();
    }

    private void SaveTuningStats()
    {
        PlayerPrefsX.SetIntArray("Tuning" + GlobalVariables.CurrentCar, tuningStats);
    }

    /// <summary>
    /// Writes another car's levels; LoadTuningStats uses it to repair saved data.
    /// </summary>
    private static void SaveTuningStats(int TuningIndex, int[] stats)
    {
        PlayerPrefsX.SetIntArray("Tuning" + TuningIndex, stats);
    }

    /// <summary>
    /// Flattens a car's TuningStats into the seven-slot order the screen uses; that car's entry
    /// must already be loaded into GlobalVariables.Tuning.
    /// </summary>
    public static int[] IntArrayFromTuningStats(int TuningIndex)
    {
        var stats = new int[7];

        var tStats = GlobalVariables.Tuning[TuningIndex];
        stats[0] = tStats.TopSpeedLevel;
        stats[1] = tStats.AccelerationLevel;
        stats[2] = tStats.MassLevel;
        stats[3] = tStats.CoinMultiplierLevel;
        stats[4] = tStats.BrakesLevel;
        stats[5] = tStats.AirControlLevel;
        stats[6] = tStats.NitroLevel;

        return stats;
    }

    /// <summary>
    /// Loads every car's levels into GlobalVariables.Tuning. A saved array whose length is not 7 is
    /// copied into seven slots, with extra values dropped and missing ones left at 0, then written
    /// back so the next load matches.
    /// </summary>
    public static void LoadTuningStats()
    {
        for (var i = 0; i < GlobalVariables.Tuning.Length; i++)
        {
            var loadedStats = PlayerPrefsX.GetIntArray("Tuning" + i, 0, 7);
            var corrected = new int[7];
            if (loadedStats.Length != corrected.Length)
            {
                //fill corrected with loaded values
                for (var j = 0; j < corrected.Length; j++)
                    if (j < loadedStats.Length)
                        corrected[j] = loadedStats[j];

                //save corrected
                SaveTuningStats(i, corrected);
            }
            else
            {
                corrected = loadedStats;
            }

            var stats = new TuningStats(corrected[0], corrected[1], corrected[2], corrected[3], corrected[4],
                corrected[5],
                corrected[6]);
            GlobalVariables.Tuning[i] = stats;
        }
    }
}
