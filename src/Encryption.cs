using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

/// <summary>
/// Signs AMP requests and checks the signatures of AMP replies: HMAC-SHA256 with this project's
/// own key, which the AMP backend shares.
/// </summary>
public static class Encryption
{
    private const string KEY = "local-amp-stand-in-key";

    /// <summary>
    /// Over the request's path and query (the address without its host) and the timestamp.
    /// </summary>
    public static string GenHashForAMPRequest(string apiPath, string timestamp)
    {
        Uri uri;
        string path = Uri.TryCreate(apiPath, UriKind.Absolute, out uri) ? uri.PathAndQuery : apiPath;
        return Hmac(path + "|" + timestamp);
    }

    /// <summary>
    /// Over the reply's JSON with its keys in order, the request's timestamp, the player and the project.
    /// </summary>
    public static string GenHashForAMPResponse(Dictionary<string, object> response, string timestamp, string playerGuid, string project)
    {
        return Hmac(JsonConvert.SerializeObject(Sorted(response)) + "|" + timestamp + "|" + playerGuid + "|" + project);
    }

    /// <summary>
    /// Over the form values that are present, in the form's order, and the timestamp.
    /// </summary>
    public static string GenHashForValidationRequest(string timestamp, Dictionary<string, string> formData, string[] formDataOrder)
    {
        var values = new List<string>();
        foreach (string key in formDataOrder)
        {
            if (formData.ContainsKey(key))
            {
                values.Add(formData[key]);
            }
        }
        return Hmac(string.Join("|", values) + "|" + timestamp);
    }

    private static object Sorted(object value)
    {
        var dict = value as IDictionary<string, object>;
        if (dict != null)
        {
            var sorted = new SortedDictionary<string, object>(StringComparer.Ordinal);
            foreach (var pair in dict)
            {
                sorted[pair.Key] = Sorted(pair.Value);
            }
            return sorted;
        }
        var list = value as List<object>;
        return list == null ? value : list.ConvertAll(Sorted);
    }

    private static string Hmac(string message)
    {
        using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(KEY)))
        {
            return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(message))).ToLowerInvariant();
        }
    }
}
