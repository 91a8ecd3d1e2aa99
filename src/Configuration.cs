/*
 * Holds application settings as string pairs in a text file relative to the working directory. The
 * file is read once, when Singleton is first used, and rewritten whole on every Set. Each line has
 * the form "key: value".
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZenriNix
{
    public class Configuration
    {
        string configFilename;
        Dictionary<string, string> theConfig;
        public static readonly Configuration Singleton = new Configuration();
        Configuration()
        {
            configFilename = "stg-cfg.txt";
            theConfig = ParseConfig(configFilename);
        }

        public bool ContainsSetting(string setting) { return theConfig.ContainsKey(setting); }

        public string Get(string setting)
        {
            // Returns null for a missing setting instead of throwing.
            if (!theConfig.ContainsKey(setting)) return null;
            return theConfig[setting];
        }
        public void Set(string setting, string val)
        {
            theConfig[setting] = val;
            CommitToDisk();
        }

        Dictionary<string, string> ParseConfig(string configFile)
        {
            var result = new Dictionary<string, string>();
            if (!File.Exists(configFilename))
            {
                // A missing file yields empty settings, so on first run no PIN exists and
                // FormReady asks for one.
                return result;
            }
            var cfgLines = File.ReadAllLines(configFile);
            foreach (var line in cfgLines)
            {
                // Only the first space splits key from value, so a value may hold spaces; blank
                // lines are skipped, a repeated key keeps its last value, and a line with no space
                // throws.
                if (string.IsNullOrWhiteSpace(line)) continue;
                var kvPair = line.Split(new[] { ' ' }, 2);
                // For example, "pincode: abc=" splits into "pincode:" and "abc="; trimming the
                // colon leaves the key "pincode".
                result[kvPair[0].Trim(':')] = kvPair[1].TrimEnd();
            }
            return result;
        }
        string SerializeSettings()
        {
            var result = "";
            foreach (var kvPair in theConfig)
            {
                // Writes the same "key: value" form that ParseConfig reads back.
                result += kvPair.Key + ": " + kvPair.Value + "\r\n";
            }
            return result;
        }

        void CommitToDisk()
        {
            File.WriteAllText(configFilename, SerializeSettings());
        }

    }
}
