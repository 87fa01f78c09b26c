// Stand-in for the PlayFab game server: accounts are kept in GameServerAccounts.json in the data
// folder; title data comes from TitleData.json beside this file (or the file GAME_TITLE_DATA names).
// Answers arrive on the frame loop, as the server's replies do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public enum PlayFabErrorCode { Unknown, InvalidTitleId, UsernameNotAvailable, AccountNotFound, InvalidUsernameOrPassword, InvalidParams, ServiceUnavailable }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
    }

    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    public static class PlayFabClientAPI
    {
        static string AccountsFile => Path.Combine(Application.persistentDataPath, "GameServerAccounts.json");

        static Dictionary<string, string> Accounts() =>
            File.Exists(AccountsFile) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(AccountsFile)) : new Dictionary<string, string>();

        /// <summary>
        /// The customData and extraHeaders arguments of the calls below are dropped. The PlayFab
        /// SDK hands customData back with the answer.
        /// </summary>
        static void Answer<T>(Func<T> work, Action<T> onResult, Action<PlayFabError> onError)
        {
            T result = default;
            PlayFabError error = null;
            if (string.IsNullOrEmpty(PlayFabSettings.TitleId)) error = Fail(PlayFabErrorCode.InvalidTitleId, "Title id is not set");
            else
            {
                try { result = work(); }
                catch (PlayFabException e) { error = e.Error; }
            }
            Engine.RunOnMainThread(() => { if (error != null) onError?.Invoke(error); else onResult?.Invoke(result); });
        }

        class PlayFabException : Exception { public PlayFabError Error; }
        static PlayFabError Fail(PlayFabErrorCode code, string message) => new PlayFabError { Error = code, ErrorMessage = message };
        static Exception Throw(PlayFabErrorCode code, string message) => new PlayFabException { Error = Fail(code, message) };

        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
            Answer(() =>
            {
                // No email is asked for or checked, and RequireBothUsernameAndEmail is ignored.
                // The PlayFab service asks for an email unless that flag is false.
                if (string.IsNullOrEmpty(request.Username) || string.IsNullOrEmpty(request.Password)) throw Throw(PlayFabErrorCode.InvalidParams, "Username and password are required");
                var accounts = Accounts();
                if (accounts.ContainsKey(request.Username)) throw Throw(PlayFabErrorCode.UsernameNotAvailable, "Username not available");
                accounts[request.Username] = request.Password;
                File.WriteAllText(AccountsFile, JsonSerializer.Serialize(accounts));
                return new RegisterPlayFabUserResult { Username = request.Username, PlayFabId = Id(request.Username) };
            }, resultCallback, errorCallback);

        public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
            Answer(() =>
            {
                var accounts = Accounts();
                if (!accounts.TryGetValue(request.Username ?? "", out var password)) throw Throw(PlayFabErrorCode.AccountNotFound, "User not found");
                if (password != request.Password) throw Throw(PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid username or password");
                return new LoginResult { PlayFabId = Id(request.Username) };
            }, resultCallback, errorCallback);

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
            Answer(() =>
            {
                var file = Environment.GetEnvironmentVariable("GAME_TITLE_DATA") ?? Path.Combine(AppContext.BaseDirectory, "GameServer", "TitleData.json");
                if (!File.Exists(file)) throw Throw(PlayFabErrorCode.ServiceUnavailable, "Title data is not available");
                var all = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
                var keys = request.Keys ?? all.Keys.ToList();
                return new GetTitleDataResult { Data = all.Where(p => keys.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value) };
            }, resultCallback, errorCallback);

        static string Id(string username) => username.GetHashCode().ToString("X8");
    }
}

namespace PlayFab.ClientModels
{
    public class RegisterPlayFabUserRequest { public string Username; public string Password; public bool? RequireBothUsernameAndEmail; }
    public class RegisterPlayFabUserResult { public string PlayFabId; public string Username; }
    public class LoginWithPlayFabRequest { public string Username; public string Password; }
    public class LoginResult { public string PlayFabId; }
    public class GetTitleDataRequest { public List<string> Keys; }
    public class GetTitleDataResult { public Dictionary<string, string> Data; }
}
