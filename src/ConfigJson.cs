/*
 * Persists the simulator settings held in ConfigData as one flat JSON object in config.json,
 * resolved against the current working directory. CreateJson only makes sure the file exists and
 * leaves a new one empty. InputJson rewrites the whole file from a ConfigData instance, and
 * ReadJson parses it back into a new instance. The methods share nothing but the file name, and
 * each JSON key is spelled exactly like its field, so a file written by InputJson reads back field
 * for field. A newly created file holds no JSON, so InputJson has to run before ReadJson can parse
 * it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace GpsSimulator
{
    /// <summary>
    /// Plain bag of integer settings, all starting at 0. Decimal quantities are split into an
    /// integer field and a fractional field, for example a speed held in GpsRmcSpeed0 and
    /// GpsRmcSpeed1. Adding a setting means adding it here, in InputJson and in ReadJson.
    /// </summary>
    public class ConfigData
    {
        /// <summary>送信間隔</summary>
        public int Interval = 0;
        /// <summary>シリアルポート</summary>
        public int DevIndex = 0;
        /// <summary>シリアルポートボーレート</summary>
        public int DevBaudrate = 0;
        /// <summary>データ出力先</summary>
        public int OutputType = 0;
        /// <summary>出力するデータ形式</summary>
        public int DtType = 0;
        /// <summary>GPSモードオートで送信</summary>
        public int DtAuto = 0;
        /// <summary>NMEA : 改行コードをCRLFに変更</summary>
        public int NmeaSymbol = 0;
        /// <summary>GPSデータ出力フォーマットRMC </summary>
        public int GpsFormatRmc = 0;
        /// <summary>GPSデータ出力フォーマットGGA</summary>
        public int GpsFormatGga = 0;
        /// <summary>GPSデータ出力フォーマットGLL</summary>
        public int GpsFormatGll = 0;
        /// <summary>緯度:度</summary>
        public int GpsLatitudeDegree = 0;
        /// <summary>緯度:分1-1</summary>
        public int GpsLatitudeMin0 = 0;
        /// <summary>緯度:分1-2</summary>
        public int GpsLatitudeMin1 = 0;
        /// <summary>緯度:北・南</summary>
        public int GpsLatitudeDirectionIdx = 0;
        /// <summary>経度:度</summary>
        public int GpsLongitudeDegree = 0;
        /// <summary>経度:分1-1</summary>
        public int GpsLongitudeMin0 = 0;
        /// <summary>経度:分1-2</summary>
        public int GpsLongitudeMin1 = 0;
        /// <summary>経度:東・西</summary>
        public int GpsLongitudeDirectionIdx = 0;
        /// <summary>対地速度:整数部</summary>
        public int GpsRmcSpeed0 = 0;
        /// <summary>対地速度:小数部</summary>
        public int GpsRmcSpeed1 = 0;
        /// <summary>真方位:整数部</summary>
        public int GpsRmcTrueCource0 = 0;
        /// <summary>真方位:小数部</summary>
        public int GpsRmcTrueCource1 = 0;
        /// <summary>磁気偏角:整数部</summary>
        public int GpsRmcVariation0 = 0;
        /// <summary>磁気偏角:小数部</summary>
        public int GpsRmcVariation1 = 0;
        /// <summary>受信衛星数</summary>
        public int GpsGgaSatelliteNumber = 0;
        /// <summary>測位方式:項目</summary>
        public int GpsGgaSatelliteType = 0;
        /// <summary>水平精度低下率:整数部</summary>
        public int GpsGgaHDOP0 = 0;
        /// <summary>水平精度低下率:小数部</summary>
        public int GpsGgaHDOP1 = 0;
        /// <summary>アンテナの海抜:整数部</summary>
        public int GpsGgaAltitude0 = 0;
        /// <summary>アンテナの海抜:小数部</summary>
        public int GpsGgaAltitude1 = 0;
        /// <summary>アンテナの海抜:高度単位</summary>
        public int GpsGgaAltitudeCodeLength = 0;
        /// <summary>ジオイド高:整数部</summary>
        public int GpsGgaHOG0 = 0;
        /// <summary>ジオイド高:小数部</summary>
        public int GpsGgaHOG1 = 0;
        /// <summary>ジオイド高:高度単位</summary>
        public int GpsGgaHOGCodeLength = 0;
        /// <summary>出力データ形式は「TXT_HAEHDT」にする</summary>
        public int GyroFormatHDT = 0;
        /// <summary>方位を整数部</summary>
        public int GyroHeading0 = 0;
        /// <summary>方位を小数部</summary>
        public int GyroHeading1 = 0;
        /// <summary>GPSログ</summary>
        public int LogGps = 0;
        /// <summary>ジャイロログ</summary>
        public int LogGyro = 0;
        /// <summary>他デバイスログ</summary>
        public int LogOthers = 0;
    }

    /// <summary>
    /// Holds no state; each method opens config.json by name on its own.
    /// </summary>
    class ConfigJson
    {
        /// <summary>
        /// Creates config.json only when it is absent and writes nothing into it, so an existing
        /// file is never touched and a new file has zero bytes.
        /// </summary>
        public static void CreateJson()
        {
            // A relative path, so the file lands in the process's current working directory;
            // InputJson and ReadJson use the same name.
            var filePath = "config.json";

            if (!File.Exists(filePath))
            {
                // File.Create returns an open stream, and the using block closes it as the method
                // returns, so later reads and writes can open the file.
                using (var sw = File.Create(filePath))
                {
                    //JSON作成
                    Console.WriteLine("Create json file.");
                    return;
                }
            }
        }

        /// <summary>
        /// Serializes every field of Conf into one JSON object and replaces the whole file,
        /// creating it if missing; keys must stay identical to the ones ReadJson looks up.
        /// </summary>
        public static void InputJson(ConfigData Conf)
        {
            var filePath = "config.json";

            // Property order here fixes the order of keys in the file, but ReadJson looks keys up
            // by name, so order does not matter when reading.
            JObject obj = new JObject(
                new JProperty("Interval", Conf.Interval),
                new JProperty("DevIndex", Conf.DevIndex),
                new JProperty("DevBaudrate", Conf.DevBaudrate),
                new JProperty("OutputType", Conf.OutputType),
                new JProperty("DtType", Conf.DtType),
                new JProperty("DtAuto", Conf.DtAuto),
                new JProperty("NmeaSymbol", Conf.NmeaSymbol),
                new JProperty("GpsFormatRmc", Conf.GpsFormatRmc),
                new JProperty("GpsFormatGga", Conf.GpsFormatGga),
                new JProperty("GpsFormatGll", Conf.GpsFormatGll),
                new JProperty("GpsLatitudeDegree", Conf.GpsLatitudeDegree),
                new JProperty("GpsLatitudeMin0", Conf.GpsLatitudeMin0),
                new JProperty("GpsLatitudeMin1", Conf.GpsLatitudeMin1),
                new JProperty("GpsLatitudeDirectionIdx", Conf.GpsLatitudeDirectionIdx),
                new JProperty("GpsLongitudeDegree", Conf.GpsLongitudeDegree),
                new JProperty("GpsLongitudeMin0", Conf.GpsLongitudeMin0),
                new JProperty("GpsLongitudeMin1", Conf.GpsLongitudeMin1),
                new JProperty("GpsLongitudeDirectionIdx", Conf.GpsLongitudeDirectionIdx),
                new JProperty("GpsRmcSpeed0", Conf.GpsRmcSpeed0),
                new JProperty("GpsRmcSpeed1", Conf.GpsRmcSpeed1),
                new JProperty("GpsRmcTrueCource0", Conf.GpsRmcTrueCource0),
                new JProperty("GpsRmcTrueCource1", Conf.GpsRmcTrueCource1),
                new JProperty("GpsRmcVariation0", Conf.GpsRmcVariation0),
                new JProperty("GpsRmcVariation1", Conf.GpsRmcVariation1),
                new JProperty("GpsGgaSatelliteNumber", Conf.GpsGgaSatelliteNumber),
                new JProperty("GpsGgaSatelliteType", Conf.GpsGgaSatelliteType),
                new JProperty("GpsGgaHDOP0", Conf.GpsGgaHDOP0),
                new JProperty("GpsGgaHDOP1", Conf.GpsGgaHDOP1),
                new JProperty("GpsGgaAltitude0", Conf.GpsGgaAltitude0),
                new JProperty("GpsGgaAltitude1", Conf.GpsGgaAltitude1),
                new JProperty("GpsGgaAltitudeCodeLength", Conf.GpsGgaAltitudeCodeLength),
                new JProperty("GpsGgaHOG0", Conf.GpsGgaHOG0),
                new JProperty("GpsGgaHOG1", Conf.GpsGgaHOG1),
                new JProperty("GpsGgaHOGCodeLength", Conf.GpsGgaHOGCodeLength),
                new JProperty("GyroFormatHDT", Conf.GyroFormatHDT),
                new JProperty("GyroHeading0", Conf.GyroHeading0),
                new JProperty("GyroHeading1", Conf.GyroHeading1),
                new JProperty("LogGps", Conf.LogGps),
                new JProperty("LogGyro", Conf.LogGyro),
                new JProperty("LogOthers", Conf.LogOthers)
                );

            // JObject.ToString produces indented JSON, and WriteAllText overwrites any previous
            // content rather than merging with it.
            File.WriteAllText(filePath, obj.ToString());
        }

        /// <summary>
        /// Builds a T, which may be ConfigData or a subclass with a parameterless constructor, and
        /// fills only the ConfigData fields from config.json; a missing file makes File.OpenText
        /// throw.
        /// </summary>
        public static T ReadJson<T>() where T : ConfigData, new()
        {
            // Every field starts at 0 from its initializer and is then overwritten from the file.
            T conf = new T();

            string jsonfile = @"config.json";

            // The JsonTextReader reads through the StreamReader, and both are disposed when the
            // block ends.
            using (StreamReader sr = File.OpenText(jsonfile))
            using (JsonTextReader reader = new JsonTextReader(sr))
            {
                // The root token must be a JSON object or the cast throws; an empty file has no
                // token to read and fails here as well.
                JObject jobject = (JObject)JToken.ReadFrom(reader);

                // Only Interval has a fallback of 4. A missing key makes the indexer yield null,
                // so ToString throws, and text that is not an integer makes Parse throw; both are
                // caught here. For example, "Interval": 2 gives 2, while "Interval": "fast" gives
                // 4.
                try
                {
                    conf.Interval = Int32.Parse(jobject["Interval"].ToString());
                }
                catch (Exception)
                {
                    conf.Interval = 4;
                }

                // Each remaining key must be present and hold an integer, or its exception leaves
                // ReadJson without returning a config; a value such as 1.5 becomes the text "1.5",
                // which Int32.Parse rejects.
                conf.DevIndex = Int32.Parse(jobject["DevIndex"].ToString());
                conf.DevBaudrate = Int32.Parse(jobject["DevBaudrate"].ToString());
                conf.OutputType = Int32.Parse(jobject["OutputType"].ToString());
                conf.DtType = Int32.Parse(jobject["DtType"].ToString());
                conf.DtAuto = Int32.Parse(jobject["DtAuto"].ToString());
                conf.NmeaSymbol = Int32.Parse(jobject["NmeaSymbol"].ToString());
                conf.GpsFormatRmc = Int32.Parse(jobject["GpsFormatRmc"].ToString());
                conf.GpsFormatGga = Int32.Parse(jobject["GpsFormatGga"].ToString());
                conf.GpsFormatGll = Int32.Parse(jobject["GpsFormatGll"].ToString());
                conf.GpsLatitudeDegree = Int32.Parse(jobject["GpsLatitudeDegree"].ToString());
                conf.GpsLatitudeMin0 = Int32.Parse(jobject["GpsLatitudeMin0"].ToString());
                conf.GpsLatitudeMin1 = Int32.Parse(jobject["GpsLatitudeMin1"].ToString());
                conf.GpsLatitudeDirectionIdx = Int32.Parse(jobject["GpsLatitudeDirectionIdx"].ToString());
                conf.GpsLongitudeDegree = Int32.Parse(jobject["GpsLongitudeDegree"].ToString());
                conf.GpsLongitudeMin0 = Int32.Parse(jobject["GpsLongitudeMin0"].ToString());
                conf.GpsLongitudeMin1 = Int32.Parse(jobject["GpsLongitudeMin1"].ToString());
                conf.GpsLongitudeDirectionIdx = Int32.Parse(jobject["GpsLongitudeDirectionIdx"].ToString());
                conf.GpsRmcSpeed0 = Int32.Parse(jobject["GpsRmcSpeed0"].ToString());
                conf.GpsRmcSpeed1 = Int32.Parse(jobject["GpsRmcSpeed1"].ToString());
                conf.GpsRmcTrueCource0 = Int32.Parse(jobject["GpsRmcTrueCource0"].ToString());
                conf.GpsRmcTrueCource1 = Int32.Parse(jobject["GpsRmcTrueCource1"].ToString());
                conf.GpsRmcVariation0 = Int32.Parse(jobject["GpsRmcVariation0"].ToString());
                conf.GpsRmcVariation1 = Int32.Parse(jobject["GpsRmcVariation1"].ToString());
                conf.GpsGgaSatelliteNumber = Int32.Parse(jobject["GpsGgaSatelliteNumber"].ToString());
                conf.GpsGgaSatelliteType = Int32.Parse(jobject["GpsGgaSatelliteType"].ToString());
                conf.GpsGgaHDOP0 = Int32.Parse(jobject["GpsGgaHDOP0"].ToString());
                conf.GpsGgaHDOP1 = Int32.Parse(jobject["GpsGgaHDOP1"].ToString());
                conf.GpsGgaAltitude0 = Int32.Parse(jobject["GpsGgaAltitude0"].ToString());
                conf.GpsGgaAltitude1 = Int32.Parse(jobject["GpsGgaAltitude1"].ToString());
                conf.GpsGgaAltitudeCodeLength = Int32.Parse(jobject["GpsGgaAltitudeCodeLength"].ToString());
                conf.GpsGgaHOG0 = Int32.Parse(jobject["GpsGgaHOG0"].ToString());
                conf.GpsGgaHOG1 = Int32.Parse(jobject["GpsGgaHOG1"].ToString());
                conf.GpsGgaHOGCodeLength = Int32.Parse(jobject["GpsGgaHOGCodeLength"].ToString());
                conf.GyroFormatHDT = Int32.Parse(jobject["GyroFormatHDT"].ToString());
                conf.GyroHeading0 = Int32.Parse(jobject["GyroHeading0"].ToString());
                conf.GyroHeading1 = Int32.Parse(jobject["GyroHeading1"].ToString());
                conf.LogGps = Int32.Parse(jobject["LogGps"].ToString());
                conf.LogGyro = Int32.Parse(jobject["LogGyro"].ToString());
                conf.LogOthers = Int32.Parse(jobject["LogOthers"].ToString());

            };

            // Reached only after every key parsed; the using blocks have already closed the
            // readers.
            return conf;
        }
    }

}
