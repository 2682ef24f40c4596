// Stand-in for the Parse SDK and the game's Parse server: objects, users and the server's cloud functions,
// kept in memory in this process. Tasks complete at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Parse
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ParseClassNameAttribute : Attribute
    {
        public ParseClassNameAttribute(string className) { ClassName = className; }
        public string ClassName { get; private set; }
    }

    public class ParseObject
    {
        readonly Dictionary<string, object> m_fields = new Dictionary<string, object>();

        public string ClassName
        {
            get
            {
                ParseClassNameAttribute attribute = GetType().GetCustomAttribute<ParseClassNameAttribute>();
                return attribute != null ? attribute.ClassName : GetType().Name;
            }
        }

        public object this[string key] { get { return m_fields[key]; } set { m_fields[key] = value; } }
        public T Get<T>(string key) { return (T)m_fields[key]; }
        public void Remove(string key) { m_fields.Remove(key); }

        public bool TryGetValue<T>(string key, out T result)
        {
            bool found = m_fields.TryGetValue(key, out object value) && value is T;
            result = found ? (T)value : default(T);
            return found;
        }

        public Task SaveAsync()
        {
            if (!ParseServer.Objects.Contains(this)) ParseServer.Objects.Add(this);
            return Task.CompletedTask;
        }

        /// <summary>The server keeps this very object, so a fetch finds it up to date.</summary>
        public Task<ParseObject> FetchAsync() { return Task.FromResult(this); }
    }

    [ParseClassName("_User")]
    public class ParseUser : ParseObject
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public bool IsAuthenticated { get; private set; }
        public static ParseUser CurrentUser { get; private set; }

        public Task SignUpAsync()
        {
            if (ParseServer.Objects.OfType<ParseUser>().Any(u => u.Username == Username))
            {
                return Task.FromException(new InvalidOperationException("username taken"));
            }
            SaveAsync();
            return LogInAsync(Username, Password);
        }

        public static Task<ParseUser> LogInAsync(string username, string password)
        {
            ParseUser user = ParseServer.Objects.OfType<ParseUser>().FirstOrDefault(u => u.Username == username && u.Password == password);
            if (user == null) return Task.FromException<ParseUser>(new InvalidOperationException("invalid login"));
            return Task.FromResult(LogIn(user, true));
        }

        public static void LogOut() { CurrentUser = null; }

        internal static ParseUser LogIn(ParseUser user, bool authenticated)
        {
            user.IsAuthenticated = authenticated;
            CurrentUser = user;
            return user;
        }
    }

    public static class ParseAnonymousUtils
    {
        /// <summary>A new user, logged in but not authenticated.</summary>
        public static Task<ParseUser> LogInAsync()
        {
            ParseUser user = new ParseUser();
            user.SaveAsync();
            return Task.FromResult(ParseUser.LogIn(user, false));
        }
    }

    /// <summary>The in-memory server: every saved object.</summary>
    public static class ParseServer
    {
        public static readonly List<ParseObject> Objects = new List<ParseObject>();

        public static void Reset()
        {
            Objects.Clear();
            ParseUser.LogOut();
        }
    }

    /// <summary>The game server's cloud functions, for the current user.</summary>
    public static class ParseCloud
    {
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            try
            {
                return Task.FromResult((T)Call(name, parameters, ParseUser.CurrentUser));
            }
            catch (Exception e)
            {
                return Task.FromException<T>(e);
            }
        }

        static object Call(string name, IDictionary<string, object> parameters, ParseUser user)
        {
            if (user == null) throw new InvalidOperationException("nobody is logged in");
            Dictionary<string, object> result = new Dictionary<string, object> { { "result", true } };
            switch (name)
            {
                case "getListOfTeams":
                    return ParseServer.Objects.Where(o => o.ClassName == "Team").Cast<object>().ToList();
                case "reconcileMovesFound":
                {
                    ParseObject model = user.Get<ParseObject>("remoteModel");
                    model.TryGetValue("MultiplayerMovesFound", out int found);
                    model["MultiplayerMovesFound"] = found + Convert.ToInt32(parameters["bankedMoves"]);
                    return result;
                }
                case "playedMultiplayer":
                    user.Get<ParseObject>("remoteModel")["MultiplayerLevelLastPlayed"] = DateTime.UtcNow;
                    return result;
                case "leaveTeam":
                {
                    if (user.TryGetValue("team", out ParseObject team))
                    {
                        team.Get<IList>("members").Remove(user);
                        user.Remove("team");
                    }
                    return result;
                }
                default:
                    throw new InvalidOperationException("no cloud function " + name);
            }
        }
    }
}
