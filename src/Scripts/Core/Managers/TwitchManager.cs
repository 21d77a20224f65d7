using System;
using UnityEngine;
using UnityEngine.Networking;

using Sytavio.Core;

using TMPro;
using DG.Tweening;
using Febucci.UI;


namespace Sytavio.CHE
{
    [System.Serializable]
    public class DeviceCodeResponse
    {
        public string device_code;
        public string user_code;
        public string verification_uri;
        public int expires_in;
        public int interval;
    }

    [System.Serializable]
    public class TokenResponse
    {
        public string access_token;
        public string refresh_token;
        public string scope;
        public string token_type;
        public int expires_in;
    }
}
