using System;

namespace GpsSimulator.Properties
{
    /// <summary>
    /// The settings the window reads and writes, kept in config.json through ConfigJson.
    /// </summary>
    public class Settings : ConfigData
    {
        public static Settings Default { get; } = Load();

        /// <summary>
        /// Reads config.json, creating it when missing; where it can't be read, as when it is
        /// still empty, ConfigData's own values stay.
        /// </summary>
        internal static Settings Load()
        {
            ConfigJson.CreateJson();
            try
            {
                return ConfigJson.ReadJson<Settings>();
            }
            catch (Exception)
            {
                return new Settings();
            }
        }

        public void Save()
        {
            ConfigJson.InputJson(this);
        }
    }
}
