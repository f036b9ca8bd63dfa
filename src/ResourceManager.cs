/*
 * Static store of player resources held as clamped GameResources. The callbacks push Money, Energy
 * and Food to GUIManager widgets, and plain flags track the apartment and rent. Each callback also
 * runs at construction, so GUIManager.Instance must exist the first time ResourceManager is used.
 */
using UnityEngine;

public static class ResourceManager
{
    public static GameResource<int> Money = new GameResource<int>(300, 0, 9999,
        (int v) => {
            // The "c" specifier formats the amount as currency in the current culture.
            GUIManager.Instance.MoneyBar.text = string.Format("{0:c}", v);
            return;
        });

    public static GameResource<float> Energy = new GameResource<float>(100, 0, 100,
        (float v) => {
            // The slider range is 0 to 1, so an Energy of 100 shows as 1 and 50 as 0.5.
            GUIManager.Instance.EnergyBarSlider.value = v/100;
            return;
        });

    public static GameResource<float> Food = new GameResource<float>(50, 0, 100,
        (float v) => {
            GUIManager.Instance.FoodBarSlider.value = v/100;
            return;
        });

    /// <summary>
    /// Ranges from Fired (0) to Good (3); notification expirations step it down.
    /// </summary>
    public static GameResource<JobStanding> EmploymentStanding = new GameResource<JobStanding>(JobStanding.Good, JobStanding.Fired, JobStanding.Good);

    public static bool HasAppartment = true;
    public static bool PaidRent = false;

    public static GameResource<JobStanding> GuildStanding = new GameResource<JobStanding>(JobStanding.Good, JobStanding.Fired, JobStanding.Good);
    public static GameResource<int> Level = new GameResource<int>(50, 1, 999);
    public static GameResource<int> Gold = new GameResource<int>(500, 0, 9999);

    public static GameResource<Health> PetHealth = new GameResource<Health>(Health.Healthy, Health.Dead,Health.Healthy);

    public static string LastScene = null;
}

/// <summary>
/// The numeric values order the members for CompareTo, so clamping keeps Dead (0) at the bottom and
/// Healthy (3) at the top.
/// </summary>
public enum Health
{
    Healthy = 3,
    Hungry = 2,
    Starving = 1,
    Dead = 0
}

/// <summary>
/// As with Health, the values run from Fired (0) to Good (3), so GameResource clamping keeps
/// standings between them.
/// </summary>
public enum JobStanding
{
    Good = 3,
    Ok = 2,
    Probation = 1,
    Fired = 0
}
