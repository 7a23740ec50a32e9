/*
 * Stores each car's paint color and metallic value. Static helpers save and load the whole
 * GlobalVariables.vehicleData array to player prefs under keys ending in the car index.
 */
using UnityEngine;

public class VehicleData
{
    public Color Paint;
    public float Metallic = 0.3f;

    public VehicleData(Color paint)
    {
        Paint = paint;
    }

    public VehicleData()
    {
    }

    public static void SaveVehicleData(int Index)
    {
        PlayerPrefsX.SetColor("VehicleData_Paint" + Index, GlobalVariables.vehicleData[Index].Paint);
        PlayerPrefs.SetFloat("VehicleData_Metallic" + Index, GlobalVariables.vehicleData[Index].Metallic);
    }

    public static void SaveAllVehicleData()
    {
        for (var i = 0; i < GlobalVariables.vehicleData.Length; i++)
            SaveVehicleData(i);
    }

    /// <summary>
    /// Every slot is replaced with a new object, and cars never saved get white paint and metallic
    /// 0.3; the array must already be sized to the number of cars.
    /// </summary>
    public static void LoadVehicleData()
    {
        for (var i = 0; i < GlobalVariables.vehicleData.Length; i++)
        {
            GlobalVariables.vehicleData[i] = new VehicleData();
            GlobalVariables.vehicleData[i].Paint = PlayerPrefsX.GetColor("VehicleData_Paint" + i, Color.white);
            GlobalVariables.vehicleData[i].Metallic = PlayerPrefs.GetFloat("VehicleData_Metallic" + i, 0.3f);
        }
    }
}
