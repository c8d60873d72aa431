using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Helpers for formatting credits, placing objects and reading JSON config objects.
/// </summary>
public static class Util
{
    public enum DecimalFormat
    {
        NoDecimals,
        OptionalDecimals
    }

    /// <summary>
    /// Credits as text: abbreviate writes 12,500 as 12.5K and 3,000,000 as 3M; grouping puts
    /// thousands separators in; OptionalDecimals keeps up to two decimals when there are any.
    /// </summary>
    public static string CreditFormat(double amount, bool abbreviate, bool grouping, DecimalFormat format)
    {
        string suffix = string.Empty;
        if (abbreviate && Math.Abs(amount) >= 1000000)
        {
            amount /= 1000000;
            suffix = "M";
        }
        else if (abbreviate && Math.Abs(amount) >= 1000)
        {
            amount /= 1000;
            suffix = "K";
        }

        string pattern = (grouping ? "#,0" : "0") + (format == DecimalFormat.OptionalDecimals || suffix.Length > 0 ? ".##" : string.Empty);
        return amount.ToString(pattern, CultureInfo.InvariantCulture) + suffix;
    }

    /// <summary>
    /// The box around everything an object and its children draw, in world space.
    /// </summary>
    public static Bounds CalculateBounds(GameObject go)
    {
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
        if (renderers.Length == 0)
        {
            return new Bounds(go.transform.position, Vector3.zero);
        }
        Bounds bounds = renderers[0].bounds;
        foreach (Renderer renderer in renderers.Skip(1))
        {
            bounds.Encapsulate(renderer.bounds);
        }
        return bounds;
    }

    public static Bounds CalculateBounds(Component component)
    {
        return CalculateBounds(component.gameObject);
    }

    public static GameObject InstantiateOnParent(GameObject prefab, Transform parent)
    {
        return UnityEngine.Object.Instantiate(prefab, parent);
    }

    /// <summary>
    /// The app's own copy of a config: name.json in the data folder, or null.
    /// </summary>
    public static Dictionary<string, object> LoadDeserializedConfigObjectFromApp(string name)
    {
        return ReadConfigFile(Path.Combine(ConfigManager.Instance.DataFolder, name + ".json"));
    }

    /// <summary>
    /// The copy of a config saved beside the player's data, or null.
    /// </summary>
    public static Dictionary<string, object> LoadDeserializedConfigObjectFromDisk(string name)
    {
        return ReadConfigFile(Path.Combine(UserManager.Instance.SaveFolder, name));
    }

    /// <summary>
    /// A downloaded config, or null when the download failed or is not a config object.
    /// </summary>
    public static Dictionary<string, object> LoadDeserializedConfigObjectFromWeb(WWW www, string name)
    {
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("Could not download " + name + ": " + www.error);
            return null;
        }
        return Deserialize(www.text);
    }

    /// <summary>
    /// Whether the first config's Version is above the second's; any config beats a missing one.
    /// </summary>
    public static bool IsNewerVersionThan(Dictionary<string, object> candidate, Dictionary<string, object> current)
    {
        return current == null || GetVersionFromObject(candidate) > GetVersionFromObject(current);
    }

    /// <summary>
    /// A config's Version, or -1 when it has none.
    /// </summary>
    public static int GetVersionFromObject(Dictionary<string, object> configObject)
    {
        return configObject != null && configObject.ContainsKey("Version") ? Convert.ToInt32(configObject["Version"], CultureInfo.InvariantCulture) : -1;
    }

    private static Dictionary<string, object> ReadConfigFile(string path)
    {
        return File.Exists(path) ? Deserialize(File.ReadAllText(path)) : null;
    }

    private static Dictionary<string, object> Deserialize(string json)
    {
        try
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return ToObject(document.RootElement) as Dictionary<string, object>;
            }
        }
        catch (JsonException e)
        {
            Debug.LogWarning("Config is not JSON: " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// A JSON value as plain objects: a Dictionary for an object, a List for an array, and a
    /// string, double, bool or null for the rest.
    /// </summary>
    private static object ToObject(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                return element.EnumerateObject().ToDictionary(p => p.Name, p => ToObject(p.Value));
            case JsonValueKind.Array:
                return element.EnumerateArray().Select(ToObject).ToList();
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                return element.GetDouble();
            case JsonValueKind.True:
            case JsonValueKind.False:
                return element.GetBoolean();
            default:
                return null;
        }
    }
}
