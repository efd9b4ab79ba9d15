/*
 * Simulates a GPS and gyro device: a WPF window keeps every output value in
 * Properties.Settings.Default and writes NMEA sentences built from them to a serial port. The
 * constructor fills the controls from the saved settings, raises InitializeFlag, then starts three
 * background loops. One echoes incoming bytes to the console. One wakes every 25 ms, asks the
 * Interval setting whether a send is due, and writes the enabled RMC, GGA, GLL and HDT sentences.
 * One runs about once a second to sync the Open and Close buttons, save settings after edits and
 * trim the log. Event handlers only store settings and raise ConfUpdateFlag, and the writer
 * rereads the settings on every tick, so Sp, the settings object and Logs are the state these
 * threads share.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace GpsSimulator
{
    public partial class MainWindow : Window
    {
        //メインスレッド
        Thread reader;
        /// <summary>
        /// Like reader, the writer and monitor threads are created once in the constructor and run
        /// endless loops that are never stopped from this class.
        /// </summary>
        Thread writer;
        Thread monitor;
        //シリアルポート
        SerialPort Sp = null;
        //設定
        bool ConfUpdateFlag = false;
        /// <summary>
        /// Stays false until SetConfig has filled every control, and each handler tests it first.
        /// ConfUpdateFlag just above is raised by any handler that changes a setting and lowered by
        /// the monitor after it saves, so several edits within one second cost a single Save.
        /// </summary>
        bool InitializeFlag = false;
        /// <summary>
        /// Talker prefix chosen by the NmeaSymbol setting: 0 gives "GP" and 1 gives "GN", so a
        /// sentence starts "$GPRMC" or "$GNRMC".
        /// </summary>
        string[] Symbol = new string[] {"GP","GN" };

        /// <summary>
        /// Indexed by the type argument of the log methods: 0 for System messages, 1 for GPS
        /// sentences, 2 for gyro sentences. The log filter treats every type other than GPS and
        /// GYRO as others.
        /// </summary>
        string[] MessageType = new string[] { "System", "GPS", "GYRO", "-" };
        /// <summary>
        /// Newest entry first, because each log call inserts at index 0; the monitor cuts the list
        /// back to 300 by dropping the tail.
        /// </summary>
        List<Log> Logs = new List<Log>();
        /// <summary>
        /// UTC seconds value seen on the previous writer tick; a different value marks the start of
        /// a new second.
        /// </summary>
        int oSec = 0;
        /// <summary>
        /// Milliseconds counted in 25 ms steps since the last send or the last second change,
        /// whichever came later; the sub-second intervals test it with a modulo.
        /// </summary>
        int mSecCnt = 0;
        /// <summary>
        /// Seconds counted since the last send, raised once per second change; the 1 s to 60 s
        /// intervals compare it with their length.
        /// </summary>
        int SecCnt = 0;
        /// <summary>
        /// Milliseconds since the current UTC second began, in 25 ms steps. Unlike mSecCnt it is
        /// not cleared by a send, so it can serve as the fractional part of the time in RMC and
        /// GGA.
        /// </summary>
        int TargetmSecCnt = 0;
        int TargetSecCnt = 0;
        //ログ出力
        public void SysLog(int type, params object[] list)
        {
            // Joins the arguments with tabs, shows the result on the status line, prints it with a
            // timestamp to the console and records it in Logs, then gives the log view a freshly
            // filtered copy. The status line and the view are updated through
            // Dispatcher.BeginInvoke and are not set directly.
            Properties.Settings d = Properties.Settings.Default;

            string logText = DateTime.Now.ToString() + "\t";
            string msg = "";
            // Arguments are joined with a tab between them and none after the last, e.g. ("Open
            // port: ", "A", " / ", 9600) becomes "Open port: \tA\t / \t9600".
            for (int i = 0; i < list.Length; i++)
            {
                msg += list[i].ToString();
                if (i == list.Length - 1) { }
                else msg += "\t";
            }

            // The lambda captures this call's msg, so each queued update shows its own text even
            // if several calls are queued before the UI thread runs.
            if (txtStatus != null)
                Dispatcher.BeginInvoke(
                    new Action(() => this.txtStatus.Text = (msg)), null);

            Console.WriteLine(logText + msg);
            // Writer, UI and monitor threads all touch Logs, so each does it under this lock.
            lock (Logs)
            {
                // Inserting at index 0 keeps the newest entry at the top of the view and means the
                // oldest entries can be dropped by cutting the tail.
                Logs.Insert(0, new Log()
                {
                    datetime = DateTime.Now.ToString(),
                    type = MessageType[type],
                    data = msg
                });


                //フィルター
                List<Log> TmpLogs = new List<Log>();
                // The whole list is filtered again on every call, so toggling a log checkbox also
                // affects old entries, but only from the next logged line. Each switch lets
                // entries through only when it equals exactly 1.
                for (int i = 0; i < Logs.Count(); i++)
                {
                    if (string.Compare(Logs[i].type, "GPS") == 0)
                    {
                        if (d.LogGps == 1)
                        {
                            TmpLogs.Add(Logs[i]);
                        }
                    }
                    else if (string.Compare(Logs[i].type, "GYRO") == 0)
                    {
                        if (d.LogGyro == 1)
                        {
                            TmpLogs.Add(Logs[i]);
                        }
                    }
                    else
                    {
                        // System entries and anything typed "-" fall under the others switch.
                        if (d.LogOthers == 1) TmpLogs.Add(Logs[i]);
                    }
                }

                // TmpLogs is a new list on each call, so the view is bound to a snapshot and never
                // enumerates Logs while another thread changes it. Refresh is queued after the
                // rebind, so it runs second on the UI thread.
                Dispatcher.BeginInvoke(
                    new Action(() => LogView.ItemsSource = TmpLogs), null);
                Dispatcher.BeginInvoke(
                    new Action(() => LogView.Items.Refresh()), null);
            }

        }
        /// <summary>
        /// Same as SysLog without touching the status line.
        /// </summary>
        public void SysLogWithoutStatus(int type, params object[] list)
        {
            // The writer thread logs every sentence it sends through here, so a burst of up to
            // four sentences per tick never overwrites the status line.
            Properties.Settings d = Properties.Settings.Default;

            string logText = DateTime.Now.ToString() + "\t";
            string msg = "";
            for (int i = 0; i < list.Length; i++)
            {
                msg += list[i].ToString();
                if (i == list.Length - 1) { }
                else msg += "\t";
            }

            Console.WriteLine(logText + msg);
            // Same lock, newest-first insert and filter as SysLog; any change to the filter rules
            // has to be made in both methods.
            lock (Logs)
            {
                Logs.Insert(0, new Log()
                {
                    datetime = DateTime.Now.ToString(),
                    type = MessageType[type],
                    data = msg
                });


                //フィルター
                List<Log> TmpLogs = new List<Log>();
                for (int i = 0; i < Logs.Count(); i++)
                {
                    if (string.Compare(Logs[i].type, "GPS") == 0)
                    {
                        if (d.LogGps == 1)
                        {
                            TmpLogs.Add(Logs[i]);
                        }
                    }
                    else if (string.Compare(Logs[i].type, "GYRO") == 0)
                    {
                        if (d.LogGyro == 1)
                        {
                            TmpLogs.Add(Logs[i]);
                        }
                    }
                    else
                    {
                        if (d.LogOthers == 1) TmpLogs.Add(Logs[i]);
                    }
                }

                Dispatcher.BeginInvoke(
                        new Action(() => LogView.ItemsSource = TmpLogs), null);
                Dispatcher.BeginInvoke(
                    new Action(() => LogView.Items.Refresh()), null);
            }
        }
        



        /// <summary>
        /// The flag is raised only after SetConfig so the handlers fired while controls are filled
        /// from settings do not write back or mark settings dirty.
        /// </summary>
        public MainWindow()
        {
            // Controls have to exist before SysLog and SetConfig touch them, so
            // InitializeComponent comes first.
            InitializeComponent();

            SysLog(0, "Initialze UI " );
            //設定初期化
            SetConfig();
            InitializeFlag = true;
            SysLog(0, "Loaded configuration. ");

            //スレッド開始
            reader = new Thread(SerialReader);
            // Background threads do not keep the process running once its foreground threads end,
            // so none of the three endless loops blocks shutdown.
            reader.IsBackground = true;
            reader.Start();

            writer = new Thread(SerialWriter);
            writer.IsBackground = true;
            writer.Start();

            // InitializeFlag is already true before this thread starts, and the monitor also waits
            // a second before its first pass.
            monitor = new Thread(SerialMonitor);
            monitor.IsBackground = true;
            monitor.Start();

            SysLog(0, "Started threads. " );
        }

        /// <summary>
        /// Loads the item lists into the selectors, then copies every saved setting into its
        /// control. It runs while InitializeFlag is false, so the change handlers raised by these
        /// assignments return at once and nothing is written back or marked dirty.
        /// </summary>
        private void SetConfig()
        {
            //https://stackoverflow.com/questions/26377683/binding-combobox-selected-value-with-key-value-pair
            Properties.Settings d = Properties.Settings.Default;
            // The saved DevBaudrate is an index into this list, not a rate: index 6 selects 9600
            // and index 10 selects 115200. Reordering or inserting entries changes what stored
            // indexes mean.
            int[]baudrateItem = new int[]
            {
                    75  ,
                    110 ,
                    300 ,
                    1200,
                    2400,
                    4800,
                    9600,
                    19200,
                    38400,
                    57600,
                    115200,
            };
            //ポート初期化
            PortName.ItemsSource = MySerial.LoadPort();
            // MySerial supplies both the port list and the preselected entry; the saved baud index
            // is applied further down.
            PortName.SelectedIndex = MySerial.InitIndex;
            PortBaudrate.ItemsSource = baudrateItem;

            //GPS出力の設定
            LatDir.ItemsSource = NMEA.LatitudeDirection;
            // The direction, satellite-type and code-length lists are bound before their
            // SelectedIndex values are set below, so those indexes have items to select.
            LonDir.ItemsSource = NMEA.LongitudeDirection;

            //GSA
            SatelliteType.ItemsSource = NMEA.SatelliteType;

            //GGA
            AltitudeCodeLength.ItemsSource = NMEA.CodeLength;
            HOGCodeLength.ItemsSource = NMEA.CodeLength;

            // The date and time boxes are filled from NMEA.GetUtcArray in the order year, month,
            // day, hour, minute, second, not from saved settings.
            string[] tmp = NMEA.GetUtcArray();
            DtYear.Text = tmp[0];
            DtMonth.Text = tmp[1];
            DtDay.Text = tmp[2];
            DtHour.Text = tmp[3];
            DtMin.Text = tmp[4];
            DtSec.Text = tmp[5];

            //ボーレート
            PortBaudrate.SelectedIndex = d.DevBaudrate;
            // Each number is shown as saved, without zero padding; padding is applied only when
            // the writer formats a sentence.
            LatDeg.Text = d.GpsLatitudeDegree.ToString();
            LatMin0.Text = d.GpsLatitudeMin0.ToString();
            LatMin1.Text = d.GpsLatitudeMin1.ToString();
            LatDir.SelectedIndex = d.GpsLatitudeDirectionIdx;

            LonDeg.Text = d.GpsLongitudeDegree.ToString();
            LonMin0.Text = d.GpsLongitudeMin0.ToString();
            LonMin1.Text = d.GpsLongitudeMin1.ToString();
            LonDir.SelectedIndex = d.GpsLongitudeDirectionIdx;

            txtRmcSpeed0.Text = d.GpsRmcSpeed0.ToString();
            txtRmcSpeed1.Text = d.GpsRmcSpeed1.ToString();
            txtTrueCouse0.Text = d.GpsRmcTrueCource0.ToString();
            txtTrueCouse1.Text = d.GpsRmcTrueCource1.ToString();
            txtVaridation0.Text = d.GpsRmcVariation0.ToString();
            txtVaridation1.Text = d.GpsRmcVariation1.ToString();

            SatelliteNumber.Text = d.GpsGgaSatelliteNumber.ToString();
            SatelliteType.SelectedIndex = d.GpsGgaSatelliteType;
            Hdop0.Text = d.GpsGgaHDOP0.ToString();
            Hdop1.Text = d.GpsGgaHDOP1.ToString();
            Altitude0.Text = d.GpsGgaAltitude0.ToString();
            Altitude1.Text = d.GpsGgaAltitude1.ToString();
            AltitudeCodeLength.SelectedIndex = d.GpsGgaAltitudeCodeLength;
            Hog0.Text = d.GpsGgaHOG0.ToString();
            Hog1.Text = d.GpsGgaHOG1.ToString();
            HOGCodeLength.SelectedIndex = d.GpsGgaHOGCodeLength;

            Heading0.Text = d.GyroHeading0.ToString();
            Heading1.Text = d.GyroHeading1.ToString();

            // Codes 0 to 7 map to the 100 ms through 60 s buttons. Any other stored value checks
            // the 1 s button but leaves the stored value unchanged.
            if (d.Interval == 0) Interval0.IsChecked = true;
            else if (d.Interval == 1) Interval1.IsChecked = true;
            else if (d.Interval == 2) Interval2.IsChecked = true;
            else if (d.Interval == 3) Interval3.IsChecked = true;
            else if (d.Interval == 4) Interval4.IsChecked = true;
            else if (d.Interval == 5) Interval5.IsChecked = true;
            else if (d.Interval == 6) Interval6.IsChecked = true;
            else if (d.Interval == 7) Interval7.IsChecked = true;
            else Interval4.IsChecked = true;

            //出力設定
            if (d.OutputType == 0) RdOutputGps.IsChecked = true;            //GPS
            else if (d.OutputType == 1) RdOutputGyro.IsChecked = true;      //GYRO
            else RdOutputOthers.IsChecked = true;                           //OTHERS

            //日時
            if (d.DtType == 0) DtNow.IsChecked = true;                      //Now
            else DtManual.IsChecked = true;                                 //Manual

            //GNSS
            if (d.NmeaSymbol == 0) NmeaSymbolGp.IsChecked = true;           //GP
            else NmeaSymbolGn.IsChecked = true;                                //GN

            //自動インクリメント
            DtAuto.IsChecked = d.DtAuto != 0 ? true : false;

            //フオーマット
            CbFormatRmc.IsChecked = d.GpsFormatRmc != 0 ? true : false;
            // As with RMC above, any nonzero stored flag checks its box; the writer in turn sends
            // a sentence when its flag is above zero.
            CbFormatGga.IsChecked = d.GpsFormatGga != 0 ? true : false;
            CbFormatGll.IsChecked = d.GpsFormatGll != 0 ? true : false;
            CbGyroHdt.IsChecked = d.GyroFormatHDT != 0 ? true : false;

            //ログ表示
            LogGps.IsChecked = d.LogGps != 0?true:false;
            LogGyro.IsChecked = d.LogGyro != 0?true:false;
            LogOthers.IsChecked = d.LogOthers != 0?true:false;
        }

        /// <summary>
        /// Polls the port every 100 ms and copies whatever has arrived to the console; nothing read
        /// is parsed or stored. Sp is checked on each pass because it stays null until the first
        /// Open and is replaced on later opens.
        /// </summary>
        private void SerialReader()
        {
            while (true)
            {
                if (Sp != null)
                {
                    try
                    {
                        if (Sp.IsOpen)
                        {
                            // ReadExisting returns at once with the buffered text, possibly empty,
                            // so the loop never waits on a quiet port.
                            Console.Write(Sp.ReadExisting());
                        }
                    }
                    catch (InvalidOperationException) { }
                    catch (System.IO.IOException) { }
                }
                // The sleep is outside the try, so a port error costs only one 100 ms pass.
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Each pass sleeps 25 ms, updates the second and millisecond counters from the UTC clock,
        /// lets the Interval setting decide whether this tick sends, and if so writes every enabled
        /// sentence in the order RMC, GGA, GLL, HDT. Settings are reread at the top of each pass,
        /// so a change made in the window shows up within one tick.
        /// </summary>
        private void SerialWriter()
        {
            while (true)
            {
                Properties.Settings d = Properties.Settings.Default;
                // Tick length. Every counter below grows by this step, so the 100, 200, 250 and
                // 500 ms intervals can be hit only because each is a multiple of 25.
                int cnt = 25;
                Thread.Sleep(cnt);

                // Only the two seconds digits of the UTC clock are used; any new value, including
                // the step from 59 to 00, counts as exactly one more second.
                int nSec = Int32.Parse(DateTime.UtcNow.ToString("ss"));
                // Milliseconds are counted in ticks, not measured. If a sleep overruns, mSecCnt
                // and TargetmSecCnt fall behind the clock until the next second change resets
                // them.
                if (oSec != nSec)
                {
                    //变化
                    oSec = nSec;
                    // At a second boundary both millisecond counters restart at 0, which lets the
                    // 1 s to 60 s cases fire on this very tick.
                    SecCnt++;
                    mSecCnt = 0;
                    TargetmSecCnt = 0;
                }
                else
                {
                    mSecCnt += cnt;
                    TargetmSecCnt += cnt;
                }

                // Traced for 100 ms: after a send mSecCnt is 0, and the next ticks give 25, 50, 75
                // and then 100, which passes the modulo, sends and resets the counter to 0. A
                // second change also sets it to 0, so a send falls on the first tick of each
                // second and the pattern realigns there. Every case that does not send skips to
                // the next tick with continue.
                if (d.Interval == 0)
                {
                    if(mSecCnt % 100 == 0)
                    {
                        mSecCnt = 0;
                        SecCnt = 0;
                    }
                    else continue;
                }
                else if (d.Interval == 1)
                {
                    if (mSecCnt % 200 == 0)
                    {
                        mSecCnt = 0;
                        SecCnt = 0;
                    }
                    else continue;
                }
                else if(d.Interval == 2)
                {
                    // 200 ms is eight ticks, 250 ms ten and 500 ms twenty. Each divides 1000, so
                    // the resets at second boundaries keep the sends evenly spaced.
                    if (mSecCnt % 250 == 0)
                    {
                        mSecCnt = 0;
                        SecCnt = 0;
                    }
                    else continue;
                }
                else if(d.Interval == 3)
                {
                    if (mSecCnt % 500 == 0)
                    {
                        mSecCnt = 0;
                        SecCnt = 0;
                    }
                    else continue;
                }
                else if(d.Interval == 4)
                {
                    // In the 1 s to 60 s cases mSecCnt is 0 only on the first tick after a second
                    // change, so each fires on a boundary. Traced for 5 s: SecCnt reaches 5 on the
                    // fifth boundary after a send, that tick sends, and both counters go back to
                    // 0.
                    if (mSecCnt == 0 && SecCnt >= 1)
                    {
                        mSecCnt = 0;
                        SecCnt = 0;
                    }
                    else continue;
                }
                else if(d.Interval == 5)
                {
                    if (mSecCnt == 0 && SecCnt >= 5)
                    {
                        mSecCnt = 0;
                        SecCnt = 0;
                    }
                    else continue;
                }
                else if(d.Interval == 6)
                {
                    if (mSecCnt == 0 && SecCnt >= 10)
                    {
                        mSecCnt = 0;
                        SecCnt = 0;
                    }
                    else continue;
                }
                else if(d.Interval == 7)
                {
                    // Sixty boundaries are counted from the last send, so the minute sentence need
                    // not fall at second 00.
                    if (mSecCnt == 0 && SecCnt >= 60)
                    {
                        mSecCnt = 0;
                        SecCnt = 0;
                    }
                    else continue;
                }
                
                // An Interval outside 0 to 7 matches no branch above and reaches this point on
                // every 25 ms tick. With no open port the due send is dropped, not delayed, since
                // the counters have already been reset.
                if (Sp != null)
                {
                    try
                    {
                        if (Sp.IsOpen)
                        {
                            string utctime = NMEA.GetUtcTime();
                            string utcdate = NMEA.GetUtcDate();
                            // Latitude degrees and both minute parts are each padded to two digits,
                            // e.g. 38, 47 and 26 give "3847.26"; longitude degrees are padded to three
                            // digits, e.g. 9, 5, 12 give "00905.12" and 142, 33, 73 give "14233.73".
                            string sumLat = string.Format("{0:00}{1:00}.{2:00}", d.GpsLatitudeDegree, d.GpsLatitudeMin0, d.GpsLatitudeMin1);
                            string sumLon = string.Format("{0:000}{1:00}.{2:00}", d.GpsLongitudeDegree, d.GpsLongitudeMin0, d.GpsLongitudeMin1);
                            // Speed, course and variation share one shape, a three-digit whole
                            // part and a one-digit tenth, e.g. 12 and 5 give "012.5"; the text
                            // handlers keep the tenth below 10 so it stays one digit.
                            string sumSpeed = string.Format("{0:000}.{1:0}", d.GpsRmcSpeed0, d.GpsRmcSpeed1);
                            string sumCource = string.Format("{0:000}.{1:0}", d.GpsRmcTrueCource0, d.GpsRmcTrueCource1);
                            string sumVaridation = string.Format("{0:000}.{1:0}", d.GpsRmcVariation0, d.GpsRmcVariation1);

                            //$GPRMC,hhmmss.ss,A,3847.263244,N,14233.73555,E,173.504,315.0,150322,9.1,E,D*0B
                            //$GPRMC,UTCHRMMSS.SSS,Status,Latitude,N/S,Longitude,E/W,GroundSpeed,Cource,DMY,Magnetic,E/W,mode*cs
                            if (d.GpsFormatRmc > 0)
                            {
                            
                                // Fields are placed by argument index, not by order: {11} is the
                                // fraction TargetmSecCnt % 1000 printed after the time, e.g. 25 ms
                                // into the second gives ".025". The E/W after the variation reuses
                                // the longitude direction.
                                string NmeaHeader = string.Format(
                                    "${0}RMC,{1:000000}.{11:000},A,{2},{3},{4},{5},{6},{7},{8},{9},{10}",
                                    Symbol[d.NmeaSymbol],
                                    NMEA.GetUtcTime(),  //RMCの場合1秒単位でフリップフロップする
                                    sumLat,
                                    NMEA.LatitudeDirection[d.GpsLatitudeDirectionIdx],
                                    sumLon,
                                    NMEA.LongitudeDirection[d.GpsLongitudeDirectionIdx],
                                    sumSpeed,
                                    sumCource,
                                    NMEA.GetUtcDate(),
                                    sumVaridation,
                                    NMEA.LongitudeDirection[d.GpsLongitudeDirectionIdx],
                                    TargetmSecCnt % 1000);
                                // The copy sent to the port ends in CR LF; the logged copy below
                                // is built by a second AppendCheckSum call and has no line ending.
                                Sp.Write(NMEA.AppendCheckSum(NmeaHeader) + "\r\n");

                                SysLogWithoutStatus(1, NMEA.AppendCheckSum(NmeaHeader));
                            }

                            // The satellite-type selector's index and the satellite count fill two
                            // comma-separated fields, with the count padded to two digits: index 1
                            // and 8 satellites give "1,08".
                            string sumSat = string.Format("{0:0},{1:00}", d.GpsGgaSatelliteType, d.GpsGgaSatelliteNumber);
                            string sumHdop = string.Format("{0:0}.{1:0}", d.GpsGgaHDOP0, d.GpsGgaHDOP1);
                            // Altitude and geoid height each carry their own ",M" unit field, e.g.
                            // 225 and 4 give "225.4,M".
                            string sumAL = string.Format("{0:000}.{1:0},M", d.GpsGgaAltitude0, d.GpsGgaAltitude1);
                            string sumHOG = string.Format("{0:000}.{1:0},M", d.GpsGgaHOG0, d.GpsGgaHOG1);

                            //$GPGGA,173023.00,3847.263244,N,14233.73555,E,1,10,1.06,225.38,M,41.66,M,,*69
                            //$GPGGA,UTCHRMMSS.SS,3914.44179,N,14346.82203,E,1,10,0.83,33.36,M,36.26,M,,*5A
                            if (d.GpsFormatGga > 0)
                            {
                                // The two trailing commas leave the last two fields empty. The
                                // fraction {10} is the same TargetmSecCnt value that RMC used on
                                // this tick.
                                string NmeaHeader = string.Format(
                                    "${0}GGA,{1:000000}.{10:000},{2},{3},{4},{5},{6},{7},{8},{9},,",
                                    Symbol[d.NmeaSymbol],
                                    NMEA.GetUtcTime(),
                                    sumLat,
                                    NMEA.LatitudeDirection[d.GpsLatitudeDirectionIdx],
                                    sumLon,
                                    NMEA.LongitudeDirection[d.GpsLongitudeDirectionIdx],
                                    sumSat,
                                    sumHdop,
                                    sumAL,
                                    sumHOG,
                                    TargetmSecCnt%1000
                                    );
                                Sp.Write(NMEA.AppendCheckSum(NmeaHeader) + "\r\n");
                                SysLogWithoutStatus(1, NMEA.AppendCheckSum(NmeaHeader));
                            }

                            // GLL carries only the position followed by the UTC time, with no
                            // fractional part.
                            if (d.GpsFormatGll > 0)
                            {
                                string NmeaHeader = string.Format(
                                    "${0}GLL,{1},{2},{3},{4},{5:000000}", 
                                    Symbol[d.NmeaSymbol],
                                    sumLat, 
                                    NMEA.LatitudeDirection[d.GpsLatitudeDirectionIdx],
                                    sumLon, 
                                    NMEA.LongitudeDirection[d.GpsLongitudeDirectionIdx],
                                    NMEA.GetUtcTime());
                                Sp.Write(NMEA.AppendCheckSum(NmeaHeader) + "\r\n");
                                SysLogWithoutStatus(1, NMEA.AppendCheckSum(NmeaHeader));
                            }

                            // The whole part has no padding: 45 and 3 give "45.3", and 270 and 0
                            // give "270.0".
                            string sumH = string.Format("{000:0}.{1:0}", d.GyroHeading0, d.GyroHeading1);

                            if (d.GyroFormatHDT > 0)
                            {
                                // Heading is followed by the fixed T field and a trailing comma.
                                // The sentence is logged as type 2, so the gyro log switch filters
                                // it, unlike the position sentences logged as type 1.
                                string NmeaHeader = string.Format("${0}HDT,{1},T,", Symbol[d.NmeaSymbol], sumH);
                                Sp.Write(NMEA.AppendCheckSum(NmeaHeader) + "\r\n");
                                SysLogWithoutStatus(2, NMEA.AppendCheckSum(NmeaHeader));
                            }
                        }
                    }
                    // Close on the UI thread can close the port between the IsOpen check and a write;
                    // the rest of this tick is then skipped instead of ending the thread and the app.
                    catch (InvalidOperationException) { }
                    catch (System.IO.IOException) { }
                }
            }
        }

        /// <summary>
        /// About once a second it mirrors the port state onto the Open and Close buttons, controls
        /// how long the status line keeps its text, saves settings if a handler raised
        /// ConfUpdateFlag, trims Logs to 300 entries and shows the count. Button updates use
        /// Dispatcher.Invoke, so this thread waits for the UI thread on each one.
        /// </summary>
        private void SerialMonitor()
        {
            Thread.Sleep(1000);
            // reset counts the passes during which the status text is left alone; while it is 0,
            // each pass overwrites the status with "-".
            int reset = 0; 
            while (true)
            {
                // The constructor raises InitializeFlag before starting this thread, so this check
                // passes from the first pass.
                if (InitializeFlag == false) continue;
                
                try
                {
                    // A null Sp means no port has been opened yet and is shown like a closed one:
                    // Open enabled, Close disabled.
                    if (Sp != null)
                    {
                        if (Sp.IsOpen)
                        {
                            btnOpen.Dispatcher.Invoke(new Action(()=>{
                                this.btnOpen.IsEnabled = false;
                            }));
                            btnClose.Dispatcher.Invoke(new Action(() => {
                                this.btnClose.IsEnabled = true;
                            }));
                        }
                        else
                        {
                            btnOpen.Dispatcher.Invoke(new Action(() => {
                                this.btnOpen.IsEnabled = true;
                            }));
                            btnClose.Dispatcher.Invoke(new Action(() => {
                                this.btnClose.IsEnabled = false;
                            }));
                        }
                    }
                    else
                    {
                        btnOpen.Dispatcher.Invoke(new Action(() => {
                            this.btnOpen.IsEnabled = true;
                        }));
                        btnClose.Dispatcher.Invoke(new Action(() => {
                            this.btnClose.IsEnabled = false;
                        }));
                    }



                    
                }
                catch (Exception ex)
                {
                    // An error from the dispatcher calls is shown in a message box raised from
                    // this background thread, and the loop carries on.
                    System.Windows.MessageBox.Show(ex.Message);
                }




                // After a save reset is 7, so about the next seven passes leave the status text
                // alone before it returns to "-". While reset is 0, any status text set by a
                // handler is cleared within about a second.
                if (reset > 0) reset--;
                else if(reset == 0)
                    txtStatus.Dispatcher.Invoke(new Action(() => {
                        txtStatus.Text = "-";}));

                Thread.Sleep(1000);

                //更新があった場合
                if (ConfUpdateFlag)
                {
                    ConfUpdateFlag = false;
                    // Save writes all pending settings together, so edits made within one pass are
                    // stored at once; an edit made after this check is saved on a later pass.
                    Properties.Settings.Default.Save();
                    reset = 7;
                }
                // Newest entries sit at the front, so cutting from index 300 drops the oldest:
                // with 305 entries RemoveRange(300, 5) removes the last five.
                int LogCntMax = 300;
                lock (Logs)
                {
                    if(Logs.Count > LogCntMax)
                    {
                        Logs.RemoveRange(LogCntMax, Logs.Count - LogCntMax);
                    }
                }
                // Shows text such as "(042/300)". Logs.Count is read when the queued action runs
                // on the UI thread.
                if (txtStatus != null)
                    Dispatcher.BeginInvoke(
                        new Action(() => this.LogCnt.Content = 
                            string.Format("({0:000}/{1:000})",Logs.Count , LogCntMax)), null);
            }
        }

        /// <summary>
        /// Rebuilds the port list and reselects MySerial's initial entry. An open port is not
        /// touched and keeps its name until it is closed and opened again.
        /// </summary>
        private void Reload_Click(object sender, RoutedEventArgs e)
        {
            if (InitializeFlag == false) return;
            PortName.ItemsSource = MySerial.LoadPort();
            PortName.SelectedIndex = MySerial.InitIndex;
        }

        //ポートのオープン
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            if (InitializeFlag == false) return;
            try
            {
                // With no port selected, SelectedValue is null and the resulting exception lands
                // in the message box below, as does any exception thrown by Open.
                string str = PortName.SelectedValue.ToString();
                // The baud selector holds plain ints, so the text of SelectedValue parses back to
                // the rate, e.g. 9600.
                int baud = Int32.Parse(PortBaudrate.SelectedValue.ToString());
                if (str != null)
                {
                    // A new port object is built on every Open of a closed port, so a changed
                    // name or baud rate takes effect on the next open; an open one is kept.
                    if (Sp == null || Sp.IsOpen == false) Sp = new SerialPort(str, baud);
                    if (Sp.IsOpen == false)
                    {
                        Sp.Open();
                        SysLog(0, "Open port: ", PortName.SelectedValue.ToString(), " / ", Int32.Parse(PortBaudrate.SelectedValue.ToString()));
                    }
                    else
                    {
                        SysLog(0, "Already opened port: ", PortName.SelectedValue.ToString(), " / ", Int32.Parse(PortBaudrate.SelectedValue.ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        //ポートのクローズ
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (InitializeFlag == false) return;
            // If no port was ever opened, Close only logs a message; a port that is already closed
            // is left as it is, with no message.
            if (Sp == null)
            {
                SysLog(0, "Can't find port: ", PortName.SelectedValue.ToString(), " / ", Int32.Parse(PortBaudrate.SelectedValue.ToString()));
                return;
            }
            if (Sp.IsOpen)
            {
                // The reader and writer threads see the closed port on their next IsOpen check or
                // through the port errors they catch.
                Sp.Close();
                SysLog(0, "Close port: ", PortName.SelectedValue.ToString(), " / ", Int32.Parse(PortBaudrate.SelectedValue.ToString()));
            }
        }
        //ポートの変更
        private void PortName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (InitializeFlag == false) return;
            // Only the status text changes; the new name is used the next time Open builds a port.
            if (txtStatus != null) txtStatus.Text = "The port is changed.";
        }
        //送信パケットの種類を設定する
        private void RdOutput_Checked(object sender, RoutedEventArgs e)
        {
            // One handler serves the three output buttons and tells them apart by label text:
            // "GPS" stores 0, "GYRO" 1 and anything else 2, so renaming a button's content changes
            // the stored value.
            if (InitializeFlag == false) return;

            RadioButton rb = (RadioButton)sender;
            if (string.Compare(rb.Content.ToString(), "GPS") == 0) Properties.Settings.Default.OutputType = 0;
            else if (string.Compare(rb.Content.ToString(), "GYRO") == 0) Properties.Settings.Default.OutputType = 1;
            else Properties.Settings.Default.OutputType = 2;
            ConfUpdateFlag = true;
            return;
        }
        //Nowボタン
        private void DtNow_Checked(object sender, RoutedEventArgs e)
        {
            // Label "Now" stores DtType 0; any other label, such as the manual button's, stores 1.
            if (InitializeFlag == false) return;

            RadioButton rb = (RadioButton)sender;
            if (string.Compare(rb.Content.ToString(), "Now") == 0) Properties.Settings.Default.DtType = 0;
            else Properties.Settings.Default.DtType = 1;

            ConfUpdateFlag = true;
            return;
        }

        //GP/GN
        private void NmeaSymbol_Checked(object sender, RoutedEventArgs e)
        {
            // Label "GP" stores 0 and any other label stores 1. The value indexes Symbol in the
            // writer, where only 0 and 1 exist.
            if (InitializeFlag == false) return;

            RadioButton rb = (RadioButton)sender;
            if (string.Compare(rb.Content.ToString(), "GP") == 0) Properties.Settings.Default.NmeaSymbol = 0;
            else Properties.Settings.Default.NmeaSymbol = 1;

            ConfUpdateFlag = true;
            return;
        }

        //DtAuto
        private void DtAuto_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool and only true counts as on, so an indeterminate box
            // stores 0, like an unchecked one.
            if (InitializeFlag == false) return;

            Properties.Settings.Default.DtAuto = ((CheckBox)sender).IsChecked == true ? 1 : 0;
            ConfUpdateFlag = true;
            if (txtStatus != null) txtStatus.Text = (((CheckBox)sender).IsChecked == true ? "Check" : "Uncheck") + " auto increment";
        }
        //CbFormatRmc
        private void CbFormatRmc_Checked(object sender, RoutedEventArgs e)
        {
            // The writer reads this flag on its next tick, so RMC output starts or stops without
            // reopening the port.
            if (InitializeFlag == false) return;

            Properties.Settings.Default.GpsFormatRmc = ((CheckBox)sender).IsChecked == true ? 1 : 0;
            ConfUpdateFlag = true;
            if (txtStatus != null) txtStatus.Text = (((CheckBox)sender).IsChecked == true ? "Check" : "Uncheck") + " for output the RMC protocol of GPS";
        }
        //CbFormatGga
        private void CbFormatGga_Checked(object sender, RoutedEventArgs e)
        {
            // Takes effect on the writer's next tick, exactly as the RMC flag does.
            if (InitializeFlag == false) return;

            Properties.Settings.Default.GpsFormatGga = ((CheckBox)sender).IsChecked == true ? 1 : 0;
            ConfUpdateFlag = true;
            if (txtStatus != null) txtStatus.Text = (((CheckBox)sender).IsChecked == true ? "Check" : "Uncheck") + " for output the GGA protocol of GPS";
        }
        //CbFormatGll
        private void CbFormatGll_Checked(object sender, RoutedEventArgs e)
        {
            // GLL output follows this flag from the writer's next tick.
            if (InitializeFlag == false) return;

            Properties.Settings.Default.GpsFormatGll = ((CheckBox)sender).IsChecked == true ? 1 : 0;
            ConfUpdateFlag = true;
            if (txtStatus != null) txtStatus.Text = (((CheckBox)sender).IsChecked==true?"Check":"Uncheck") + " for output the GLL protocol of GPS";
        }
        //CbGyroHdt
        private void CbGyroHdt_Checked(object sender, RoutedEventArgs e)
        {
            // HDT is the only gyro sentence the writer builds; with it off, the port carries only
            // the enabled GPS sentences.
            if (InitializeFlag == false) return;

            Properties.Settings.Default.GyroFormatHDT = ((CheckBox)sender).IsChecked == true ? 1 : 0;
            ConfUpdateFlag = true;
            if (txtStatus != null) txtStatus.Text = (((CheckBox)sender).IsChecked == true ? "Check" : "Uncheck") + " for output the HDT protocol of GYRO";
        }
        //変更があった場合
        private void TextBox_TextChanged(object sender, RoutedEventArgs e)
        {
            // Parses the box text, reduces it by modulo to the width the writer formats, stores it
            // under the setting that matches the box's Name, then writes the reduced number back
            // into the box. Empty or non-numeric text, including a lone minus sign, only raises
            // the message box and stores nothing.
            if (InitializeFlag == false) return;

            TextBox tb = (TextBox)sender;
            string str = "";
            int num = 0;
            bool isInt = Int32.TryParse(tb.Text, out num);
            if (isInt==false)
            {
                //値が数字でない場合はアラート表示
                MessageBox.Show("Only number");
            }
            else
            {
                if (string.Compare("LatDeg", tb.Name) == 0)
                {
                    // The modulo keeps the digits the writer pads to, so 123 becomes 23 for a
                    // two-digit field. The C# remainder keeps the sign, so -5 stays -5.
                    num %= 100;
                    Properties.Settings.Default.GpsLatitudeDegree = num;
                    str = "Set the degree of latitude.";
                }
                else if (string.Compare("LatMin0", tb.Name) == 0)
                {
                    num %= 100;
                    Properties.Settings.Default.GpsLatitudeMin0 = num;
                    str = "Set the minute of latitude.";
                }
                else if (string.Compare("LatMin1", tb.Name) == 0)
                {
                    num %= 100;
                    Properties.Settings.Default.GpsLatitudeMin1 = num;
                    str = "Set the minute of latitude.";
                }
                else if (string.Compare("LonDeg", tb.Name) == 0)
                {
                    // Longitude degrees keep three digits, so 1234 becomes 234.
                    num %= 1000;
                    Properties.Settings.Default.GpsLongitudeDegree = num;
                    str = "Set the degree of longitude.";
                }
                else if (string.Compare("LonMin0", tb.Name) == 0)
                {
                    num %= 100;
                    Properties.Settings.Default.GpsLongitudeMin0 = num;
                    str = "Set the minute of longitude.";
                }
                else if (string.Compare("LonMin1", tb.Name) == 0)
                {
                    num %= 100;
                    Properties.Settings.Default.GpsLongitudeMin1 = num;
                    str = "Set the minute of longitude.";
                }
                else if (string.Compare("txtRmcSpeed0", tb.Name) == 0)
                {
                    // Speed is split into a whole part below 1000 and a tenth below 10, e.g. 1234
                    // and 17 are stored as 234 and 7.
                    num %= 1000;
                    Properties.Settings.Default.GpsRmcSpeed0 = num;
                    str = "Set the speed in knots of RMC format.";
                }
                else if (string.Compare("txtRmcSpeed1", tb.Name) == 0)
                {
                    num %= 10;
                    Properties.Settings.Default.GpsRmcSpeed1 = num;
                    str = "Set the speed in knots of RMC format.";
                }
                else if (string.Compare("txtTrueCouse0", tb.Name) == 0)
                {
                    num %= 1000;
                    Properties.Settings.Default.GpsRmcTrueCource0 = num;
                    str = "Set the true cource of RMC format.";
                }
                else if (string.Compare("txtTrueCouse1", tb.Name) == 0)
                {
                    num %= 10;
                    Properties.Settings.Default.GpsRmcTrueCource1 = num;
                    str = "Set the true cource of RMC format.";
                }
                else if (string.Compare("txtVaridation0", tb.Name) == 0)
                {
                    num %= 1000;
                    Properties.Settings.Default.GpsRmcVariation0 = num;
                    str = "Set the varidation of RMC format.";
                }
                else if (string.Compare("txtVaridation1", tb.Name) == 0)
                {
                    num %= 10;
                    Properties.Settings.Default.GpsRmcVariation1 = num;
                    str = "Set the varidation of RMC format.";
                }
                else if (string.Compare("SatelliteNumber", tb.Name) == 0)
                {
                    // The satellite count is kept below 100 to fit its two-digit GGA field.
                    num %= 100;
                    Properties.Settings.Default.GpsGgaSatelliteNumber = num;
                    str = "Set the number of satellite for GPS.";
                }
                else if (string.Compare("Hdop0", tb.Name) == 0)
                {
                    // Only one whole digit is kept for HDOP, matching the single digit before the
                    // point in the GGA format.
                    num %= 10;
                    Properties.Settings.Default.GpsGgaHDOP0 = num;
                    str = "Set the HDOP of GGA format.";
                }
                else if (string.Compare("Hdop1", tb.Name) == 0)
                {
                    num %= 10;
                    Properties.Settings.Default.GpsGgaHDOP1 = num;
                    str = "Set the HDOP of GGA format.";
                }
                else if (string.Compare("Altitude0", tb.Name) == 0)
                {
                    num %= 1000;
                    Properties.Settings.Default.GpsGgaAltitude0 = num;
                    str = "Set the altitude of GGA format.";
                }
                else if (string.Compare("Altitude1", tb.Name) == 0)
                {
                    num %= 10;
                    Properties.Settings.Default.GpsGgaAltitude1 = num;
                    str = "Set the altitude of GGA format.";
                }
                else if (string.Compare("Hog0", tb.Name) == 0)
                {
                    num %= 1000;
                    Properties.Settings.Default.GpsGgaHOG0 = num;
                    str = "Set the height of geoid of GGA format.";
                }
                else if (string.Compare("Hog1", tb.Name) == 0)
                {
                    num %= 10;
                    Properties.Settings.Default.GpsGgaHOG1 = num;
                    str = "Set the height of geoid of GGA format.";
                }
                else if (string.Compare("Heading0", tb.Name) == 0)
                {
                    num %= 1000;
                    Properties.Settings.Default.GyroHeading0 = num;
                    str = "Set the heading.";
                }
                else if (string.Compare("Heading1", tb.Name) == 0)
                {
                    num %= 10;
                    Properties.Settings.Default.GyroHeading1 = num;
                    str = "Set the heading.";
                }
                else return;

                // A box whose Name is not listed has already returned above, so it neither changes
                // its text nor raises ConfUpdateFlag. Writing the reduced value back shows what is
                // stored, e.g. 123 typed into LatDeg afterwards reads 23.
                tb.Text = num.ToString();
                ConfUpdateFlag = true;
                if (txtStatus != null) txtStatus.Text = str;
            }
        }
        //変更があった場合
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same parsing, reduction and storage as the RoutedEventArgs overload, but the box
            // keeps the typed text, so 123 in LatDeg stays on screen while 23 is stored. Both
            // overloads carry the same name table and moduli, so a new field needs an entry in
            // each.
            if (InitializeFlag == false) return;

            TextBox tb = (TextBox)sender;
            string str = "";
            int num = 0;
            bool isInt = Int32.TryParse(tb.Text, out num);
            if (isInt == false)
            {
                //値が数字でない場合はアラート表示
                MessageBox.Show("Only number");
            }
            else
            {
                if (string.Compare("LatDeg", tb.Name) == 0)
                {
                    num %= 100;
                    Properties.Settings.Default.GpsLatitudeDegree = num;
                    str = "Set the degree of latitude.";
                }
                else if (string.Compare("LatMin0", tb.Name) == 0)
                {
                    num %= 100;
                    Properties.Settings.Default.GpsLatitudeMin0 = num;
                    str = "Set the minute of latitude.";
                }
                else if (string.Compare("LatMin1", tb.Name) == 0)
                {
                    num %= 100;
                    Properties.Settings.Default.GpsLatitudeMin1 = num;
                    str = "Set the minute of latitude.";
                }
                else if (string.Compare("LonDeg", tb.Name) == 0)
                {
                    // Longitude degrees again keep three digits here, matching the three-digit
                    // padding in the writer.
                    num %= 1000;
                    Properties.Settings.Default.GpsLongitudeDegree = num;
                    str = "Set the degree of longitude.";
                }
                else if (string.Compare("LonMin0", tb.Name) == 0)
                {
                    num %= 100;
                    Properties.Settings.Default.GpsLongitudeMin0 = num;
                    str = "Set the minute of longitude.";
                }
                else if (string.Compare("LonMin1", tb.Name) == 0)
                {
                    num %= 100;
                    Properties.Settings.Default.GpsLongitudeMin1 = num;
                    str = "Set the minute of longitude.";
                }
                else if (string.Compare("txtRmcSpeed0", tb.Name) == 0)
                {
                    num %= 1000;
                    Properties.Settings.Default.GpsRmcSpeed0 = num;
                    str = "Set the speed in knots of RMC format.";
                }
                else if (string.Compare("txtRmcSpeed1", tb.Name) == 0)
                {
                    num %= 10;
                    Properties.Settings.Default.GpsRmcSpeed1 = num;
                    str = "Set the speed in knots of RMC format.";
                }
                else if (string.Compare("txtTrueCouse0", tb.Name) == 0)
                {
                    num %= 1000;
                    Properties.Settings.Default.GpsRmcTrueCource0 = num;
                    str = "Set the true cource of RMC format.";
                }
                else if (string.Compare("txtTrueCouse1", tb.Name) == 0)
                {
                    num %= 10;
                    Properties.Settings.Default.GpsRmcTrueCource1 = num;
                    str = "Set the true cource of RMC format.";
                }
                else if (string.Compare("txtVaridation0", tb.Name) == 0)
                {
                    num %= 1000;
                    Properties.Settings.Default.GpsRmcVariation0 = num;
                    str = "Set the varidation of RMC format.";
                }
                else if (string.Compare("txtVaridation1", tb.Name) == 0)
                {
                    num %= 10;
                    Properties.Settings.Default.GpsRmcVariation1 = num;
                    str = "Set the varidation of RMC format.";
                }
                else if (string.Compare("SatelliteNumber", tb.Name) == 0)
                {
                    num %= 100;
                    Properties.Settings.Default.GpsGgaSatelliteNumber = num;
                    str = "Set the number of satellite for GPS.";
                }
                else if (string.Compare("Hdop0", tb.Name) == 0)
                {
                    num %= 10;
                    Properties.Settings.Default.GpsGgaHDOP0 = num;
                    str = "Set the HDOP of GGA format.";
                }
                else if (string.Compare("Hdop1", tb.Name) == 0)
                {
                    num %= 10;
                    Properties.Settings.Default.GpsGgaHDOP1 = num;
                    str = "Set the HDOP of GGA format.";
                }
                else if (string.Compare("Altitude0", tb.Name) == 0)
                {
                    num %= 1000;
                    Properties.Settings.Default.GpsGgaAltitude0 = num;
                    str = "Set the altitude of GGA format.";
                }
                else if (string.Compare("Altitude1", tb.Name) == 0)
                {
                    num %= 10;
                    Properties.Settings.Default.GpsGgaAltitude1 = num;
                    str = "Set the altitude of GGA format.";
                }
                else if (string.Compare("Hog0", tb.Name) == 0)
                {
                    num %= 1000;
                    Properties.Settings.Default.GpsGgaHOG0 = num;
                    str = "Set the height of geoid of GGA format.";
                }
                else if (string.Compare("Hog1", tb.Name) == 0)
                {
                    num %= 10;
                    Properties.Settings.Default.GpsGgaHOG1 = num;
                    str = "Set the height of geoid of GGA format.";
                }
                else if (string.Compare("Heading0", tb.Name) == 0)
                {
                    num %= 1000;
                    Properties.Settings.Default.GyroHeading0 = num;
                    str = "Set the heading.";
                }
                else if (string.Compare("Heading1", tb.Name) == 0)
                {
                    num %= 10;
                    Properties.Settings.Default.GyroHeading1 = num;
                    str = "Set the heading.";
                }
                else return;

                // Every recognised field raises ConfUpdateFlag even when the stored value has not
                // changed, so the monitor saves on its next pass.
                ConfUpdateFlag = true;
                if (txtStatus != null) txtStatus.Text = str;
            }
        }
        //変更があった場合
        private void LatDir_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected index is stored, not the text, and the writer uses it to index
            // NMEA.LatitudeDirection; the two Console lines only print diagnostics.
            if (InitializeFlag == false) return;

            Console.WriteLine(LatDir.SelectedIndex);
            Console.WriteLine(LatDir.SelectedValue);
            Properties.Settings.Default.GpsLatitudeDirectionIdx = LatDir.SelectedIndex;
            ConfUpdateFlag = true;
            if (txtStatus != null) txtStatus.Text = "The index of latitude direction is changed.";
        }
        //変更があった場合
        private void LonDir_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Works like the latitude handler but for NMEA.LongitudeDirection; the writer also
            // reuses this index for the direction of the RMC variation.
            if (InitializeFlag == false) return;

            Console.WriteLine(LonDir.SelectedIndex);
            Console.WriteLine(LonDir.SelectedValue);
            Properties.Settings.Default.GpsLongitudeDirectionIdx = LonDir.SelectedIndex;
            ConfUpdateFlag = true;
            if (txtStatus != null) txtStatus.Text = "The index of longitude direction is changed.";
        }
        //変更があった場合
        private void SatelliteType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (InitializeFlag == false) return;

            Console.WriteLine(SatelliteType.SelectedIndex);
            Console.WriteLine(SatelliteType.SelectedValue);
            // The writer prints this index directly as the first of the two GGA satellite fields,
            // so the item order in NMEA.SatelliteType is what appears in the sentence.
            Properties.Settings.Default.GpsGgaSatelliteType = SatelliteType.SelectedIndex;
            ConfUpdateFlag = true;
            if (txtStatus != null) txtStatus.Text = "The index of satellite type of geoid is changed.";
        }
        //変更があった場合
        private void AltitudeCodeLength_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (InitializeFlag == false) return;

            Console.WriteLine(AltitudeCodeLength.SelectedIndex);
            Console.WriteLine(AltitudeCodeLength.SelectedValue);
            // Only the index is stored; SetConfig puts it back into the selector on the next
            // start.
            Properties.Settings.Default.GpsGgaAltitudeCodeLength = AltitudeCodeLength.SelectedIndex;
            ConfUpdateFlag = true;
            if (txtStatus != null) txtStatus.Text = "The index of altitude code length is changed.";
        }
        //変更があった場合
        private void HOGCodeLength_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (InitializeFlag == false) return;

            Console.WriteLine(HOGCodeLength.SelectedIndex);
            Console.WriteLine(HOGCodeLength.SelectedValue);
            // Stored by index, like the altitude code length, and restored by SetConfig.
            Properties.Settings.Default.GpsGgaHOGCodeLength = HOGCodeLength.SelectedIndex;
            ConfUpdateFlag = true;
            if (txtStatus != null) txtStatus.Text = "The index of height of geoid is changed.";
        }

        //変更があった場合
        private void LogGps_Checked(object sender, RoutedEventArgs e)
        {
            // The filter in the log methods rereads this switch, so the view changes at the next
            // logged line, not immediately.
            if (InitializeFlag == false) return;

            Properties.Settings.Default.LogGps = ((CheckBox)sender).IsChecked == true ? 1 : 0;
            ConfUpdateFlag = true;
            if (txtStatus != null) txtStatus.Text = (((CheckBox)sender).IsChecked == true ? "Check" : "Uncheck") + " for gps log output function";
        }
        //変更があった場合
        private void LogGyro_Checked(object sender, RoutedEventArgs e)
        {
            // Gyro entries are the HDT sentences the writer logs as type 2.
            if (InitializeFlag == false) return;

            Properties.Settings.Default.LogGyro = ((CheckBox)sender).IsChecked == true ? 1 : 0;
            ConfUpdateFlag = true;
            if (txtStatus != null) txtStatus.Text = (((CheckBox)sender).IsChecked == true ? "Check" : "Uncheck") + " for gyro log output function.";
        }
        //変更があった場合
        private void LogOthers_Checked(object sender, RoutedEventArgs e)
        {
            // This switch covers System messages and entries of type "-".
            if (InitializeFlag == false) return;

            Properties.Settings.Default.LogOthers = ((CheckBox)sender).IsChecked == true ? 1 : 0;
            ConfUpdateFlag = true;
            if (txtStatus != null) txtStatus.Text = (((CheckBox)sender).IsChecked == true ? "Check" : "Uncheck") + " for others log output function";
        }

        //Keydown Check
        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Up adds one and Down subtracts one in a numeric box; text that does not parse is
            // left alone. No bounds apply here, so 99 becomes 100.
            if (InitializeFlag == false) return;

            TextBox tb = (TextBox)sender;
            int num;
            if (!int.TryParse(tb.Text, out num)) return;
            if (e.Key == System.Windows.Input.Key.Up)
            {
                tb.Text = (num + 1).ToString();
            }
            else if (e.Key == System.Windows.Input.Key.Down)
            {
                tb.Text = (num - 1).ToString();
            }
        }
        //変更があった場合
        private void Interval0_Checked(object sender, RoutedEventArgs e)
        {
            // Maps the button label to the codes the writer tests, "100ms" as 0 up to "60s" as 7.
            // An unknown label falls back to 4, the same 1 s default SetConfig uses.
            if (InitializeFlag == false) return;

            RadioButton rb = (RadioButton)sender;
            if (string.Compare(rb.Content.ToString(), "100ms") == 0) Properties.Settings.Default.Interval = 0;
            else if (string.Compare(rb.Content.ToString(), "200ms") == 0) Properties.Settings.Default.Interval = 1;
            else if (string.Compare(rb.Content.ToString(), "250ms") == 0) Properties.Settings.Default.Interval = 2;
            else if (string.Compare(rb.Content.ToString(), "500ms") == 0) Properties.Settings.Default.Interval = 3;
            else if (string.Compare(rb.Content.ToString(), "1s") == 0) Properties.Settings.Default.Interval = 4;
            else if (string.Compare(rb.Content.ToString(), "5s") == 0) Properties.Settings.Default.Interval = 5;
            else if (string.Compare(rb.Content.ToString(), "10s") == 0) Properties.Settings.Default.Interval = 6;
            else if (string.Compare(rb.Content.ToString(), "60s") == 0) Properties.Settings.Default.Interval = 7;
            else Properties.Settings.Default.Interval = 4;


            // The writer picks up the new code on its next tick but keeps its current counters.
            // Switching from 60 s with SecCnt already at 30 to 5 s therefore sends at the next
            // second boundary.
            ConfUpdateFlag = true;
        }
        //変更があった場合
        private void PortBaudrate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the list index, which SetConfig maps back through its baud table. An open
            // port keeps its old rate until it is closed and opened again, since Open builds a new
            // port only when the current one is closed.
            if (InitializeFlag == false) return;

            Console.WriteLine(PortBaudrate.SelectedIndex);
            Console.WriteLine(PortBaudrate.SelectedValue);
            Properties.Settings.Default.DevBaudrate = PortBaudrate.SelectedIndex;
            ConfUpdateFlag=true;
            if (txtStatus != null) txtStatus.Text = "The index of baudrate is changed.";
        }
    }
}
