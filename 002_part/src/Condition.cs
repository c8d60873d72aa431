using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// A rule on the player: the value named by Key lies from Min to Max. Key is "Level",
/// "TenureDays", "Payer" (1 for a payer) or the name of a resource the player holds.
/// </summary>
public class Condition
{
    public string Key;
    public double Min = double.MinValue;
    public double Max = double.MaxValue;

    /// <summary>
    /// Reads conditions such as {"Key": "Level", "Min": 10}; keyPrefix goes before every key.
    /// </summary>
    public static List<Condition> ParseConditions(List<object> data, string keyPrefix)
    {
        List<Condition> conditions = new List<Condition>();
        foreach (Dictionary<string, object> entry in data.OfType<Dictionary<string, object>>())
        {
            Condition condition = new Condition() { Key = keyPrefix + entry["Key"] };
            if (entry.ContainsKey("Min"))
            {
                condition.Min = Convert.ToDouble(entry["Min"], CultureInfo.InvariantCulture);
            }
            if (entry.ContainsKey("Max"))
            {
                condition.Max = Convert.ToDouble(entry["Max"], CultureInfo.InvariantCulture);
            }
            conditions.Add(condition);
        }
        return conditions;
    }

    public static bool AreConditionsValid(List<Condition> conditions)
    {
        return conditions.All(c => c.IsValid());
    }

    public bool IsValid()
    {
        double value = GetValue();
        return value >= Min && value <= Max;
    }

    private double GetValue()
    {
        Engine.User user = UserManager.Instance.User;
        switch (Key)
        {
            case "Level":
                return user.Level.LevelNum;
            case "TenureDays":
                return UserManager.Instance.GetPlayerTenureDays();
            case "Payer":
                return user.Stats.PayerStatus ? 1 : 0;
            default:
                Engine.Resource resource;
                return user.Resources.TryGetValue(Key, out resource) ? resource.Count : 0;
        }
    }
}
