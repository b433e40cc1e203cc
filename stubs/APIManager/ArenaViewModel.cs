// Stand-in for the game's backend web API (APIManager): answers from a local match file instead of HTTP.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace APIManager.Data
{
    public static class ArenaViewModel
    {
        public static string MatchFilePath { get; set; }

        public static Task<dynamic> GetMatchInfo(int id)
        {
            var match = FindMatch(id) ?? throw new InvalidOperationException($"Match {id} not found in {MatchFilePath}");
            return Task.FromResult<dynamic>(new JsonData(match));
        }

        public static Task<dynamic> ValidateToken(string token, int matchId)
        {
            var players = FindMatch(matchId)?["players"] as JArray;
            var user = players?.FirstOrDefault(player => token != null && (string)player["token"] == token);
            return Task.FromResult<dynamic>(user == null ? null : new JsonData(user));
        }

        // The file holds one match, an array of matches, or { "matches": [...] }
        private static JToken FindMatch(int id)
        {
            var root = JToken.Parse(File.ReadAllText(MatchFilePath));
            var matches = root as JArray ?? root["matches"] as JArray ?? new JArray(root);
            return matches.FirstOrDefault(match => (int?)match["id"] == id);
        }
    }
}
