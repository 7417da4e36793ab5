using System;
using System.Collections.Generic;

/// <summary>
/// Signs AMP requests and checks the signatures of AMP replies.
/// </summary>
public static class Encryption
{
    public static string GenHashForAMPRequest(string apiPath, string timestamp)
    {
        throw new NotImplementedException();
    }

    public static string GenHashForAMPResponse(Dictionary<string, object> response, string timestamp, string playerGuid, string project)
    {
        throw new NotImplementedException();
    }

    public static string GenHashForValidationRequest(string timestamp, Dictionary<string, string> formData, string[] formDataOrder)
    {
        throw new NotImplementedException();
    }
}
